/*
 * SQLite version of the medicine manager. CreateContext ignores its server and credential
 * arguments, points the connection at an existing database file in the shared application-data
 * folder (FailIfMissing makes opening fail instead of creating it), opens it and calls
 * UpdateVersion.
 */
using System;
using System.IO;
using System.Data.SQLite;

namespace torteNia.DAL.Managers{
	public class SqliteMedsManager : AbstractMedsManager
	{
		private static string FILE_NAME = "meds_all_data.db";
		public SqliteMedsManager(string _connectionString):base(_connectionString)
		{
            conn = new System.Data.SQLite.SQLiteConnection(connectionString);
		}
		public SqliteMedsManager()
		{ 
			conn = new System.Data.SQLite.SQLiteConnection();
		}
		public override void CreateContext(string server, string user, string passwd)
		{
			SQLiteConnectionStringBuilder sb = new SQLiteConnectionStringBuilder();
			sb.FailIfMissing = true;
			sb.DataSource = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"torteNia"),FILE_NAME);

			ConnectionString = sb.ConnectionString;
			conn.Open();
			UpdateVersion();
		}
	}
}
