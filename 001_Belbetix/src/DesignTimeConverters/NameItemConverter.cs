using System;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DesignTimeConverters {
    /// <summary>
    /// Shows a placeholder text for name items without a name.
    /// </summary>
    internal class NameItemConverter : TypeConverter {
        private const string NullRepresentation = "<Name is empty>";
        /// <summary>
        /// Initializes a new instance of the <see cref="NameItemConverter"/> class.
        /// </summary>
        public NameItemConverter() {
        }

        static NameItemConverter() {
        }

        /// <summary>
        /// Converts a name item to its display text.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if ((destinationType != null) &&
                (destinationType == typeof(string)) &&
                (value != null) &&
                (value is Belbetix.SmartDBForms.NameItem)) {
                string nm = ((Belbetix.SmartDBForms.NameItem)value).Name;
                // Items that do have a name fall through to the base conversion, like any
                // non-NameItem value.
                if (string.IsNullOrEmpty(nm)) {
                    return NullRepresentation;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
