/*
 * Immutable key that identifies a column by column, table and schema name, for use in hashed
 * collections. Null parts become empty strings, so null and "" compare equal. Equality is an
 * ordinal, case-sensitive test of all three parts, and the hash is computed once in the
 * constructor.
 */
using System;

namespace Metadata.Keys
{
    internal class ColumnKey
	{
        private string columnName;
        private string tableName;
        private string schemaName;
        private int hashCode;

		public ColumnKey(string baseColumnName, string baseTableName, string baseSchemaName)
		{
            columnName = baseColumnName != null ? baseColumnName : string.Empty;
            tableName = baseTableName != null ? baseTableName : string.Empty;
			schemaName = baseSchemaName != null ? baseSchemaName : string.Empty;
			
			// With XOR, swapped parts share a hash: column "A" in table "B" hashes the same as
			// column "B" in table "A". Equals still tells them apart.
			hashCode = columnName.GetHashCode() ^ tableName.GetHashCode() ^ schemaName.GetHashCode();
		}
    	
        public string GetColumnName()
		{
			return columnName;
		}
        public string GetTableName()
		{
			return tableName;
		}
        public string GetSchemaName()
		{
			return schemaName;
		}

		public override bool Equals(object o)
		{
			if (!(o is ColumnKey))
			{
				return false;
			}

			ColumnKey otherColumn = (ColumnKey)o;
            // Case-sensitive ordinal comparison of all three parts. A null or
            // non-ColumnKey argument gives false.
            return
                columnName.Equals(otherColumn.columnName, StringComparison.Ordinal) &&
                tableName.Equals(otherColumn.tableName, StringComparison.Ordinal) &&
                schemaName.Equals(otherColumn.schemaName, StringComparison.Ordinal);
		}
		
		public override int GetHashCode()
		{
			return hashCode;
		}
	}
}
