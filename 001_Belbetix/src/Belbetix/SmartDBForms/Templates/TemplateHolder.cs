/*
 * Holds one data field's edit, read-only and label templates and decides which of them to
 * instantiate for a given view mode. Rendering and value extraction both call
 * UseReadonlyTemplateInsteadOfEdit with the same arguments, so values are read only from the
 * template that was rendered as editable. When a label is shown, the label template comes from
 * this holder or from a LabelHolder named by LabelTemplateID. The label and the content are then
 * placed either by a new DefaultLayoutRenderer or by a LayoutHolder named by LayoutTemplateID, and
 * both IDs are resolved with FindControl on this control's Parent. Extracted values pass through
 * the ExtractingValues event before they are returned, and custom commands are re-raised as the
 * CustomCommand event, each with its own argument class defined below.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Collections.Specialized;
using System.Drawing;

using ControlTemplates;
using LayoutRenderers;
using TemplateContainers;
using TemplateHolderDesigners;
using WebHelpers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// Summary description for TemplateHolder.
    /// </summary>
    [
    Description("TemplateHolder represents a set of a readonly, edit and label templates that are used for displaying and editing data."),
    ToolboxData("<{0}:TemplateHolder runat=server></{0}:TemplateHolder>"),
    Designer(typeof(TemplateHolderDesigner))
    ]
    public class TemplateHolder : BaseTemplatesHolder, 
            IDataFieldTemplate, 
            INamingContainer
    {
        /// <summary>
        /// Used as the label only while LabelTemplateID is empty; otherwise the named LabelHolder's
        /// template replaces it.
        /// </summary>
        private ITemplate label = null;
        private ITemplate editcontent = null; 
        private ITemplate readonlycontent = null;
        /// <summary>
        /// False by default, so Edit mode renders the edit template unless another rule in
        /// UseReadonlyTemplateInsteadOfEdit applies.
        /// </summary>
        private bool bUseReadonlyWhenUpdating = false;
        /// <summary>
        /// False by default; this rule only affects Insert mode.
        /// </summary>
        private bool bUseReadonlyWhenInserting = false;
        /// <summary>
        /// Empty selects a DefaultLayoutRenderer; a non-empty value is resolved to a LayoutHolder
        /// on every labelled instantiation, not cached.
        /// </summary>
        private string strLayoutTemplateID = string.Empty;
        /// <summary>
        /// Empty selects this holder's own LabelTemplate; a non-empty value must name a LabelHolder
        /// reachable from the Parent.
        /// </summary>
        private string strLabelTemplateID = string.Empty;
        /// <summary>
        /// True by default, so primary key fields show the read-only template in Edit mode; it has
        /// no effect in Insert mode.
        /// </summary>
        private bool bPrimaryKeysReadonlyWhenUpdating = true;
        /// <summary>
        /// True by default, so a field the caller flags as read-only gets the read-only template in
        /// every mode, Insert included.
        /// </summary>
        private bool bUseReadonlyForReadonlyFields = true;

        
        public TemplateHolder()
        {
        }

        #region IDataFieldTemplate Members

    

        /// <summary>
        /// Builds the field's UI inside container: it picks the read-only or edit template and then
        /// either hands it with the label to a layout or instantiates it alone.
        /// </summary>
        void IDataFieldTemplate.InstantiateIn(
            Control container, bool bShowLabel, SmartDBViewMode mode, 
            bool bPrimaryKeyField, 
            bool bReadonlyField, 
            bool bForceReadonlyInEdit,
            bool bForceReadonlyInInsert)
        {
            // Runs before any template work; if it throws, the exception reaches the caller and
            // nothing is added to container.
            try
            {
                WebHelper.CheckExpiration();
            }
            catch (Exception err)
            {
                throw err;
            }

            ITemplate templateUsed = null;
            // Example: mode Edit, bPrimaryKeyField true and default properties gives true, so the
            // read-only template is used.
            bool bUseReadonly = UseReadonlyTemplateInsteadOfEdit(mode, 
                bPrimaryKeyField, 
                bReadonlyField, 
                bForceReadonlyInEdit,
                bForceReadonlyInInsert);
            if (bUseReadonly)
            {
                // May be null when ReadOnlyTemplate was never set; the layout branch passes it on
                // as is.
                templateUsed = ReadOnlyTemplate;
            }
            else
            {
                templateUsed = EditTemplate;
            }
            
            // In the labelled path the layout object decides where label and content go, and
            // either template argument may be null.
            if (bShowLabel)
            {
                ITemplate lblTemplInst = GetLabelTemplateInstanceToShow();
                ITemplatePairInstantiator layout = GetLayoutInstanceToUse();

                // When LayoutTemplateID names a missing control or a control of another type, the
                // lookup throws HttpException before this call.
                layout.InstantiateIn(container, lblTemplInst, templateUsed);
            }
            else
            {
                // Without a label, an unset template leaves container empty instead of failing.
                if (templateUsed != null)
                {
                    templateUsed.InstantiateIn(container);
                }
            }
        }

        /// <summary>
        /// Renders only the label, using the same source rule as the labelled path of
        /// InstantiateIn.
        /// </summary>
        void IDataFieldTemplate.InstantiateLabelIn(Control container)
        {
            try
            {
                WebHelper.CheckExpiration();
            }
            catch (Exception err)
            {
                throw err;
            }

            ITemplate lblTempl = GetLabelTemplateInstanceToShow();
            // Null when the own LabelTemplate is unset and no LabelTemplateID is given, or when
            // the named LabelHolder has none.
            if (lblTempl != null)
            {
                lblTempl.InstantiateIn(container);
            }
        }

        /// <summary>
        /// Returns the values to save for this field: an empty dictionary for read-only rendering,
        /// otherwise the edit template's bound values after ExtractingValues handlers have seen
        /// them.
        /// </summary>
        IOrderedDictionary IDataFieldTemplate.ExtractValues(Control container, SmartDBViewMode mode,  
            bool bPrimaryKeyField, 
            bool bReadonlyField, 
            bool bForceReadonlyInEdit,
            bool bForceReadonlyInInsert)
        {
            try
            {
                WebHelper.CheckExpiration();
            }
            catch (Exception err)
            {
                throw err;
            }

            // Must repeat the decision made at render time with the same arguments; a mismatch
            // would read values from controls the read-only template never created.
            bool bUseReadonly = UseReadonlyTemplateInsteadOfEdit(mode, 
                bPrimaryKeyField, 
                bReadonlyField, 
                bForceReadonlyInEdit,
                bForceReadonlyInInsert);
            if ( bUseReadonly )
            {
                // Returns before OnExtractingValues, so handlers are never raised for fields shown
                // read-only.
                return new System.Collections.Specialized.OrderedDictionary();
            }

            // Starting value when the edit template cannot extract anything, so handlers always
            // get a non-null dictionary unless the bindable template returns null.
            IOrderedDictionary newValues = new OrderedDictionary();

            // Only templates that implement IBindableTemplate, such as ones built with two-way
            // Bind expressions, supply values here; others leave the dictionary empty.
            IBindableTemplate bindable_edit = EditTemplate as IBindableTemplate;
            if ( bindable_edit != null )
            {
                newValues = bindable_edit.ExtractValues(container);
            }

            // The event args hold the same dictionary object, so handlers can change entries
            // through Value or FKValue and the return below reflects their edits.
            TemplateHolderExtractingEventArgs e = 
                new TemplateHolderExtractingEventArgs(newValues, container, mode);
            OnExtractingValues(e);
            return e.ExtractedValues;
        }

        #endregion

        /// <summary>
        /// A one-way template whose container type is IDataBindingContainer; it is used only for
        /// display.
        /// </summary>
        [
        Browsable(false), PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(IDataBindingContainer), BindingDirection.OneWay)
        ]
        
        public System.Web.UI.ITemplate LabelTemplate
        {
            get
            { 
                return label; 
            }
            set 
            { 
                label = value; 
            }
        }

        /// <summary>
        /// Declared two-way with SmartDBControl as its container, which is what lets ExtractValues
        /// obtain values from it through IBindableTemplate.
        /// </summary>
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(SmartDBControl), BindingDirection.TwoWay)
        ]
        public System.Web.UI.ITemplate EditTemplate
        {
            get
            { 
                return editcontent;
            }
            set 
            {
                editcontent = value;
            }
        }

        /// <summary>
        /// One-way only; ExtractValues never reads from it.
        /// </summary>
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(SmartDBControl), BindingDirection.OneWay)
        ]
        public System.Web.UI.ITemplate ReadOnlyTemplate
        {
            get
            { 
                return readonlycontent; 
            }
            set 
            {
                readonlycontent = value;
            }
        }

        /// <summary>
        /// Set in markup to share one LayoutHolder among several TemplateHolders under the same
        /// Parent.
        /// </summary>
        [DefaultValue(""), System.Web.UI.Themeable(false),
        Category("smartDBforms.NET properties"), 
        Description("The ID of the LayoutHolder, which specifies the layout of the label part and content part.")]
        public string LayoutTemplateID
        {
            get {return strLayoutTemplateID;}
            set {strLayoutTemplateID = value;}
        }
        
        [DefaultValue(""), System.Web.UI.Themeable(false), 
        Category("smartDBforms.NET properties"), 
        Description("The ID of the LabelHolder, whose LabelTemplate to use, instead of the own LabelTemplate")]
        public string LabelTemplateID
        {
            get {return strLabelTemplateID;}
            set {strLabelTemplateID = value;}
        }

        /// <summary>
        /// Combined with the caller's bForceReadonlyInEdit by OR, so either one alone makes Edit
        /// mode read-only.
        /// </summary>
        [ DefaultValue(false), System.Web.UI.Themeable(false),
        Bindable(true), Category("smartDBforms.NET properties"),
        Description("Specifies if in update mode the ReadOnlyTemplate will be used instead of the EditTemplate.")
        ]
        public bool UseReadonlyWhenUpdating
        {
            get {return bUseReadonlyWhenUpdating;}
            set {bUseReadonlyWhenUpdating = value;}
        }

        /// <summary>
        /// Combined with bForceReadonlyInInsert by OR in Insert mode.
        /// </summary>
        [DefaultValue(false), System.Web.UI.Themeable(false),
        Bindable(true), Category("smartDBforms.NET properties"),
        Description("Specifies if in inset mode the ReadOnlyTemplate will be used instead of the EditTemplate.")
        ]
        public bool UseReadonlyWhenInserting
        {
            get {return bUseReadonlyWhenInserting;}
            set {bUseReadonlyWhenInserting = value;}
        }

        /// <summary>
        /// Only checked when mode is Edit and the caller flags the field as a primary key.
        /// </summary>
        [DefaultValue(true), System.Web.UI.Themeable(false),
        Bindable(true), Category("smartDBforms.NET properties"),
        Description("Specifies if the primary key fields should be readonly in update mode. By default this is true. The ReadOnlyTemplate will be used instead of the EditTemplate.")
        ]
        public bool PrimaryKeysReadonlyWhenUpdating
        {
            get {return bPrimaryKeysReadonlyWhenUpdating;}
            set {bPrimaryKeysReadonlyWhenUpdating = value;}
        }

        /// <summary>
        /// Independent of mode; setting it false lets read-only fields use the edit template unless
        /// another rule applies.
        /// </summary>
        [DefaultValue(true), System.Web.UI.Themeable(false),
        Bindable(true), Category("smartDBforms.NET properties"),
        Description("Specifies if the Readonly template should always be used for readonly fields.")
        ]
        public bool UseReadonlyForReadonlyFields
        {
            get {return bUseReadonlyForReadonlyFields;}
            set {bUseReadonlyForReadonlyFields = value;}
        }

        
        /// <summary>
        /// Returns three descriptors in the fixed order edit, read-only, label, each pairing the
        /// current template with a display name and the property name.
        /// </summary>
        internal override BaseTemplatesHolder.TemplateDescriptor[] TemplateDescriptors
        {
            get
            {
                ArrayList list = new ArrayList();
                
                TemplateDescriptor adddescriptor = null;
                
                adddescriptor = new TemplateDescriptor(
                    this.EditTemplate, 
                    "Edit Template", 
                    "EditTemplate");
                list.Add(adddescriptor);
                            
                adddescriptor = new TemplateDescriptor(
                    this.ReadOnlyTemplate, 
                    "Read-only Template", 
                    "ReadOnlyTemplate");
                list.Add(adddescriptor);
                            
                adddescriptor = new TemplateDescriptor(
                    this.LabelTemplate, 
                    "Label Template", 
                    "LabelTemplate");
                list.Add(adddescriptor);
                            
                // ToArray with a type argument returns a TemplateDescriptor[] that the cast
                // accepts; the untyped overload would return object[].
                return (TemplateDescriptor[])list.ToArray(typeof(TemplateDescriptor));
            }
        }

        internal override Color HeaderBackground
        {
            get
            {
                // Fixed RGB value returned by every instance.
                return Color.FromArgb(198, 210, 235);
            }
        }

        internal override string HeaderBackgroundImageURL
        {
            get
            {
                // DesignMode is passed along so the helper can resolve the image both at design
                // time and at run time.
                return WebHelper.GetResourceUrl(
                    "HeaderBackground.gif", this, DesignMode);
            }
        }

        internal override string HeaderIconImageURL
        {
            get
            {
                return WebHelper.GetResourceUrl(
                    "Belbetix.SmartDBForms.Templates.TemplateHolder.gif", this, DesignMode);
            }
        }

        /// <summary>
        /// The scope for LayoutTemplateID and LabelTemplateID lookups; holders referenced by ID
        /// must be reachable through FindControl on this Parent.
        /// </summary>
        Control GetContainingControl()
        {

            return this.Parent;
        }

        /// <summary>
        /// Resolves a LabelHolder by ID and rejects null or empty IDs as well as controls that are
        /// missing or of another type.
        /// </summary>
        LabelHolder GetLabelHolder_ByID_InContainingControl(string strID)
        {
            if (strID == null || strID == string.Empty)
            {
                throw new ArgumentNullException("strID == null");
            }

            Control containingControl = GetContainingControl();

            Control foundCtrl = containingControl.FindControl(strID);
            // A control with the right ID but another type is treated the same as a missing one.
            if (foundCtrl == null || !(foundCtrl is LabelHolder))
            {
                throw new HttpException("LayoutHolder with ID =" + strID + " could not be found in UserControl with ID=" + containingControl.ID);
            }

            return (LabelHolder)foundCtrl;
        }

        /// <summary>
        /// Same checks as the LabelHolder lookup, but returns a LayoutHolder.
        /// </summary>
        LayoutHolder GetLayoutHolder_ByID_InContainingControl(string strID)
        {
            if (strID == null || strID == string.Empty)
            {
                throw new ArgumentNullException("strID == null");
            }

            Control containingControl = GetContainingControl();
             
            Control foundCtrl = containingControl.FindControl(strID);
            if (foundCtrl == null || !(foundCtrl is LayoutHolder))
            {
                throw new HttpException("LayoutHolder with ID =" + strID + " could not be found in UserControl with ID=" + containingControl.ID);
            }

            return (LayoutHolder)foundCtrl;
        }

        /// <summary>
        /// Returns a fresh DefaultLayoutRenderer for each call when no ID is set; otherwise returns
        /// the LayoutHolder found under the Parent.
        /// </summary>
        ITemplatePairInstantiator GetLayoutInstanceToUse()
        {
            
            ITemplatePairInstantiator ilayout = null;
            if (string.IsNullOrEmpty(LayoutTemplateID))
            {
                ilayout = new DefaultLayoutRenderer();
            }
            else
            {
                LayoutHolder fromHolder = GetLayoutHolder_ByID_InContainingControl(LayoutTemplateID);
                ilayout = fromHolder;
            }

            return ilayout;
        }

        /// <summary>
        /// The ID takes priority: when LabelTemplateID is set, this holder's own LabelTemplate is
        /// ignored even if it is assigned.
        /// </summary>
        ITemplate GetLabelTemplateInstanceToShow()
        {
            ITemplate labelTempl = null;
            if (string.IsNullOrEmpty(LabelTemplateID))
            {
                labelTempl = LabelTemplate;
            }
            else
            {
                LabelHolder fromHolder = GetLabelHolder_ByID_InContainingControl(LabelTemplateID);
                labelTempl = fromHolder.LabelTemplate;
            }

            return labelTempl;
        }

        /// <summary>
        /// True when the read-only template should be used. Example: mode Insert with
        /// bPrimaryKeyField true and no forcing gives false, because the primary key rule applies
        /// only in Edit. A read-only field gives true in any mode while
        /// UseReadonlyForReadonlyFields is true.
        /// </summary>
        bool UseReadonlyTemplateInsteadOfEdit(SmartDBViewMode mode, 
            bool bPrimaryKeyField, bool bReadonlyField, bool bForceReadonlyInEdit, bool bForceReadonlyInInsert)
        {
            // ReadOnly mode always yields true whatever the flags; each of the other clauses can
            // only add more read-only cases.
            bool bUseReadonly = ((mode == SmartDBViewMode.ReadOnly) ||
                
                                ((mode == SmartDBViewMode.Edit) && 
                                    (this.bUseReadonlyWhenUpdating || bForceReadonlyInEdit)) ||
                
                                ((mode == SmartDBViewMode.Edit) && 
                                    bPrimaryKeyField && 
                                    (this.PrimaryKeysReadonlyWhenUpdating)) ||
                
                                ((mode == SmartDBViewMode.Insert) && 
                                    (this.UseReadonlyWhenInserting || bForceReadonlyInInsert))||
                
                                (bReadonlyField && this.UseReadonlyForReadonlyFields)
                );

            return bUseReadonly;
        }

        
        /// <summary>
        /// Fires when the current values need to be extracted.
        /// </summary>
        [Description("Fires when the current values need to be extracted."),
        Category("smartDBforms.NET events")]
        public event TemplateHolderExtractingEventHandler ExtractingValues;

        /// <summary>
        /// Raises the ExtractingValues event.
        /// </summary>
        protected virtual void OnExtractingValues(TemplateHolderExtractingEventArgs e)
        {
            // Without subscribers the extracted values are returned unchanged.
            if (ExtractingValues != null)
            {
                ExtractingValues(this, e);
            }
        }

        /// <summary>
        /// Entry point used by the owning control to deliver a command; it only re-raises it as
        /// CustomCommand.
        /// </summary>
        void IDataFieldTemplate.SendCustomCommand(TemplateHolderCustomCommandArgs args)
        {
            this.OnCustomCommand(args);
        }

        /// <summary>
        /// Fires when the containing BaseSmartDBControl sends custom command.
        /// </summary>
        [Description("Fires when the containing BaseSmartDBControl sends custom command."),
        Category("smartDBforms.NET events")]
        public event TemplateHolderCustomCommandHandler CustomCommand;

        /// <summary>
        /// Raises the CustomCommand event.
        /// </summary>
        protected virtual internal void OnCustomCommand(TemplateHolderCustomCommandArgs e)
        {
            // Without subscribers the command is ignored.
            if (CustomCommand != null)
            {
                CustomCommand(this, e);
            }
        }
    }

    /// <summary>
    /// TemplateHolderCustomCommandArgs Class.
    /// </summary>
    public class TemplateHolderCustomCommandArgs : EventArgs
    {
        Control container;
        CustomCommand command;
        /// <summary>
        /// The ReadOnly initializer is always replaced by the constructor argument.
        /// </summary>
        SmartDBViewMode mode = SmartDBViewMode.ReadOnly;

        /// <summary>
        /// Public constructor for TemplateHolderCustomCommandArgs.
        /// </summary>
        public TemplateHolderCustomCommandArgs(Control container, SmartDBViewMode mode, CustomCommand customCommand)
        {
            this.container = container;
            this.mode = mode;
            this.command = customCommand;
        }

        /// <summary>
        /// Gets the container that receives the custom command.
        /// </summary>
        public Control Container
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Gets the mode (insert/readonly/update) at the time that the command is sent.
        /// </summary>
        public SmartDBViewMode Mode
        {
            get
            {
                return mode;
            }
        }

        /// <summary>
        /// Gets the custom command.
        /// </summary>
        public CustomCommand Command
        {
            get { return command; }
        }

    }

    /// <summary>
    /// TemplateHolderExtractingEventArgs Class.
    /// </summary>
    public class TemplateHolderExtractingEventArgs : EventArgs
    {
        /// <summary>
        /// The dictionary being returned from IDataFieldTemplate.ExtractValues, not a copy, so
        /// writes here change the result.
        /// </summary>
        IOrderedDictionary extractedValues;
        Control container;
        SmartDBViewMode mode = SmartDBViewMode.ReadOnly;

        /// <summary>
        /// Public constructor for TemplateHolderExtractingEventArgs.
        /// </summary>
        public TemplateHolderExtractingEventArgs(IOrderedDictionary extractedvalues, Control container, SmartDBViewMode mode)
        {
            this.extractedValues = extractedvalues;
            this.container = container;
            this.mode = mode;
        }

        /// <summary>
        /// Gets the dictionary of extracted values for this record.
        /// </summary>
        public IOrderedDictionary ExtractedValues
        {
            get
            {
                return extractedValues;
            }
        }

        /// <summary>
        /// Gets the extracted data value.
        /// </summary>
        public object Value
        {
            get
            {
                // With an OrderedDictionary, a missing key reads as null.
                return ExtractedValues[DataBindItem.ExtractedValue_DataValue];
            }
            set
            {
                // Adds the key when it is absent and replaces the entry when it is present.
                ExtractedValues[DataBindItem.ExtractedValue_DataValue] = value;
            }
        }

        /// <summary>
        /// Gets or sets the extracted FK value.
        /// </summary>
        public string FKValue
        {
            get
            {
                // A stored value that is not a string reads as null.
                return ExtractedValues[DataBindItem.ExtractedValue_FK] as string;
            }
            set
            {
                ExtractedValues[DataBindItem.ExtractedValue_FK] = value;
            }
        }

        /// <summary>
        /// Gets the container that contains the extracted values
        /// </summary>
        public Control Container
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Gets the mode (insert/readonly/update) at the time that the values are extracted.
        /// </summary>
        public SmartDBViewMode Mode
        {
            get
            {
                return mode;
            }
        }
    }
}
