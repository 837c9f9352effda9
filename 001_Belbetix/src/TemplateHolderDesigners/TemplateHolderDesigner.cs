/*
 * Design-time support for a TemplateHolder component. The designer replaces LayoutTemplateID and
 * LabelTemplateID with shadow properties of its own. These carry the matching converters, turn
 * each converter's placeholder text into an empty string, and write through the TemplateHolder
 * property descriptor. A nested action list shows these two IDs and four read-only flags as
 * smart-tag items, except while preview is enabled. Initialize must run first, since it stores the
 * holder the shadow getters read.
 */
using System;
using System.ComponentModel;
using Belbetix.SmartDBForms.Templates;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;

namespace TemplateHolderDesigners
{
    internal class TemplateHolderDesigner : TemplatesDesigners.BaseTemplatesDesigner
    {
        static TemplateHolderDesigner()
        {
        }

        /// <summary>
        /// Stores the component as a TemplateHolder before base initialization; a component of
        /// another type throws InvalidCastException here.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            this.templateHolder = (global::Belbetix.SmartDBForms.Templates.TemplateHolder)component;
            base.Initialize(component);
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Builds a new collection on each read, with this designer's list first and the
                // base lists after it.
                DesignerActionListCollection designerActionListCollection =
                    new DesignerActionListCollection();
                designerActionListCollection.Add(new TemplateHolderDesigner.TemplateHolderActionList(this));
                designerActionListCollection.AddRange(base.ActionLists);
                return designerActionListCollection;
            }
        }

        /// <summary>
        /// Replaces the descriptors for LayoutTemplateID and LabelTemplateID with ones that add the
        /// matching converter. The property grid then reads and writes the shadow properties below
        /// instead of the component's own.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            PropertyDescriptor propertyDescriptor = (PropertyDescriptor)properties[
                "LayoutTemplateID"];
            Attribute[] attrs;

            attrs = new Attribute[1]
                {
                     new TypeConverterAttribute(
                        typeof(LayoutConverters.DefaultLayoutConverter)
                    )
               };
            
            // Passing GetType() makes the new descriptor belong to this designer type, so its
            // getter and setter run against the designer's properties of the same name.
            propertyDescriptor = TypeDescriptor.CreateProperty(GetType(),
                propertyDescriptor, attrs);
            properties["LayoutTemplateID"] = propertyDescriptor;

            propertyDescriptor = (PropertyDescriptor)properties["LabelTemplateID"];
            attrs = new Attribute[1]
                {
                    new TypeConverterAttribute(
                        typeof(Metadata.Labels.LabelTemplateIDConverter)
                    )
                };
            propertyDescriptor = TypeDescriptor.CreateProperty(GetType(),
                propertyDescriptor, attrs);
            properties["LabelTemplateID"] = propertyDescriptor;
        }
        

        /// <summary>
        /// Shadow of TemplateHolder.LayoutTemplateID. It reads the holder directly. On write, the
        /// converter's DefaultLayoutText is turned into an empty string before it is stored, so
        /// picking the default entry stores "".
        /// </summary>
        [DoNotObfuscate]
        public string LayoutTemplateID
        {
            get
            {
                return templateHolder.LayoutTemplateID;
            }
            set
            {
                if (value == LayoutConverters.DefaultLayoutConverter.DefaultLayoutText)
                {
                    value = string.Empty;
                }
                // Looks up the descriptor on the TemplateHolder type rather than through the
                // designer. The write reaches the component itself instead of looping back into
                // this shadow property.
                PropertyDescriptor propertyDescriptor =
                    TypeDescriptor.GetProperties(
                      typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                      "LayoutTemplateID"];
                propertyDescriptor.SetValue(Component, value);
            }
        }

        /// <summary>
        /// Shadow of TemplateHolder.LabelTemplateID, following the same pattern; the converter's
        /// OwnLabelText is stored as an empty string.
        /// </summary>
        [DoNotObfuscate]
        public string LabelTemplateID
        {
            get
            {
                return templateHolder.LabelTemplateID;
            }
            set
            {
                if (value == 
                    Metadata.Labels.LabelTemplateIDConverter.OwnLabelText)
                {
                    value = string.Empty;
                }
                PropertyDescriptor propertyDescriptor =
                    TypeDescriptor.GetProperties(
                      typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                      "LabelTemplateID"];
                propertyDescriptor.SetValue(Component, value);
            }
        }

        /// <summary>
        /// Set in Initialize and read by both shadow getters.
        /// </summary>
        private global::Belbetix.SmartDBForms.Templates.TemplateHolder templateHolder;

        /// <summary>
        /// Smart-tag list for the holder. The ID items forward to the designer's shadow properties;
        /// the flag items read the component and write through its descriptor.
        /// </summary>
        private class TemplateHolderActionList:
            DesignerActionList
        {
            static TemplateHolderActionList()
            {
            }

            /// <summary>
            /// Keeps the designer so the items can reach its shadow properties and
            /// IsPreviewEnabled.
            /// </summary>
            public TemplateHolderActionList(TemplateHolderDesigner designer):
                base(designer.Component)
            {
                if (designer == null)
                {
                    throw new ArgumentNullException("designer");
                }
                this.designer = designer;
            }

            /// <summary>
            /// Makes the smart-tag panel open automatically when the component is added.
            /// </summary>
            public override bool AutoShow
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// While preview is enabled the collection is empty, hiding every item. Otherwise it
            /// holds six property items in the smartDBforms category. Each item names a property of
            /// this list by string, so renaming one of those properties means renaming it here too.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection designerActionItemCollection =
                    new DesignerActionItemCollection();
                if (!designer.IsPreviewEnabled())
                {
                    DesignerActionPropertyItem designerActionPropertyItem =
                    new DesignerActionPropertyItem("LayoutTemplateID",
                      "LayoutTemplateID:", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                    designerActionPropertyItem = new
                      DesignerActionPropertyItem("LabelTemplateID",
                      "LabelTemplateID:", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                    designerActionPropertyItem = new
                      DesignerActionPropertyItem("UseReadonlyWhenUpdating",
                      "Readonly when updating", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                    designerActionPropertyItem = new
                      DesignerActionPropertyItem("UseReadonlyWhenInserting",
                      "Readonly when inserting", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                    designerActionPropertyItem = new
                      DesignerActionPropertyItem("PrimaryKeysReadonlyWhenUpdating",
                      "Primary keys readonly when updating", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                    designerActionPropertyItem = new
                      DesignerActionPropertyItem("UseReadonlyForReadonlyFields",
                      "Readonly for readonly fields", "smartDBforms");
                    designerActionItemCollection.Add(designerActionPropertyItem);
                }
                return designerActionItemCollection;
            }

           

            /// <summary>
            /// Carries the same converter as the shadow descriptor, so the panel offers the same
            /// choices. Forwarding to the designer applies the same placeholder mapping here.
            /// </summary>
            [TypeConverter(
                typeof(LayoutConverters.DefaultLayoutConverter)
            )]
            [DoNotObfuscate]
            public string LayoutTemplateID
            {
                get
                {
                    return designer.LayoutTemplateID;
                }
                set
                {
                    designer.LayoutTemplateID = value;
                }
            }
            [TypeConverter(
                typeof(Metadata.Labels.LabelTemplateIDConverter)
            )]
            [DoNotObfuscate]
            public string LabelTemplateID
            {
                get
                {
                    return designer.LabelTemplateID;
                }
                set
                {
                    designer.LabelTemplateID = value;
                }
            }

            /// <summary>
            /// Reads the holder directly but writes through the TemplateHolder descriptor, the same
            /// path the property grid uses; the three flags below follow this pattern.
            /// </summary>
            [DoNotObfuscate]
            public bool UseReadonlyWhenUpdating
            {
                get
                {
                    return
                        ((global::Belbetix.SmartDBForms.Templates.TemplateHolder)
                            designer.Component).UseReadonlyWhenUpdating;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor =
                        TypeDescriptor.GetProperties(
                        typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                        "UseReadonlyWhenUpdating"];
                    propertyDescriptor.SetValue(designer.Component, value);
                }
            }

            [DoNotObfuscate]
            public bool UseReadonlyWhenInserting
            {
                get
                {
                    return
                        ((global::Belbetix.SmartDBForms.Templates.TemplateHolder)
                            designer.Component).UseReadonlyWhenInserting;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor =
                        TypeDescriptor.GetProperties(
                        typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                        "UseReadonlyWhenInserting"];
                    propertyDescriptor.SetValue(designer.Component, value);
                }
            }

            [DoNotObfuscate]
            public bool PrimaryKeysReadonlyWhenUpdating
            {
                get
                {
                    return
                        ((global::Belbetix.SmartDBForms.Templates.TemplateHolder)
                            designer.Component).PrimaryKeysReadonlyWhenUpdating;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor =
                        TypeDescriptor.GetProperties(
                        typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                        "PrimaryKeysReadonlyWhenUpdating"];
                    propertyDescriptor.SetValue(designer.Component, value);
                }
            }

            [DoNotObfuscate]
            public bool UseReadonlyForReadonlyFields
            {
                get
                {
                    return
                        ((global::Belbetix.SmartDBForms.Templates.TemplateHolder)
                            designer.Component).UseReadonlyForReadonlyFields;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor =
                        TypeDescriptor.GetProperties(
                        typeof(global::Belbetix.SmartDBForms.Templates.TemplateHolder))[
                        "UseReadonlyForReadonlyFields"];
                    propertyDescriptor.SetValue(designer.Component, value);
                }
            }

            /// <summary>
            /// Set once in the constructor; every item reaches the component through
            /// designer.Component.
            /// </summary>
            private TemplateHolderDesigner designer;
        }
    }
}
