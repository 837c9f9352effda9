namespace TemplatesDesigners {
    using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Data;
   
    using System.Collections;
    using System.Reflection;
    using System.Data.Common;
    using Belbetix.SmartDBForms;
    using Belbetix.SmartDBForms.Templates;

    /// <summary>
    /// Designer for template holders: it provides editable template regions, a preview toggle, and
    /// sample data rows for data-binding drop-downs.
    /// </summary>
    internal class BaseTemplatesDesigner : ControlDesigner, IDataBindingSchemaProvider, IDataSourceProvider
    {
        private BaseTemplatesHolder templatesHolder;
        private TemplateGroup templateGroup;
        /// <summary>
        /// Preview starts off, so templates open as editable regions.
        /// </summary>
        private bool previewEnabled = false;
        /// <summary>
        /// While this is set, content edited in a region is thrown away rather than stored.
        /// </summary>
        internal bool contentLocked = false;

        private DataBindItem.DataBindItemSchema schema;

        public override TemplateGroupCollection TemplateGroups
        {
            get
            {
                TemplateGroupCollection collection = base.TemplateGroups;

                if (this.IsPreviewEnabled())
                {
                    return collection;
                }


                // The template group is added only while editing, as the template regions are,
                // and the cached group instance is reused.
                collection.Add(GetTemplateGroup());
                return collection;
            }
        }

        private TemplateGroup GetTemplateGroup()
        {
            // Built once and cached; descriptors added to the holder later are not picked up.
            if (this.templateGroup == null)
            {
                this.templateGroup = new TemplateGroup("Templates");
                foreach (BaseTemplatesHolder.TemplateDescriptor descriptor in templatesHolder.TemplateDescriptors)
                {
                    // Each definition is tied to the holder and to the template property named by
                    // the descriptor.
                    TemplateDefinition definition = new TemplateDefinition(this, descriptor.DisplayName, templatesHolder, descriptor.PropertyName, false);
                    definition.SupportsDataBinding = true;
                    this.templateGroup.AddTemplateDefinition(definition);
                }
            }
            return this.templateGroup;
        }

        private void MarkDirty(bool value)
        {
            // Make sure ASP.NET reparses the file when the designer is updated. 
            Tag.SetDirty(value);
        }

        public override void Initialize(IComponent component)
        {
            // Keep the templates holder that this designer works on.
            templatesHolder = (BaseTemplatesHolder)component;

            // MUST call base.Initialize after the above operations, 
            // otherwise the template editing regions will not update
            // at design time.
            base.Initialize(component);

            // Set template editing to ON when the designer is 
            // first loaded. 
            this.SetViewFlags(ViewFlags.TemplateEditing, true);
        }


        // Defines the designer action lists that are used to create the
        // smart tag for the designer.
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                try
                {
                    WebHelpers.WebHelper.CheckExpiration();
                }
                catch (System.Exception e)
                {
                    throw e;
                }

                // Create a new collection to which you can add other lists. 
                DesignerActionListCollection lists = new DesignerActionListCollection();

                // Get the existing designer action lists. 
                DesignerActionListCollection designerActionLists = base.ActionLists;

                // Add the existing designer action lists to the new designer action lists collection.
                lists.AddRange(designerActionLists);

                // Create a new designer action for this designer and add it to the collection.
                DesignerActionList actionList2 = new BaseTemplatesActionList(this);
                lists.Add(actionList2);

                return lists;
            }
        }

        // Refresh the component's properties when one of its template properties changes.
        public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Whole-component changes carry no member and go straight to base.
            if (e.Member == null) {
                base.OnComponentChanged(sender, e);
                return;
            }

            bool hasChanged = false;

            foreach (BaseTemplatesHolder.TemplateDescriptor template in templatesHolder.TemplateDescriptors) {

                // Only a change to one of the template properties refreshes the type descriptor,
                // so the property lists are rebuilt.
                if (e.Member.Name == template.PropertyName) 
                {
                    hasChanged = true;
                }
            }

            if (hasChanged) {
                System.ComponentModel.TypeDescriptor.Refresh(this.Component);
            }
            base.OnComponentChanged(sender, e);
        }

        // Use the control itself rather than a preview copy.
        protected override bool UsePreviewControl
        {
            get
            {
                return false;
            }
        }


        protected bool IsPreviewEnabled()
        {
            return this.previewEnabled;
        }

        protected void SetPreviewEnabled(bool value)
        {
            this.previewEnabled = value;
        }



        // Creates an editable designer region for each template.
        private void AddTemplateRegions(DesignerRegionCollection regions)
        {

            // Select all the TemplateDefinition objects in TemplateGroups
            TemplateDefinition[] templateDefinition = this.GetTemplateGroup().Templates;

            // Loop over the template instances, and create a designer region
            // for each one. All regions are stored to the DesignerRegionCollection
            // for template processing in the base class.
            foreach (TemplateDefinition templatedef in templateDefinition)
            {
                TemplatedEditableDesignerRegion regionRHTemplate = new TemplatedEditableDesignerRegion(templatedef);
                regionRHTemplate.UserData = templatedef.TemplatePropertyName; regions.Add(regionRHTemplate);
            }
        }

        // Gets custom HTML for the control to display. In a templated control, you
        // will call DataBind() on your control to attempt to get the control to 
        // bind to your data to display at design-time. Since you have bound to data,
        // your control may take a different height than if it were just blank and you 
        // do not bind to data.
        public override string GetDesignTimeHtml()
        {
            try
            {
                WebHelpers.WebHelper.CheckExpiration();
            }
            catch (System.Exception e)
            {
                throw e;
            }

            // Cause the control to perform any special rendering that is 
            // handled when the control is bound to data. Web server controls 
            // often handle the DataBinding event to produce special rendered content. 
            // Try to bind to any data so that the control has the option of displaying 
            // the schema at design time.
            this.ViewControl.DataBind();

            // Return the control display content as HTML.
            return base.GetDesignTimeHtml();
        }

        // When preview is off, add the template regions before rendering the control.
        public override string GetDesignTimeHtml(DesignerRegionCollection regions)
        {

            try
            {
                WebHelpers.WebHelper.CheckExpiration();
            }
            catch (System.Exception e)
            {
                throw e;
            }


            // Regions are added only when preview is off, so preview shows read-only rendered
            // output.
            if (!this.IsPreviewEnabled())
            {
                AddTemplateRegions(regions);
                return GetDesignTimeHtml();
            }
            return GetDesignTimeHtml();
        }

        // Call back method for updating the HTML in the designer after the template's default value is 
        // edited using in-place editing in the designer. The HTML for the control is returned.
        public override string GetEditableDesignerRegionContent(EditableDesignerRegion region)
        {


            EditableDesignerRegion selectedRegion = region;

            // Get the IDesignerHost from the controlDesigner's component.
            IDesignerHost host;
            // A sited component with an IDesignerHost is needed; UserData holds the property name
            // set in AddTemplateRegions.
            host = (IDesignerHost)this.Component.Site.GetService(typeof(IDesignerHost));

            // Get the property name stored for the region.
            string pName = (string)selectedRegion.UserData;

            // Get the property of the control to set with the name nae of the property name.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(this.Component)[pName];

            // Get the ITemplate type value for the property specified in the UserData.
            ITemplate tempVal = (ITemplate)prop.GetValue(this.Component);

            // Return the template value for the property.
            return ControlPersister.PersistTemplate(tempVal, host);
        }

        // Control customization code in this method fires when in-place editing ends and 
        // property values are updated.
        public override void SetEditableDesignerRegionContent(EditableDesignerRegion region, string content)
        {
            if (contentLocked)
            {
                return;
            }

            EditableDesignerRegion selectedRegion = region;

            // Get the IDesignerHost from the controlDesigner's component.
            IDesignerHost host;
            host = (IDesignerHost)this.Component.Site.GetService(typeof(IDesignerHost));

            // Create a template object from the in place edited template content.
            ITemplate template = ControlParser.ParseTemplate(host, content);

            // Get the property name stored for the region.
            string pname = (string)selectedRegion.UserData;

            // Get the property of the control to set with the name nae of the property name.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(this.Component)[pname];

            // Set the value of the property to the template.
            DesignerTransaction dt = host.CreateTransaction("SetEditableDesignerRegionContent");
            try
            {
                // Set the value for the identified property to the template.
                prop.SetValue(this.Component, template);
                dt.Commit();
                // Marking the tag dirty only after commit keeps a cancelled edit from forcing a
                // reparse.
                this.MarkDirty(true);
            }
            catch (Exception)
            {
                dt.Cancel();
                throw;
            }
        }

        // Provides a mechanism for a control designer to supply resolved data sources that can 
        // be shown at design time based on the date source configuration of a control.
        IEnumerable IDataSourceProvider.GetResolvedSelectedDataSource() {

            DataTable table = new DataTable();
          
            // The list is empty, so the sample table comes only from the schema DesignTimeData
            // finds for it.
            SampleDataList sampleData = new SampleDataList();
          
            
            table = DesignTimeData.CreateSampleDataTable(sampleData);

            // One sample row is enough to bind the templates while keeping the preview small.
            return DesignTimeData.GetDesignTimeDataSource(table, 1);
        }

        object IDataSourceProvider.GetSelectedDataSource()
        {
            return ((IDataSourceProvider)this).GetResolvedSelectedDataSource();

        }

        IDataSourceViewSchema IDataBindingSchemaProvider.Schema {
            get {
                if (this.schema == null)
                {
                    this.schema = new DataBindItem.DataBindItemSchema(typeof(DataBindItem));
                }

                // The foreign-key flag is applied on every read, so the schema follows the
                // holder's current setting without being rebuilt.
                this.schema.SetSupportsForeignKey(this.templatesHolder.SupportsForeignKey);
                return schema;
            }
        }

        bool IDataBindingSchemaProvider.CanRefreshSchema
        {
            get
            {
                // The schema is fixed by the DataBindItem type, so refreshing is not offered and
                // RefreshSchema does nothing.
                return false;
            }
        }
        void IDataBindingSchemaProvider.RefreshSchema(bool preferSilent)
        {
        }







        
        class BaseTemplatesActionList : DesignerActionList
        {
            private BaseTemplatesDesigner designer;


            public BaseTemplatesActionList(BaseTemplatesDesigner designer) :
                base(designer.Component)
            {

                // Store a reference to the designer that created this action list.
                // Use this reference to call methods on the designer from the 
                // action list.
                if (designer == null) throw new ArgumentNullException("designer");
                this.designer = designer;
            }

            public override bool AutoShow
            {
                get
                {
                    return true;
                }
            }

            // Define properties that are called by the smart tag.
            [DoNotObfuscate]
            public bool Preview
            {
                get
                {
                    return designer.IsPreviewEnabled();
                }
                set
                {
                    designer.SetPreviewEnabled(value);
                    // The HTML is refreshed at once so the regions show or hide as soon as the
                    // toggle changes.
                    designer.UpdateDesignTimeHtml();


                }
            }

            // Define properties that are called by the smart tag.
            [DoNotObfuscate]
            public bool SupportsForeignKey
            {
                get
                {
                    return ((BaseTemplatesHolder)designer.Component).SupportsForeignKey;
                }
                set
                {
                    // Descriptor lookup by type; the component must be a BaseTemplatesHolder for
                    // SetValue to work.
                    PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(BaseTemplatesHolder))["SupportsForeignKey"];
                    descriptor.SetValue(designer.Component, value);
                }
            }

            // This method returns to the designer a collection of smart tag action items.
            public override DesignerActionItemCollection GetSortedActionItems()
            {

                DesignerActionItemCollection items = new DesignerActionItemCollection();

                DesignerActionItem fkItem = new DesignerActionPropertyItem(
                    "SupportsForeignKey", "Foreign key bindings",
                    "ForeignKey");
                items.Add(fkItem);

                DesignerActionItem previewItem = new DesignerActionPropertyItem(
                    "Preview", "Preview",
                    "Preview");
                items.Add(previewItem);

                return items;
            }
        }

        /// <summary>
        /// The typed indexer returns DataBindItem, which gives DesignTimeData an element type for
        /// building the sample columns.
        /// </summary>
        private class SampleDataList : ArrayList
        {
            public new DataBindItem this[int index]
            {
                get
                {
                    return (DataBindItem)base[index];
                }
                set
                {
                    base[index] = value;
                }
            }
        }
      
    }


}
