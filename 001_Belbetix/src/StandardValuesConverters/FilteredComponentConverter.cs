using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Web.UI;

namespace StandardValuesConverters
{
    /// <summary>
    /// Offers the IDs of the controls of one type on the design surface, after a text that stands
    /// for no choice; any other text may be typed in.
    /// </summary>
    internal abstract class FilteredComponentConverter : TypeConverter
    {
        protected abstract Type TypeForFiltering { get; }

        protected abstract string EMPTY_STRING { get; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string ? value : base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList ids = new ArrayList();
            IDesignerHost host = context == null ? null : (IDesignerHost)context.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                foreach (IComponent component in host.Container.Components)
                {
                    Control control = component as Control;
                    if (control != null && TypeForFiltering.IsInstanceOfType(control) && !string.IsNullOrEmpty(control.ID))
                    {
                        ids.Add(control.ID);
                    }
                }
            }
            ids.Sort();
            ids.Insert(0, EMPTY_STRING);
            return new StandardValuesCollection(ids);
        }
    }
}
