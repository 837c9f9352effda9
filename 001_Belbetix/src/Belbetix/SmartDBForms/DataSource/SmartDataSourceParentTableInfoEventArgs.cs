using System;
using System.Data;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when user of SmartDBView framework traps the Collected SmartDataSource_ParentTableInfo event. 
    /// </summary>
    public class SmartDataSourceParentTableInfoEventArgs : EventArgs
    {
#pragma warning disable 1591
        /// <summary>
        /// The table, its name and its schema are fixed; only the row caption and description
        /// expressions and their resource IDs are writable.
        /// </summary>
        private DataTable _parentTable;
        private string _parentTableName;
        private string _parentTableSchemaName;
        /// <summary>
        /// These expressions describe how a parent row is shown as text, for example in a
        /// foreign-key lookup.
        /// </summary>
        private string _originalCaptionExpression;
        private string _originalDescriptionExpression;
        private string _originalCaptionExpressionResID;
        private string _originalDescriptionExpressionResID;
#pragma warning restore 1591

        /// <summary>
        /// Returns the new instance of SmartDataSourceParentTableInfoEventArgs class.
        /// </summary>
        /// <param name="parentTable">Data source parentTable.</param>
        /// <param name="parentTableName">Data source parentTableName.</param>
        /// <param name="parentTableSchemaName">Data source parentTableSchemaName.</param>
        /// <param name="originalCaptionExpression">Data source OriginalCaptionExpression.</param>
        /// <param name="originalDescriptionExpression">Data source OriginalDescription.</param>
        /// <param name="originalCaptionExpressionResID">Data source OriginalCaptionResID.</param>
        /// <param name="originalDescriptionExpressionResID">Data source OriginalDescriptionResID.</param>
        public SmartDataSourceParentTableInfoEventArgs(
            DataTable parentTable, 
            string parentTableName, 
            string parentTableSchemaName,
            string originalCaptionExpression, 
            string originalDescriptionExpression, 
            string originalCaptionExpressionResID,
            string originalDescriptionExpressionResID
            )
        {
            // Stored as given; the same DataTable object is returned to handlers, so changes they
            // make to it are seen by the caller.
            _parentTable = parentTable;
            _parentTableName = parentTableName;
            _parentTableSchemaName = parentTableSchemaName;
            _originalCaptionExpression = originalCaptionExpression;
            _originalDescriptionExpression = originalDescriptionExpression;
            _originalCaptionExpressionResID = originalCaptionExpressionResID;
            _originalDescriptionExpressionResID = originalDescriptionExpressionResID;
        }

        /// <summary>
        /// Returns the ParentTable.
        /// </summary>
        public DataTable ParentTable
        {
            get
            {
                return _parentTable;
            }
        }

        /// <summary>
        /// Returns the ParentTableName.
        /// </summary>
        public string ParentTableName
        {
            get
            {
                return _parentTableName;
            }
        }

        /// <summary>
        /// Returns the ParentTableSchemaName.
        /// </summary>
        public string ParentTableSchemaName
        {
            get
            {
                return _parentTableSchemaName;
            }
        }

        /// <summary>
        /// Get or sets the RowCaptionExpression.
        /// </summary>
        public string RowCaptionExpression
        {
            // Whatever a handler assigns here replaces the original caption expression once the
            // event returns.
            get
            {
                return _originalCaptionExpression;
            }
            set
            {
                _originalCaptionExpression = value;
            }
        }

        /// <summary>
        /// Get or sets the RowCaptionExpressionResID. The resource identifier (smart DB designer identifier) for the RowCaptionExpression.
        /// </summary>
        public string RowCaptionExpressionResID
        {
            get
            {
                return _originalCaptionExpressionResID;
            }
            set
            {
                _originalCaptionExpressionResID = value;
            }
        }
        
        /// <summary>
        /// Get or sets the RowDescriptionExpression.
        /// </summary>
        public string RowDescriptionExpression
        {
            get
            {
                return _originalDescriptionExpression;
            }
            set
            {
                _originalDescriptionExpression = value;
            }
        }

        /// <summary>
        /// Get or sets the RowDescriptionExpressionResID. The resource identifier (smart DB designer identifier) for the RowDescriptionExpression.
        /// </summary>
        public string RowDescriptionExpressionResID
        {
            get
            {
                return _originalDescriptionExpressionResID;
            }
            set
            {
                _originalDescriptionExpressionResID = value;
            }
        }
    }
}
