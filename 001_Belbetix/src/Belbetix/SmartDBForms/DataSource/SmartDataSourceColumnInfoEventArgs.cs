using System;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when user of SmartDBView framework traps the Collected SmartDataSource_ColumnInfo event. 
    /// </summary>
    public class SmartDataSourceColumnInfoEventArgs : EventArgs
    {
#pragma warning disable 1591
        /// <summary>
        /// Only column name and the base names are fixed; caption, description and their resource
        /// IDs can be changed by handlers.
        /// </summary>
        private string _columnName;
        private string _baseColumnName;
        private string _baseTableName;
        private string _baseSchemaName;
        private string _originalCaption;
        private string _originalDescription;
        private string _originalCaptionResID;
        private string _originalDescriptionResID;
#pragma warning restore 1591
        
        /// <summary>
        /// Returns the new instance of SmartDataSourceColumnInfoEventArgs class.
        /// </summary>
        /// <param name="columnName">Data source columnName.</param>
        /// <param name="baseColumnName">Data source baseColumnName. May be null if the column is expression type.</param>
        /// <param name="baseTableName">Data source baseTableName. May be null if the column is expression type.</param>
        /// <param name="baseSchemaName">Data source baseSchemaName. May be null if the column is expression type.</param>
        /// <param name="originalCaption">Data source Caption.</param>
        /// <param name="originalDescription">Data source description.</param>
        /// <param name="originalCaptionResID">Data source originalCaptionResID.</param>
        /// <param name="originalDescriptionResID">Data source originalDescriptionResID.</param>
        public SmartDataSourceColumnInfoEventArgs(
            string columnName,
            string baseColumnName,
            string baseTableName,
            string baseSchemaName,
            string originalCaption,
            string originalDescription,
            string originalCaptionResID,
            string originalDescriptionResID
            )
        {
            _columnName = columnName;
            _baseColumnName = baseColumnName;
            _baseTableName = baseTableName;
            _baseSchemaName = baseSchemaName;
            _originalCaption = originalCaption;
            _originalDescription = originalDescription;
            _originalCaptionResID = originalCaptionResID;
            _originalDescriptionResID = originalDescriptionResID;
        }

        /// <summary>
        /// Returns the Field.columnName.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return _columnName;
            }
        }

        /// <summary>
        /// Returns the Field.baseColumnName.
        /// </summary>
        public string BaseColumnName
        {
            get
            {
                return _baseColumnName;
            }
        }
        /// <summary>
        /// Returns the Field.baseTableName.
        /// </summary>
        public string BaseTableName
        {
            get
            {
                return _baseTableName;
            }
        }
        /// <summary>
        /// Returns the Field.baseSchemaName.
        /// </summary>
        public string BaseSchemaName
        {
            get
            {
                return _baseSchemaName;
            }
        }

        
        /// <summary>
        /// Get or sets the data source Field.Caption value.
        /// </summary>
        public string Caption
        {
            get
            {
                return _originalCaption;
            }
            set
            {
                _originalCaption = value;
            }
        }

        /// <summary>
        /// Get or sets the data source Field.CaptionResID value.
        /// </summary>
        public string CaptionResID
        {
            get
            {
                return _originalCaptionResID;
            }
            set
            {
                _originalCaptionResID = value;
            }
        }

        /// <summary>
        /// Get or sets the data source Field.Description value.
        /// </summary>
        public string Description
        {
            get
            {
                return _originalDescription;
            }
            set
            {
                _originalDescription = value;
            }            
        }

        /// <summary>
        /// Get or sets the data source Field.DescriptionResID value.
        /// </summary>
        public string DescriptionResID
        {
            get
            {
                return _originalDescriptionResID;
            }
            set
            {
                _originalDescriptionResID = value;
            }
        }
    }
}
