using System.Web.UI;

namespace TemplateContainers
{
    /// <summary>
    /// Lays out a field's label and content: instantiates both templates (either may be null)
    /// into the container.
    /// </summary>
    internal interface ITemplatePairInstantiator
    {
        void InstantiateIn(Control container, ITemplate labelTemplate, ITemplate contentTemplate);
    }
}
