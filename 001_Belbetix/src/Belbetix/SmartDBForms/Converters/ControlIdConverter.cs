using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.Design;
using Design.DataSource;
using DesignHelpers;

namespace Belbetix.SmartDBForms.Converters
{
	/// <summary>
	/// A TypeConverter that offers the IDs of the controls in a
	/// component as standard values, together with an automatic option
	/// that is stored as an empty string.
	/// </summary>
	class ControlIdConverter : TypeConverter
	{
		// The name of the no-value option. If you change this, remember
		// to change the value returned in ConvertTo when passing in Empty.
		public static readonly string AutoValueText = "(Auto)-Recommended";

		#region Overrides

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// An empty string is the stored form of the auto option, so it is shown as
			// AutoValueText rather than as a blank entry; ConvertFrom maps that text back to
			// empty.
			if (destinationType != null && destinationType == typeof(string)  && value != null && (string) value == string.Empty)
			{ return AutoValueText;
			}

			return base.ConvertTo( context,  culture,  value,  destinationType );
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{

			if (sourceType == typeof(string)) return true;
			return false;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			//The list is not exclusive and the associated property display editor will allow the user to input values that are not in the obtained list.
			return false;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
			 object value)
		{

			// A null value is taken as the auto option and stored as an empty string.
			if (value == null) return string.Empty;
			// Only strings convert, matching CanConvertFrom; any other type throws the standard
			// conversion exception.
			if (value.GetType() != typeof(string))
				throw this.GetConvertFromException( value );
			string sValue = (string)value;
			// The displayed auto text never reaches the property; it is stored as an empty string,
			// so a control whose ID equals AutoValueText cannot be chosen.
			if (sValue == AutoValueText)
				return string.Empty;
			return sValue;

		}
		/// <summary>
		/// Provides a list of items for the possible control IDs displayed in the properties window
		/// </summary>
		/// <returns>A StandardValueCollection that contains a full list of possible values.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{

			//Returns a StandardValuesCollection of valid property values, 
			//or null if there is no list of valid values.


			if (context.Instance == null) return null;
			IComponent componentPlaceHolderDesigner = null;
			if (context.Instance is IComponent)
			{
				componentPlaceHolderDesigner = (IComponent)context.Instance;

			}
			else
				if (context.Instance is object[])
				{
					//This is the case when several objects are selected in the designer.
					object[] all = (object[])context.Instance;
					// With several objects selected, only the first one's controls are listed, and
					// only if it is an IComponent.
					if (all.Length > 0 && all[0] is System.ComponentModel.IComponent)
						componentPlaceHolderDesigner = (IComponent)all[0];
				}
				else
					if (context.Instance is ControlDesignerBase.DesignerProxy)
					{
						ControlDesignerBase.DesignerProxy currentDataFormDesignDesigner = context.Instance as ControlDesignerBase.DesignerProxy;
						componentPlaceHolderDesigner = currentDataFormDesignDesigner.GetDesigner().Component;
					}

			// For any other kind of instance no list is offered, and the user can only type a
			// value.
			if (componentPlaceHolderDesigner == null)
				return null;

			ArrayList strIDs = new ArrayList();
			// The auto option is added before sorting, so its place in the list follows the sort
			// order, not a fixed top position.
			strIDs.Add(ControlIdConverter.AutoValueText);

			//Get a listing of all controls in the component (if any exits)
			IDictionary coll = AboutBoxHelper.GetTemplateControls(componentPlaceHolderDesigner);
			// Every value must be a System.Web.UI.Control, or the cast in this loop throws; IDs
			// are neither de-duplicated nor checked for null.
			foreach (System.Web.UI.Control c in coll.Values)
				strIDs.Add(c.ID);
			strIDs.Sort();
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(strIDs.ToArray());

		}
		#endregion


	}//ControlIdConverter
}//Belbetix.SmartDBForms.Converters
