namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// Chooses the TemplateHolder of a field, in place of the templates user control's
    /// SelectTemplateID; named by TemplatesControlCenter.TemplateSelectorType.
    /// </summary>
    public interface ITemplateSelector
    {
        string SelectTemplateID(DataBindItem dataBindItem);
    }
}
