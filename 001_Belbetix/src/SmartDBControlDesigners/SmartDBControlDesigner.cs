/*
 * Adds a smart-tag list to SmartDBControl with a "Show Label" property and a "Detach Label"
 * command in the UniDB category. Detaching first switches ShowLabel off through the component's
 * property descriptor. It then inserts a new SmartDBLinkedLabel, whose SmartDBControlID is the
 * control's ID, into the document immediately before the control.
 */
namespace SmartDBControlDesigners {
    using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI.Design;



    internal class SmartDBControlDesigner : Design.DataSource.ControlDesignerBase
    {
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                 DesignerActionList actionList = new SmartDBControlActionList(this);
    // Base lists are added first, so the UniDB items appear after the inherited ones.
    actionLists.AddRange(base.ActionLists);
    actionLists.Add(actionList);

return actionLists;

            }
        }

        class SmartDBControlActionList : DesignerActionList
        {
            private SmartDBControlDesigner designer;


            public SmartDBControlActionList(SmartDBControlDesigner designer) :
base(designer.Component)
            {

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

            [DoNotObfuscate]
            public void CreateSeparateLabel()
            {
                // Goes through the ShowLabel setter, and therefore SetShowLabel, so turning the
                // built-in label off is recorded as a property change before the separate label is
                // added.
                ShowLabel = false;

                // Site is dereferenced directly, so this command requires the component to be
                // sited in a design host.
                IServiceProvider site = designer.Component.Site;
                IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                WebFormsRootDesigner rootDesigner = designer.RootDesigner;
                Belbetix.SmartDBForms.SmartDBLinkedLabel linkedLabel = new Belbetix.SmartDBForms.SmartDBLinkedLabel();
                // The new label is linked to the control by the control's ID value at the time the
                // command runs.
                linkedLabel.SmartDBControlID = ((Belbetix.SmartDBForms.SmartDBControl)designer.Component).ID;
                rootDesigner.AddControlToDocument(linkedLabel, (System.Web.UI.Control)designer.Component, ControlLocation.Before);
            }

            [DoNotObfuscate]
            public bool ShowLabel
            {
                get
                {
                    return ((Belbetix.SmartDBForms.SmartDBControl)designer.Component).ShowLabel;
                }
                set
                {
                    SetShowLabel(value);
                }
            }

            /// <summary>
            /// Always returns true; the ShowLabel setter ignores the result.
            /// </summary>
            private bool SetShowLabel(object value)
            {
                PropertyDescriptor descriptor =   TypeDescriptor.GetProperties(designer.Component)["ShowLabel"];
                descriptor.SetValue(designer.Component, value);

                return true;
            }


            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();

                DesignerActionPropertyItem showLabel = new DesignerActionPropertyItem("ShowLabel", "Show Label", "UniDB");
                items.Add(showLabel);

                // The final true also exposes "Detach Label" as a designer verb, not just as a
                // smart-tag entry.
                DesignerActionMethodItem createSeparateLabel = new DesignerActionMethodItem(this, "CreateSeparateLabel", "Detach Label", "UniDB", true);
                items.Add(createSeparateLabel);

                return items;
            }


        }
    }

}
