namespace Belbetix.SmartDBForms.DataSource
{
    public delegate void SmartDataSourceParentTableInfoEventHandler(object sender, SmartDataSourceParentTableInfoEventArgs e);

    public delegate void SmartDataSourceFKInfoEventHandler(object sender, SmartDataSourceFKInfoEventArgs e);

    public delegate void SmartDataSourceColumnInfoEventHandler(object sender, SmartDataSourceColumnInfoEventArgs e);

    public delegate void SmartDataSourceFilteringEventHandler(object sender, SmartDataSourceFilteringEventArgs e);

    public delegate void SmartDataSourceSelectingEventHandler(object sender, SmartDataSourceSelectingEventArgs e);

    public delegate void SmartDataSourceStatusEventHandler(object sender, SmartDataSourceStatusEventArgs e);

    public delegate void SmartDataSourceCommandEventHandler(object sender, SmartDataSourceCommandEventArgs e);
}
