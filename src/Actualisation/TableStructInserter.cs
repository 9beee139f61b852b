/*
 * Builds one parameterised REPLACE INTO statement for a described table and runs it once per
 * record. PrepareCommand must be called first, because it creates the command and the name-keyed
 * parameter map that callers fill before each ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace torteNia.Actualisation
{
    public class TableStructInserter
    {
        private TableStruct tablestruct;
        private Dictionary<String, SQLiteParameter> parameters;
        private SQLiteCommand cmd;
        public TableStructInserter(TableStruct tableStruct)
        {
            tablestruct = tableStruct;
        }

        public Dictionary<String, SQLiteParameter> Parameters
        {
            get
            {
                return parameters;
            }
        }


        public SQLiteCommand PrepareCommand(SQLiteConnection conn)
        {
            cmd = new SQLiteCommand(conn);

            String cols = "";
            String vals = "";
            // we prepare parameter for every column of table
            parameters = new Dictionary<String, SQLiteParameter>();
            
            // Columns id and name give "REPLACE INTO t (id, name) VALUES (?, ?)". Parameters are
            // added in the same order as the markers, and a repeated column name makes
            // Dictionary.Add throw.
            foreach (TableColumn column in tablestruct.Columns)
            {
                if (cols.Length > 0)
                {
                    cols += ", ";
                }
                cols += column.ColumnName;
                if (vals.Length > 0)
                {
                    vals += ", ";
                }
                vals += "?";
                parameters.Add(column.ColumnName, new SQLiteParameter());
                cmd.Parameters.Add(parameters[column.ColumnName]);

            }

           

            // In SQLite, REPLACE removes any existing row that clashes on a unique key before
            // inserting, so rows sent again overwrite the older ones.
            cmd.CommandText = "REPLACE INTO " + tablestruct.TableName + " (" + cols + ") VALUES (" + vals + ")";
            return cmd;
            

        }

        public  void ExecuteCommand()
        {
            cmd.ExecuteNonQuery();
        }
    }
}
