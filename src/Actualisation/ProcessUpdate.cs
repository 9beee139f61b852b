/*
 * Applies downloaded update files to the local SQLite database in one transaction. Update lists
 * the update*.dat files in the cache folder, reads a 4-byte payload type from each and dispatches
 * it. Type 0 carries a version timestamp, type 1 is only marked done, type 2 lists rows to delete,
 * and any other type is looked up as a table whose length-prefixed records are written through
 * TableStructInserter. Each handled file is queued in processedFiles and deleted only after the
 * commit, so a rollback leaves every file in place for the next run. Progress goes out as string
 * arguments through the ProgressChanged event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ComponentFactory.Krypton.Toolkit;
using System.Windows.Forms;
using System.Globalization;
using System.Data.SQLite;
using System.Data;
using torteNia.Events;


namespace torteNia.Actualisation
{
    public class ProcessUpdate
    {
        /// <summary>
        /// Shared folder under CommonApplicationData that holds both the update files and the log;
        /// the constructor creates it so later GetFiles and AppendAllText calls find it.
        /// </summary>
        private string _cacheDir;
        private string _logFile;
        /// <summary>
        /// Taken in Update and reused by every helper, so all inserts, deletes and the version
        /// write run on the one connection that holds the open transaction.
        /// </summary>
        private SQLiteConnection conn;
        // the update files are deleted only once their data are committed: after a rollback they can be applied again
        private List<String> processedFiles = new List<String>();
        /// <summary>
        /// Set only after a commit and file cleanup; a run that finds no update files returns true
        /// without setting it.
        /// </summary>
        public bool UpdateEndedProperly;

        public ProcessUpdate()
        {
            _cacheDir = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),"torteNia"),"update");
            if (!Directory.Exists(_cacheDir))
            {
                Directory.CreateDirectory(_cacheDir);
            }
            // The log sits beside the update files, but its name does not match the update*.dat
            // pattern, so Update never reads it as a payload.
            _logFile = Path.Combine(_cacheDir,"logdata.txt");
        }
        /// <summary>
        /// Each message starts with a line break, so entries land on separate lines; AppendAllText
        /// creates the file on first use.
        /// </summary>
        private void log(String msg)
        {
            File.AppendAllText(_logFile, "\r\n"+msg);
        }

        /// <summary>
        /// Left null when nobody subscribes; publishProgress checks for that before raising it.
        /// </summary>
        public event UpdateProgressChangedHandler ProgressChanged = null;
        /// <summary>
        /// Every timestamp and every non-blob record in the update files is decoded with this
        /// single-byte Windows code page.
        /// </summary>
        private Encoding encoding = Encoding.GetEncoding("windows-1250");
        /**
	 * Metoda przetwarza pobrane pliki aktualizacji do bazy
	 */
	public bool Update()
        {
            publishProgress("title", "Przetwarzanie danych", "");
            // The ordinal sort fixes the apply order by comparing file names character by
            // character: update10.dat comes before update2.dat because '1' sorts below '2'.
            string[] files = Directory.GetFiles(_cacheDir, "update*.dat");
            Array.Sort(files, StringComparer.Ordinal);
		    // With no files, nothing is opened and the method reports success.
		    if (files.Length > 0) 
            { 
			try 
            {
                // The file count becomes the progress maximum; "current" is then raised once per
                // file.
                publishProgress("max", "" + files.Length);
                publishProgress("current", "0");

				// BeginTransaction is called on this connection directly, so the manager must hand
				// it back as an open SQLiteConnection.
				conn = (SQLiteConnection)AppContext.GetMedsManager().GetConnection();
	            
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    // Declared outside the loop so the finally block can close whichever file was
                    // open when an exception struck; closing an already closed FileStream does
                    // nothing.
                    FileStream inputstr = null;
                    try
                    {
                        byte[] headerbyte = new byte[4];

                        long timestamp = 0;

                        TableStructManager tables = new TableStructManager();
                        int proc = 0;
                        foreach (String path in files)
                        {
                            inputstr = File.OpenRead(path);
                            // reading paylaod type
                            inputstr.Read(headerbyte, 0, headerbyte.Length);
                            // The first four bytes of every file decide how the rest of it is
                            // read.
                            int payloadType = AuthorisationTools.ByteArrayToIntBinary(headerbyte, 0);
                            log("processing payloadType: " + payloadType);
                            if (payloadType == 0)
                            {
                                // we are processing timestamp
                                byte[] timestampbytes = new byte[20];
                                // Reads 20 bytes of text. long.Parse with default styles accepts
                                // surrounding spaces, so a space-padded number parses, while any
                                // other text throws and rolls the whole update back. If several
                                // type 0 files occur, the last one read sets timestamp.
                                inputstr.Read(timestampbytes, 0, 20);
                                // parsing and processing timestamp
                                timestamp = long.Parse(encoding.GetString(timestampbytes));

                                if (inputstr != null)
                                    inputstr.Close();
                                processedFiles.Add(path);
                            }
                            else if (payloadType == 1)
                            {
                                // Type 1 files are not read past their header; they are only
                                // closed and queued for deletion.
                                if (inputstr != null)
                                    inputstr.Close();
                                processedFiles.Add(path);
                            }
                            else if (payloadType == 2)
                            {
                                // deletes processing started
                                processDelsFile(inputstr, payloadType, tables, path);

                            }
                            else
                            {
                                // Unknown types also go here; processUpdateFile closes them
                                // without queuing, so they stay in the cache.
                                processUpdateFile(inputstr, payloadType, tables, path);
                            }
                            log("end process payloadType: " + payloadType);

                            proc++;
                            publishProgress("current", ""+proc);


                        }

                        publishProgress("Kończenie aktualizacji","");
                        // The version row changes only when a type 0 file supplied a positive
                        // value, and the write runs inside the transaction, so it commits together
                        // with the data.
                        if (timestamp > 0)
                        {
                            // timestamp updates version
                            insertUpdateDate(timestamp);
                        }
                        transaction.Commit();
                        // Deleting after Commit removes a file only once its rows are stored;
                        // files of unknown type were never queued and remain.
                        foreach (String path in processedFiles)
                            File.Delete(path);
                        UpdateEndedProperly = true;
                    }
                    catch (Exception)
                    {
                        // Any failure in parsing, SQL or file handling undoes every change from
                        // this run and leaves all update files on disk.
                        transaction.Rollback();
                        return false;
                    }
                    finally
                    {
                        if (inputstr != null)
                            inputstr.Close();
                    }
                }
			} 
            catch (Exception) 
            { 
				// Reached when the connection cannot be obtained, or when the transaction cannot
				// start or roll back.
				return false;
			}
		}
		return true;
	}

        /// <summary>
        /// Writes the current local time as yyyy-MM-dd HH:mm:ss and the file timestamp to every row
        /// of the version table. The positional ? markers take the parameters in the order they are
        /// added.
        /// </summary>
        private void insertUpdateDate(long timestamp)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(conn))
            {
                cmd.CommandText = "update version set lastupdate = ?, lasttimestamp = ?";
                SQLiteParameter lastUpdateParam = new SQLiteParameter();
                SQLiteParameter lastTimestampParam = new SQLiteParameter();
                cmd.Parameters.Add(lastUpdateParam);
                cmd.Parameters.Add(lastTimestampParam);
                lastUpdateParam.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                lastTimestampParam.Value = timestamp;
                cmd.ExecuteNonQuery();
            }
        }

        /**
	 * Przetwarza plik usunięć i usuwa wskazane wiersze z bazy
	 */
        private void processDelsFile(FileStream inputstr, int payloadType, TableStructManager tables, String updateFilePath)
        {

            // This struct only supplies the label for progress; each delete record names its own
            // target table.
            TableStruct tableStruct = tables.GetTableStructForPayloadType(payloadType);

            TableStructDeleter deleter = new TableStructDeleter();
            try
            {
                publishProgress("Przetwarzanie danych: " + tableStruct.HumanName, "0");
                int proc = 0;


                byte[] sizebytes = new byte[4];
                int readb = 0;
                byte[] rowbytes = null;
                // Each record is a 4-byte length followed by that many bytes of text; the loop
                // ends when Read returns 0 at end of file.
                while (inputstr.Read(sizebytes, 0, sizebytes.Length) > 0)
                {
                    readb = readb + 4;
                    int rowlength = AuthorisationTools.ByteArrayToIntBinary(sizebytes, 0);
                    rowbytes = new byte[rowlength];
                    inputstr.Read(rowbytes, 0, rowlength);

                    parseRow(encoding.GetString(rowbytes), tableStruct, tables, deleter);
                    proc++;
                    // Progress is raised every 50 rows and once more after the loop, so 120 rows
                    // give reports of 50, 100 and 120.
                    if (proc % 50 == 0)
                    {
                        publishProgress("Przetwarzanie danych: " + tableStruct.HumanName, "" + proc);
                    }
                }
                publishProgress("Przetwarzanie danych: " + tableStruct.HumanName, "" + proc);


            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The deleter is closed and the stream released whether or not a row failed; the
                // file is queued only when the loop finished without an exception.
                deleter.Close();
                if (inputstr != null)
                    inputstr.Close();
            }
            processedFiles.Add(updateFilePath);
        }


        /**
         * Metoda parsuje plik aktualizacji
         */
        private void processUpdateFile(FileStream inputstr, int payloadType,
                TableStructManager tables, String updateFilePath)
        {

            TableStruct tableStruct = tables.GetTableStructForPayloadType(payloadType);

            // A payload type with no table description is logged and skipped instead of failing
            // the run.
            if (tableStruct != null)
            {
                try
                {

                    log("process table " + tableStruct.HumanName);
                    TableStructInserter inserter = new TableStructInserter(tableStruct);

                    // The using block disposes the prepared REPLACE command once every record of
                    // the file has been written.
                    using(inserter.PrepareCommand(conn))
                    {
                        readAndParseFile(inputstr, tableStruct, tables, inserter);
                    }
                }
                catch (Exception e)
                {
                    log("error ex: "+e.Message);
                    // The message is logged, then the exception is rethrown so Update rolls back.
                    throw;
                }
                finally
                {
                    if (inputstr != null)
                        inputstr.Close();
                }
                processedFiles.Add(updateFilePath);
            }
            else
            {
                log("unknown payloadtype "+ payloadType);
                if (inputstr != null)
                    inputstr.Close();
            }
        }


        /// <summary>
        /// Reads length-prefixed records until end of file and hands each one to the matching
        /// parseRow overload: raw bytes when the table has a blob column, windows-1250 text
        /// otherwise.
        /// </summary>
        private void readAndParseFile(FileStream inputstr, TableStruct tableStruct,
                TableStructManager tables, TableStructInserter inserter) 
        { 
			publishProgress("Przetwarzanie danych: "+tableStruct.HumanName, "0"); 
			int proc = 0; 

            byte[] sizebytes = new byte[4];
            int readb = 0;
            byte[] rowbytes = null;
            while (inputstr.Read(sizebytes, 0, sizebytes.Length) > 0)
            {
                readb = readb + 4;
                int rowlength = AuthorisationTools.ByteArrayToIntBinary(sizebytes, 0);
                rowbytes = new byte[rowlength];
                inputstr.Read(rowbytes, 0, rowlength);
                // Blob tables keep the record as bytes, because decoding binary data as text
                // before splitting would alter it.
                if (tableStruct.ContainsBlob)
                {
                    parseRow(rowbytes, tableStruct, tables, inserter);
                }
                else
                {
                    parseRow(encoding.GetString(rowbytes), tableStruct, tables, inserter);
                }
                proc++;
                if (proc % 50 == 0)
                {
                    publishProgress("Przetwarzanie danych: " + tableStruct.HumanName,"" + proc);
                }
            }
            publishProgress("Przetwarzanie danych: " + tableStruct.HumanName,"" + proc);
		} 


        /// <summary>
        /// Fills one parameter per column in Columns order, so the field order in the record must
        /// match the table description, then runs the REPLACE for the row.
        /// </summary>
        private void parseRow(String row, TableStruct tableStruct, TableStructManager tables,
            TableStructInserter inserter)
        {
            // The same one-element array goes to every GetField call for the row, so its single
            // slot carries the read position from field to field.
            int[] startSep = { 0 };
            for (int c = 0; c < tableStruct.Columns.Length; c++)
            {
                String field = AuthorisationTools.GetField(row, startSep);
                
                // An empty field becomes NULL for any column type. Otherwise TEXT is stored as
                // read, INTEGER goes through Int32.Parse, and REAL through float.Parse with the
                // invariant culture, so "12.5" gives 12.5 whatever the system locale. Text that
                // does not parse throws and aborts the update.
                if (field.Length > 0)
                {
                    if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.STRING)
                    {
                        // TEXT
                        inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = field;
                    }
                    else if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.INTEGER)
                    {
                        // INTEGER 
                        inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = Int32.Parse(field);
                    }
                    else if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.REAL)
                    {
                        // REAL 
                        inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = float.Parse(field,CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    // we don't have value
                    inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = DBNull.Value;
                }
            }

            inserter.ExecuteCommand();

        }

        /// <summary>
        /// Handles columns as the text overload does, except that each non-blob field is cut from
        /// the bytes and decoded on its own.
        /// </summary>
        private void parseRow(byte[] row, TableStruct tableStruct, TableStructManager tables, TableStructInserter inserter)
        {
            int[] startSep = { 0 };
            for (int c = 0; c < tableStruct.Columns.Length; c++)
            {
                // A blob column takes its bytes from GetLastField with no decoding.
                if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.BLOB)
                {
                    // BLOB
                    inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = AuthorisationTools.GetLastField(row, startSep);
                }
                else
                {

                    String field = encoding.GetString(AuthorisationTools.GetField(row, startSep));

                    if (field.Length > 0)
                    {
                        if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.STRING)
                        {
                            // TEXT
                            inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = field;
                        }
                        else if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.INTEGER)
                        {
                            // INTEGER 
                            inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = Int32.Parse(field);
                        }
                        else if (tableStruct.Columns[c].ColumnType == ColumnTypeEnum.REAL)
                        {
                            // REAL 
                            inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = float.Parse(field, CultureInfo.InvariantCulture.NumberFormat);
                        }
                    }
                    else
                    {
                        // we don't have value
                        inserter.Parameters[tableStruct.Columns[c].ColumnName].Value = DBNull.Value;
                    }
                }

            }

            inserter.ExecuteCommand();

        }


        /// <summary>
        /// A delete record holds two integer fields: an index looked up in the delete-table map and
        /// the id of the row to remove.
        /// </summary>
        private void parseRow(String row, TableStruct tableStruct, TableStructManager tables, TableStructDeleter deleter)
        {
            int[] startSep = { 0 };
            int deltabIdx = int.Parse(AuthorisationTools.GetField(row,startSep));
            int idval = int.Parse(AuthorisationTools.GetField(row, startSep));
            TableStruct dtab = tables.GetTableStructForDelTab(deltabIdx);
            // An index with no table description is logged and the record skipped, so the rest of
            // the file still runs.
            if(dtab == null)
            {
                log("dels: " + deltabIdx);
                return;
            }

		// Without DelsTables, the row is removed from the table itself, matched on its _id column.
		if(dtab.DelsTables == null)
		{
			deleter.DeleteRow(dtab.TableName, "_id", idval, conn);

		}
		else
        {
            // DelsTables and DelsColumns are read in pairs by the same index, so DelsColumns needs
            // at least as many entries. For id 42, DeleteRow is called once per listed table with
            // its paired column and 42.
            for (int i = 0; i < dtab.DelsTables.Length; i++)
            {
                deleter.DeleteRow(dtab.DelsTables[i], dtab.DelsColumns[i], idval, conn);
            }
		}
	
	}

	/// <summary>
	/// params lets callers pass any number of strings, which reach subscribers unchanged inside
	/// UpdateProgressChangedArgs.
	/// </summary>
	private void publishProgress(params string[] args) 
	{ 
		if (ProgressChanged != null)
        {
            ProgressChanged(this, new UpdateProgressChangedArgs(args));
        } 
	} 

    }
}
