using System;
using System.Text.RegularExpressions;

namespace Belbetix.SmartDBForms.Tools
{
	/// <summary>
	/// This class can be used to clean a HTML text.
	/// </summary>
	public class HTMLStripper
	{
		//Static constructor. Prevents the compiler from marking the type as beforefieldinit.
		static HTMLStripper()
		{}

		/// <summary>
		/// Each regex is built once, lazily, under its own lock; matching with a built Regex runs
		/// outside the lock because Regex instances can be shared between threads.
		/// </summary>
		static object _regStripLockObj = new object();
		static Regex _regStripHtml = null;
		static object _regHtmlParams = new object();
		static Regex _regHtmlParamsRegEx = null;
		static object _regHtmlEncodeDecodeLockObj = new object();
		static Regex _regHtmlEncodeDecode = null;
		
		/// <summary>
		/// Strips HTML from a Sting.
		/// </summary>
		/// <param name="sourceHTML">The HTML to be cleaned.</param>
		/// <param name="bStrip">Indicates wehather or not to strip HTML. Allows
		/// only for HTML encoding.</param> 
		/// <param name="inputIsHTMLEncoded">Specifies whether the input is HTMLencoded.</param>
		/// <param name="htmlEncodeOutput">Specifies wether the HTML stripped output should be HTMLencoded.</param>
		public static string Strip(string sourceHTML,
			bool bStrip,
			bool inputIsHTMLEncoded,
			bool htmlEncodeOutput)
		{
			if (string.IsNullOrEmpty(sourceHTML))
				return string.Empty;

			// Decoding comes first so that encoded markup such as &lt;script&gt; is seen by the
			// strip pattern as a real tag.
			if (inputIsHTMLEncoded)
				//Convert encoded HTML start and end tags to HTML.
				sourceHTML = DecodeEncodedNonAsciiCharacters(sourceHTML);

			if (bStrip)
			{
				lock (_regStripLockObj)
				{
					if (_regStripHtml == null)
					{
						_regStripHtml = new System.Text.RegularExpressions.Regex(
						//Remove javascripts.
							@"(?<scr><script((.|\n)*?)</script[^>]*>)" +
							@"|((?<js>javascript)((\s|\n)*?):)" +
							//Remove eventhandlers
							@"|((\s|\n|/)on(?<evt>[a-zA-Z]+?)((\s|\n)*?)=)" +
							//Remove Tags
							@"|(?<tag></?(iframe|link|style)[^>]*>)"
							, RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase);
					}
				}
				//Remove scripts (include content) and tags specified in the RegEx, again until a
				//removal no longer joins the text around it into a new script or tag.
				string strippedHTML;
				// The loop stops once a pass changes nothing; renamed forms such as javascript_:
				// or onclick_= no longer match, so only removals can keep it going.
				do
				{
					strippedHTML = sourceHTML;
					sourceHTML = _regStripHtml.Replace(sourceHTML, delegate(Match match)
					{
						// Only one alternative succeeds per match; the groups are checked in
						// pattern order, and an unmatched case returns the text unchanged.
						Group scr = match.Groups["scr"];
						if (scr != null && scr.Success)
						{
							return string.Empty;
						}
						Group tag = match.Groups["tag"];
						if (tag != null && tag.Success)
						{
							return string.Empty;
						}
						Group js = match.Groups["js"];
						if (js != null && js.Success)
						{
							//Rename the Javascript
							string ret = match.Value;
							string js_group = js.Value;
							// Every occurrence of the captured word inside the match is suffixed,
							// e.g. " onclick =" becomes " onclick_ =" because evt holds "click".
							return ret.Replace(js_group, js_group + "_");
						}
						Group evt = match.Groups["evt"];
						if (evt != null && evt.Success)
						{
							//Rename the Event handler
							string ret = match.Value;
							string evt_group = evt.Value;
							return ret.Replace(evt_group, evt_group + "_");
						}

						return match.Value;
					});
				} while (sourceHTML != strippedHTML);

			}
			// Encoding happens after stripping, so the output escapes whatever markup survived.
			if (htmlEncodeOutput)
				sourceHTML = EncodeNonAsciiCharacters(sourceHTML);
			return sourceHTML;
		} // Strip

		/// <summary>
		/// Replace HTML start and end tags with HTML friendly versions.
		/// </summary>
		static string EncodeNonAsciiCharacters(string sourceHTML)
		{
			//As long as the source text is not an empty string.
			if (string.IsNullOrEmpty(sourceHTML))
				return string.Empty;

			lock (_regHtmlEncodeDecodeLockObj)
			{
				if (_regHtmlEncodeDecode == null)
					_regHtmlEncodeDecode = new System.Text.RegularExpressions.Regex(
						@"(>)|(<)|(&)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase);
			}
			// A single pass encodes each character once; "a<b&c" becomes "a&lt;b&amp;c", and the &
			// of a produced entity is not encoded again.
			return _regHtmlEncodeDecode.Replace(sourceHTML, new MatchEvaluator(
				delegate(Match e)
				{

					if (e.Groups[1].Success)
						return "&gt;";
					if (e.Groups[2].Success)
						return "&lt;";
					if (e.Groups[3].Success)
						return "&amp;";

					return e.Value;

				}));
		}

		static string DecodeEncodedNonAsciiCharacters(string sourceHTML)
		{
			if (string.IsNullOrEmpty(sourceHTML))
				return string.Empty;

			//As long as the source text is not an empty string.
			lock (_regHtmlParams)
			{
				if (_regHtmlParamsRegEx == null)
					_regHtmlParamsRegEx = new System.Text.RegularExpressions.Regex(
						@"(&gt;)|(&lt;)|(&amp;)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase);
			}
			// A single pass decodes one level only; "&amp;lt;" becomes "&lt;", not "<".
			return _regHtmlParamsRegEx.Replace(sourceHTML, new MatchEvaluator(
				delegate(Match e)
				{

					if (e.Groups[1].Success)
						return ">";
					if (e.Groups[2].Success)
						return "<";
					if (e.Groups[3].Success)
						return "&";

					return e.Value;

				}));
		}

	} // class HTMLStripper
} // Belbetix.SmartDBForms.Tools
