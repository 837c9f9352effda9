/*
 * Provides design-time support for SmartDBLinkedLabel. Initialize keeps the label instance.
 * PreFilterProperties then redirects the SmartDBControlID grid entry to this designer's own
 * SmartDBControlID property, which carries SmartDBControlIdConverter. The smart-tag action list
 * forwards to that same designer property. Through either path, choosing NotLinkedText is stored
 * as an empty string and written back through the label type's property descriptor.
 */
namespace LinkedLabelDesigners {
    using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
    using System;
    using System.Collections;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI.Design;
    using System.Web.UI;
    using Belbetix.SmartDBForms;

    internal class LinkedLabelDesigner : ControlDesigner
    {
        /// <summary>
        /// Assigned in Initialize; every other member dereferences it, so Initialize must run
        /// before rendering or property access.
        /// </summary>
        private SmartDBLinkedLabel linkedLabel;

        public override void Initialize(IComponent component)
        {

            // The cast throws InvalidCastException if this designer is attached to a component
            // that is not a SmartDBLinkedLabel.
            linkedLabel = (SmartDBLinkedLabel)component;

            base.Initialize(component);
        }

        public override string GetDesignTimeHtml()
        {
            // Runs on the live control, because UsePreviewControl is false, and runs before base
            // rendering, so the returned HTML reflects the state RenderPlaceholder leaves the
            // label in.
            linkedLabel.RenderPlaceholder();

            // Get the control's HTML and return it as the markup for the control.
            return base.GetDesignTimeHtml();
        }

        // Override the PreFilterProperties method to specify the TypeConverter
        // used to display the property in the designer.
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            PropertyDescriptor descriptor = (PropertyDescriptor)properties["SmartDBControlID"];
            // Rebuilding the descriptor against GetType() binds the grid entry to this designer's
            // SmartDBControlID shadow property instead of the label's, so edits pass through the
            // NotLinkedText mapping below.
            descriptor = TypeDescriptor.CreateProperty(GetType(), descriptor, new Attribute[] { new TypeConverterAttribute(typeof(SmartDBControlIdConverters.SmartDBControlIdConverter)) });

            properties["SmartDBControlID"] = descriptor;
        }

        [DoNotObfuscate]
        public string SmartDBControlID
        {
            get
            {
                return linkedLabel.SmartDBControlID;
            }
            set
            {
                // If the placeholder display text is chosen, clear the value.
                if (value == SmartDBControlIdConverters.SmartDBControlIdConverter.NotLinkedText)
                {
                    // For example, picking NotLinkedText from the list stores "" as
                    // SmartDBControlID instead of the display text.
                    value = string.Empty;
                }
                // Setting through the component type's descriptor, rather than assigning
                // linkedLabel.SmartDBControlID directly, lets the design host see the change as a
                // normal property edit.
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(SmartDBLinkedLabel))["SmartDBControlID"];
                descriptor.SetValue(Component, value);
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                DesignerActionListCollection lists = new DesignerActionListCollection();

                // This list is added before the base lists, so its SmartDBControlID item appears
                // first in the smart tag.
                DesignerActionList actionList = new LinkedLabelActionList(this);
                lists.Add(actionList);

                // Add the existing designer action lists to the new designer action lists collection.
                DesignerActionListCollection designerActionLists = base.ActionLists;
                lists.AddRange(designerActionLists);

                return lists;
            }
        }

        protected override bool UsePreviewControl
        {
            get
            {
                // False makes the designer work on the actual component rather than a copy, so
                // linkedLabel and Component are the same object.
                return false;
            }
        }

        // Mark the state of the designer when a designer verb has been executed.
        private void MarkDirty(bool value)
        {
            // Make sure ASP.NET reparses the file when the designer is updated. 
            Tag.SetDirty(value);
        }

        /// <summary>
        /// Smart-tag list with a single SmartDBControlID item. Its getter and setter forward to the
        /// designer, so the empty-string mapping is applied the same way as in the property grid.
        /// </summary>
        private class LinkedLabelActionList : DesignerActionList
        {
            private LinkedLabelDesigner designer;

            public LinkedLabelActionList(LinkedLabelDesigner designer) : base(designer.Component)
            {

                if (designer == null) throw new ArgumentNullException("designer");

                this.designer = designer;
            }

            public override bool AutoShow
            {
                get
                {
                    // True makes the smart-tag panel open automatically for this component.
                    return true;
                }
            }

            // Define the DesignerActionItem collection for the designer.
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();

                DesignerActionItem item = new DesignerActionPropertyItem(
                    "SmartDBControlID", "SmartDBControlID", "SmartDBControlID");
                items.Add(item);

                return items;
            }

            /// <summary>
            /// The same converter as in the property grid gives the smart-tag editor the same list
            /// of choices.
            /// </summary>
            [TypeConverter(typeof(SmartDBControlIdConverters.SmartDBControlIdConverter))]
            [DoNotObfuscate]
            public string SmartDBControlID
            {
                get
                {
                    return designer.SmartDBControlID;

                }
                set
                {
                    designer.SmartDBControlID = value;
                }
            }
        }
    }
}
