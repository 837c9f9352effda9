using System.Web.UI;
using TemplateContainers;

namespace LayoutRenderers
{
    /// <summary>
    /// The layout used when a TemplateHolder names no LayoutHolder: the label, a space, then the
    /// content.
    /// </summary>
    internal class DefaultLayoutRenderer : ITemplatePairInstantiator
    {
        public void InstantiateIn(Control container, ITemplate labelTemplate, ITemplate contentTemplate)
        {
            if (labelTemplate != null)
            {
                labelTemplate.InstantiateIn(container);
                container.Controls.Add(new LiteralControl(" "));
            }
            if (contentTemplate != null)
            {
                contentTemplate.InstantiateIn(container);
            }
        }
    }
}
