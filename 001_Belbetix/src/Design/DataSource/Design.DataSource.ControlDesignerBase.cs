using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Diagnostics;
using System.Web.UI.Design;

using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
using Belbetix.SmartDBForms;

namespace Design.DataSource
{
    /// <summary>
    /// Base designer for BaseSmartDBControl. The preview is bound to the first item of the
    /// containing view's data, and a smart tag exposes Field and TemplateID.
    /// </summary>
    internal class ControlDesignerBase : ControlDesigner,IDataSourceProvider
    {
        public ControlDesignerBase() : base()
        {
        }

        /// <summary>
        /// Field and TemplateID are the designer-side properties that PreFilterProperties redirects
        /// the grid to.
        /// </summary>
        [DoNotObfuscate]
        public string Field
        {
            get {
                return ((BaseSmartDBControl)Component).Field; 
            }
            set {
                ((BaseSmartDBControl)Component).Field = value;
            }
        }

        [DoNotObfuscate]
        public string TemplateID
        {
            get { 
                return ((BaseSmartDBControl)Component).TemplateID; 
            }
            set {
                // The "auto" display text is stored as an empty string.
                if (value==Belbetix.SmartDBForms.Converters.ControlIdConverter.AutoValueText) {
                    value = string.Empty;
                }
                PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(typeof(BaseSmartDBControl))["TemplateID"];
                propDescriptor.SetValue(Component,value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="initializer"></param>
        public override void Initialize(IComponent initializer) {
            base.Initialize(initializer);
            // Design-time HTML is only requested after loading completes.
            SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete,true);
        }

        /// <summary>
        /// Replaces the type converters of the Field and TemplateID properties.
        /// </summary>
        protected override void PreFilterProperties(System.Collections.IDictionary properties) {
            base.PreFilterProperties(properties);

            // Each descriptor is re-created on this designer's type, so the grid reads and writes
            // Field and TemplateID above. They use the field-name and control-ID converters.
            PropertyDescriptor descriptor = (PropertyDescriptor)properties["Field"];
            descriptor = TypeDescriptor.CreateProperty(this.GetType(),
                descriptor,
                new Attribute[] { new TypeConverterAttribute(typeof(System.Web.UI.Design.DataFieldConverter)) });
            properties["Field"] = descriptor;

            descriptor = (PropertyDescriptor)properties["TemplateID"];
            descriptor = TypeDescriptor.CreateProperty(this.GetType(),
                descriptor,
                new Attribute[] { new TypeConverterAttribute(typeof(Belbetix.SmartDBForms.Converters.ControlIdConverter)) });
            properties["TemplateID"] = descriptor;           
        }

        /// <summary>
        /// We've overrided the GetErrorDesignTimeHtml method so our user can customize the Error Message
        /// displayed. When an error occurs in the GetDesignHtml method, instead of simply
        /// writing out the Exception's Message property, we call GetErrorDesignTimeHtml.
        /// The base implementation of this internally calls CreateErrorDesignTimeHtml, and
        /// throws out a simple error message. We've simply overridden it here, and instead
        /// of calling the base implementation, we call CreateErrorDesignTimeHtml ourselves.
        /// </summary>
        /// <param name="ex">pass in the exception object</param>
        /// <returns></returns>
        protected override string GetErrorDesignTimeHtml(Exception ex) {
            // The error HTML shows the exception's formatted stack trace, not just its message.
            StackTrace trace = new StackTrace(ex);
            string message = WebHelpers.WebHelper.FormatStackTrace(trace, true);
            return CreateErrorDesignTimeHtml(message, ex);
        }
        
        /// <summary>
        /// Binds the view control to the data of the containing view before rendering
        /// the design-time HTML.
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml() {
            object copyOfOurDataItem = null;
            BaseSmartDBControl copyOfComponent = (BaseSmartDBControl)ViewControl;
            
            // Null when no parent view designer is found; the preview then renders unbound.
            IEnumerable itemsFromSource = ((IDataSourceProvider)this).GetResolvedSelectedDataSource();
            Belbetix.SmartDBForms.SmartDBViewMode modeFromSource = CurrentMode;

            //--------------------
            //on prend les infos les plus récentes de l'objet maître sinon on rate le coche si 
            //le maitre vient juste d'être chargé
            bool hasUnsavedChanged = false;
            // Defaults to false outside a parent view designer. The flag is read at render time so
            // it reflects the latest state of the view.
            DataSourceProviders.DataSourceProvider containingSmartDBDesigner = GetParentDesigner();
            if (containingSmartDBDesigner != null)
            {
                hasUnsavedChanged = containingSmartDBDesigner.HasUnsavedChanged;
            }
            
            System.Collections.IEnumerator enumerator;
            if (itemsFromSource !=null) {
                // Only the first item of the source serves as the preview data item.
                enumerator = itemsFromSource.GetEnumerator();
                if (enumerator.MoveNext() && enumerator.Current!=null) {
                    copyOfOurDataItem = enumerator.Current;
                }
            }
           
            // we need to apply values from the control to a copy of the control
            copyOfComponent.ClearDataBindings();

            copyOfComponent.SetDataMode(modeFromSource);
            copyOfComponent.SetWarnAboutUnsavedChanged(hasUnsavedChanged);
           
            if (itemsFromSource != null)
            {
                // Binds when a first item exists, or in Insert mode even without one, where
                // DataItem is null.
                if (copyOfOurDataItem!=null || modeFromSource==SmartDBViewMode.Insert) {
                    copyOfComponent.Bind(itemsFromSource);
                    copyOfComponent.DataItem = copyOfOurDataItem;
                    copyOfComponent.DataBind();
                }
            }

            return base.GetDesignTimeHtml();
        }           
                   
        /// <summary>
        /// Accessor permettant d'avoir l'objet désigner du DataView dans le ContainingSmartDBRepeater dans lequel ce designer.
        /// </summary>
        internal DataSourceProviders.DataSourceProvider GetParentDesigner() {
            // Returns null if there is no view, no naming container designer, or a designer that
            // is not a DataSourceProviders.DataSourceProvider.
            IControlDesignerView tag = ((IControlDesignerView)this.Tag);
            if (tag == null) {
                return null;
            }
            
            IDesigner namingContainerDesigner = tag.NamingContainerDesigner;
            if (namingContainerDesigner==null) {
                return null;
            }

            return namingContainerDesigner as DataSourceProviders.DataSourceProvider;
        }
        
        #region IDataSourceProvider Members

        /// <summary>
        /// Null outside a parent view designer; callers must check.
        /// </summary>
        IEnumerable IDataSourceProvider.GetResolvedSelectedDataSource() {
            DataSourceProviders.DataSourceProvider designerHelper = GetParentDesigner();
            if (designerHelper==null) {
                return null;
            }


            return designerHelper.GetItemsFromDataView();
        }

        object IDataSourceProvider.GetSelectedDataSource()
        {
            // No separate unresolved source; the resolved enumerable is returned.
            return ((IDataSourceProvider)this).GetResolvedSelectedDataSource();
        }

        #endregion

        
        /// <summary>
        /// Usefull function to know the Mode we are actually in (Edit, Read, Insert) 
        /// </summary>
        private Belbetix.SmartDBForms.SmartDBViewMode CurrentMode {
            get {
                DataSourceProviders.DataSourceProvider designerHelper = GetParentDesigner();
                // Edit is assumed when there is no parent view designer.
                if (designerHelper == null) {
                    return Belbetix.SmartDBForms.SmartDBViewMode.Edit;
                }

                SmartDBView dataView = designerHelper.Component as SmartDBView;
                return dataView.CurrentMode;
            }
        }

        /// <summary>
        /// The ActionList this component exposes. Overriden so we can return our own
        /// custom class that contains the ActionItems we expose.
        /// </summary>
        public override DesignerActionListCollection ActionLists {
            get {
                // Our list comes before the framework's lists here, unlike
                // OperationStatusDesigner.
                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                DesignerActionList griDesignerLists = new DesignerProxy(this);
                actionLists.Add(griDesignerLists);
                actionLists.AddRange(base.ActionLists);
                return actionLists;
            }
        }

        /// <summary>
        /// Returns false to render a "real" designtime html, as rendered at run-time
        /// </summary>
        protected override bool UsePreviewControl {
            get {
                // With false, ViewControl is the component itself rather than a preview copy.
                return false;
            }
        }

        /// <summary>
        /// un wrapper permettant de set Dirtier depuis ce designer
        /// </summary>
        /// <param name="value"></param>
        protected void SetDirty(bool value) {
            Tag.SetDirty(value);
        }

        /// <summary>
        /// Défines our Custom ActionList. Inherits from DesignerActionList.
        /// Acts as a wrapper for DataTo control, exposing it's most useful properties
        /// through an easy to use GUI.
        /// </summary>
        internal class DesignerProxy : DesignerActionList {

            #region variables
            private ControlDesignerBase m_parent;
            #endregion
            
            #region Constructor
            /// <summary>
            /// Contractor
            /// </summary>
            /// <param name="designer"></param>
            public DesignerProxy(ControlDesignerBase designer)
                : base(designer.Component) {
                if (designer == null) {
                    throw new ArgumentNullException("designer");
                }

                this.m_parent = designer;
            }
            #endregion

            #region DesignerParent accessor

            public ControlDesignerBase GetDesigner() {
                return m_parent;
            }
            #endregion

            #region Accessors
            /// <summary>
            /// Return true for AutoShow to make the drop down menu show itself when it is loaded.
            /// Since the instance of our class is contained by the weakly referenced DesignerActionListCollection term it won't be garabage 
            /// collected. Also note that the collection will only be created when ActionLists.Add() method is called.
            /// </summary>
            [DoNotObfuscate]
            public override bool AutoShow {
                get {
                    return true;
                }
            }

            /// <summary>
            /// The Field property for this designer action list.
            /// </summary>
            [TypeConverter(typeof(DataFieldConverters.DataFieldConverter))]
            [DoNotObfuscate]
            public string Field {
                get {
                    return ((BaseSmartDBControl)m_parent.Component).Field;
                }
                set {
                    // Uses the component instance's descriptors, which include this designer's
                    // filtering, so the value goes through the host's change handling.
                    PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(m_parent.Component)["Field"];
                    propDescriptor.SetValue(m_parent.Component, value);
                }
            }

            /// <summary>
            /// The TemplateID property for this designer action list.
            /// </summary>
            [DoNotObfuscate]
            [TypeConverter(typeof(Belbetix.SmartDBForms.Converters.ControlIdConverter))]
            public string TemplateID {
                // Goes through the designer so the "auto" text is turned into an empty string.
                get {
                    return this.GetDesigner().TemplateID;
                }
                set {
                    this.GetDesigner().TemplateID = value;
                }
            }
            #endregion

            #region Implementation of abstract GetSortedActionItems
            /// <summary>
            /// Retrieves the SmartTextBoxDesignerActionItemCollection for DesignerActionList
            /// to render. The DesignerActionList first calls GetSortedActionItems() method
            /// defined by the user to determine the list of appropriate DesignerActionItems
            /// to return back to the caller. In  this function we return a collection of
            /// DesignerActionItems where we provide the the propeties for the property grid.
            /// </summary>
            /// <devdoc>
            /// Use the DesignerActionItemCollection to build a list of DesignerActionItems to return to the caller
            /// </devdoc>
            public override DesignerActionItemCollection GetSortedActionItems() {

                DesignerActionItemCollection actionManagerItems = new DesignerActionItemCollection();
                
                // Both items go in the "UniDB" category, Field first. Their names must match the
                // Field and TemplateID properties of this class.
                DesignerActionPropertyItem fieldItem = new DesignerActionPropertyItem("Field", "Field:", "UniDB");
                fieldItem.RelatedComponent = m_parent.Component;
                actionManagerItems.Add(fieldItem);

                DesignerActionPropertyItem templateIDItem = new DesignerActionPropertyItem("TemplateID", "TemplateID:", "UniDB");
                templateIDItem.RelatedComponent = m_parent.Component;
                actionManagerItems.Add(templateIDItem);
                
                return actionManagerItems;
            }
            #endregion
        }
    }
}
