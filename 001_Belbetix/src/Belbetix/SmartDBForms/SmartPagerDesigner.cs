using System.ComponentModel;
using System.Web.UI.Design;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Designer of SmartPager: shows the pager bound to sample pages, and lets its PagerTemplate
    /// be edited.
    /// </summary>
    internal class SmartPagerDesigner : ControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Turns on template editing so the editor offers the group from TemplateGroups.
            SetViewFlags(ViewFlags.TemplateEditing, true);
        }

        public override string GetDesignTimeHtml()
        {
            ViewControl.DataBind();
            return base.GetDesignTimeHtml();
        }

        public override TemplateGroupCollection TemplateGroups
        {
            get
            {
                TemplateGroupCollection groups = base.TemplateGroups;
                TemplateGroup group = new TemplateGroup("PagerTemplate");
                group.AddTemplateDefinition(new TemplateDefinition(this, "PagerTemplate", Component, "PagerTemplate", false));
                groups.Add(group);
                return groups;
            }
        }
    }
}
