/*
 * A display converter for property grids: only conversion to string is customized, and the value
 * shows no expandable sub-properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace TypeConverters
{
    /// <summary>
    /// Shows a TemplateValueHolder as its CommandText; any other value, null included, shows as an empty
    /// string.
    /// </summary>
    internal class StringValueConverter:
        TypeConverter
    {
        static StringValueConverter()
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Any other destination type is handled by the base TypeConverter.
            if (destinationType == typeof(string))
            {
                if (value is DataSourceRequests.TemplateValueHolder)
                {
                    return ((DataSourceRequests.TemplateValueHolder)value).CommandText;
                }
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returning false here, along with GetProperties returning null, keeps the grid from
        /// expanding the value into child properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return null;
        }
    }
}
