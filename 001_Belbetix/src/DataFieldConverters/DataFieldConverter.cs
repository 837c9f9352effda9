namespace DataFieldConverters {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Globalization;

    /// <summary>
    /// Drop-down converter that lists the field names of the design-time data source of the control
    /// being edited; free text is still accepted.
    /// </summary>
    class DataFieldConverter : TypeConverter
    {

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
            return true;
        }

        // Converts a string value; a null value becomes an empty string.
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object originalObj)
        {
            // A null value is stored as an empty string; any other non-string value throws.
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
                return originalObj;
            }
        }


        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // With no context, no proxy or no data source this stays null and an empty list is
            // returned.
            Object[] fieldNames = null;
            // Note, context can be null so check for this condition.
            if (context != null)
            {
                // Get the control instance we're working with
                Design.DataSource.ControlDesignerBase.DesignerProxy control = context.Instance as Design.DataSource.ControlDesignerBase.DesignerProxy;

                // Get the design mode host from this control
                if (control != null && control.GetDesigner().Component != null)
                {
                    IComponent component = control.GetDesigner().Component;
                    if (component.Site != null)
                    {
                        // Get the iDesignerHost from the control
                        IDesignerHost dh = (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));
                        if (dh != null)
                        {
                            // Get the designer for the control
                            IDesigner designer = dh.GetDesigner(component);
                            // Only designers that implement IDataSourceProvider can supply fields;
                            // for BaseTemplatesDesigner these come from its sample data.
                            if (fieldNames == null && designer != null && designer is System.Web.UI.Design.IDataSourceProvider)
                            {
                                System.Web.UI.Design.IDataSourceProvider idsp = designer as System.Web.UI.Design.IDataSourceProvider;
                                IEnumerable ie = null;
                                if (idsp != null) {
                                    ie = idsp.GetResolvedSelectedDataSource();
                                }
                                if (ie != null)
                                {
                                    PropertyDescriptorCollection propDesCol = System.Web.UI.Design.DesignTimeData.GetDataFields(ie);
                                    if (propDesCol != null)
                                    {
                                        ArrayList list = new ArrayList();
                                        // One entry per data field name, in the order
                                        // DesignTimeData returns them.
                                        foreach (PropertyDescriptor propDes in propDesCol)
                                        {
                                            list.Add(propDes.Name);
                                        }
                                        fieldNames = list.ToArray();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return new TypeConverter.StandardValuesCollection(fieldNames);

        }

    }

}
