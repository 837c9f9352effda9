namespace Belbetix.SmartDBForms.DataSource
{
	/// <summary>
	/// A column named in SmartDataSource.DataKeyNames; all behaviour comes from NameItem.
	/// </summary>
	public class ColumnItem : NameItem
	{
		public ColumnItem()
		{
		}
	}
}
