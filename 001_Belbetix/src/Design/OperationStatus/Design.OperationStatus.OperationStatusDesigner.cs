/*
 * Supplies design-time support for the OperationStatus control: a smart-tag action list, two
 * editable templates (SuccessTemplate and ErrorTemplate), a custom converter on ControlIDToHandle
 * and a fixed data-binding schema. Initialize must run first, because it stores the component that
 * the ControlIDToHandle getter, the template group and the inline-template methods read. The
 * nested action list forwards its property and menu methods to the designer. The designer writes
 * values through property descriptors and fills a template with markup produced by another
 * designer after asking the user to confirm.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;

namespace Design.OperationStatus
{
	/// <summary>
	/// Implements IDataBindingSchemaProvider so the template editor can see the fields of
	/// OperationStatus.DataItemClass when binding controls inside the templates.
	/// </summary>
	internal class OperationStatusDesigner : System.Web.UI.Design.ControlDesigner, IDataBindingSchemaProvider
    {        
        /// <summary>
        /// Typed reference to the designed control, assigned in Initialize and null before that, so
        /// any member that reads it must not run earlier.
        /// </summary>
        private Belbetix.SmartDBForms.OperationStatus designerOperationStatus;

        /// <summary>
        /// The list of actions we support.
        /// </summary>
        public override DesignerActionListCollection ActionLists {
            // Every access first runs CheckExpiration. If it raises an exception, that exception
            // is rethrown and no action list is built.
            get {
                try {
                    WebHelpers.WebHelper.CheckExpiration();
                }
                catch (Exception ex) {
                    throw ex;
                }

                // Framework actions are added to the collection first and the
                // OperationStatusActionList last.
                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                DesignerActionListCollection framewworkActionList = base.ActionLists;
                actionLists.AddRange(framewworkActionList);

                DesignerActionList griDesignerLists = new OperationStatusActionList(this);
                actionLists.Add(griDesignerLists);

                return actionLists;
            }
        }

        /// <summary>
        /// Returning true makes the base ControlDesigner render from a preview copy of the control
        /// (ViewControl) rather than from the component itself.
        /// </summary>
        protected override bool UsePreviewControl {
            get {
                return true;
            }
        }
               
        /// <summary>
        /// Uses the same CheckExpiration gate as ActionLists. Otherwise the base rendering is
        /// returned unchanged.
        /// </summary>
        public override string GetDesignTimeHtml() {
            try {
                WebHelpers.WebHelper.CheckExpiration();
            }
            catch (Exception ex) {
                throw ex;
            }

            string markup = base.GetDesignTimeHtml();
            return markup;
        }
                            
        /// <summary>
        /// The component is stored before base.Initialize runs. A component that is not an
        /// OperationStatus makes the cast throw. The TemplateEditing flag turns on template
        /// editing, so the groups from TemplateGroups are offered.
        /// </summary>
        public override void Initialize(IComponent component) {
            designerOperationStatus = (Belbetix.SmartDBForms.OperationStatus)component;
            base.Initialize(component);
            SetViewFlags(ViewFlags.TemplateEditing, true);
        }

        /// <summary>
        /// MyTemplateGroup is built once and then reused, so each call adds that same cached
        /// instance to whatever base.TemplateGroups returns.
        /// </summary>
        public override TemplateGroupCollection TemplateGroups {
            get {
                TemplateGroupCollection collection = base.TemplateGroups;
                // add our customized template group
                collection.Add(MyTemplateGroup);
                return collection;
            }
        }

        /// <summary>
        /// Replaces the ControlIDToHandle descriptor with one created for this designer's type that
        /// carries the SmartDBViewSelectionFilter converter. The property grid then reads and
        /// writes through the designer's own ControlIDToHandle property below.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties) {
            base.PreFilterProperties(properties);
       
            PropertyDescriptor propDescriptor;          
            
            propDescriptor = (PropertyDescriptor)properties["ControlIDToHandle"];
            propDescriptor = TypeDescriptor.CreateProperty(this.GetType(),
                propDescriptor,
                new Attribute[] { new TypeConverterAttribute(typeof(SmartDBViewFilters.SmartDBViewSelectionFilter))});
            properties["ControlIDToHandle"] = propDescriptor; 
                        
        }
        
        #region Property & SetProperty
        /// <summary>
        /// property fortement typé sur le ControlIDToHandle
        /// </summary>
        [DoNotObfuscate]
        public string ControlIDToHandle {
            get {
                // Reads the stored control directly, so Initialize must already have run.
                return designerOperationStatus.ControlIDToHandle;
            }
            set {
                // The converter's NotSelectedText entry is stored as an empty string, so that
                // placeholder text never reaches the control.
                if (value==SmartDBViewFilters.SmartDBViewSelectionFilter.NotSelectedText) {
                    value = string.Empty;
                }
                // Writing through the type's property descriptor, rather than assigning the field,
                // lets the designer host see the change as a component change.
                PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(typeof(Belbetix.SmartDBForms.OperationStatus))["ControlIDToHandle"];
                propDescriptor.SetValue(Component,value);
            }
        }
        #endregion                

        #region TemplateGroup
        /// <summary>
        /// Cache for MyTemplateGroup. It stays null until the group is first requested.
        /// </summary>
        TemplateGroup templateGroup;

        /// <summary>
        /// Built lazily on first access. Both templates take the ControlStyle of ViewControl, which
        /// is the preview copy because UsePreviewControl is true.
        /// </summary>
        private TemplateGroup MyTemplateGroup {
            get {
                if (templateGroup == null) {
                    templateGroup = new TemplateGroup("OperationStatus");

                    // define an editable template definition
                    TemplateDefinition templateDefinition = new TemplateDefinition(this, "SuccessTemplate", designerOperationStatus, "SuccessTemplate", ((Belbetix.SmartDBForms.OperationStatus)ViewControl).ControlStyle);
                    // Enables data binding for controls placed inside the SuccessTemplate.
                    templateDefinition.SupportsDataBinding = true;
                    templateGroup.AddTemplateDefinition(templateDefinition);

                    // Same pattern as above, this time for ErrorTemplate on the same control.
                    templateDefinition = new TemplateDefinition(this, "ErrorTemplate", designerOperationStatus, "ErrorTemplate", ((Belbetix.SmartDBForms.OperationStatus)ViewControl).ControlStyle);
                    templateDefinition.SupportsDataBinding = true;
                    templateGroup.AddTemplateDefinition(templateDefinition);
                }
                return templateGroup;
            }
        }

        #endregion

        #region Inline Templates
        /// <summary>
        /// Fills ErrorTemplate with the markup of an ErrorStatusTemplate.
        /// </summary>
        private void CreateErrorInlineTemplate() {
            CreateInlineTemplate(new ErrorTemplates.ErrorStatusTemplate(), "ErrorTemplate");
        }

        /// <summary>
        /// Fills SuccessTemplate with the markup of a SuccessMessageDesigner.
        /// </summary>
        private void CreateSuccessInlineTemplate() {
            CreateInlineTemplate(new Messages.Designers.SuccessMessageDesigner(), "SuccessTemplate");
        }

        /// <summary>
        /// Asks the user before overwriting. Any answer other than Yes, including No or Cancel,
        /// leaves the template untouched. When no IUIService is available, the template is
        /// overwritten without asking.
        /// </summary>
        private void CreateInlineTemplate(DataBoundTemplates.CompositeControlDesignerBase templateCreator, string templateName) {
            // The host may be null if the service is not offered. It is passed on to
            // SetTemplateProperty as it is.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            IUIService uiService = (IUIService)GetService(typeof(IUIService));
            if (uiService != null) {
                if (uiService.ShowMessage("The current " + templateName + " will be overridden. Are you sure?"
                            , designerOperationStatus.GetType().Name, MessageBoxButtons.YesNoCancel) !=
                            DialogResult.Yes) {

                    return;
                }
            }

            // The helper designer produces the markup, which is written into the template property
            // named by templateName on the component.
            string htmlDef = templateCreator.GetDesignTimeMarkup();

            WebHelpers.WebHelper.SetTemplateProperty(htmlDef,
                this,
                host,
                Component,
                templateName,
                false);
        }
        #endregion

        #region IDataBindingSchemaProvider Members
        
        /// <summary>
        /// Schema built on first use, then reused for every later request.
        /// </summary>
        DesignHelpers.AboutBoxHelper.DataBindingSchema schema;

        /// <summary>
        /// Refreshing is not supported, which is why RefreshSchema below does nothing.
        /// </summary>
        bool IDataBindingSchemaProvider.CanRefreshSchema {
            get {
                return false;
            }
        }

        void IDataBindingSchemaProvider.RefreshSchema(bool preferSilent) {
        }

        /// <summary>
        /// Describes OperationStatus.DataItemClass. It is created once and the same instance is
        /// returned afterwards.
        /// </summary>
        IDataSourceViewSchema IDataBindingSchemaProvider.Schema {
            get {
                if (schema == null) {
                    schema = new DesignHelpers.AboutBoxHelper.DataBindingSchema(typeof(Belbetix.SmartDBForms.OperationStatus.DataItemClass));
                }           
                return schema;
            }
        }
        #endregion

		/// <summary>
		/// Smart-tag panel for the designer. Every property and method it exposes simply forwards
		/// to the outer designer.
		/// </summary>
		internal class OperationStatusActionList : DesignerActionList {
            
            private OperationStatusDesigner designer;
            
			/// <summary>
			/// Contractor
			/// </summary>
			/// <param name="designer"></param>
			public OperationStatusActionList(OperationStatusDesigner designer)
                : base(designer.Component) {
				if (designer == null) {
					throw new ArgumentNullException("designer");
				}

                this.designer = designer;
			}

            public OperationStatusDesigner GetDesigner() {
                return designer;
            }

            /// <summary>
            /// Return true for AutoShow to make the drop down menu show itself when it is loaded.
            /// Since the instance of our class is contained by the weakly referenced DesignerActionListCollection term it won't be garabage 
            /// collected. Also note that the collection will only be created when ActionLists.Add() method is called.
            /// </summary>
            public override bool AutoShow {
                // True makes the smart-tag panel open automatically when the control is placed.
                get {
                    return true;
                }
            }
			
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
                // The item names must match the public members of this class exactly, because the
                // action service looks them up by name. The trailing true also lists the two
                // template commands as designer verbs.
                DesignerActionItemCollection actionManagerItems = new DesignerActionItemCollection();

                DesignerActionPropertyItem controlToHandleItem = new DesignerActionPropertyItem("ControlIDToHandle", "Control To Handle:", "smartDBforms");
                actionManagerItems.Add(controlToHandleItem);

                DesignerActionMethodItem method = new DesignerActionMethodItem(this, "CreateSuccessTemplate", "Create Success Inline Template", "Templates", true);
                actionManagerItems.Add(method);

                method = new DesignerActionMethodItem(this, "CreateErrorTemplate", "Create Error Inline Template", "Templates", true);
                actionManagerItems.Add(method);   


                return actionManagerItems;
			}

            /// <summary>
            /// The control to handle for this designer action list.
            /// </summary>
            [TypeConverter(typeof(SmartDBViewFilters.SmartDBViewSelectionFilter))]
            [DoNotObfuscate]
            public string ControlIDToHandle {
                // Forwarding keeps the NotSelectedText mapping and the descriptor-based write in
                // force for edits made from the smart tag.
                get { 
                    return designer.ControlIDToHandle; 
                }
                set {
                    designer.ControlIDToHandle = value;
                }
            }

            [DoNotObfuscate]
            public void CreateSuccessTemplate() {
                // A nested class may call the outer designer's private method. The method prompts
                // the user before replacing SuccessTemplate.
                this.GetDesigner().CreateSuccessInlineTemplate();
            }

            [DoNotObfuscate]
            public void CreateErrorTemplate() {
                // Prompts the user before replacing ErrorTemplate.
                this.GetDesigner().CreateErrorInlineTemplate();
            }

            [DoNotObfuscate]
            public void ShowAboutBox() {
                DesignHelpers.AboutBoxHelper.ShowAboutBox(GetDesigner().Component);                
            }
        }
    }
}
