using System;
using System.Data;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when user of SmartDBView framework traps the Collected SmartDataSource_FKInfo event. 
    /// </summary>
    public class SmartDataSourceFKInfoEventArgs : EventArgs
    {
#pragma warning disable 1591
        /// <summary>
        /// The name and schema are fixed, while the relation and all caption, description and
        /// NULL-value texts can be replaced by handlers.
        /// </summary>
        private DataRelation _fkDataRelation;
        private string _fkRelationName;
        private string _originalCaption;
        private string _originalDescription;
        private string _originalCaptionResID;
        private string _originalDescriptionResID;
        /// <summary>
        /// The NULL-value captions and descriptions are the texts used when the foreign key column
        /// holds no value.
        /// </summary>
        private string _originalNULLValueCaption;
        private string _originalNULLValueDescription;
        private string _originalNULLValueCaptionResID;
        private string _originalNULLValueDescriptionResID;
        private string _baseSchemaName;
#pragma warning restore 1591

        /// <summary>
        /// Returns the new instance of SmartDataSourceFKInfoEventArgs class.
        /// </summary>
        /// <param name="FKRelationName">Data source FKRelationName.</param>
        /// <param name="dataRelation">Data source ForeignKeyDataRelation.</param>
        /// <param name="originalCaption">Data source ForeignKeyCaption.</param>
        /// <param name="originalDescription">Data source ForeignKeyDescription.</param>
        /// <param name="originalCaptionResID">Data source ForeignKeyCaptionResID.</param>
        /// <param name="originalDescriptionResID">Data source ForeignKeyDescriptionResID.</param>
        /// <param name="originalNULLValueCaption">Data source ForeignKeyNULLValueCaption.</param>
        /// <param name="originalNULLValueDescription">Data source ForeignKeyNULLValueDescription.</param>
        /// <param name="originalNULLValueCaptionResID">Data source ForeignKeyNULLValueCaptionResID.</param>
        /// <param name="originalNULLValueDescriptionResID">Data source ForeignKeyNULLValueDescriptionResID.</param>
        /// <param name="baseSchemaName">Data source BaseSchemaName.</param>

        public SmartDataSourceFKInfoEventArgs (
            string FKRelationName,
            DataRelation dataRelation,
            string originalCaption, 
            string originalDescription, 
            string originalCaptionResID,
            string originalDescriptionResID,
            string originalNULLValueCaption,
            string originalNULLValueDescription,
            string originalNULLValueCaptionResID,
            string originalNULLValueDescriptionResID,
            string baseSchemaName
            )
        {            
            // The constructor's parameter order differs from its assignment order here; callers
            // must pass the arguments by position exactly as the constructor declares them.
            _fkRelationName = FKRelationName;
            _fkDataRelation = dataRelation;
            _originalCaption = originalCaption;
            _originalCaptionResID = originalCaptionResID;
            _originalDescription = originalDescription;
            _originalDescriptionResID = originalDescriptionResID;
            _originalNULLValueCaption = originalNULLValueCaption;
            _originalNULLValueCaptionResID = originalNULLValueCaptionResID;
            _originalNULLValueDescription = originalNULLValueDescription;
            _originalNULLValueDescriptionResID = originalNULLValueDescriptionResID;
            _baseSchemaName = baseSchemaName;
        }

        /// <summary>
        /// Returns the BaseSchemaName.
        /// </summary>
        public string BaseSchemaName
        {
            get
            {
                return _baseSchemaName;
            }
        }

        /// <summary>
        /// Get or sets the System.Data.DataRelation foreign key relation value.
        /// </summary>
        public DataRelation ForeignKeyDataRelation
        {
            get
            {
                return _fkDataRelation;
            }
            // Handlers may substitute a different relation object; whatever is assigned is what
            // the caller reads back.
            set
            {
                _fkDataRelation = value;
            }
        }
        /// <summary>
        /// Returns the ForeignKeySystemName.
        /// </summary>
        public string ForeignKeySystemName
        {
            // This is the relation name passed in as FKRelationName, and it cannot be changed.
            get
            {
                return _fkRelationName;
            }
        }

        /// <summary>
        /// Get or sets the ForeignKeyCaption value.
        /// </summary>
        public string ForeignKeyCaption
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
        /// Get or sets the ForeignKeyCaptionResID value.
        /// </summary>
        public string ForeignKeyCaptionResID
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
        /// Get or sets the ForeignKeyDescription value.
        /// </summary>
        public string ForeignKeyDescription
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
        /// Get or sets the ForeignKeyDescriptionResID value.
        /// </summary>
        public string ForeignKeyDescriptionResID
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

        /// <summary>
        /// Get or sets the ForeignKeyNULLValueCaption value.
        /// </summary>
        public string ForeignKeyNULLValueCaption
        {
            get
            {
                return _originalNULLValueCaption;
            }
            set
            {
                _originalNULLValueCaption = value;
            }
        }

        /// <summary>
        /// Get or sets the ForeignKeyNULLValueCaptionResID value.
        /// </summary>
        public string ForeignKeyNULLValueCaptionResID
        {
            get
            {
                return _originalNULLValueCaptionResID;
            }
            set
            {
                _originalNULLValueCaptionResID = value;
            }
        }

        /// <summary>
        /// Get or sets the ForeignKeyNULLValueDescription value.
        /// </summary>
        public string ForeignKeyNULLValueDescription
        {
            get
            {
                return _originalNULLValueDescription;
            }
            set
            {
                _originalNULLValueDescription = value;
            }
        }

        /// <summary>
        /// Get or sets the ForeignKeyNULLValueDescriptionResID value.
        /// </summary>
        public string ForeignKeyNULLValueDescriptionResID
        {
            get
            {
                return _originalNULLValueDescriptionResID;
            }
            set
            {
                _originalNULLValueDescriptionResID = value;
            }
        }
    }
}
