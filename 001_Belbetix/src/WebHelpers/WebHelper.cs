/*
 * Static helpers shared by the controls and designers. The resource class key set for the current
 * request is used before the configured one to look up localized global resources. Resource URLs
 * come from a design-time URL generator, cached per page, or from ClientScript at runtime. Other
 * helpers copy ordered dictionaries and string collections to and from ArrayLists, and turn
 * arbitrary text into identifier-safe strings by base-36 escaping. The rest build product name and
 * version strings, an HTML comment marker, cached notice texts and a formatted stack trace.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.CodeDom;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using Belbetix.SmartDBForms.Configuration;
using Belbetix.SmartDBForms.DataSource;
using Belbetix.SmartDBForms.Templates;

namespace WebHelpers
{
/// <summary>
///  Shared web, configuration and product information helpers
/// </summary>
internal class WebHelper
	{
		/// <summary>
		///  PropertyGrid category for properties
		/// </summary>
		public const string PropertiesCategory = "smartDBforms.NET properties";

		/// <summary>
		///  PropertyGrid category for events
		/// </summary>
		public const string EventsCategory = "smartDBforms.NET events";

		/// <summary>
		///  Name of the configuration section
		/// </summary>
		public static readonly string ConfigSectionName = "smartDBforms.NET";

		/// <summary>
		///  Datasource _smartDBforms_CustomResourceClassName
		/// </summary>
		public static readonly string ResourceClassItemKey = "_smartDBforms_CustomResourceClassName";

		/// <summary>
		/// Fixed token placed at the start of every comment produced by BuildCommentMarkup.
		/// </summary>
		private static readonly string CommentMarker = "ffbe19150ec0457aac47d1a4a926b679";

		/// <summary>
		/// Static caches for GetBannerHtml and GetNoticeText. They are built on first use and then
		/// shared by every request.
		/// </summary>
		private static string bannerHtml = null;

		private static string noticeText = null;

		private const char Underscore = '_';

		/// <summary>
		/// Number of months GetExpirationDateString adds to its base date.
		/// </summary>
		private const int EvaluationPeriodMonths = 12;

		/// <summary>
		/// Thirty-six digits, making EncodeChar write character codes in base 36.
		/// </summary>
		private const string EncodingDigits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		private const string BannerHtmlTemplate = @"
			<div style=""padding:2px;font-family: Arial, Verdana, 'Times New Roman';font-size: 10px; color: gray; background-color: mistyrose; border:#000099 thin solid; "">
			<b>@PRODUCTID</b> may be used for evaluation purposes only.
				<br/>Please visit our web site <a href='http://belbetix.com '>http://belbetix.com</a> for newer versions.
			</div>
		";

		public static string DescribeField(Belbetix.SmartDBForms.FieldSchema field)
		{
				return field.ColumnName + ",DataType: "+ field.DataType.GetType().Name;
		}

		/// <summary>
		/// Replaces a template property with newly parsed markup. When addValueBefore is true, the
		/// current template is persisted back to markup and placed before the new text. The
		/// combined text is parsed into a new ITemplate and set through the property descriptor.
		/// When addValueBefore is false, the old template is discarded.
		/// </summary>
		public static void SetTemplateProperty(string persistedTemplate, System.Web.UI.Design.ControlDesigner designer, System.ComponentModel.Design.IDesignerHost host, System.ComponentModel.IComponent component, string propertyName, bool addValueBefore)
		{
		PropertyDescriptor descriptor = TypeDescriptor.GetProperties(component)[propertyName];
		ITemplate oldValue = null;
		object val = descriptor.GetValue(component);
		if (val != null)
		{
			oldValue = (ITemplate)val;
		}
		string newValue = String.Empty;
		if (addValueBefore)
		{
			newValue = System.Web.UI.Design.ControlPersister.PersistTemplate(oldValue, host);
		}

		newValue += persistedTemplate;
		ITemplate newTemplate = System.Web.UI.Design.ControlParser.ParseTemplate(host, newValue);
		descriptor.SetValue(component, newTemplate);

		}

		/// <summary>
		/// Returns null when the section is missing, is not a SettingsSection, or has an empty key,
		/// so callers only need to test for null.
		/// </summary>
		public static string GetResourceClassKey()
		{
		SettingsSection settingsSection = System.Web.Configuration.WebConfigurationManager.GetWebApplicationSection(ConfigSectionName) as SettingsSection;
		if (settingsSection == null)
		{
			return null;
		}
		string id = settingsSection.ResourceClassKey;
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		return id;
		}

		/// <summary>
		/// Same null rules as GetResourceClassKey, applied to the configured error-message filter.
		/// </summary>
		public static string GetErrorMessageRegExFilter()
		{
		SettingsSection settingsSection = System.Web.Configuration.WebConfigurationManager.GetWebApplicationSection(ConfigSectionName) as SettingsSection;
		if (settingsSection == null)
		{
			return null;
		}
		string filter = settingsSection.ErrorMessageRegExFilter;
		if (string.IsNullOrEmpty(filter))
		{
			return null;
		}
		return filter;
		}

		/// <summary>
		/// HttpContext.Items lasts for the current request only, so the key must be set again on
		/// each request; outside a request the call does nothing.
		/// </summary>
		public static void SetResourceClassKey(string id)
		{
		if (System.Web.HttpContext.Current != null)
		{
			System.Web.HttpContext.Current.Items[ResourceClassItemKey] = id;
		}
		}

		public static string GetContextResourceClassKey()
		{
		if (System.Web.HttpContext.Current != null)
		{
			return System.Web.HttpContext.Current.Items[ResourceClassItemKey] as string;
		}
		return null;
		}

		/// <summary>
		/// The per-request key from SetResourceClassKey takes precedence over the configured key.
		/// The result is null for an empty resource id, when neither key is set, or when the
		/// resource is missing. Non-string resources are converted with the current culture.
		/// </summary>
		public static string GetLocalizedResource(string resID)
		{
		if (string.IsNullOrEmpty(resID))
		{
			return null;
		}
		string classKey = null;
		string keyByProviders = GetContextResourceClassKey();
		if (string.IsNullOrEmpty(keyByProviders))
		{
			classKey = GetResourceClassKey();
		}
		else
		{
			classKey = keyByProviders;
		}
		if (string.IsNullOrEmpty(classKey))
		{
			return null;
		}
		object result = System.Web.HttpContext.GetGlobalResourceObject(classKey, resID);
		if (result == null)
		{
			return null;
		}
		return Convert.ToString(result, System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// With requestIfAjaxControl, the URL comes from the site's IResourceUrlGenerator, which a
		/// control only has when sited at design time, and is cached in the page's Items. Otherwise
		/// it comes from ClientScript.GetWebResourceUrl. A null control gives an empty string; an
		/// unresolved URL gives null.
		/// </summary>
		public static string GetResourceUrl(string resourceName, System.Web.UI.Control control, bool requestIfAjaxControl)
		{
		if (control == null)
		{
			return string.Empty;
		}
		string url = null;
		if (requestIfAjaxControl)
		{
			HybridDictionary dictionary = null;
			if (control.Page != null)
			{
				// The first call on a page creates the dictionary; later calls for the same
				// resource name on that page skip the generator.
				dictionary = control.Page.Items["_smartDBforms_ResourceURLDictionaryDT"] as HybridDictionary;
				if (dictionary != null)
				{
					url = dictionary[resourceName] as string;
				}
				else
				{
					dictionary = new HybridDictionary();
					control.Page.Items["_smartDBforms_ResourceURLDictionaryDT"] = dictionary;
				}
			}
			if ((url == null) && (control.Site != null))
			{
				IResourceUrlGenerator generator = control.Site.GetService(typeof(IResourceUrlGenerator)) as IResourceUrlGenerator;
				if (generator != null)
				{
					url = generator.GetResourceUrl(typeof(WebHelper), resourceName);
				}
			}
			// Only resolved URLs are cached, so a miss is retried on the next call.
			if ((url != null) && (dictionary != null))
			{
				dictionary[resourceName] = url;
			}
		}
		else if ((control.Page != null) && (control.Page.ClientScript != null))
		{
			// typeof(WebHelper) makes the resource resolve from this assembly.
			url = control.Page.ClientScript.GetWebResourceUrl(typeof(WebHelper), resourceName);
		}
		return url;
		}

		#region IOrderedDictionary related

		/// <summary>
		///  Get a clone
		/// </summary>
		public static ArrayList ToPairList(System.Collections.Specialized.IOrderedDictionary orderedDictionaryToClone)
		{
		// Keys and values go into Pair objects as they are, in the dictionary's enumeration order.
		ArrayList clonedArr = new ArrayList(orderedDictionaryToClone.Count);
		foreach (DictionaryEntry entry in orderedDictionaryToClone)
		{
			clonedArr.Add(new Pair(entry.Key, entry.Value));
		}
		return clonedArr;
		}

		/// <summary>
		///  Populate external IOrderedDictionary
		/// </summary>
		public static void FromPairList(System.Collections.Specialized.IOrderedDictionary orderedDictionary, ArrayList arrayList)
		{
		// A null list leaves the dictionary unchanged; every element must be a Pair, or the cast
		// throws.
		if (arrayList != null)
		{
			for (int i = 0; i < arrayList.Count; i++)
			{
				Pair pair = (Pair)arrayList[i];
				orderedDictionary.Add(pair.First, pair.Second);
			}
		}
		}

		#endregion IOrderedDictionary related

		#region StringCollection related

		/// <summary>
		/// Strings are copied into the list in collection order.
		/// </summary>
		public static ArrayList ToArrayList(System.Collections.Specialized.StringCollection stringCollectionToClone)
		{
		ArrayList clonedCollection = new ArrayList(stringCollectionToClone.Count);
		foreach (string val in stringCollectionToClone)
		{
			clonedCollection.Add(val);
		}
		return clonedCollection;
		}

		/// <summary>
		/// A null list adds nothing; every element must be a string, or the cast throws.
		/// </summary>
		public static void FillStringCollection(System.Collections.Specialized.StringCollection stringCollection, ArrayList arrayList)
		{
		if (arrayList != null)
		{
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringCollection.Add((string)arrayList[i]);
			}
		}
		}

		#endregion StringCollection related

		#region Common utility util

		/// <summary>
		/// A null writer writes nothing.
		/// </summary>
		public static void WriteComment(System.Web.UI.HtmlTextWriter writer)
		{
		if (writer != null)
		{
			writer.Write(BuildCommentMarkup());
		}
		}

		public static string BuildCommentMarkup()
		{
		string prdVer = string.Empty;

		prdVer = GetProductVersionString();

		// Produces "<!--" followed by the marker, a space, the product version string and "-->".
		return "<!--" + CommentMarker + " " + prdVer + "-->";
		}

		/// <summary>
		/// Letters, digits and underscores are kept; any other character is replaced by
		/// EncodeChar's escape. A result that starts with a digit gets a leading underscore. For
		/// example, "a b" gives "a__b", and "1-x" gives "1_19_x", which becomes "_1_19_x". The
		/// builder is created only at the first character that needs escaping; when none does, the
		/// input itself is returned. Null or empty input gives null.
		/// </summary>
		public static string ToIdentifier(string str)
		{
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		StringBuilder builder = null;
		for (int i = 0; i < str.Length; i++)
		{
			char ch = str[i];
			if (char.IsLetterOrDigit(ch) || (ch == Underscore))
			{
				if (builder != null)
				{
					builder.Append(ch);
				}
			}
			else
			{
				if (builder == null)
				{
					builder = new StringBuilder(str, 0, i, (str.Length * 2));
				}
				builder.Append(EncodeChar(ch));
			}
		}
		if (builder != null)
		{
			if (char.IsDigit(builder[0]))
			{
				return Underscore + builder.ToString();
			}
			return builder.ToString();
		}
		if (char.IsDigit(str[0]))
		{
			return Underscore + str;
		}
		return str;
		}

		/// <summary>
		/// A space becomes "__". Any other character becomes its code in base 36 between
		/// underscores, so '-' (45 = 1×36 + 9) gives "_19_". Since 65535 is less than 36^4, at most
		/// four digits are needed and the six-slot buffer is enough.
		/// </summary>
		public static string EncodeChar(char ch)
		{
		if (ch == ' ')
		{
			return "__";
		}
		// Find out how many chars we need to encode
		char[] numBuf = new char[6];
		uint numBase = (uint)EncodingDigits.Length;
		uint remaining = (uint)ch; 
		int bufIdx = numBuf.Length;
		uint digit;
		do
		{
			digit = remaining % numBase;
			remaining /= numBase;
			// Digits are filled from the end of the buffer, so they come out most significant
			// first.
			numBuf[--bufIdx] = EncodingDigits[(int)digit]; 
		} while (remaining > 0);
		int numCharCount = numBuf.Length - bufIdx;

		StringBuilder sb = new StringBuilder(2 + numCharCount);
		sb.Append('_');
		sb.Append(numBuf, bufIdx, numCharCount);
		sb.Append('_');
		return sb.ToString();
		}
		#endregion Common utility util

		#region ProductID

		/// <summary>
		/// Adds EvaluationPeriodMonths to a fixed DateTime and formats it with the invariant
		/// culture's long date pattern.
		/// </summary>
		private static string GetExpirationDateString()
		{ 
		DateTime dateTime = new DateTime(635094432000000000L);
		dateTime = dateTime.AddMonths(EvaluationPeriodMonths);
		return dateTime.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.LongDatePattern, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads AssemblyProductAttribute from the assembly containing this code; returns an empty
		/// string when the attribute is absent.
		/// </summary>
		public static string GetProductName()
		{
			string val = string.Empty;

			object[] attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			if (attrs.Length > 0)
			{
				val = ((AssemblyProductAttribute)attrs[0]).Product;
			}
			return val;
		}

		/// <summary>
		/// Version of the assembly containing this code, in Version.ToString form.
		/// </summary>
		public static string GetVersionString()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public static bool IsLicensed()
		{
			return true;

		}

		internal static bool IsExpired()
		{
			return false;
		}

		/// <summary>
		/// With IsExpired returning false, this method never throws.
		/// </summary>
		internal static void CheckExpiration()
		{
			if (IsExpired())
			{
				string msg = GetProductVersionString() + " has expired on " + GetExpirationDateString() + " and is not functional. Please download a newer version from http://belbetix.com";
				throw new System.Web.HttpException(msg);
			}
		}

		public static string GetProductVersionString()
		{
			return GetProductName() + " ( Version " + GetVersionString() + " )";
		}

		#endregion ProductID

		#region *EvaluationOnly*

		/// <summary>
		/// Returns an empty string when IsLicensed is false. Otherwise it builds the text once and
		/// returns the cached copy afterwards.
		/// </summary>
		public static string GetBannerHtml()
		{
			if (!IsLicensed())
			{
				return string.Empty;
			}
			if (bannerHtml == null)
			{
				StringBuilder builder = new StringBuilder(BannerHtmlTemplate);
				builder.Replace("@PRODUCTID", GetProductVersionString());
				string val = builder.ToString();
				bannerHtml = val;
			}
			return bannerHtml;
		}

		/// <summary>
		/// Plain-text counterpart of GetBannerHtml, using the same rules and its own cache.
		/// </summary>
		public static string GetNoticeText()
		{
			if (!IsLicensed())
			{
				return string.Empty;
			}
			if (noticeText == null)
			{
				StringBuilder builder = new StringBuilder("@PRODUCTID may be used for evaluation purposes only. Please visit our web site http://belbetix.com for newer versions");
				builder.Replace("@PRODUCTID", GetProductVersionString());
				string val = builder.ToString();
				noticeText = val;
			}
			return noticeText;
		}

		#endregion

		public static string GetNoticeWithNewLine()
		{
			return Environment.NewLine + GetNoticeText();
		}

		/// <summary>
		/// Writes one line per frame, for example "   at Ns.Type.Method[T](Int32 x) in file:line
		/// n:col c:il o". Frames without a method are skipped. Nested type names use '.' instead of
		/// '+', and generic arguments appear by short name. The location part is written only when
		/// the IL offset is known. With needFileInfo false the path is blank, but the line, column
		/// and IL numbers are still written.
		/// </summary>
		public static string FormatStackTrace(StackTrace st, bool needFileInfo)
		{
			string word_At = "at";
			string stackTrace_InFileLineNoCol = "in {0}:line {1}:col {2}:il {3}";
			const string stackTrace_InContext = "   {0} ";
			const string stackTrace_UnknownType = "<UnknownType>";
			bool first = true;
			StringBuilder sb = new StringBuilder(255);
			for (int i = 0; i < st.FrameCount; i++)
			{
				StackFrame sf = st.GetFrame(i);
				MethodBase mb = sf.GetMethod();
				if (mb != null)
				{
					if (first)
					{
						first = false;
					}
					else
					{
						sb.Append(Environment.NewLine);
					}
					sb.AppendFormat(CultureInfo.InvariantCulture, stackTrace_InContext, word_At);
					Type t = mb.DeclaringType;
					if (t != null)
					{
						sb.Append(t.FullName.Replace('+', '.'));
						sb.Append(".");
					}
					sb.Append(mb.Name);

					if ((mb is MethodInfo) && ((MethodInfo)mb).IsGenericMethod)
					{
						Type[] types = ((MethodInfo)mb).GetGenericArguments();
						sb.Append("[");
						int k = 0;
						bool fFirstTyParam = true;
						while (k < types.Length)
						{
							if (fFirstTyParam == false)
							{
								sb.Append(",");
							}
							else
							{
								fFirstTyParam = false;
							}
							sb.Append(types[k].Name);
							k++;
						}
						sb.Append("]");
					}

					{
						sb.Append("(");
						ParameterInfo[] pi = mb.GetParameters();
						bool fFirstParam = true;
						for (int j = 0; j < pi.Length; j++)
						{
							if (fFirstParam == false)
							{
								sb.Append(", ");
							}
							else
							{
								fFirstParam = false;
							}
							string typeName = stackTrace_UnknownType; 
							if (pi[j].ParameterType != null)
							{
								typeName = pi[j].ParameterType.Name;
							}
							sb.Append(typeName + " " + pi[j].Name);
						}
						sb.Append(")");
					}
					// GetILOffset returns -1 when the offset is unknown, and the location part is
					// omitted for such frames.
					if (sf.GetILOffset() != -1)
					{
						string path = null;
						// Any exception from GetFileName is swallowed, leaving the path null.
						try
						{
							path = sf.GetFileName();
						}
						catch
						{
						}
						if (needFileInfo == false)
						{
							path = String.Empty;
						}
						sb.Append(' ');
						sb.AppendFormat(CultureInfo.InvariantCulture, stackTrace_InFileLineNoCol, path, sf.GetFileLineNumber(), sf.GetFileColumnNumber(), sf.GetILOffset());
					}
				}
			}
			return sb.ToString();
		}

	}
}
