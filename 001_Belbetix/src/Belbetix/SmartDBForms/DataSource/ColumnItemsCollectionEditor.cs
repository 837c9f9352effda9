using System;
using System.ComponentModel.Design;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Edits SmartDataSource.DataKeyNames in the property grid, one ColumnItem per key column.
    /// </summary>
    internal class ColumnItemsCollectionEditor : CollectionEditor
    {
        public ColumnItemsCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(ColumnItem);
        }
    }
}
