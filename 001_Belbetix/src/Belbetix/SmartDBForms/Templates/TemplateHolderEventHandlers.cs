namespace Belbetix.SmartDBForms.Templates
{
    public delegate void TemplateHolderExtractingEventHandler(object sender, TemplateHolderExtractingEventArgs e);

    public delegate void TemplateHolderCustomCommandHandler(object sender, TemplateHolderCustomCommandArgs e);
}
