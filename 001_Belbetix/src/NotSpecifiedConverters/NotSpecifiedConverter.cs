namespace NotSpecifiedConverters { 
using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Converter for optional string values: empty shows as "&lt;Not Specified&gt;" and picking that
/// text stores an empty string again.
/// </summary>
class NotSpecifiedConverter : TypeConverter
{
    public static readonly string NotSpecifiedText = "<Not Specified>";
    
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        // We do not support properties for this control so return false
        return false;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type originalType)
    {
        // Need to override this to allow the use of a blank string when
        // assigning a value in code.  Note, this will remove it from
        // the drop down list of values at design-time.
        if (originalType == typeof(string))
        {
            return true;
        }
        return false;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        // The specified values are not exclusive to the drop down list.  The
        // value specified in the CanConvertFrom () method will also be added
        // to the list.
        return false;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        // No drop-down list is offered, so the placeholder text only appears as the shown value.
        return false;
    }

    // Converts a string value; null and the "not specified" text become an empty string.
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object originalObj)
    {
        if (originalObj == null)
        {
            return string.Empty;
        }
        else if (originalObj.GetType() != typeof(string))
        {
            throw GetConvertFromException(originalObj);
        }
        else
        {
            string nullText = (string)originalObj;
            // Exact, case-sensitive match with the shown placeholder; only that text maps back to
            // empty.
            if (nullText == NotSpecifiedText)
            {
                return string.Empty;
            }
            else
            {
                return nullText;
            }

        }
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            string strVal = value as string;
            // Both null and empty display as the placeholder so the grid never shows a blank cell.
            if (string.IsNullOrEmpty(strVal))
            {
                return NotSpecifiedText;
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    }
}
