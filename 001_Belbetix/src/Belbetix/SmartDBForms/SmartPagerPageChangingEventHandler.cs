namespace Belbetix.SmartDBForms
{
    public delegate void SmartPagerPageChangingEventHandler(object sender, SmartPagerPageChangingArgs e);
}
