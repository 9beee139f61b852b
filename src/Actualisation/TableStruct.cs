/*
 * Plain data holders that describe a table for update processing: column names and types in record
 * field order, the label shown in progress, paired delete-table and delete-column lists, and
 * whether records must be parsed as bytes.
 */
using System;

namespace torteNia.Actualisation
{
    public class TableColumn
    {
        public String ColumnName;
        public ColumnTypeEnum ColumnType;
        public TableColumn(String name,ColumnTypeEnum type)
        {
            ColumnName = name;
            ColumnType = type;
        }

    }

    public class TableStruct
    {
        public String TableName;
        public String HumanName;
        /// <summary>
        /// DelsTables and DelsColumns are parallel arrays: entry i of each names a table and the
        /// column matched against a deleted id.
        /// </summary>
        public String[] DelsTables;
        public String[] DelsColumns;
        public TableColumn[] Columns;
        public String[] IdColumns;
        public bool ContainsBlob;
	public TableStruct()
	{}

    }

    public enum ColumnTypeEnum { INTEGER, STRING, REAL, BLOB };
}
