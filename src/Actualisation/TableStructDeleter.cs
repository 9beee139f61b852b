/*
 * Deletes rows by integer id, caching one DELETE command and its single positional parameter per
 * table name so repeated deletions reuse them instead of rebuilding the statement. Close disposes
 * every cached command.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace torteNia.Actualisation
{
    public class TableStructDeleter
    {
        private Dictionary<String, SQLiteParameter> parameters;
        private Dictionary<String, SQLiteCommand> commands;
        public void DeleteRow(String tablename, String idfieldname, int value,SQLiteConnection conn)
        {
            // we don't want to create command and statement every time
            if (commands == null)
            {
                commands = new Dictionary<String, SQLiteCommand>();
            }
            if (parameters == null)
            {
                parameters = new Dictionary<String, SQLiteParameter>();
            }

            // The cache is keyed by table name only, so later calls for the same table reuse the
            // id field name and connection from the first call.
            if (!commands.ContainsKey(tablename))
            {
                // we don't have statement
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "DELETE FROM " + tablename + " WHERE " + idfieldname + " = ?";
                SQLiteParameter param = new SQLiteParameter();
                cmd.Parameters.Add(param);
                parameters.Add(tablename, param);
                commands.Add(tablename,cmd);
            }

            // Rebinding the shared parameter changes only the id, so a value of 7 deletes rows
            // whose id column equals 7.
            parameters[tablename].Value = value;
            
            commands[tablename].ExecuteNonQuery();
        }

        public void Close()
        {
            if (commands == null)
            {
                return;
            }
            foreach (SQLiteCommand cmd in commands.Values)
            {
                cmd.Dispose();
            }
        }
    }
}
