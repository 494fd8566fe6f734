using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Resources;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Security.AccessControl;
using System.Data.SQLite;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// The class holds no fields. All state lives in the connections and repository objects passed
    /// in, so one instance can serve any number of repositories.
    /// </summary>
    [Serializable]
    public class RepositoryAdminSQLite : IRepositoryAdmin
    {
        private bool IsDatabaseAttached(SQLiteConnection Con, string sDatabaseName)
        {
            bool bDatabaseIsAttached = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    SQLiteCommand cmd = Con.CreateCommand();
                    cmd.CommandText = "PRAGMA database_list";

                    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                    DataTable data = new DataTable();
                    da.Fill(data);

                    foreach (DataRow row in data.Rows)
                    {
                        string sName = row.ItemArray[1] as string;
                        string sFile = row.ItemArray[2] as string;
                        if (sFile.Contains(sDatabaseName + ".db3"))
                        {
                            bDatabaseIsAttached = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database is attached.", 51286);
                bDatabaseIsAttached = false;
            }

            return bDatabaseIsAttached;
        }

        /// <summary>
        /// Runs the same lookup as the two-argument overload, but also reports through bIsMain
        /// whether the matching schema is the connection's main database, compared without regard
        /// to case. DetachDatabase needs this because SQLite refuses DETACH on main, so such a file
        /// can only be released by closing the connection. bIsMain is reset first, so a caller
        /// never sees a true left over from an earlier call.
        /// </summary>
        private bool IsDatabaseAttached(SQLiteConnection Con, string sDatabaseName, ref bool bIsMain)
        {
            bool bDatabaseIsAttached = false;
            bIsMain = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    SQLiteCommand cmd = Con.CreateCommand();
                    cmd.CommandText = "PRAGMA database_list";

                    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                    DataTable data = new DataTable();
                    da.Fill(data);

                    foreach (DataRow row in data.Rows)
                    {
                        string sName = row.ItemArray[1] as string;
                        string sFile = row.ItemArray[2] as string;
                        if (sFile.Contains(sDatabaseName + ".db3"))
                        {
                            if (sName.ToLower().CompareTo("main") == 0)
                            {
                                bIsMain = true;
                            }

                            bDatabaseIsAttached = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database is attached.", 51286);
                bDatabaseIsAttached = false;
            }

            return bDatabaseIsAttached;
        }

        /// <summary>
        /// Returns true only when every path in RepositoryFiles exists. One missing file makes the
        /// result false, though the loop still checks the rest. With a null or empty list it falls
        /// back to the single file Path\Name.db3. A null repository skips both checks and keeps the
        /// initial true, which is why the public callers test for null first.
        /// </summary>
        private bool CheckDatabaseFilesExist(IRepositoryDetails Repository)
        {
            bool bAllExist = true;

            try
            {
                if (Repository != null)
                {
                    if ((Repository.RepositoryFiles != null) && (Repository.RepositoryFiles.Count > 0))
                    {
                        foreach (string rep in Repository.RepositoryFiles)
                        {
                            if (!File.Exists(rep))
                            {
                                bAllExist = false;
                            }
                        }
                    }
                    else
                    {
                        if (!File.Exists(Repository.Path + @"\" + Repository.Name + ".db3"))
                        {
                            bAllExist = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database files exist.", 51286);
                bAllExist = false;
            }

            return bAllExist;
        }

        /// <summary>
        /// Attaches sDataFile under the schema name sDatabaseName and returns true only when this
        /// call ran the ATTACH. It returns false for a name that is already attached, a closed
        /// connection, an empty path or a file that does not exist. The existence check matters
        /// because SQLite's ATTACH creates a new empty file for a path that is not there.
        /// AttachRepository relies on the false result for an existing attachment.
        /// </summary>
        private bool AttachDatabase(SQLiteConnection Con, string sDatabaseName, string sDataFile)
        {
            bool bAttached = false;

            try
            {
                if (Con != null && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    // Testing first lets an existing attachment return false quietly, without
                    // raising SQLite's duplicate-name error.
                    if ((Con.State == ConnectionState.Open) && (IsDatabaseAttached(Con, sDatabaseName)))
                    {
                        bAttached = false;
                    }
                    else if ((Con.State == ConnectionState.Open) && (sDataFile != String.Empty) && (File.Exists(sDataFile)))
                    {
                        // *.db3 attach 'C:datebase\dbname.db3' as dbname;
                        DbCommand cmd = (DbCommand)Con.CreateCommand();
                        // SQLite cannot bind a schema name as a parameter, so the name is written
                        // into the text as a double-quoted identifier with embedded quotes
                        // doubled. For example, Log"A becomes "Log""A". The file path is an
                        // ordinary expression, so it goes in bound as @DataFile.
                        cmd.CommandText = string.Format("attach @DataFile as \"{0}\";", sDatabaseName.Replace("\"", "\"\""));
                        DbParameter prmFile = cmd.CreateParameter();
                        prmFile.ParameterName = "@DataFile";
                        prmFile.Value = sDataFile;
                        cmd.Parameters.Add(prmFile);
                        cmd.ExecuteNonQuery();

                        bAttached = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // SQLite reports a duplicate schema name with a message holding both phrases. That
                // case is left out of the log, but the method still returns false, and callers
                // decide whether an existing attachment counts as success.
                if ((ex.Message.Contains("already exists.")) && (ex.Message.Contains("Choose a different database name.")))
                {
                    // NOT TO LOG ERROR, CAUSED BY DUPLICATE ATTACH COMMAND SENT WITH NO IsAttached CHECK
                }
                else
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown attaching database.", 51287);
                }

                bAttached = false;
            }

            return bAttached;
        }

        /// <summary>
        /// Removes sDatabase from the connection when it is attached. An attached schema is
        /// detached by name, with single quotes doubled inside the SQL literal. A match on the main
        /// database closes the whole connection instead, since main cannot be detached. Both paths
        /// report true, so a true result can mean the connection is now closed and every other
        /// attached schema went with it. A name that is not attached returns false without error.
        /// </summary>
        public bool DetachDatabase(SQLiteConnection Con, string sDatabase)
        {
            bool bDetached = false;
            bool bIsMain = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    if (IsDatabaseAttached(Con, sDatabase, ref bIsMain))
                    {
                        if (!bIsMain)
                        {
                            DbCommand cmd = (DbCommand)Con.CreateCommand();
                            cmd.CommandText = string.Format("detach database '{0}';", sDatabase.Replace("'", "''"));

                            cmd.ExecuteNonQuery();

                            bDetached = true;
                        }
                        else
                        {
                            // Closing releases the main file so that callers such as
                            // CreateDatabase can delete it. Anyone who keeps using Con afterward
                            // has to open it again.
                            Con.Close();

                            bDetached = true;
                        }
                    }
                }
                else
                {
                    bDetached = false;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown detaching database.", 51691);
                bDetached = false;
            }

            return bDetached;
        }

        /// <summary>
        /// Makes sure Folder\Database.db3 exists with the schema, and closes Con when done. An
        /// existing file is kept and the schema script skipped, unless bDeleteExisting is set and
        /// the detach succeeds; in that case the file is deleted and rebuilt from sSchema. Success
        /// is judged afterward by counting the tables in sqlite_master, so a file that existed
        /// before is checked the same way as a new one.
        /// </summary>
        private bool CreateDatabase(SQLiteConnection Con, string sDatabase, string sFolder, string sSchema, long nSize, long nMaxSize, bool bDeleteExisting)
        {
            bool bCreated = false;
            bool bExists = false;

            try
            {
                SystemSecurity.CheckAndSetFolderSecurity(sFolder);

                if ((Con != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    string sPath = sFolder + @"\" + sDatabase + ".db3";

                    if (File.Exists(sPath))
                    {
                        bExists = true;
                        // The file has to be released before it can be deleted. If DetachDatabase
                        // returns false, for example because the name is not attached or the
                        // connection is closed, the file stays, bExists stays true and the schema
                        // script is skipped.
                        if (bDeleteExisting)
                        {
                            if (DetachDatabase(Con, sDatabase))
                            {
                                string sFileToAttach = sFolder + @"\" + sDatabase + ".db3";
                                if (File.Exists(sFileToAttach))
                                {
                                    File.Delete(sFileToAttach);
                                    bExists = false;
                                }
                            }
                        }
                        else
                        {
                            SystemSecurity.CheckAndSetFileSecurity(sPath, true, true);
                        }
                    }

                    // In SQLite's default open mode, opening a path that does not exist creates an
                    // empty file. That is why the open comes after the optional delete and before
                    // the schema runs.
                    if (Con.State != ConnectionState.Open)
                    {
                        Con.Open();
                    }

                    // Create the new database, unless it already exists.
                    SQLiteCommand cmd = Con.CreateCommand();

                    // If it already exists, do not attempt to re-create!
                    if (!bExists)
                    {
                        // The whole schema resource goes in as one command text, and
                        // System.Data.SQLite executes it statement by statement, so one call
                        // creates every table.
                        cmd.CommandText = sSchema;
                        cmd.ExecuteNonQuery();
                    }

                    cmd.CommandText = @"select count(*) from sqlite_master where type='table'";
                    // The query reads the unqualified sqlite_master, which is the main database's
                    // catalog, so tables in attached schemas are not counted.
                    int nCount = Convert.ToInt32(cmd.ExecuteScalar());

                    // A script that produced 37 tables counts as a failure even though the file
                    // exists. CreateRepositoryFile then makes a second attempt.
                    if (nCount >= 38)                   // Should be at least 38 database tables
                    {
                        bCreated = true;
                    }

                    // The connection is closed on every path that does not throw. The connection
                    // CreateRepositoryFile stores on the repository therefore starts out closed.
                    Con.Close();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown creating database.", 51290);
                bCreated = false;
            }

            return bCreated;
        }

        /// <summary>
        /// Prepares a database by attaching a file rather than running a schema. An attached name
        /// returns true at once, unless bDeleteExisting is set; then it is detached and its file
        /// deleted. An existing file is then attached and the attach result returned. When no file
        /// exists, the connection is opened and true is returned without any table being created in
        /// this method.
        /// </summary>
        private bool CreateDatabase2(SQLiteConnection Con, string sDatabase, string sFolder, long nSize, long nMaxSize, bool bDeleteExisting)
        {
            bool bCreated = false;

            try
            {
                SystemSecurity.CheckAndSetFolderSecurity(sFolder);

                if ((Con != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    if(IsDatabaseAttached(Con, sDatabase))
                    {
                        if (bDeleteExisting)
                        {
                            if (DetachDatabase(Con, sDatabase))
                            {
                                string sFile = sFolder + @"\" + sDatabase + ".db3";
                                if (File.Exists(sFile))
                                {
                                    File.Delete(sFile);
                                }
                            }
                        }
                        else
                        {
                            bCreated = true;
                            return bCreated;
                        }
                    }

                    string sPath = sFolder + @"\" + sDatabase + ".db3";
                    if (File.Exists(sPath))
                    {
                        SystemSecurity.CheckAndSetFileSecurity(sPath, true, true);

                        // Attach existing database
                        bCreated = AttachDatabase(Con, sDatabase, sPath);
                        return bCreated;
                    }
                    else
                    {
                        // Create new database
                        if (Con.State != ConnectionState.Open)
                        {
                            Con.Open();
                        }

                        // Create the new database
                        bCreated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown creating database.", 51692);
                bCreated = false;
            }

            return bCreated;
        }

        /// <summary>
        /// Deletes sPathName only when sDatabase is attached to the open connection; otherwise it
        /// returns false and leaves the file. The delete is attempted whatever DetachDatabase
        /// returned. If the file is still held open, File.Delete throws and the catch returns
        /// false.
        /// </summary>
        private bool DeleteDatabase(SQLiteConnection Con, string sDatabase, string sPathName)
        {
            bool bDeleted = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    if (IsDatabaseAttached(Con, sDatabase))
                    {
                        DetachDatabase(Con, sDatabase);

                        // Remove the *.db3.
                        if (File.Exists(sPathName))
                        {
                            File.Delete(sPathName);
                        }

                        bDeleted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown dropping database.", 51291);
                bDeleted = false;
            }

            return bDeleted;
        }

        /// <summary>
        /// Copies this connection's main database into a new file at sBackupFileName, which the new
        /// connection creates when it opens. Con is opened if needed and left open afterward; only
        /// the backup connection is closed.
        /// </summary>
        private bool BackupDatabase(SQLiteConnection Con, string sDatabase, string sBackupFileName)
        {
            bool bBackedUp = false;

            try
            {
                if ((Con != null) && (!String.IsNullOrEmpty(sDatabase)) && (!String.IsNullOrEmpty(sBackupFileName)))
                {
                    if (Con.State != ConnectionState.Open)
                    {
                        Con.Open();
                    }

                    SQLiteConnection newCon = new SQLiteConnection(string.Format("Data Source={0};Version=3;Compress=True;", sBackupFileName));
                    newCon.Open();

                    // The arguments follow System.Data.SQLite's BackupDatabase: destination
                    // connection, destination schema name (main, the new file's own database),
                    // source schema name, -1 pages to copy the whole database in one step, no
                    // progress callback, and -1 for the retry interval. The source is always main,
                    // so sDatabase only gates the call and does not pick the schema copied.
                    Con.BackupDatabase(newCon, "main", "main", -1, null, -1);
                    newCon.Close();

                    bBackedUp = true;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown backing up database.", 51292);
                bBackedUp = false;
            }

            return bBackedUp;
        }

        /// <summary>
        /// Copies an archive back into Con under the schema name sDatabase, the reverse direction
        /// of BackupDatabase. An existing attachment of that name blocks the restore and returns
        /// false, unless bDeleteExisting is set. In that case the attachment is detached and
        /// Folder\Database.db3 deleted first. Con must already be open, because a closed connection
        /// returns false before anything is touched.
        /// </summary>
        private bool RestoreDatabase(SQLiteConnection Con, string sDatabase, string sBackupFileName, string sFolder, long nLogSizeDefault, long nLogMaxSizeDefault, bool bDeleteExisting)
        {
            bool bRestored = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    if (IsDatabaseAttached(Con, sDatabase))
                    {
                        if (bDeleteExisting)
                        {
                            if (DetachDatabase(Con, sDatabase))
                            {
                                string sFile = sFolder + @"\" + sDatabase + ".db3";
                                if (File.Exists(sFile))
                                {
                                    File.Delete(sFile);
                                }
                            }
                        }
                        else
                        {
                            return bRestored;
                        }
                    }

                    SQLiteConnection newCon = new SQLiteConnection(string.Format("Data Source={0};Version=3;Compress=True;", sBackupFileName));
                    newCon.Open();

                    // Here the archive connection is the source, read from its schema named
                    // backup. Con is the destination, written to the schema sDatabase. Again, -1
                    // pages copies everything in one step.
                    newCon.BackupDatabase(Con, sDatabase, "backup", -1, null, -1);

                    bRestored = true;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown restoring database.", 51293);
                bRestored = false;
            }

            return bRestored;
        }

        /// <summary>
        /// Fills the size outputs in bytes, and every output stays -1 when no file is found. dSize
        /// and dSpaceUsed are both the file length. dMaxSize is fixed at 10 MiB (10 × 1048576 =
        /// 10485760 bytes), and dSpaceAvailable is the difference. For example, a 4194304-byte file
        /// gives 6291456 bytes available, and a file larger than 10 MiB gives a negative value.
        /// </summary>
        private bool DatabaseSize(SQLiteConnection Con, string sDatabase, ref double dSize, ref double dSpaceUsed, ref double dSpaceAvailable, ref double dMaxSize)
        {
            bool bGotSize = false;
            dSize = -1;
            dSpaceUsed = -1;
            dSpaceAvailable = -1;
            dMaxSize = -1;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    string sPath = string.Empty;

                    SQLiteCommand cmd1 = Con.CreateCommand();
                    cmd1.CommandText = "PRAGMA database_list";

                    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd1);
                    DataTable data = new DataTable();
                    da.Fill(data);

                    foreach (DataRow row in data.Rows)
                    {
                        sPath = row.ItemArray[2] as string;
                        if (sPath.Contains(sDatabase + ".db3"))
                        {
                            bGotSize = true;
                        }
                    }

                    if (File.Exists(sPath))
                    {
                        FileInfo fi = new FileInfo(sPath);
                        string sDriveLetter = System.IO.Path.GetPathRoot(sPath);
                        DriveInfo di = new DriveInfo(sDriveLetter);

                        dSize = fi.Length;
                        dSpaceUsed = dSize;
                        dMaxSize = 10.0 * 1048576.0;
                        dSpaceAvailable = dMaxSize - dSpaceUsed;
                    }
                }
                else if ((Con != null) && (Con.State == ConnectionState.Closed) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    string sConnectionString = Con.ConnectionString;
                    int nStartPos = sConnectionString.IndexOf("=") + 1;
                    int nLength = sConnectionString.IndexOf(";") - nStartPos;

                    string sPath = sConnectionString.Substring(nStartPos, nLength);

                    if (File.Exists(sPath))
                    {
                        FileInfo fi = new FileInfo(sPath);
                        string sDriveLetter = System.IO.Path.GetPathRoot(sPath);
                        DriveInfo di = new DriveInfo(sDriveLetter);

                        dSize = fi.Length;
                        dSpaceUsed = dSize;
                        dMaxSize = 10.0 * 1048576.0;
                        dSpaceAvailable = dMaxSize - dSpaceUsed;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string sUsedServer = "Unknown";
                if (Con != null)
                {
                    sUsedServer = Con.ToString();
                }

                string sMessage = string.Format("[LOG]:[RA] Unexpected exception thrown checking database size, using server '{0}' and checking database '{1}'.", sUsedServer, sDatabase);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMessage, 51294, System.Diagnostics.EventLogEntryType.Warning);
                bGotSize = false;
            }

            return bGotSize;
        }

        /// <summary>
        /// Returns false every time. Both available-space outputs are set to -1, the two size
        /// outputs keep whatever the caller passed in, and no query or file access takes place.
        /// </summary>
        private bool DatabaseAvailableSpace(SQLiteConnection Con, string sDatabase, ref double dDataFileSpaceAvailable, ref double dDataFileSize, ref double dLogFileSpaceAvailable, ref double dLogFileSize)
        {
            bool bGotSpace = false;
            dDataFileSpaceAvailable = -1;
            dLogFileSpaceAvailable = -1;

            return bGotSpace;
        }

        private bool DatabaseAge(SQLiteConnection Con, string sDatabase, ref TimeSpan Age)
        {
            bool bGotAge = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    string sPath = string.Empty;

                    SQLiteCommand cmd1 = Con.CreateCommand();
                    cmd1.CommandText = "PRAGMA database_list";

                    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd1);
                    DataTable data = new DataTable();
                    da.Fill(data);

                    foreach (DataRow row in data.Rows)
                    {
                        sPath = row.ItemArray[2] as string;
                        if (sPath.Contains(sDatabase + ".db3"))
                        {
                            bGotAge = true;
                        }
                    }

                    if (File.Exists(sPath))
                    {
                        FileInfo fi = new FileInfo(sPath);
                        // Both sides are local times. For example, a file created at 09:00 and
                        // checked at 11:30 on the same day gives 2 hours 30 minutes.
                        Age = DateTime.Now - fi.CreationTime;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database age.", 51296);
                bGotAge = false;
            }

            return bGotAge;
        }

        /// <summary>
        /// Counts rows in the log tables over a read-only connection and stores the totals in
        /// repository.Statistics, creating it if absent. Grid positions are split in two: rows
        /// whose SourceUIDType matches a reference-frame type count as position estimates, and the
        /// rest join the non-acoustic total. GetConnection runs outside the try blocks, so a null
        /// repository or a failed open throws to the caller. The connection, a shared one included,
        /// is closed in finally.
        /// </summary>
        private bool DatabaseStatistics(ref IRepositoryDetails repository)
        {
            bool bGot = false;

            // Build filter matching position estimates sourced from reference frame UIDs
            string sPosAvoid = string.Empty;
            // Builds an OR chain of the form [SourceUIDType] = h1 OR [SourceUIDType] = h2, where
            // each h is string.GetHashCode of a derived type's full name. Rows therefore match
            // only when the stored column holds hashes made the same way. If the type lookup
            // throws, the error is logged and the filter keeps whatever had been built, possibly
            // nothing.
            try
            {
                IEnumerable<Type> derivedTypes = ReferenceFrameUID.GetDerivedTypes();
                foreach (Type derivedType in derivedTypes)
                {
                    if (string.IsNullOrEmpty(sPosAvoid))
                    {
                        sPosAvoid = " [SourceUIDType] = " + derivedType.ToString().GetHashCode().ToString();
                    }
                    else
                    {
                        sPosAvoid = sPosAvoid + " OR [SourceUIDType] = " + derivedType.ToString().GetHashCode().ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics when getting RefFrmUID derived types.", 51768);
            }

            // GetConnection
            SQLiteConnection Con = GetConnection(repository, true, SQLiteDatabaseOptions.fReadOnly);

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open))
                {
                    long nEvents = 0;
                    long nAlarms = 0;
                    long nRangeObs = 0;
                    long nPosEstimates = 0;
                    int nJobSaves = 0;

                    // One command object is reused, changing only CommandText. System.Data.SQLite
                    // returns count(*) as a 64-bit integer, which is why the results are cast
                    // straight to long.
                    SQLiteCommand cmd = Con.CreateCommand();

                    cmd.CommandText = "select count(*) from Events";
                    nEvents = (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from Alarms";
                    nAlarms = (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from Job";
                    nJobSaves = Convert.ToInt32(cmd.ExecuteScalar());

                    cmd.CommandText = "select count(*) from RangeObs";
                    nRangeObs = (long)cmd.ExecuteScalar();

                    long nOtherObsCount = 0;

                    cmd.CommandText = "select count(*) from AccelerationObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from DepthObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from DisplacementObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from HeadingObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from LatLongObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from PitchRollHeadingObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from PitchRollObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from PressureObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from SalinityObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from SoundSpeedObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from SpeedObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from TemperatureObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from VelocityObs";
                    nOtherObsCount += (long)cmd.ExecuteScalar();

                    // With an empty filter the statement ends in WHERE and fails to parse, and the
                    // catch reports that as false.
                    cmd.CommandText = "select count(*) from GridPositionObs WHERE " + sPosAvoid;
                    nPosEstimates = (long)cmd.ExecuteScalar();

                    cmd.CommandText = "select count(*) from GridPositionObs";
                    long nPosAll = (long)cmd.ExecuteScalar();

                    // Example: 100 GridPositionObs rows, of which 30 match the filter, give 30
                    // position estimates and add 70 to nOtherObsCount.
                    nOtherObsCount = nOtherObsCount + (nPosAll - nPosEstimates);

                    // An existing Statistics object is updated in place, so anyone holding the
                    // same reference sees the new counts. Only the six summary counts are written
                    // here.
                    if (repository.Statistics == null)
                    {
                        repository.Statistics = new RepositoryStats(nEvents, nAlarms, nRangeObs, nOtherObsCount, nPosEstimates, nJobSaves);
                    }
                    else
                    {
                        repository.Statistics.EventsCount = nEvents;
                        repository.Statistics.AlarmsCount = nAlarms;
                        repository.Statistics.AcousticObsCount = nRangeObs;
                        repository.Statistics.NonAcousticObsCount = nOtherObsCount;
                        repository.Statistics.PositionEstimatesCount = nPosEstimates;
                        repository.Statistics.JobSavesCount = nJobSaves;
                    }

                    bGot = true;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics.", 51297);
                bGot = false;
            }
            finally
            {
                if (Con != null)
                {
                    Con.Close();
                    Con = null;
                }
            }

            return bGot;
        }

        /// <summary>
        /// Uses the same approach as DatabaseStatistics, but also records a separate count for each
        /// observation table. The connection is fetched inside the try, so a failed open is logged
        /// and returns false. It is closed in finally, so when the repository carries a shared
        /// Connection, that shared connection ends up closed as well.
        /// </summary>
        private bool DatabaseObservationStatistics(ref IRepositoryDetails repository)
        {
            bool bGot = false;

            SQLiteConnection Con = null;

            // Build filter matching position estimates sourced from reference frame UIDs
            string sPosAvoid = string.Empty;
            try
            {
                IEnumerable<Type> derivedTypes = ReferenceFrameUID.GetDerivedTypes();
                foreach (Type derivedType in derivedTypes)
                {
                    if (string.IsNullOrEmpty(sPosAvoid))
                    {
                        sPosAvoid = " [SourceUIDType] = " + derivedType.ToString().GetHashCode().ToString();
                    }
                    else
                    {
                        sPosAvoid = sPosAvoid + " OR [SourceUIDType] = " + derivedType.ToString().GetHashCode().ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics when getting RefFrmUID derived types.", 51768);
            }

            try
            {
                if (repository != null)
                {
                    Con = GetConnection(repository, true, SQLiteDatabaseOptions.fReadOnly);

                    if ((Con != null) && (Con.State == ConnectionState.Open))
                    {
                        DbCommand cmd = (DbCommand)Con.CreateCommand();

                        long nPos = 0;
                        long nEvent = 0;
                        long nAlarms = 0;
                        long nRange = 0;
                        long nAccel = 0;
                        long nDepth = 0;
                        long nDisplacement = 0;
                        long nHeading = 0;
                        long nLatLong = 0;
                        long nPitchRollHead = 0;
                        long nPitchRoll = 0;
                        long nPressure = 0;
                        long nSalinity = 0;
                        long nSoundSpeed = 0;
                        long nSpeed = 0;
                        long nTemp = 0;
                        long nVelocity = 0;
                        long nGridPos = 0;
                        long nMUSBL = 0;
                        long nNavQuality = 0;
                        long nUSBLRange = 0;
                        long nJob = 0;
                        long nBattery = 0;
                        long nDXMatrix = 0;
                        long nGPSLatLong = 0;
                        long nLBLRange = 0;
                        long nWaterCurrent = 0;
                        long nUSBLVector = 0;
                        long nUSBLRangeExtAttitude = 0;

                        // This count runs first, so an empty filter fails before any other count
                        // is taken.
                        cmd.CommandText = "select count(*) from GridPositionObs WHERE " + sPosAvoid;
                        nPos = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from Events";
                        nEvent = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from Alarms";
                        nAlarms = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from Job";
                        nJob = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from RangeObs";
                        nRange = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from AccelerationObs";
                        nAccel = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from DepthObs";
                        nDepth = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from DisplacementObs";
                        nDisplacement = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from HeadingObs";
                        nHeading = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from LatLongObs";
                        nLatLong = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from PitchRollHeadingObs";
                        nPitchRollHead = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from PitchRollObs";
                        nPitchRoll = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from PressureObs";
                        nPressure = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from SalinityObs";
                        nSalinity = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from SoundSpeedObs";
                        nSoundSpeed = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from SpeedObs";
                        nSpeed = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from TemperatureObs";
                        nTemp = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from VelocityObs";
                        nVelocity = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from GridPositionObs";
                        nGridPos = (long)cmd.ExecuteScalar();

                        // From here on, nGridPos holds only the grid rows that are not position
                        // estimates; for example, 100 total minus 30 estimates leaves 70. That
                        // adjusted value is what goes into GridPosCount and the non-acoustic sum.
                        nGridPos = nGridPos - nPos;

                        cmd.CommandText = "select count(*) from BatteryObs";
                        nBattery = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from DXMatrixObs";
                        nDXMatrix = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from GPSLatLongObs";
                        nGPSLatLong = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from LBLRangeObs";
                        nLBLRange = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from MUSBLObs";
                        nMUSBL = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from NavigationQualityObs";
                        nNavQuality = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from USBLRangeObs";
                        nUSBLRange = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from WaterCurrentObs";
                        nWaterCurrent = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from USBLVectorObs";
                        nUSBLVector = (long)cmd.ExecuteScalar();

                        cmd.CommandText = "select count(*) from USBLRangeObsExternalAttitude";
                        nUSBLRangeExtAttitude = (long)cmd.ExecuteScalar();

                        if (repository.Statistics == null)
                        {
                            // The constructor takes the summary counts first, then the per-table
                            // counts, matched purely by position, and nJob is narrowed to int.
                            // Reordering either list changes which field each count lands in.
                            repository.Statistics = new RepositoryStats(nEvent, nAlarms, nRange,
                                                                        nAccel + nDepth + nDisplacement + nGridPos + nHeading + nLatLong + nPitchRollHead + nPitchRoll + nPressure + nSalinity + nSoundSpeed + nSpeed + nTemp + nVelocity + nUSBLVector + nUSBLRangeExtAttitude, nPos,
                                                                        (int)nJob, nRange, nBattery, nLatLong, nAccel, nDepth, nDisplacement, nDXMatrix, nGPSLatLong, nGridPos, nHeading, nLBLRange, nMUSBL, nNavQuality, nPitchRoll, nPitchRollHead, nPressure, nSalinity, nSoundSpeed, nSpeed, nTemp, nUSBLRange, nWaterCurrent, nVelocity, nUSBLVector, nUSBLRangeExtAttitude);
                        }
                        else
                        {
                            repository.Statistics.EventsCount = nEvent;
                            repository.Statistics.AlarmsCount = nAlarms;
                            repository.Statistics.AcousticObsCount = nRange;
                            repository.Statistics.NonAcousticObsCount = nAccel + nDepth + nDisplacement + nGridPos + nHeading + nLatLong + nPitchRollHead + nPitchRoll + nPressure + nSalinity + nSoundSpeed + nSpeed + nTemp + nVelocity + nUSBLVector + nUSBLRangeExtAttitude;
                            repository.Statistics.PositionEstimatesCount = nPos;
                            repository.Statistics.JobSavesCount = (int)nJob;

                            repository.Statistics.RangeCount = nRange;
                            repository.Statistics.BatteryCount = nBattery;
                            repository.Statistics.LatLongCount = nLatLong;
                            repository.Statistics.AccelCount = nAccel;
                            repository.Statistics.DepthCount = nDepth;
                            repository.Statistics.DisplacementCount = nDisplacement;
                            repository.Statistics.DXMatrixCount = nDXMatrix;
                            repository.Statistics.GPSLatLongCount = nGPSLatLong;
                            repository.Statistics.GridPosCount = nGridPos;
                            repository.Statistics.HeadingCount = nHeading;
                            repository.Statistics.LBLRangeCount = nLBLRange;
                            repository.Statistics.MUSBLCount = nMUSBL;
                            repository.Statistics.NavQualityCount = nNavQuality;
                            repository.Statistics.PitchRollCount = nPitchRoll;
                            repository.Statistics.PitchRollHeadCount = nPitchRollHead;
                            repository.Statistics.PressureCount = nPressure;
                            repository.Statistics.SalinityCount = nSalinity;
                            repository.Statistics.SoundSpeedCount = nSoundSpeed;
                            repository.Statistics.SpeedCount = nSpeed;
                            repository.Statistics.TempCount = nTemp;
                            repository.Statistics.USBLRangeCount = nUSBLRange;
                            repository.Statistics.WaterCurrentCount = nWaterCurrent;
                            repository.Statistics.VelocityCount = nVelocity;
                            repository.Statistics.USBLRangeObsExternalAttitudeCount = nUSBLRangeExtAttitude;
                            repository.Statistics.USBLVectorObsCount = nUSBLVector;
                        }

                        bGot = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string sMessage = "[LOG]:[RA] Unexpected exception thrown getting database statistics from database " + repository.Name;
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMessage, 51297);
                bGot = false;
            }
            finally
            {
                if (Con != null)
                {
                    Con.Close();
                    Con = null;
                }
            }

            return bGot;
        }

        /// <summary>
        /// Runs VACUUM on the open connection, which rebuilds the main database file without its
        /// free pages. SQLite rejects VACUUM while a transaction is open on the connection; that
        /// ends in the catch and returns false. A closed connection returns false without trying.
        /// </summary>
        private bool CompressDatabaseFile(SQLiteConnection Con)
        {
            bool bCompressed = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open))
                {
                    DbCommand cmd = (DbCommand)Con.CreateCommand();

                    cmd.CommandText = string.Format("VACUUM;");
                    cmd.ExecuteNonQuery();

                    bCompressed = true;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown compressing database file.", 51298);
                bCompressed = false;
            }

            return bCompressed;
        }

        /// <summary>
        /// Adds to Repositories the file path of each schema on the connection, main included,
        /// whose sqlite_master holds all four tables USBLRangeObs, USBLVectorObs,
        /// EstimateTrackerMetrics and ObsTrackerMetrics. A null list is replaced by a new one,
        /// which reaches the caller because the parameter is ref. Entries already in the list are
        /// kept, so the result is true whenever the list ends non-empty, even if this call added
        /// nothing.
        /// </summary>
        private bool AttachedDeNovoRepositoryList(SQLiteConnection Con, ref List<string> Repositories)
        {
            bool bGotList = false;

            try
            {
                if ((Con != null) && (Con.State == ConnectionState.Open))
                {
                    if (Repositories == null)
                    {
                        Repositories = new List<string>();
                    }

                    SQLiteCommand cmd2 = Con.CreateCommand();
                    cmd2.CommandText = "PRAGMA database_list";

                    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd2);
                    DataTable data = new DataTable();
                    da.Fill(data);

                    foreach (DataRow row in data.Rows)
                    {
                        string sDbName = row.ItemArray[1] as string;
                        string sDbConPath = row.ItemArray[2] as string;
                        // Schema names are quoted as identifiers with embedded double quotes
                        // doubled. A name containing a quote or a space still forms a valid
                        // prefix, such as "log 1".sqlite_master.
                        string sQuotedDbName = "\"" + sDbName.Replace("\"", "\"\"") + "\"";

                        bool bIsRangeObs = false;
                        bool bIsExtAttObs = false;
                        bool bIsTrackerMetrics = false;
                        bool bIsObsTrackerMetrics = false;

                        DbCommand cmd3 = (DbCommand)Con.CreateCommand();

                        // Check USBLRangeObs
                        cmd3.CommandText = string.Format("select count(*) from {0}.sqlite_master WHERE type='table' and name='USBLRangeObs'", sQuotedDbName);
                        int nUSBLRangeObsTableFound = Convert.ToInt32(cmd3.ExecuteScalar());
                        if (nUSBLRangeObsTableFound > 0)
                        {
                            bIsRangeObs = true;
                        }

                        // Check USBLVectorObs
                        cmd3.CommandText = string.Format("select count(*) from {0}.sqlite_master WHERE type='table' and name='USBLVectorObs'", sQuotedDbName);
                        int nExtAttObsTableFound = Convert.ToInt32(cmd3.ExecuteScalar());
                        if (nExtAttObsTableFound > 0)
                        {
                            bIsExtAttObs = true;
                        }

                        // Check EstimateTrackerMetrics
                        cmd3.CommandText = string.Format("select count(*) from {0}.sqlite_master WHERE type='table' and name='EstimateTrackerMetrics'", sQuotedDbName);
                        int nEstimateTrackerMetricsTableFound = Convert.ToInt32(cmd3.ExecuteScalar());
                        if (nEstimateTrackerMetricsTableFound > 0)
                        {
                            bIsTrackerMetrics = true;
                        }

                        // Check ObsTrackerMetrics
                        cmd3.CommandText = string.Format("select count(*) from {0}.sqlite_master WHERE type='table' and name='ObsTrackerMetrics'", sQuotedDbName);
                        int nObsTrackerMetricsTableFound = Convert.ToInt32(cmd3.ExecuteScalar());
                        if (nObsTrackerMetricsTableFound > 0)
                        {
                            bIsObsTrackerMetrics = true;
                        }

                        // All four tables are required. A schema lacking any one of them is left
                        // out of the list.
                        if (bIsRangeObs && bIsExtAttObs && bIsTrackerMetrics && bIsObsTrackerMetrics)
                        {
                            Repositories.Add(sDbConPath);
                        }
                    }

                    if (Repositories.Count > 0)
                    {
                        bGotList = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking for application repository databases.", 51300);
                bGotList = false;
            }

            return bGotList;
        }

        /// <summary>
        /// Reads the newest SysVersion row, meaning the one with the highest rowid. It copies the
        /// product, version, issue and three dates into repository.Version, updating an existing
        /// object in place. Columns are read by position 1 to 6, so column 0 is skipped and the
        /// table must keep that column order. Null dates stay DateTime.MinValue. If the table has
        /// no rows, the reads after Read throw and the catch returns false.
        /// </summary>
        private bool GetRepositoryVersionImpl(ref IRepositoryDetails repository)
        {
            bool bGot = false;

            try
            {
                if (repository != null)
                {
                    SQLiteConnection Con = GetConnection(repository, true, SQLiteDatabaseOptions.fReadOnly);

                    if ((Con != null) && (Con.State == ConnectionState.Open))
                    {
                        SQLiteCommand cmd = Con.CreateCommand();

                        cmd.CommandText = "select * from SysVersion ORDER BY rowid DESC LIMIT 1";

                        string sSchemaProduct = string.Empty;
                        string sSchemaVersion = string.Empty;
                        string sSchemaIssue = string.Empty;
                        DateTime dtSchemaDate = DateTime.MinValue;
                        DateTime dtCreationDateLocal = DateTime.MinValue;
                        DateTime dtUpgradeDateLocal = DateTime.MinValue;

                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            dr.Read();
                            CultureInfo enUS = new CultureInfo("en-US", true);

                            sSchemaProduct = dr[1] as string;
                            sSchemaVersion = dr[2] as string;
                            sSchemaIssue = dr[3] as string;

                            if (!Convert.IsDBNull(dr[4]))
                            {
                                dtSchemaDate = Convert.ToDateTime(dr[4]);
                            }

                            if (!Convert.IsDBNull(dr[5]))
                            {
                                dtCreationDateLocal = Convert.ToDateTime(dr[5]);
                            }

                            if (!Convert.IsDBNull(dr[6]))
                            {
                                dtUpgradeDateLocal = Convert.ToDateTime(dr[6]);
                            }
                        }

                        if (repository.Version == null)
                        {
                            repository.Version = new RepositoryVersion(sSchemaProduct, sSchemaVersion, sSchemaIssue, dtSchemaDate,
                                                                        dtCreationDateLocal, dtUpgradeDateLocal);
                        }
                        else
                        {
                            repository.Version.SchemaProduct = sSchemaProduct;
                            repository.Version.SchemaVersion = sSchemaVersion;
                            repository.Version.SchemaIssue = sSchemaIssue;
                            repository.Version.SchemaDate = dtSchemaDate;
                            repository.Version.CreationDate = dtCreationDateLocal;
                            repository.Version.UpgradeDate = dtUpgradeDateLocal;
                        }

                        bGot = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting the repository version details.", 51302);
                bGot = false;
            }

            return bGot;
        }
        
        /// <summary>
        /// Returns the repository's shared SQLiteConnection when it has one, ignoring DBOptions.
        /// Otherwise it builds a new connection from ConnectionString plus option text; every
        /// eConnectionType value builds it the same way. New wins over ReadOnly when both flags are
        /// set, and Normal adds nothing. With bOpen set, the connection is opened if not already
        /// open. Without it, a new connection comes back closed, and the private workers that need
        /// an open connection then return false.
        /// </summary>
        private SQLiteConnection GetConnection(IRepositoryDetails rep, bool bOpen = false, SQLiteDatabaseOptions DBOptions = SQLiteDatabaseOptions.fDefault)
        {
            SQLiteConnection con = null;
            string sDBOptions = "";
            if ((DBOptions & SQLiteDatabaseOptions.fCreateNew) != 0)
            {
                sDBOptions = " New=True;"; // Used when creating the repository.
            }
            else  if ((DBOptions & SQLiteDatabaseOptions.fReadOnly) != 0)
            {
                sDBOptions = " Read Only=True;"; // Used to open database for reading, this allows processing of .db3 files that occur within a read only location.
            }
            else
            {
                sDBOptions = ""; // Choose this for when opening or amending a repository.
            }

            if(rep.Connection != null)
            {
                con = rep.Connection.SQLiteCon;
            }
            else if(rep.eConnectionType == eConnectionStringType.eTrustedConnection)
            {
                con = new SQLiteConnection(rep.ConnectionString + sDBOptions);
            }
            else if(rep.eConnectionType == eConnectionStringType.eUserConnection)
            {
                con = new SQLiteConnection(rep.ConnectionString + sDBOptions);
            }
            else
            {
                con = new SQLiteConnection(rep.ConnectionString + sDBOptions);
            }

            if((bOpen) && (con.State != ConnectionState.Open))
            {
                con.Open();
            }

            return con;
        }

        // Archive the specified database.
        public virtual bool ArchiveRepository(IRepositoryDetails Repository, string sArchiveFileName)
        {
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    // The connection is opened so BackupDatabase can read main. It is left open
                    // afterward.
                    SQLiteConnection Con = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault);

                    bSuccess = BackupDatabase(Con, Repository.Name, sArchiveFileName);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when archiving repository.", 51303);
                bSuccess = false;
            }

            return bSuccess;
        }

        // Archive the specified database files.
        public virtual bool ArchiveRepositoryFiles(List<IRepositoryDetails> Repositories, List<string> ArchiveFileNames)
        {
            bool bSuccess = true;

            try
            {
                if ((Repositories != null) && (ArchiveFileNames != null))
                {
                    // Archive names are paired with repositories by position. If ArchiveFileNames
                    // is shorter, the first missing index throws, and the catch returns false
                    // after the earlier archives have been written. A failed archive does not stop
                    // the loop.
                    int nIndex = 0;
                    foreach (IRepositoryDetails repos in Repositories)
                    {
                        bool b = ArchiveRepository(repos, ArchiveFileNames[nIndex]);
                        if (bSuccess && !b)
                        {
                            bSuccess = b; // Leave bResult as false after at least one of these is false
                        }

                        nIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when archiving repository files.", 51304);
                bSuccess = false;
            }

            return bSuccess;
        }

        // Restore the specified repository archive.
        public virtual bool RestoreRepository(IConnectionDetails SvrCon, string sDatabase, string sArchiveFileName, string sFolder, long nLogSizeDefault, long nLogMaxSizeDefault, bool bDeleteExisting)
        {
            bool bSuccess = false;

            try
            {
                // SvrCon.SQLiteCon must already be open, since RestoreDatabase returns false on a
                // closed connection. A null SvrCon throws on the property read and is logged here.
                bSuccess = RestoreDatabase(SvrCon.SQLiteCon, sDatabase, sArchiveFileName, sFolder, nLogSizeDefault, nLogMaxSizeDefault, bDeleteExisting);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when restoring repository.", 51305);
                bSuccess = false;
            }

            return bSuccess;
        }

        // Restore the specified repository archive.
        public virtual bool RestoreRepositoryFiles(IConnectionDetails SvrCon, List<string> Databases, List<string> ArchiveFileNames, string sFolder, long LogSizeDefault, long LogMaxSizeDefault, bool bDeleteExisting)
        {
            bool bSuccess = true;

            try
            {
                // Databases and archive names are paired by index and must have equal counts. Null
                // or unequal lists skip the loop, so the starting true is returned.
                if ((Databases != null) && (ArchiveFileNames != null) && (Databases.Count == ArchiveFileNames.Count))
                {
                    for (int nIndex = 0; nIndex < Databases.Count; nIndex++)
                    {
                        bool bResult = RestoreRepository(SvrCon, Databases[nIndex], ArchiveFileNames[nIndex], sFolder, LogSizeDefault, LogMaxSizeDefault, bDeleteExisting);
                        if (bSuccess && !bResult)
                        {
                            bSuccess = bResult; // Leave bResult as false after at least one of these is false
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when restoring repository files.", 51306);
                bSuccess = false;
            }

            return bSuccess;
        }

        // Delete the specified database.
        public virtual bool DeleteRepository(IRepositoryDetails Repository)
        {
            bool bDeleted = false;

            try
            {
                // GetConnection runs before the null test, so a null Repository fails inside it
                // and is logged as a delete failure. The connection is opened on the database, as
                // DeleteDatabase needs, which releases it and deletes its .db3 file.
                SQLiteConnection Con = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault);

                if (Repository != null)
                {
                    bDeleted = DeleteDatabase(Con, Repository.Name, Repository.PathName + ".db3");
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when deleting repository.", 51307);
                bDeleted = false;
            }

            return bDeleted;
        }

        // Delete the specified database files.
        public virtual bool DeleteRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    // Each repository is deleted on its own. One failure makes the result false,
                    // but the rest are still attempted.
                    foreach (IRepositoryDetails repos in Repositories)
                    {
                        bool bResult = DeleteRepository(repos);
                        if (bSuccess && !bResult)
                        {
                            bSuccess = bResult; // Leave bResult as false after at least one of these is false
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when deleting repository files.", 51308);
                bSuccess = false;
            }

            return bSuccess;
        }

        // Create the specified database
        public virtual bool CreateRepositoryFile(IRepositoryDetails aRepository, bool bDeleteExisting)
        {
            bool bCreated = false;

            try
            {
                if (aRepository != null)
                {
                    string sDatabase = aRepository.Name;

                    string sFolder = aRepository.Path;
                    long nSize = aRepository.Size;
                    long nMaxSize = aRepository.MaxSize;

                    // The New flag only changes the connection string of a freshly built
                    // connection. A repository that already has a Connection gets it back as it
                    // is.
                    SQLiteConnection Con = GetConnection(aRepository, false, SQLiteDatabaseOptions.fCreateNew);

                    // Create directory, only occurs if it doesn't already exist
                    if (!Directory.Exists(sFolder))
                    {
                        // The folder is created only when it does not exist, using the
                        // DirectorySecurity that SystemSecurity.SetUserDirectorySecurity prepares.
                        // An existing folder keeps its current permissions.
                        DirectorySecurity dirSec = new DirectorySecurity();
                        SystemSecurity.SetUserDirectorySecurity(dirSec);

                        Directory.CreateDirectory(sFolder, dirSec);
                    }

                    // SQLite Database
                    ResourceManager rm = new ResourceManager("LoggerRepository.Resources", Assembly.GetExecutingAssembly());
                    if (rm != null)
                    {
                        // ResourceManager.GetObject returns null for a name it cannot find.
                        // ToString then throws, and the catch reports the creation as failed.
                        string sSchema = rm.GetObject("DeNovoDatabaseSchemaSqlite1").ToString();

                        bCreated = CreateDatabase(Con, sDatabase, sFolder, sSchema, nSize, nMaxSize, bDeleteExisting);
                        // Double security check:
                        string sDBPath = sFolder + @"\" + sDatabase + ".db3";
                        // A second CreateDatabase pass runs when the first reports failure or the
                        // file is absent, for example when fewer than 38 tables were counted. If
                        // the file now exists and cannot be deleted, the second pass skips the
                        // schema and only recounts the tables.
                        if (!bCreated || !File.Exists(sDBPath))
                        {
                            bCreated = false;
                            bCreated = CreateDatabase(Con, sDatabase, sFolder, sSchema, nSize, nMaxSize, bDeleteExisting);
                            if (!bCreated || !File.Exists(sDBPath))
                            {
                                bCreated = false;
                            }
                        }

                        if (bCreated)
                        {
                            // The connection is kept on the repository, so later calls through
                            // GetConnection reuse it. CreateDatabase closed it, so it has to be
                            // opened again before use.
                            aRepository.Connection = new ConnectionDetails(Con);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when creating repository.", 51309);
                bCreated = false;
            }

            return bCreated;
        }

        public virtual bool IsRepositoryAttached(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    // The connection is not opened here, and IsDatabaseAttached answers false for
                    // a closed one. True is only possible when the repository's shared Connection
                    // is already open.
                    SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fReadOnly);

                    bResult = IsDatabaseAttached(Con, Repository.Name);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository is attached.", 51310);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool RepositoryFilesExist(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    // Only files on disk are tested. A repository can pass this check while
                    // attached to no connection at all.
                    bResult = CheckDatabaseFilesExist(Repository);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository is attached.", 51310);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool RepositoryExists(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    // Existence is decided by the files alone, using the same test as
                    // RepositoryFilesExist.
                    bResult = RepositoryFilesExist(Repository);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository exists.", 51310);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool AttachRepository(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fDefault);

                    string sDatabaseName = Repository.Name;
                    string sDataFile = Repository.Path + @"\" + Repository.Name + ".db3";

                    // AttachDatabase returns false both for real failures and for a name that is
                    // already attached. The second check separates the two and reports an existing
                    // attachment as success. The data file is always Path\Name.db3, even when
                    // RepositoryFiles lists other paths, and the connection must already be open
                    // for either call to succeed.
                    bResult = AttachDatabase(Con, sDatabaseName, sDataFile);
                    if (!bResult)
                    {
                        if (IsRepositoryAttached(Repository))
                        {
                            // Already attached, treat as success
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when attaching repository.", 51311);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool DetachRepository(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fDefault);

                    // If Name refers to the main database, a true result means the shared
                    // connection was closed rather than a schema detached.
                    bResult = DetachDatabase(Con, Repository.Name);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", 51312);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Detaches by name on a caller-supplied connection wrapper. An exception here, such as one
        /// from a null SvrCon, is logged under this method's id, while the worker logs its own
        /// failures.
        /// </summary>
        public virtual bool DetachDatabase(IConnectionDetails SvrCon, string sDatabaseName)
        {
            bool bSuccess = false;

            try
            {
                bSuccess = DetachDatabase(SvrCon.SQLiteCon, sDatabaseName);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", 51305);
                bSuccess = false;
            }

            return bSuccess;
        }

        public virtual bool ReAttachRepository(IRepositoryDetails Repository)
        {
            bool bResult = false;

            try
            {
                if (Repository != null)
                {
                    SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fDefault);

                    string sDatabaseName = Repository.Name;
                    string sDataFile = Repository.Path + @"\" + Repository.Name + ".db3";

                    // Detaching and then attaching refreshes the attachment. The detach result is
                    // ignored, and the attach runs only if the name no longer shows as attached.
                    // When the name was the main database, detaching closes the connection, so the
                    // later checks see a closed connection and the attach returns false.
                    if (IsRepositoryAttached(Repository))
                    {
                        DetachDatabase(Con, Repository.Name);
                    }

                    if(!IsRepositoryAttached(Repository))
                    {
                        bResult = AttachDatabase(Con, sDatabaseName, sDataFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when re-attaching repository.", 54311);
                bResult = false;
            }

            return bResult;
        }

        // Attach the specified database files.
        public virtual bool AttachRepositoryFiles(List<IRepositoryDetails> Repositories, List<IRepositoryDetails> FailedToAttachRepositories)
        {
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    foreach (IRepositoryDetails repos in Repositories)
                    {
                        bool bResult = AttachRepository(repos);
                        if (bSuccess && !bResult)
                        {
                            bSuccess = bResult; // Leave bResult as false after at least one of these is false
                        }

                        // FailedToAttachRepositories is not passed by ref, so a list created here
                        // for a null argument is lost when the method returns. Callers that want
                        // the failures must pass an existing list, which then receives every
                        // repository that did not attach.
                        if(!bResult)
                        {
                            if(FailedToAttachRepositories == null)
                            {
                                FailedToAttachRepositories = new List<IRepositoryDetails>();
                            }
                            FailedToAttachRepositories.Add(repos);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when attaching repository files.", 51313);
                bSuccess = false;
            }

            return bSuccess;
        }

        public virtual bool DetachRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    foreach (IRepositoryDetails repos in Repositories)
                    {
                        // A repository that is not attached counts as a failure, because
                        // DetachDatabase returns false for it.
                        bool bResult = DetachRepository(repos);
                        if (bSuccess && !bResult)
                        {
                            bSuccess = bResult; // Leave bResult as false after at least one of these is false
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository files.", 51314);
                bSuccess = false;
            }

            return bSuccess;
        }

        public virtual bool CompressRepositoryFile(IRepositoryDetails Repository, bool bDataFile, int nSizeMB)
        {
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    // The whole main database of the opened connection is vacuumed, whatever
                    // bDataFile and nSizeMB hold.
                    SQLiteConnection Con = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault);

                    bSuccess = CompressDatabaseFile(Con);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when compressing repository.", 51315);
                bSuccess = false;
            }

            return bSuccess;
        }

        public virtual bool GetDatabaseSize(IRepositoryDetails Repository, ref double dSize, ref double dSpaceUsed, ref double dSpaceAvailable, ref double dMaxSize)
        {
            bool bGotSize = false;

            try
            {
                if (Repository != null)
                {
                    SQLiteConnection Con = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault);

                    bGotSize = DatabaseSize(Con, Repository.Name, ref dSize, ref dSpaceUsed, ref dSpaceAvailable, ref dMaxSize);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository size.", 51316);
                bGotSize = false;
            }

            return bGotSize;
        }

        public virtual TimeSpan GetDatabaseAge(IRepositoryDetails Repository, ITimeProvider itp)
        {
            TimeSpan tsAge = new TimeSpan();

            try
            {
                if (Repository != null)
                {
                    // Age is measured from DTOpened when it is set: the time provider's
                    // approximate common time minus DTOpened, or UTC now if no provider is given.
                    // Only an unset DTOpened falls back to the file creation time. That fallback
                    // uses an unopened connection, so it yields TimeSpan.Zero unless the shared
                    // Connection is already open. Exceptions also give zero, so zero can mean
                    // unknown as well as new.
                    if (Repository.DTOpened != CommonTime.MinValue)
                    {
                        if (itp != null)
                        {
                            tsAge = itp.GetApproximateCommonTime() - Repository.DTOpened;
                        }
                        else
                        {
                            tsAge = new CommonTime(DateTime.UtcNow) - Repository.DTOpened;
                        }
                    }
                    else
                    {
                        SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fReadOnly);

                        if(!DatabaseAge(Con, Repository.Name, ref tsAge))
                        {
                            tsAge = TimeSpan.Zero;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository age.", 51317);
                tsAge = TimeSpan.Zero;
            }

            return tsAge;
        }

        public virtual bool GetDatabaseAvailableSpace(IRepositoryDetails Repository, ref double dDataAvailableSpace, ref double dDataFileSize, ref double dLogAvailableSpace, ref double dLogFileSize)
        {
            bool bGotSpace = false;

            try
            {
                if (Repository != null)
                {
                    // The result is always false, because DatabaseAvailableSpace performs no
                    // lookup. The available-space outputs come back as -1 and the file-size
                    // outputs unchanged.
                    SQLiteConnection Con = GetConnection(Repository, false, SQLiteDatabaseOptions.fReadOnly);

                    bGotSpace = DatabaseAvailableSpace(Con, Repository.Name, ref dDataAvailableSpace, ref dDataFileSize, ref dLogAvailableSpace, ref dLogFileSize);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting available repository space.", 51318);
                bGotSpace = false;
            }

            return bGotSpace;
        }

        public virtual bool GetDatabaseStatistics(ref IRepositoryDetails repository)
        {
            bool bGot = false;

            try
            {
                if (repository != null)
                {
                    try
                    {
                        // The connection is opened here as a check before counting.
                        // DatabaseObservationStatistics then fetches its own, which is the same
                        // object when the repository has a shared Connection, and closes it. This
                        // inner catch returns false without logging, so the outer log entry is
                        // reached only by an exception outside it.
                        SQLiteConnection con = GetConnection(repository, true, SQLiteDatabaseOptions.fReadOnly);
                        if (con != null)
                        {
                            bGot = DatabaseObservationStatistics(ref repository);
                        }
                    }
                    catch (Exception)
                    {
                        bGot = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository statistics.", 51319);
                bGot = false;
            }

            return bGot;
        }

        // Get the latest database schema version from the installed ResourceManager-provided schema resources.
        public virtual IRepositoryVersion GetCurrentRepositorySchemaVersion()
        {
            RepositoryVersion version = null;

            try
            {
                ResourceManager rm = new ResourceManager("LoggerRepository.Resources", Assembly.GetExecutingAssembly());
                if (rm != null)
                {
                    int nStart;
                    int nLength;
                    string sSchema = rm.GetObject("DeNovoDatabaseSchema1").ToString();

                    // Each marker text, SET @SCHEMA_VERSION = ', SET @SCHEMA_ISSUE   = ' and SET
                    // @SCHEMA_DATE    = ', is padded to 23 characters, so one offset of 23 lands
                    // on the first character inside the quote. The length runs to the next single
                    // quote after that. For example, a marker found at 100 puts the value at 123,
                    // and a closing quote at 126 gives 3 characters.
                    nStart = sSchema.IndexOf("SET @SCHEMA_VERSION = '", 0) + 23;
                    nLength = sSchema.IndexOf("'", (nStart + 1)) - nStart;
                    string sSchemaVersion = sSchema.Substring(nStart, nLength);

                    nStart = sSchema.IndexOf("SET @SCHEMA_ISSUE   = '", 0) + 23;
                    nLength = sSchema.IndexOf("'", (nStart + 1)) - nStart;
                    string sSchemaIssue = sSchema.Substring(nStart, nLength);

                    nStart = sSchema.IndexOf("SET @SCHEMA_DATE    = '", 0) + 23;
                    nLength = sSchema.IndexOf("'", (nStart + 1)) - nStart;
                    string sSchemaDate = sSchema.Substring(nStart, nLength);

                    // The product name comes from ProductSettings.InstallName rather than from the
                    // script. DateTime.Parse reads the date with the current culture. The creation
                    // and upgrade dates are MinValue because no database file is involved.
                    version = new RepositoryVersion(ProductSettings.InstallName, sSchemaVersion, sSchemaIssue, DateTime.Parse(sSchemaDate),
                                                    DateTime.MinValue, DateTime.MinValue);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting current repository schema version.", 51769);
                version = null;
            }

            return version;
        }

        public virtual bool GetRepositoryVersion(ref IRepositoryDetails repository)
        {
            bool bGot = false;

            try
            {
                if (repository != null)
                {
                    // Unlike GetCurrentRepositorySchemaVersion, which reads the installed script,
                    // this reads the SysVersion table stored in the repository file itself.
                    bGot = GetRepositoryVersionImpl(ref repository);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository version.", 51320);
                bGot = false;
            }

            return bGot;
        }

        public virtual bool GetAttachedDeNovoRepositoryList(IConnectionDetails SvrCon, ref List<string> Repositories)
        {
            bool bGot = false;

            try
            {
                if (SvrCon != null)
                {
                    // SvrCon.SQLiteCon must already be open. The list receives file paths, not
                    // schema names.
                    bGot = AttachedDeNovoRepositoryList(SvrCon.SQLiteCon, ref Repositories);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting attached repositories.", 51321);
                bGot = false;
            }

            return bGot;
        }

        /// <summary>
        /// Finds the highest number N among files in the job folder named Job + type + _N, where N
        /// ends at the next underscore or dot. Events and CalibrationEvents set the type text. Any
        /// other eType leaves it empty, so the search then covers files named Job_N. A missing
        /// folder, no matching files, empty inputs or any error all give 0.
        /// </summary>
        public virtual int GetRepositoriesLatestIndex(string sJobLogFilesFolder, string sJobName, eLogType eType)
        {
            int nRepIndexLatest = 0;

            try
            {
                if (!string.IsNullOrEmpty(sJobLogFilesFolder) && !string.IsNullOrEmpty(sJobName))
                {
	                string stRepType = "";
			        switch(eType)
			        {
			        case eLogType.eEventLog:			stRepType = "Events";				break;
			        case eLogType.eCalEventLog:        stRepType = "CalibrationEvents";		break;
			        } 
        			
                    if (Directory.Exists(sJobLogFilesFolder))
                    {
                        // Find the latest repository file index
                        string sSearchString = sJobName + stRepType + "_*.*";
                        string sPath = sJobLogFilesFolder + @"\" + sJobName + stRepType + "_";
                        string[] files = Directory.GetFiles(sJobLogFilesFolder, sSearchString);
                        if(files != null && files.Length > 0)
                        {
                            int nLatest = 0;
                            // Directory.GetFiles returns each path starting with the folder string
                            // as passed, so sPath's length marks where the number begins. Example:
                            // folder Logs, job JobA and eEvent give the prefix Logs\JobAEvents_.
                            // Logs\JobAEvents_12.db3 reads up to the dot, giving 12, and
                            // Logs\JobAEvents_3_a.db3 stops at the underscore, giving 3, so 12 is
                            // returned.
                            int nStartIndex = sPath.Length;

                            foreach(string f in files)
                            {
                                int nEndIndex = f.IndexOf("_", nStartIndex);
                                if(nEndIndex == -1)
                                {
                                    nEndIndex = f.IndexOf(".", nStartIndex);
                                }

                                // A segment that is not a number, as in JobAEvents_old.db3, makes
                                // Convert.ToInt32 throw, and the whole call returns 0.
                                int nIndex = Convert.ToInt32(f.Substring(nStartIndex, nEndIndex - nStartIndex));
                                // nLatest starts at 0, so an index of 0 or below never raises it.
                                if(nIndex > nLatest)
                                {
                                    nLatest = nIndex;
                                }
                            }

                            nRepIndexLatest = nLatest;
                        }
                        else
                        {
                            string sJobFailM = "Unable to find any repositories in the Log Files folder when getting latest repository index, therefore defaulting to zero.  " +
                                                "This is expected when loading an existing job file from another system, without its supporting log files.";
                            Ixmebex.Helpers.WindowsEvent.Log(sJobFailM, 51830, System.Diagnostics.EventLogEntryType.Information);
                            nRepIndexLatest = 0;
                        }
                    }
                    else
                    {
                        string sJobFailM = "Unable to find Log Files folder when getting latest repository index, therefore defaulting to zero.  " +
                                            "This is expected when loading an existing job file from another system, without its supporting log files.";
                        Ixmebex.Helpers.WindowsEvent.Log(sJobFailM, 51829, System.Diagnostics.EventLogEntryType.Information);
                        nRepIndexLatest = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repositories latest index.", 51322);
                nRepIndexLatest = 0;
            }

            return nRepIndexLatest;
        }

        public virtual bool DatabaseLoginExists(IConnectionDetails SvrCon, string sLogin)
        {
            bool bResult = false;

            try
            {
                // SQLite has no server logins, so a SQLite connection simply gets true. Other
                // repository types get false, and a null SvrCon throws into the catch.
                if (SvrCon.RepositoryType == eRepositoryType.SQLite)  // SQlite
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                string sUsedServer = "Unknown";
                if (SvrCon != null)
                {
                    sUsedServer = SvrCon.ToString();
                }

                string sMessage = string.Format("[LOG]:[RA] DatabaseLoginExists Not appropriate for SQlite. (Using Server {0}, Login {1}).", sUsedServer, sLogin);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMessage, 51721);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool CreateDatabaseLogin(IConnectionDetails SvrCon, string sLogin, string sLoginPassword)
        {
            bool bResult = false;

            try
            {
                // No action is taken for any repository type, and the result is always false.
                if (SvrCon.RepositoryType == eRepositoryType.SQLite)  // SQlite
                {
                    
                }
            }
            catch (Exception ex)
            {
                string sUsedServer = "Unknown";
                if (SvrCon != null)
                {
                    sUsedServer = SvrCon.ToString();
                }

                string sMessage = string.Format("[LOG]:[RA] CreateDatabaseLogin Not appropriate for SQlite. (Using Server {0}, Login {1}).", sUsedServer, sLogin);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMessage, 51722);
                bResult = false;
            }

            return bResult;
        }

        public virtual bool VerifyDatabaseLoginRole(IConnectionDetails SvrCon, string sLogin, string sLoginPassword, string sRole)
        {
            bool bResult = false;

            try
            {
                // Any login, password and role are accepted for a SQLite connection without being
                // checked. Other repository types get false.
                if (SvrCon.RepositoryType == eRepositoryType.SQLite)  // SQlite
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                string sUsedServer = "Unknown";
                if (SvrCon != null)
                {
                    sUsedServer = SvrCon.ToString();
                }

                string sMessage = string.Format("[LOG]:[RA] VerifyDatabaseLoginRole Not appropriate for SQlite. (Using Server {0}, Login {1}, Role {2}).", sUsedServer, sLogin, sRole);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMessage, 51922);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Returns an empty string for every instance name and registry location.
        /// </summary>
        public virtual string GetDefaultSAPassword(string sInstanceName, int nRegLocation = 32)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reports no default instance: an empty name and a registry location of 0.
        /// </summary>
        public virtual string GetDefaultInstance(out int nRegLocation)
        {
            string sInstanceName = string.Empty;
            nRegLocation = 0;

            return sInstanceName;
        }

        /// <summary>
        /// Returns 0 for every instance name.
        /// </summary>
        public virtual int GetInstanceRegistryLocation(string sInstanceName)
        {
            return 0;
        }
    }
}
