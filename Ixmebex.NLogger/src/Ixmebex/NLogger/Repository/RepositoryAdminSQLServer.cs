/*
 * Administers SQL Server databases through SMO and ADO.NET. Each public method turns an
 * IRepositoryDetails into a ServerConnection and passes it to a private helper that does the work.
 * The connection uses the repository's own user login, sa with SysAdminPwd, or the server name
 * alone, with a 30-second connect timeout. Each call builds a fresh SMO Server, so no state is
 * shared between calls. Restoring builds on CreateDatabase2, and deleting a detached database
 * builds on ReAttachRepository. Statistics and version reads call stored procedures over the
 * repository's connection string. Every method logs its own exceptions to the Windows event log
 * and returns false, zero, null or empty instead of throwing.
 */
using Microsoft.Win32;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.AccessControl;
using System.ServiceProcess;

namespace Ixmebex.NLogger.Repository
{
    #region generic SQL Server information utilities
    /// <summary>
    /// class implementing IRepositoryAdmin.  Provides utilities to:
    /// read/write/check repository files, detach/re-attach active/unloaded repositories,
    /// create new repositories and select/details repositories
    /// </summary>
    [Serializable()]
    public class RepositoryAdminSQLServer : IRepositoryAdmin
    {
        #region protected helper methods

        /// <summary>
        /// checks whether the database is attached
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabaseName">how the database is known to the server</param>
        /// <returns>false if not, or true if yes</returns>
        private bool IsDatabaseAttached(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabaseName)
        {
            // Returns true only when SMO lists the name among the server's databases. A detached
            // database whose files are still on disk counts as not attached. A null connection or
            // an empty name returns false without contacting the server. Any SMO failure, such as
            // an unreachable server, is logged and also yields false, so a false result does not
            // separate an absent database from a connection fault.
            bool bSuccess = false;
            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabaseName)))
                    {
                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database is attached.", 51286);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// checks the database files physically exist
        /// </summary>
        /// <param name="Repository">repository details</param>
        /// <returns>true if both files exist, false otherwise</returns>
        private bool CheckDatabaseFilesExist(IRepositoryDetails Repository)
        {
            // Starts true so that the checks below can only clear it; a single missing file is
            // enough to report failure.
            bool bRet = true;
            try
            {
                if (Repository != null)
                {
                    // An explicit file list, when the repository supplies one, takes precedence
                    // and every entry in it must exist. The loop goes on checking after a missing
                    // file is found, but the result cannot return to true.
                    if ((Repository.RepositoryFiles != null) && (Repository.RepositoryFiles.Count > 0))
                    {
                        foreach (string file in Repository.RepositoryFiles)
                        {
                            if (!System.IO.File.Exists(file))
                            {
                                bRet = false;
                            }
                        }
                    }
                    else
                    {
                        // Without a list, the files are assumed to follow the naming used by
                        // CreateDatabase. For Path D:\Logs and Name Rep1, the pair checked is
                        // D:\Logs\Rep1_Data.mdf and D:\Logs\Rep1_Log.ldf, and both must exist.
                        string sDataFile = Repository.Path + "\\" + Repository.Name + "_Data.mdf";
                        string sLogFile = Repository.Path + "\\" + Repository.Name + "_Log.ldf";
                        if ((!System.IO.File.Exists(sDataFile))
                            || (!System.IO.File.Exists(sLogFile)))
                        {
                            bRet = false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database files exist.", 51286);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// attach a known database NDF and LDF file to a server instance.  It is assumed the
        /// database physically exists.  In this case, ensure the database has a Login set.
        /// </summary>
        /// <param name="SvrCon">server connection of details where 'sa' login was used</param>
        /// <param name="sDatabaseName">the name of the database</param>
        /// <param name="sDataFile">the full path and filename for the database files to attach</param>
        /// <param name="sLogFile">the full path and filename for the logger files to attach</param>
        /// <returns>false if attach fails (or if the databases already exists on the server), true otherwise</returns>
        private bool AttachDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabaseName, string sDataFile, string sLogFile)
        {
            // Attaches a data/log pair, then makes the connection's login the owner and turns
            // auto-close off. Returns false without attaching when the name is already on the
            // server, when either path is empty, or when either file is missing. Returns true once
            // the attach succeeds, even if the owner change that follows fails, because that step
            // is only logged.
            bool bSuccess = false;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        // A name clash is reported as failure, not success, which is why
                        // AttachRepository checks attachment again after a false result.
                        if (svr.Databases.Contains(sDatabaseName))    // already exists
                        {
                            bSuccess = false;
                        }
                        else if ((sDataFile != "") && (sLogFile != "")
                            && (System.IO.File.Exists(sDataFile)) && (System.IO.File.Exists(sLogFile)))
                        {
                            // SMO receives the files in the order given: data file first, log file
                            // second. This matches the single data file and single log file that
                            // CreateDatabase produces.
                            System.Collections.Specialized.StringCollection AttachOptions = new System.Collections.Specialized.StringCollection();
                            AttachOptions.Add(sDataFile);
                            AttachOptions.Add(sLogFile);
                            svr.AttachDatabase(sDatabaseName, AttachOptions);

                            try
                            {
                                Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabaseName];
                                if (db != null)
                                {
                                    // The owner becomes the login actually used by this connection
                                    // (TrueLogin). This replaces the sa ownership that
                                    // DetachDatabase sets before it detaches.
                                    db.SetOwner(SvrCon.TrueLogin);
                                    // Auto-close off keeps the database open on the server between
                                    // connections; CreateDatabase and CreateDatabase2 set the same
                                    // option on new databases.
                                    db.DatabaseOptions.AutoClose = false;

                                    try
                                    {
                                        // Alter sends the owner and option changes to the server.
                                        // It has its own catch, so a failure here is logged under
                                        // its own message while the attach itself still counts as
                                        // done.
                                        db.Alter();
                                    }
                                    catch (System.Exception exFileNamesWrong)
                                    {
                                        Ixmebex.Helpers.WindowsEvent.Log(exFileNamesWrong, "[LOG]:[RA] Unexpected exception thrown altering re-attached database owner.", 51785);
                                    }
                                }
                            }
                            catch (System.Exception exFileNamesWrong)
                            {
                                Ixmebex.Helpers.WindowsEvent.Log(exFileNamesWrong, "[LOG]:[RA] Unexpected exception thrown attaching database.", 51785);
                            }

                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (!ex.Message.Contains("already exists.") || !ex.Message.Contains("Choose a different database name."))
                {
                    // The event text carries only the file names and the data file's folder, for
                    // example Rep1_Data.mdf, Rep1_Log.ldf and D:\Logs, so the failing pair can be
                    // identified.
                    string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown attaching database '{0}'.\n[DataFile = '{1}']\n[LogFile = '{2}']\n[Folder = '{3}']",
                        sDatabaseName, Path.GetFileName(sDataFile), Path.GetFileName(sLogFile), Path.GetDirectoryName(sDataFile));
                    Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51287);
                }
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// attach a known database NDF and LDF file to a server instance.  It is assumed the
        /// database physically exists.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabaseName">the name of the database</param>
        /// <param name="saDataFile">the full path and filename for the database files to attach</param>
        /// <param name="saLogFile">the full path and filename for the logger files to attach</param>
        /// <returns>false if attach fails (or if the databases already exists on the server), true otherwise</returns>
        private bool AttachDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabaseName, List<string> saDataFile, List<string> saLogFile)
        {
            // Variant that takes any number of data and log files. Unlike the two-file overload,
            // it does not check that the files exist; SMO fails instead and the outer catch logs
            // it. Files are passed data first, then log, keeping each list's own order. A null
            // list throws inside the try, is logged and gives false.
            bool bSuccess = false;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabaseName)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        if (svr.Databases.Contains(sDatabaseName))    // already exists
                        {
                            bSuccess = false;
                        }
                        else
                        {
                            System.Collections.Specialized.StringCollection AttachOptions = new System.Collections.Specialized.StringCollection();

                            foreach (string data in saDataFile)
                            {
                                AttachOptions.Add(data);
                            }
                            foreach (string log in saLogFile)
                            {
                                AttachOptions.Add(log);
                            }

                            // With two empty lists nothing is attached, and the method returns
                            // false without a second call to SMO.
                            if (AttachOptions.Count > 0)
                            {
                                svr.AttachDatabase(sDatabaseName, AttachOptions);

                                try
                                {
                                    Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabaseName];
                                    if (db != null)
                                    {
                                        // Owner and auto-close are set as in the two-file
                                        // overload. Here a failing Alter is caught by the same
                                        // handler as the database lookup, and the method still
                                        // returns true.
                                        db.SetOwner(SvrCon.TrueLogin);
                                        db.DatabaseOptions.AutoClose = false;

                                        db.Alter();
                                    }
                                }
                                catch (System.Exception exFileNamesWrong)
                                {
                                    Ixmebex.Helpers.WindowsEvent.Log(exFileNamesWrong, "[LOG]:[RA] Unexpected exception thrown attaching database.", 51785);
                                }

                                bSuccess = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown attaching database (2).", 51288);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// detach the open database so that the files may be accessed by external
        /// processes.  NB a crash will result if detach is attempted when there are active
        /// connections
        /// </summary>
        /// <param name="SvrCon">server connection of details where 'sa' login was used</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public bool DetachDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase)
        {
            // Detaches a database so its .mdf and .ldf files can be copied or removed. The steps
            // run in a fixed order: hand ownership to sa, force single-user mode with immediate
            // rollback to drop other sessions, take the database offline, then detach. A database
            // that is not on the server counts as already detached and returns true. A null
            // connection or an empty name returns false.
            bool bSuccess = false;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        if (svr.Databases.Contains(sDatabase))
                        {
                            Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                            if (db != null)
                            {
                                // A failure to change the owner is only logged; the detach
                                // continues with the current owner.
                                try
                                {
                                    // change the database owner to something linked to the server and can be
                                    // accessed even when attaching (i.e. sa and not the login user) and OleDb
                                    // do something to the database.
                                    db.ExecuteNonQuery("EXEC sp_changedbowner 'sa'");
                                }
                                catch (System.Exception ex)
                                {
                                    string sMsgErr = string.Format("[LOG]:[RA] Unexpected exception thrown changing {0} db owner before detaching the database.", sDatabase);
                                    Ixmebex.Helpers.WindowsEvent.Log(ex, sMsgErr, 51289);
                                }

                                // Errors from the switch to single-user mode are logged as
                                // information and ignored. The offline and detach calls below run
                                // regardless, and any failure in them reaches the outer catch.
                                try
                                {
                                    // Set a database to SINGLE_USER to close the existing connection
                                    db.DatabaseOptions.UserAccess = Microsoft.SqlServer.Management.Smo.DatabaseUserAccess.Single;
                                    // terminate any existing connections attached to the database we're trying to detach, plus check immediately (visus NEXT_USER)
                                    db.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                }
                                catch (System.Exception ex)
                                {
                                    string sMsgInfo = string.Format("[LOG]:[RA] Transitional exception experienced when altering database ({0}) which can be ignored.", sDatabase);
                                    Ixmebex.Helpers.WindowsEvent.Log(ex, sMsgInfo, 0, System.Diagnostics.EventLogEntryType.Information);
                                }

                                // The database is looked up again by name before it goes offline.
                                // SetOffline closes it before DetachDatabase, whose two false
                                // arguments skip updating statistics and keep the full-text index
                                // files.
                                svr.Databases[sDatabase].SetOffline();
                                svr.DetachDatabase(sDatabase, false, false);
                                bSuccess = true;
                            }
                            else
                            {
                                // A null entry from the collection is treated as nothing to
                                // detach, giving the same true result as an absent name.
                                bSuccess = true;
                            }
                        }
                        else
                        {
                            bSuccess = true;
                        }
                    }
                    else
                    {
                        bSuccess = false;
                    }
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown detaching database.", 51691);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// create a database on a database server instance.  assumes the caller has a connection to the
        /// server which allows the alteration of schema - typically user name 'sa'
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database, which is known to the server instance only.  Change named files to
        /// link in with this</param>
        /// <param name="sFolder">folder path to store repository file</param>
        /// <param name="sSchema">T-SQL code to create schema</param>
        /// <param name="nSize">expected size in bytes - used only if files are to be created from scratch</param>
        /// <param name="nMaxSize">expected max size in bytes - used only if files are to be created from scratch</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        /// if fales, an existing repository will persist</param>
        /// <returns>true if data file for database exists, false if attach fails</returns>
        private bool CreateDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase,
            string sFolder, string sSchema,
            Int64 nSize, Int64 nMaxSize, bool bDeleteExisting)
        {
            // Ensures a database with the schema exists, by one of three paths. An existing
            // database is either kept, returning true, or dropped first when bDeleteExisting is
            // set. Files already in the folder are attached instead of being recreated. Otherwise
            // a new database is created, the schema script is run and the table count is checked.
            // Folder permissions are adjusted before anything else, even when the connection is
            // null.
            bool bSuccess = false;
            try
            {
                Helpers.SystemSecurity.CheckAndSetFolderSecurity(sFolder);

                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        // first test whether the database already exists
                        if (svr.Databases.Contains(sDatabase))
                        {
                            // Dropping follows the same order as DeleteDatabase: end the sessions,
                            // roll back open transactions immediately, then drop. Dropping an
                            // attached database also deletes its files, so the creation below
                            // starts from an empty folder slot.
                            if (bDeleteExisting)
                            {
                                Microsoft.SqlServer.Management.Smo.Database dbOld = svr.Databases[sDatabase];
                                svr.KillAllProcesses(sDatabase);
                                dbOld.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                dbOld.Drop();
                            }
                            else
                            {
                                // Returning true here skips the schema and table-count checks, so
                                // an existing database of this name is accepted whatever it
                                // contains.
                                bSuccess = true;
                                return bSuccess;
                            }
                        }

                        // next test whether the database files exist on file - they might be attached or detached
                        string sDataFile = sFolder + "\\" + sDatabase + "_Data.mdf";
                        // File names follow the fixed pattern Name_Data.mdf and Name_Log.ldf
                        // inside sFolder. CheckDatabaseFilesExist, AttachRepository,
                        // ReAttachRepository and CreateRepositoryFile expect the same pattern, so
                        // it must change in all of them together.
                        string sLogFile = sFolder + "\\" + sDatabase + "_Log.ldf";
                        // Only when both files exist are they attached; a single leftover file
                        // does not count as an existing database.
                        if (System.IO.File.Exists(sDataFile) && System.IO.File.Exists(sLogFile))
                        {
                            // Both files go through the security helper before the attach. The
                            // attach result is returned directly without running the schema
                            // script, so re-attached files keep whatever schema they already hold.
                            Helpers.SystemSecurity.CheckAndSetFileSecurity(sDataFile, true, true);
                            Helpers.SystemSecurity.CheckAndSetFileSecurity(sLogFile, true, true);
                            bSuccess = AttachDatabase(SvrCon, sDatabase, sDataFile, sLogFile);

                            return bSuccess;
                        }
                        else
                        {
                            // no files exist, so create the database from the ground up
                            double dDefaultSize = 5 * 1024;
                            // SMO file sizes are in kilobytes, so the defaults here are 5 MB
                            // initial and 10 MB maximum, and the byte arguments are divided by
                            // 1024 below. Example: nSize 104857600 bytes gives 102400 KB (100 MB),
                            // which is kept. nSize 1048576 bytes gives 1024 KB, which is raised to
                            // the 5120 KB floor.
                            double dDefaultMaxSize = 10 * 1024;

                            double dSize = nSize / 1024d;
                            double dMaxSize = nMaxSize / 1024d;
                            // The log file always starts at 2048 KB (2 MB), whatever nSize is.
                            double sLogSize = 2 * 1024;

                            if (dDefaultSize > dSize)
                            {
                                dSize = dDefaultSize;
                            }

                            // Each value is floored on its own; nothing ties the maximum to the
                            // initial size. Example: nMaxSize 0 gives 0 KB, which is raised to
                            // 10240 KB.
                            if (dDefaultMaxSize > dMaxSize)
                            {
                                dMaxSize = dDefaultMaxSize;
                            }

                            // The filegroup is named PRIMARY so that the data file lands in the
                            // database's primary filegroup, which SQL Server requires for the
                            // primary data file.
                            Microsoft.SqlServer.Management.Smo.Database db = new Microsoft.SqlServer.Management.Smo.Database(svr, sDatabase);

                            Microsoft.SqlServer.Management.Smo.FileGroup fg = new Microsoft.SqlServer.Management.Smo.FileGroup(db, "PRIMARY");

                            // The logical file names are "Name Data File" and "Name Log File".
                            // DatabaseAvailableSpace, CompressDatabaseFile and RestoreDatabase
                            // look files up by exactly these names, so changing them here breaks
                            // those methods.
                            Microsoft.SqlServer.Management.Smo.DataFile dataFile = new Microsoft.SqlServer.Management.Smo.DataFile(fg, sDatabase + " Data File", sDataFile);
                            dataFile.Size = dSize;
                            // Both files grow by 10 percent each time they fill, up to dMaxSize;
                            // the log file shares the data file's cap.
                            dataFile.GrowthType = Microsoft.SqlServer.Management.Smo.FileGrowthType.Percent;
                            dataFile.Growth = 10;
                            dataFile.MaxSize = dMaxSize;

                            Microsoft.SqlServer.Management.Smo.LogFile logFile = new Microsoft.SqlServer.Management.Smo.LogFile(db, sDatabase + " Log File", sLogFile);
                            logFile.Size = sLogSize;
                            logFile.GrowthType = Microsoft.SqlServer.Management.Smo.FileGrowthType.Percent;
                            logFile.Growth = 10;
                            logFile.MaxSize = dMaxSize;

                            // The filegroup, its data file and the log file must all be in the
                            // collections before Create, which creates the database with exactly
                            // these files.
                            db.FileGroups.Add(fg);
                            fg.Files.Add(dataFile);
                            db.LogFiles.Add(logFile);
                            db.DatabaseOptions.AutoClose = false;
                            db.Create();

                            // The schema script from the resources runs against the new database.
                            // A failure here leaves the created database in place, and the outer
                            // catch logs it and returns false.
                            db.ExecuteNonQuery(sSchema);

                            db.SetOwner(SvrCon.TrueLogin);

                            // determine whether there are any records in the schema
                            DataSet ds = db.ExecuteWithResults("select count(*) from information_schema.tables where [TABLE_TYPE] = 'BASE TABLE'");
                            // Success depends only on the count of base tables reaching the
                            // threshold. The cast expects count(*) to come back as an int. A
                            // schema with fewer tables leaves the result false even though the
                            // database now exists.
                            if (((int)ds.Tables[0].Rows[0][0]) >= 27)       // we should have 27.
                            {
                                bSuccess = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown creating database.", 51290);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// create a database on a database server instance.  DOES NOT CREATE A SCHEMA
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database, which is known to the server instance only.  Change named files to
        /// link in with this</param>
        /// <param name="sFolder">folder path to store repository file</param>
        /// <param name="nSize">expected size in bytes - used only if files are to be created from scratch</param>
        /// <param name="nMaxSize">expected max size in bytes - used only if files are to be created from scratch</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        /// if fales, an existing repository will persist</param>
        /// <returns>true if data file for database exists, false if attach fails</returns>
        private bool CreateDatabase2(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase,
            string sFolder, Int64 nSize, Int64 nMaxSize, bool bDeleteExisting)
        {
            // Follows the same three paths as CreateDatabase, but a newly created database is left
            // empty, with no script and no table check. Success therefore means only that Create
            // and SetOwner did not throw. RestoreDatabase calls it to create the empty database
            // that its restore then replaces.
            bool bSuccess = false;
            try
            {
                Helpers.SystemSecurity.CheckAndSetFolderSecurity(sFolder);

                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        // first test whether the database already exists
                        if (svr.Databases.Contains(sDatabase))
                        {
                            // Existing databases are handled as in CreateDatabase: dropped when
                            // asked, otherwise reported as success and left untouched.
                            if (bDeleteExisting)
                            {
                                Microsoft.SqlServer.Management.Smo.Database dbOld = svr.Databases[sDatabase];
                                svr.KillAllProcesses(sDatabase);
                                dbOld.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                dbOld.Drop();
                            }
                            else
                            {
                                bSuccess = true;
                                return bSuccess;
                            }
                        }

                        // next test whether the database files exist on file - they might be attached or detached
                        string sDataFile = sFolder + "\\" + sDatabase + "_Data.mdf";
                        string sLogFile = sFolder + "\\" + sDatabase + "_Log.ldf";
                        // Leftover files are attached rather than recreated. A restore into a
                        // folder that already holds Name_Data.mdf and Name_Log.ldf therefore
                        // attaches those files first, and the restore that follows overwrites the
                        // database.
                        if (System.IO.File.Exists(sDataFile) && System.IO.File.Exists(sLogFile))
                        {
                            Helpers.SystemSecurity.CheckAndSetFileSecurity(sDataFile, true, true);
                            Helpers.SystemSecurity.CheckAndSetFileSecurity(sLogFile, true, true);
                            bSuccess = AttachDatabase(SvrCon, sDatabase, sDataFile, sLogFile);

                            return bSuccess;
                        }
                        else
                        {
                            // no files exist, so create the database from the ground up
                            double dDefaultSize = 5 * 1024;
                            double dDefaultMaxSize = 10 * 1024;

                            // Sizing matches CreateDatabase: bytes are converted to kilobytes,
                            // with floors of 5120 KB initial and 10240 KB maximum, a 2048 KB log
                            // and 10 percent growth on both files.
                            double dSize = nSize / 1024d;
                            double dMaxSize = nMaxSize / 1024d;
                            double sLogSize = 2 * 1024;

                            if (dDefaultSize > dSize)
                            {
                                dSize = dDefaultSize;
                            }

                            if (dDefaultMaxSize > dMaxSize)
                            {
                                dMaxSize = dDefaultMaxSize;
                            }

                            Microsoft.SqlServer.Management.Smo.Database db = new Microsoft.SqlServer.Management.Smo.Database(svr, sDatabase);

                            Microsoft.SqlServer.Management.Smo.FileGroup fg = new Microsoft.SqlServer.Management.Smo.FileGroup(db, "PRIMARY");

                            Microsoft.SqlServer.Management.Smo.DataFile dataFile = new Microsoft.SqlServer.Management.Smo.DataFile(fg, sDatabase + " Data File", sDataFile);
                            dataFile.Size = dSize;
                            dataFile.GrowthType = Microsoft.SqlServer.Management.Smo.FileGrowthType.Percent;
                            dataFile.Growth = 10;
                            dataFile.MaxSize = dMaxSize;

                            Microsoft.SqlServer.Management.Smo.LogFile logFile = new Microsoft.SqlServer.Management.Smo.LogFile(db, sDatabase + " Log File", sLogFile);
                            logFile.Size = sLogSize;
                            logFile.GrowthType = Microsoft.SqlServer.Management.Smo.FileGrowthType.Percent;
                            logFile.Growth = 10;
                            logFile.MaxSize = dMaxSize;

                            db.FileGroups.Add(fg);
                            fg.Files.Add(dataFile);
                            db.LogFiles.Add(logFile);
                            db.DatabaseOptions.AutoClose = false;
                            // Create and SetOwner are the only checks on this path. Any exception
                            // sends control to the catch and gives false.
                            db.Create();

                            db.SetOwner(SvrCon.TrueLogin);

                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown creating database.", 51692);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// delete a known database NDF and LDF file from a server instance.  It is assumed the
        /// database physically exists in its own right.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="repository">the repository details</param>
        /// <returns>false if deleting fails, true otherwise</returns>
        private bool DeleteDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, IRepositoryDetails repository)
        {
            // Drops a repository's database, and with it the files. An attached name is dropped
            // directly. If the name is not attached but the files are on disk, the repository is
            // attached again through ReAttachRepository and then dropped, because the server can
            // only delete files for a database it has attached. With neither, the result is false.
            bool bSuccess = false;

            Microsoft.SqlServer.Management.Smo.Server svr;
            svr = null;

            try
            {
                if (repository != null)
                {
                    string sDatabase = repository.Name;
                    if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                    {
                        svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                        if (svr != null)
                        {
                            if (svr.Databases.Contains(sDatabase))  // if database exists, we delete it
                            {
                                Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                                // Sessions are ended and open transactions rolled back before
                                // Drop, because the server refuses to drop a database that is in
                                // use.
                                svr.KillAllProcesses(sDatabase);
                                db.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                db.Drop();

                                bSuccess = true;
                            }
                            else if (CheckDatabaseFilesExist(repository))
                            {
                                // ReAttachRepository builds its own sa connection, so this branch
                                // needs SysAdminPwd on the repository even when SvrCon uses
                                // another login.
                                if (ReAttachRepository(repository))
                                {
                                    if (svr.Databases.Contains(sDatabase))  // if database exists, we delete it
                                    {
                                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                                        svr.KillAllProcesses(sDatabase);
                                        db.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                        db.Drop();

                                        bSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown dropping database.", 51291);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// delete a known database NDF and LDF file from a server instance.  It is assumed the
        /// database physically exists in its own right.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <returns>false if deleting fails, true otherwise</returns>
        private bool DeleteUnattachedDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase)
        {
            // Drops by name only and never attaches files first, so a detached database's files
            // stay on disk. Returns false when the name is not on the server, as well as on error.
            bool bSuccess = false;

            Microsoft.SqlServer.Management.Smo.Server svr;
            svr = null;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr != null)
                    {
                        if (svr.Databases.Contains(sDatabase))  // if database exists, we delete it
                        {
                            Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                            svr.KillAllProcesses(sDatabase);
                            db.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                            db.Drop();

                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown dropping database.", 51291);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// backup a known database NDF and LDF file from a server instance.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="sBackupFileName">the filename to store the backup</param>
        /// <returns>false if backup fails, true otherwise</returns>
        private bool BackupDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, string sBackupFileName)
        {
            // Writes a full database backup to a single file. Initialize set to true overwrites
            // any backup sets already in that file instead of appending, so each call leaves
            // exactly one set. The set name is the database name joined to
            // DateTime.Now.ToString(), so it follows the current culture's date format. A database
            // that is not attached returns false.
            bool bSuccess = false;

            Microsoft.SqlServer.Management.Smo.Server svr;
            Microsoft.SqlServer.Management.Smo.Database db;

            svr = null;
            db = null;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabase)))
                    {
                        db = svr.Databases[sDatabase];
                        if (db != null)
                        {
                            Microsoft.SqlServer.Management.Smo.Backup bkp = new Microsoft.SqlServer.Management.Smo.Backup();
                            bkp.Database = db.Name;
                            bkp.Action = Microsoft.SqlServer.Management.Smo.BackupActionType.Database;
                            bkp.BackupSetName = "BackupSet " + db.Name + System.DateTime.Now.ToString();
                            bkp.Devices.AddDevice(sBackupFileName, Microsoft.SqlServer.Management.Smo.DeviceType.File);
                            bkp.Initialize = true;
                            // SkipTapeHeader and UnloadTapeAfter apply to tape devices; with the
                            // file device used here they have no effect.
                            bkp.SkipTapeHeader = true;
                            bkp.UnloadTapeAfter = true;
                            // SqlBackup runs synchronously and throws on failure, so reaching the
                            // next line means the backup file was written.
                            bkp.SqlBackup(svr);
                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown backing up database.", 51292);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// restore a known database archive file if possible.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="sBackupFileName">the filename to from which to restore</param>
        /// <param name="sFolder">where to restore the database files to.  if empty string then
        ///     file will restore to its original place</param>
        /// <param name="nLogSizeDefault">expected size in bytes - used only if files are to be created from scratch</param>
        /// <param name="nLogMaxSizeDefault">expected max size in bytes - used only if files are to be created from scratch</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        ///     if fales, an existing repository will persist</param>
        /// <returns>false if restore fails, true otherwise</returns>
        private bool RestoreDatabase(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, string sBackupFileName, string sFolder,
            Int64 nLogSizeDefault, Int64 nLogMaxSizeDefault, bool bDeleteExisting)
        {
            // Restores a backup file into a database named sDatabase. An existing database is
            // dropped first when bDeleteExisting is set; otherwise the method returns false at
            // once and nothing is touched. An empty database is then created with CreateDatabase2
            // in sFolder, and the restore runs over it with ReplaceDatabase set. The two size
            // arguments only shape that empty database.
            bool bSuccess = false;

            Microsoft.SqlServer.Management.Smo.Server svr;
            svr = null;
            Microsoft.SqlServer.Management.Smo.Restore rst;
            rst = null;
            Microsoft.SqlServer.Management.Smo.RelocateFile dataFile;
            dataFile = null;
            Microsoft.SqlServer.Management.Smo.RelocateFile logFile;
            logFile = null;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if (svr.Databases.Contains(sDatabase))
                    {
                        if (bDeleteExisting)
                        {
                            Microsoft.SqlServer.Management.Smo.Database dbOld = svr.Databases[sDatabase];
                            svr.KillAllProcesses(sDatabase);
                            dbOld.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                            dbOld.Drop();
                        }
                        else
                        {
                            return bSuccess;
                        }
                    }

                    // create the database, empty, without schema
                    if (CreateDatabase2(SvrCon, sDatabase, sFolder,
                        nLogSizeDefault, nLogMaxSizeDefault, bDeleteExisting))
                    {
                        // The restore is attempted only if CreateDatabase2 succeeded. A false from
                        // it leaves the result false, and no restore is run.
                        rst = new Microsoft.SqlServer.Management.Smo.Restore();
                        rst.Database = sDatabase;
                        rst.Action = Microsoft.SqlServer.Management.Smo.RestoreActionType.Database;
                        rst.Devices.AddDevice(sBackupFileName, Microsoft.SqlServer.Management.Smo.DeviceType.File);
                        rst.UnloadTapeAfter = true;
                        // ReplaceDatabase lets the restore overwrite the database just created,
                        // even though the backup came from a different database, which the server
                        // would otherwise refuse.
                        rst.ReplaceDatabase = true;

                        // Relocation is added only for a non-empty folder. Without it, the server
                        // writes the files back to the physical paths recorded in the backup.
                        if (!string.IsNullOrEmpty(sFolder))
                        {
                            // RelocateFile pairs a logical name in the backup with a new physical
                            // path. This works only when the backup's logical names are "Name Data
                            // File" and "Name Log File", as CreateDatabase assigns, and sDatabase
                            // is that original name. Example: Rep1 restored to D:\Logs targets
                            // D:\Logs\Rep1_Data.mdf and D:\Logs\Rep1_Log.ldf.
                            string sLogDataName = sDatabase + " Data File";
                            string sDataFolderFileName = sFolder + "\\" + sDatabase + "_Data.mdf";

                            string sLogLogName = sDatabase + " Log File";
                            string sDataLogFileName = sFolder + "\\" + sDatabase + "_Log.ldf";

                            dataFile = new Microsoft.SqlServer.Management.Smo.RelocateFile(sLogDataName, sDataFolderFileName);
                            logFile = new Microsoft.SqlServer.Management.Smo.RelocateFile(sLogLogName, sDataLogFileName);

                            rst.RelocateFiles.Add(dataFile);
                            rst.RelocateFiles.Add(logFile);
                        }

                        // SqlRestore runs synchronously and throws on failure, so a failed restore
                        // reaches the catch and returns false.
                        rst.SqlRestore(svr);
                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown restoring database.", 51293);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the space used by a database.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="dSize">the DB record size in bytes</param>
        /// <param name="dSpaceUsed">the DB space used in bytes</param>
        /// <param name="dSpaceAvailable">the DB space available in bytes</param>
        /// <param name="dMaxSize">the max size of the DB in bytes</param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool DatabaseSize(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, ref double dSize, ref double dSpaceUsed, ref double dSpaceAvailable, ref double dMaxSize)
        {
            // Reports sizes of the first file in the first filegroup only, which for databases
            // built by CreateDatabase is the single data file; the log file is not included. All
            // four outputs are set to -1 first. A caller therefore sees -1 whenever the database
            // is absent, inaccessible or has no filegroups.
            bool bSuccess = false;

            dSize = -1;
            dSpaceUsed = -1;
            dSpaceAvailable = -1;
            dMaxSize = -1;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabase)))
                    {
                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                        if ((db != null) && (db.IsAccessible))
                        {
                            foreach (Microsoft.SqlServer.Management.Smo.FileGroup fg in db.FileGroups)
                            {
                                // SMO reports these values in kilobytes; multiplying by 1024 gives
                                // bytes. Example: a Size of 5120 KB becomes 5242880 bytes, and a
                                // UsedSpace of 1200 KB becomes 1228800 bytes.
                                dSize = fg.Files[0].Size * 1024;
                                dSpaceUsed = fg.Files[0].UsedSpace * 1024;
                                dSpaceAvailable = fg.Files[0].AvailableSpace * 1024;
                                dMaxSize = fg.Files[0].MaxSize * 1024;
                                bSuccess = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The event text names the server from the connection's ToString, so a failing
                // size check can be traced to its server. It is logged as a warning, not an error.
                string sServer = "Unknown";
                if (SvrCon != null)
                {
                    sServer = SvrCon.ToString();
                }
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown checking database size, using server '{0}' and checking database '{1}'.", sServer, sDatabase);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51294, System.Diagnostics.EventLogEntryType.Warning);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the available space in the databases data and log files.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="dDataFileSpaceAvailable">how much space is available in the data file to record more records</param>
        /// <param name="dDataFileSize">the data files size in bytes</param>
        /// <param name="dLogFileSpaceAvailable">how much space is available in the loggers file to record more records</param>
        /// <param name="dLogFileSize">the log files size in bytes</param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool DatabaseAvailableSpace(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, ref double dDataFileSpaceAvailable, ref double dDataFileSize, ref double dLogFileSpaceAvailable, ref double dLogFileSize)
        {
            // Finds the data and log files by the logical names CreateDatabase assigns and reports
            // their size and free space in bytes. Only the two available-space outputs are reset
            // to -1; the size outputs keep the caller's values when a file is not found. Returns
            // true only when both files were found.
            bool bSuccess = false;

            dDataFileSpaceAvailable = -1;
            dLogFileSpaceAvailable = -1;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabase)))
                    {
                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                        if ((db != null) && (db.IsAccessible))
                        {
                            foreach (Microsoft.SqlServer.Management.Smo.FileGroup fg in db.FileGroups)
                            {
                                foreach (Microsoft.SqlServer.Management.Smo.DataFile df in fg.Files)
                                {
                                    if (df.Name == sDatabase + " Data File")
                                    {
                                        dDataFileSpaceAvailable = df.AvailableSpace * 1024;
                                        dDataFileSize = df.Size * 1024;
                                    }

                                    if (dDataFileSpaceAvailable != -1)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Log free space is size minus used space, both converted from
                            // kilobytes. Example: a Size of 2048 KB and a UsedSpace of 512 KB give
                            // 2097152 - 524288 = 1572864 bytes free.
                            foreach (Microsoft.SqlServer.Management.Smo.LogFile lf in db.LogFiles)
                            {
                                if (lf.Name == sDatabase + " Log File")
                                {
                                    dLogFileSpaceAvailable = (lf.Size * 1024) - (lf.UsedSpace * 1024);
                                    dLogFileSize = lf.Size * 1024;
                                }

                                if (dLogFileSpaceAvailable != -1)
                                {
                                    break;
                                }
                            }

                            if ((dDataFileSpaceAvailable != -1) && (dLogFileSpaceAvailable != -1))
                            {
                                bSuccess = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database available space.", 51295);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the age of the database.
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="Age">how old is the repository database</param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool DatabaseAge(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, ref TimeSpan Age)
        {
            // Reads SMO's CreateDate for an attached, accessible database and derives Age from it
            // and the local clock. An absent or inaccessible database leaves Age as the caller
            // passed it.
            bool bSuccess = false;

            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabase)))
                    {
                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                        if ((db != null) && (db.IsAccessible))
                        {
                            System.DateTime TaskDateTime = db.CreateDate;
                            System.DateTime NowDateTime = System.DateTime.Now;
                            Age = NowDateTime - TaskDateTime;

                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking database age.", 51296);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the available statistics of the database.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool DatabaseStatistics(ref IRepositoryDetails repository)
        {
            // Fills repository.Statistics from the first revision of the statistics procedure,
            // dbo.GetLogStatistics, which returns five counts and a job-save count as output
            // parameters. A list of valid estimate source UID types is built first and passed in.
            // A failure while building it is only logged, and the procedure is then called with
            // whatever partial list exists. An existing Statistics object is updated in place;
            // otherwise a new RepositoryStats is created.
            bool bSuccess = false;

            string sValidUIDs = string.Empty;
            try
            {
                List<Type> types = ReferenceFrameUID.GetDerivedTypes();
                foreach (Type t in types)
                {
                    if (string.IsNullOrEmpty(sValidUIDs))
                    {
                        // Each entry is the hash code of a derived type's full name, written as a
                        // decimal string, joined by commas and closed with a trailing comma.
                        // Example: two types whose hashes are 12 and -7 give "12,-7,".
                        sValidUIDs += t.ToString().GetHashCode().ToString();
                    }
                    else
                    {
                        sValidUIDs += "," + t.ToString().GetHashCode().ToString();
                    }
                }

                sValidUIDs += ",";
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics when getting RefFrmUID derived types.", 51768);
            }

            SqlConnection sqlConnection = null;
            SqlCommand cmd = null;
            try
            {
                sqlConnection = new SqlConnection(repository.ConnectionString);
                cmd = new SqlCommand();

                if ((sqlConnection != null) && (cmd != null))
                {
                    cmd.Connection = sqlConnection;
                    // The procedure is called by name, and SqlClient binds each parameter below to
                    // the procedure parameter of the same name.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "dbo.GetLogStatistics";
                    cmd.CommandTimeout = 60;        // NB long running query has timed out after 30 seconds - overnight test

                    SqlParameter eventsCount = new SqlParameter("@EventsCount", SqlDbType.BigInt);
                    SqlParameter alarmsCount = new SqlParameter("@AlarmsCount", SqlDbType.BigInt);
                    SqlParameter acousticObsCount = new SqlParameter("@AcousticObsCount", SqlDbType.BigInt);
                    SqlParameter nonAcousticObsCount = new SqlParameter("@NonAcousticObsCount", SqlDbType.BigInt);
                    SqlParameter positionEstimatesCount = new SqlParameter("@PositionEstimatesCount", SqlDbType.BigInt);
                    // The list is sent as NVarChar with a declared size of 512. SqlClient sends at
                    // most that many characters of a longer value.
                    SqlParameter validEstimateSrcUIDTypes = new SqlParameter("@ValidEstimateSrcUIDTypes", SqlDbType.NVarChar, 512);
                    SqlParameter jobSaves = new SqlParameter("@JobSaves", SqlDbType.Int);
                    eventsCount.Direction = ParameterDirection.Output;
                    alarmsCount.Direction = ParameterDirection.Output;
                    acousticObsCount.Direction = ParameterDirection.Output;
                    nonAcousticObsCount.Direction = ParameterDirection.Output;
                    positionEstimatesCount.Direction = ParameterDirection.Output;
                    validEstimateSrcUIDTypes.Direction = ParameterDirection.Input;
                    jobSaves.Direction = ParameterDirection.Output;
                    eventsCount.Value = null;
                    alarmsCount.Value = null;
                    acousticObsCount.Value = null;
                    nonAcousticObsCount.Value = null;
                    positionEstimatesCount.Value = null;
                    validEstimateSrcUIDTypes.Value = sValidUIDs;
                    jobSaves.Value = null;

                    cmd.Parameters.Add(eventsCount);
                    cmd.Parameters.Add(alarmsCount);
                    cmd.Parameters.Add(acousticObsCount);
                    cmd.Parameters.Add(nonAcousticObsCount);
                    cmd.Parameters.Add(positionEstimatesCount);
                    cmd.Parameters.Add(validEstimateSrcUIDTypes);
                    cmd.Parameters.Add(jobSaves);

                    sqlConnection.Open();
                    // ExecuteNonQuery fills the output parameters. The casts below expect every
                    // one to come back as a number, so a NULL result (DBNull) throws and the
                    // method returns false. On the update path, the counts assigned before the
                    // failing one stay updated.
                    cmd.ExecuteNonQuery();

                    if (repository.Statistics == null)
                    {
                        // A new RepositoryStats takes the values in constructor order: events,
                        // alarms, acoustic obs, non-acoustic obs, position estimates and job
                        // saves.
                        repository.Statistics = new RepositoryStats((Int64)eventsCount.Value, (Int64)alarmsCount.Value, (Int64)acousticObsCount.Value, (Int64)nonAcousticObsCount.Value, (Int64)positionEstimatesCount.Value, (Int32)jobSaves.Value);
                    }
                    else
                    {
                        repository.Statistics.EventsCount = (Int64)eventsCount.Value;
                        repository.Statistics.AlarmsCount = (Int64)alarmsCount.Value;
                        repository.Statistics.AcousticObsCount = (Int64)acousticObsCount.Value;
                        repository.Statistics.NonAcousticObsCount = (Int64)nonAcousticObsCount.Value;
                        repository.Statistics.PositionEstimatesCount = (Int64)positionEstimatesCount.Value;
                        repository.Statistics.JobSavesCount = (Int32)jobSaves.Value;
                    }

                    bSuccess = true;
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics.", 51297);
                bSuccess = false;
            }
            finally
            {
                // The connection is closed in finally, so it is released even when the procedure
                // or a cast throws.
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the available statistics of the database.
        /// </summary>
        /// <param name="repository">the database repository object</param>
        /// <param name="nUseStoredProc">which revision of the stored procedure to attempt to use</param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool DatabaseObservationStatistics(ref IRepositoryDetails repository, int nUseStoredProc)
        {
            // Fills repository.Statistics from revision 2 or 3 of the statistics procedure, chosen
            // by nUseStoredProc; these revisions return one count per kind of observation. The
            // acoustic count is taken from the range count, and the non-acoustic count is a sum of
            // other kinds. Revision 3 adds two USBL counts, which are recorded as -1 for other
            // revisions. The UID type list is built exactly as in DatabaseStatistics.
            bool bSuccess = false;

            string sValidUIDs = string.Empty;
            try
            {
                List<Type> types = ReferenceFrameUID.GetDerivedTypes();
                foreach (Type t in types)
                {
                    if (string.IsNullOrEmpty(sValidUIDs))
                    {
                        sValidUIDs += t.ToString().GetHashCode().ToString();
                    }
                    else
                    {
                        sValidUIDs += "," + t.ToString().GetHashCode().ToString();
                    }
                }

                sValidUIDs += ",";
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics when getting RefFrmUID derived types.", 51768);
            }

            SqlConnection sqlConnection = null;
            SqlCommand cmd = null;
            try
            {
                if (repository != null)
                {
                    sqlConnection = new SqlConnection(repository.ConnectionString);
                    cmd = new SqlCommand();

                    if ((sqlConnection != null) && (cmd != null))
                    {
                        cmd.Connection = sqlConnection;
                        cmd.CommandType = CommandType.StoredProcedure;

                        // The revision number is appended to the procedure name; for example, 3
                        // gives dbo.GetLogStatistics3. GetDatabaseStatistics passes only numbers
                        // for procedures it found in the database.
                        string sCmdText = string.Format("dbo.GetLogStatistics{0}", nUseStoredProc);
                        cmd.CommandText = sCmdText;

                        SqlParameter eventsCount = new SqlParameter("@EventsCount", SqlDbType.BigInt);
                        SqlParameter alarmsCount = new SqlParameter("@AlarmsCount", SqlDbType.BigInt);
                        SqlParameter positionEstimatesCount = new SqlParameter("@PositionEstimatesCount", SqlDbType.BigInt);
                        SqlParameter validEstimateSrcUIDTypes = new SqlParameter("@ValidEstimateSrcUIDTypes", SqlDbType.NVarChar, 512);
                        SqlParameter jobSaves = new SqlParameter("@JobSaves", SqlDbType.Int);
                        SqlParameter rangeCount = new SqlParameter("@RangeCount", SqlDbType.BigInt);
                        SqlParameter batteryCount = new SqlParameter("@BatteryCount", SqlDbType.BigInt);
                        SqlParameter latLongCount = new SqlParameter("@LatLongCount", SqlDbType.BigInt);
                        SqlParameter accelCount = new SqlParameter("@AccelCount", SqlDbType.BigInt);
                        SqlParameter depthCount = new SqlParameter("@DepthCount", SqlDbType.BigInt);
                        SqlParameter displaceCount = new SqlParameter("@DisplaceCount", SqlDbType.BigInt);
                        SqlParameter dxMatrixCount = new SqlParameter("@DXMatrixCount", SqlDbType.BigInt);
                        SqlParameter gpsLatLongCount = new SqlParameter("@GPSLatLongCount", SqlDbType.BigInt);
                        SqlParameter gridPosCount = new SqlParameter("@GridPosCount", SqlDbType.BigInt);
                        SqlParameter headingCount = new SqlParameter("@HeadingCount", SqlDbType.BigInt);
                        SqlParameter lblRangeCount = new SqlParameter("@LBLRangeCount", SqlDbType.BigInt);
                        SqlParameter musblCount = new SqlParameter("@MUSBLCount", SqlDbType.BigInt);
                        SqlParameter navQualityCount = new SqlParameter("@NavQualityCount", SqlDbType.BigInt);
                        SqlParameter pitchRollCount = new SqlParameter("@PitchRollCount", SqlDbType.BigInt);
                        SqlParameter pitchRollHeadCount = new SqlParameter("@PitchRollHeadCount", SqlDbType.BigInt);
                        SqlParameter pressureCount = new SqlParameter("@PressureCount", SqlDbType.BigInt);
                        SqlParameter salinityCount = new SqlParameter("@SalinityCount", SqlDbType.BigInt);
                        SqlParameter soundSpeedCount = new SqlParameter("@SoundSpeedCount", SqlDbType.BigInt);
                        SqlParameter speedCount = new SqlParameter("@SpeedCount", SqlDbType.BigInt);
                        SqlParameter tempCount = new SqlParameter("@TempCount", SqlDbType.BigInt);
                        SqlParameter usblRangeCount = new SqlParameter("@USBLRangeCount", SqlDbType.BigInt);
                        SqlParameter waterCurrentCount = new SqlParameter("@WaterCurrentCount", SqlDbType.BigInt);
                        SqlParameter velocityCount = new SqlParameter("@VelocityCount", SqlDbType.BigInt);
                        SqlParameter usblVectorCount = new SqlParameter("@USBLVectorCount", SqlDbType.BigInt);
                        // Both USBL parameters are always constructed. They are given a direction
                        // and a value, and are added to the command, only for revision 3, so a
                        // revision-2 procedure is called without them.
                        SqlParameter usblLocalisedRangeCount = new SqlParameter("@USBLRangeExternalAttitudeCount", SqlDbType.BigInt);

                        eventsCount.Direction = ParameterDirection.Output;

                        alarmsCount.Direction = ParameterDirection.Output;

                        positionEstimatesCount.Direction = ParameterDirection.Output;
                        validEstimateSrcUIDTypes.Direction = ParameterDirection.Input;
                        jobSaves.Direction = ParameterDirection.Output;
                        rangeCount.Direction = ParameterDirection.Output;
                        batteryCount.Direction = ParameterDirection.Output;
                        latLongCount.Direction = ParameterDirection.Output;
                        accelCount.Direction = ParameterDirection.Output;
                        depthCount.Direction = ParameterDirection.Output;
                        displaceCount.Direction = ParameterDirection.Output;
                        dxMatrixCount.Direction = ParameterDirection.Output;
                        gpsLatLongCount.Direction = ParameterDirection.Output;
                        gridPosCount.Direction = ParameterDirection.Output;
                        headingCount.Direction = ParameterDirection.Output;
                        lblRangeCount.Direction = ParameterDirection.Output;
                        musblCount.Direction = ParameterDirection.Output;
                        navQualityCount.Direction = ParameterDirection.Output;
                        pitchRollCount.Direction = ParameterDirection.Output;
                        pitchRollHeadCount.Direction = ParameterDirection.Output;
                        pressureCount.Direction = ParameterDirection.Output;
                        salinityCount.Direction = ParameterDirection.Output;
                        soundSpeedCount.Direction = ParameterDirection.Output;
                        speedCount.Direction = ParameterDirection.Output;
                        tempCount.Direction = ParameterDirection.Output;
                        usblRangeCount.Direction = ParameterDirection.Output;
                        waterCurrentCount.Direction = ParameterDirection.Output;
                        velocityCount.Direction = ParameterDirection.Output;

                        if (nUseStoredProc == 3)
                        {
                            usblVectorCount.Direction = ParameterDirection.Output;
                            usblLocalisedRangeCount.Direction = ParameterDirection.Output;
                        }

                        eventsCount.Value = null;
                        alarmsCount.Value = null;

                        positionEstimatesCount.Value = null;
                        validEstimateSrcUIDTypes.Value = sValidUIDs;
                        jobSaves.Value = null;
                        rangeCount.Value = null;
                        batteryCount.Value = null;
                        latLongCount.Value = null;
                        accelCount.Value = null;
                        depthCount.Value = null;
                        displaceCount.Value = null;
                        dxMatrixCount.Value = null;
                        gpsLatLongCount.Value = null;
                        gridPosCount.Value = null;
                        headingCount.Value = null;
                        lblRangeCount.Value = null;
                        musblCount.Value = null;
                        navQualityCount.Value = null;
                        pitchRollCount.Value = null;
                        pitchRollHeadCount.Value = null;
                        pressureCount.Value = null;
                        salinityCount.Value = null;
                        soundSpeedCount.Value = null;
                        speedCount.Value = null;
                        tempCount.Value = null;
                        usblRangeCount.Value = null;
                        waterCurrentCount.Value = null;
                        velocityCount.Value = null;

                        if (nUseStoredProc == 3)
                        {
                            usblVectorCount.Value = null;
                            usblLocalisedRangeCount.Value = null;
                        }

                        cmd.Parameters.Add(eventsCount);
                        cmd.Parameters.Add(alarmsCount);

                        cmd.Parameters.Add(positionEstimatesCount);
                        cmd.Parameters.Add(validEstimateSrcUIDTypes);
                        cmd.Parameters.Add(jobSaves);
                        cmd.Parameters.Add(rangeCount);
                        cmd.Parameters.Add(batteryCount);
                        cmd.Parameters.Add(latLongCount);
                        cmd.Parameters.Add(accelCount);
                        cmd.Parameters.Add(depthCount);
                        cmd.Parameters.Add(displaceCount);
                        cmd.Parameters.Add(dxMatrixCount);
                        cmd.Parameters.Add(gpsLatLongCount);
                        cmd.Parameters.Add(gridPosCount);
                        cmd.Parameters.Add(headingCount);
                        cmd.Parameters.Add(lblRangeCount);
                        cmd.Parameters.Add(musblCount);
                        cmd.Parameters.Add(navQualityCount);
                        cmd.Parameters.Add(pitchRollCount);
                        cmd.Parameters.Add(pitchRollHeadCount);
                        cmd.Parameters.Add(pressureCount);
                        cmd.Parameters.Add(salinityCount);
                        cmd.Parameters.Add(soundSpeedCount);
                        cmd.Parameters.Add(speedCount);
                        cmd.Parameters.Add(tempCount);
                        cmd.Parameters.Add(usblRangeCount);
                        cmd.Parameters.Add(waterCurrentCount);
                        cmd.Parameters.Add(velocityCount);

                        // Stored procedure parameters bind by name, so the order of these Add
                        // calls does not matter. A name the procedure does not declare makes the
                        // call fail, and so does a missing one unless the procedure gives it a
                        // default.
                        if (nUseStoredProc == 3)
                        {
                            cmd.Parameters.Add(usblVectorCount);
                            cmd.Parameters.Add(usblLocalisedRangeCount);
                        }

                        sqlConnection.Open();
                        cmd.ExecuteNonQuery();

                        if (repository.Statistics == null)
                        {
                            // Defaults of -1 mark the two USBL counts as not reported when the
                            // procedure revision has no such outputs.
                            Int64 nUSBLVector = -1;
                            Int64 nUSBLRangeLocalisedObs = -1;

                            if (nUseStoredProc == 3)
                            {
                                nUSBLVector = (Int64)usblVectorCount.Value;
                                nUSBLRangeLocalisedObs = (Int64)usblLocalisedRangeCount.Value;
                            }

                            // Non-acoustic obs is the sum of accel, depth, displacement, heading,
                            // pitch-roll, lat-long, pitch-roll-heading, grid position, pressure,
                            // salinity, sound speed, speed, temperature, velocity and the two USBL
                            // counts. Example: revision 3 with accel 10, depth 5, USBL vector 4,
                            // localised range 1 and all others 0 gives 20. Battery, DX matrix, GPS
                            // lat-long, LBL, MUSBL, nav quality, USBL range and water current
                            // counts are passed separately and are not summed.
                            repository.Statistics = new RepositoryStats(
                                (Int64)eventsCount.Value,       // recorded events
                                (Int64)alarmsCount.Value,       // recorded alarms
                                (Int64)rangeCount.Value,        // recorded Acoustic Obs - used for display
                                (Int64)accelCount.Value + (Int64)depthCount.Value + (Int64)displaceCount.Value + (Int64)headingCount.Value + (Int64)pitchRollCount.Value +
                                (Int64)latLongCount.Value + (Int64)pitchRollHeadCount.Value + (Int64)gridPosCount.Value +
                                (Int64)pressureCount.Value + (Int64)salinityCount.Value + (Int64)soundSpeedCount.Value + (Int64)speedCount.Value +
                                (Int64)tempCount.Value + (Int64)velocityCount.Value + (nUseStoredProc == 3 ? nUSBLVector + nUSBLRangeLocalisedObs : 0),       // Recorded Non-Acoustic Obs
                                (Int64)positionEstimatesCount.Value,
                                (Int32)jobSaves.Value,
                                (Int64)rangeCount.Value,        // count ranging obs (acoustic) deprecated
                                (Int64)batteryCount.Value,
                                (Int64)latLongCount.Value,
                                (Int64)accelCount.Value,
                                (Int64)depthCount.Value,
                                (Int64)displaceCount.Value,
                                (Int64)dxMatrixCount.Value,
                                (Int64)gpsLatLongCount.Value,
                                (Int64)gridPosCount.Value,
                                (Int64)headingCount.Value,
                                (Int64)lblRangeCount.Value,
                                (Int64)musblCount.Value,
                                (Int64)navQualityCount.Value,
                                (Int64)pitchRollCount.Value,
                                (Int64)pitchRollHeadCount.Value,
                                (Int64)pressureCount.Value,
                                (Int64)salinityCount.Value,
                                (Int64)soundSpeedCount.Value,
                                (Int64)speedCount.Value,
                                (Int64)tempCount.Value,
                                (Int64)usblRangeCount.Value,
                                (Int64)waterCurrentCount.Value,
                                (Int64)velocityCount.Value,
                                nUSBLVector,
                                nUSBLRangeLocalisedObs);
                        }
                        else
                        {
                            repository.Statistics.EventsCount = (Int64)eventsCount.Value;
                            repository.Statistics.AlarmsCount = (Int64)alarmsCount.Value;
                            // Acoustic obs is the range count, the same value stored in RangeCount
                            // below.
                            repository.Statistics.AcousticObsCount = (Int64)rangeCount.Value;
                            repository.Statistics.NonAcousticObsCount = (Int64)accelCount.Value + (Int64)depthCount.Value + (Int64)displaceCount.Value + (Int64)headingCount.Value + (Int64)pitchRollCount.Value +
                                (Int64)latLongCount.Value + (Int64)pitchRollHeadCount.Value + (Int64)gridPosCount.Value +
                                (Int64)pressureCount.Value + (Int64)salinityCount.Value + (Int64)soundSpeedCount.Value + (Int64)speedCount.Value +
                                (Int64)tempCount.Value + (Int64)velocityCount.Value +
                                (nUseStoredProc == 3 ? (Int64)usblVectorCount.Value + (Int64)usblLocalisedRangeCount.Value : 0);
                            repository.Statistics.PositionEstimatesCount = (Int64)positionEstimatesCount.Value;
                            repository.Statistics.JobSavesCount = (Int32)jobSaves.Value;
                            repository.Statistics.RangeCount = (Int64)rangeCount.Value;
                            repository.Statistics.BatteryCount = (Int64)batteryCount.Value;
                            repository.Statistics.LatLongCount = (Int64)latLongCount.Value;
                            repository.Statistics.AccelCount = (Int64)accelCount.Value;
                            repository.Statistics.DepthCount = (Int64)depthCount.Value;
                            repository.Statistics.DisplacementCount = (Int64)displaceCount.Value;
                            repository.Statistics.DXMatrixCount = (Int64)dxMatrixCount.Value;
                            repository.Statistics.GPSLatLongCount = (Int64)gpsLatLongCount.Value;
                            repository.Statistics.GridPosCount = (Int64)gridPosCount.Value;
                            repository.Statistics.HeadingCount = (Int64)headingCount.Value;
                            repository.Statistics.LBLRangeCount = (Int64)lblRangeCount.Value;
                            repository.Statistics.MUSBLCount = (Int64)musblCount.Value;
                            repository.Statistics.NavQualityCount = (Int64)navQualityCount.Value;
                            repository.Statistics.PitchRollCount = (Int64)pitchRollCount.Value;
                            repository.Statistics.PitchRollHeadCount = (Int64)pitchRollHeadCount.Value;
                            repository.Statistics.PressureCount = (Int64)pressureCount.Value;
                            repository.Statistics.SalinityCount = (Int64)salinityCount.Value;
                            repository.Statistics.SoundSpeedCount = (Int64)soundSpeedCount.Value;
                            repository.Statistics.SpeedCount = (Int64)speedCount.Value;
                            repository.Statistics.TempCount = (Int64)tempCount.Value;
                            repository.Statistics.USBLRangeCount = (Int64)usblRangeCount.Value;
                            repository.Statistics.WaterCurrentCount = (Int64)waterCurrentCount.Value;
                            repository.Statistics.VelocityCount = (Int64)velocityCount.Value;

                            // Revision-3 procedures supply the two USBL counts. For older
                            // revisions both are set to -1, so values from an earlier call on the
                            // same object do not remain.
                            if (nUseStoredProc == 3)
                            {
                                repository.Statistics.USBLRangeObsExternalAttitudeCount = (Int64)(usblLocalisedRangeCount.Value);
                                repository.Statistics.USBLVectorObsCount = (Int64)(usblVectorCount.Value);
                            }
                            else
                            {
                                repository.Statistics.USBLRangeObsExternalAttitudeCount = -1;
                                repository.Statistics.USBLVectorObsCount = -1;
                            }
                        }

                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting database statistics from database " + repository.Name, 51297);
                bSuccess = false;
            }

            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// compresses a known database NDF and LDF file from a server instance.  It is assumed the
        /// database physically exists and is attached.  It should probably be detached first, then
        /// shrunk and then reattached
        /// </summary>
        /// <param name="SvrCon">server connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="bDataFile">true to compress the data file, false to compress the loggers file</param>
        /// <param name="nSizeMB">the minimum size of the target file in MegaBytes</param>
        /// <returns>false if compress fails, true otherwise</returns>
        private bool CompressDatabaseFile(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, string sDatabase, bool bDataFile, int nSizeMB)
        {
            // Shrinks either the data file or the log file of an attached database with
            // ShrinkMethod.TruncateOnly, which releases unused space at the end of the file
            // without moving data pages. Files are matched by the logical names "Name Data File"
            // and "Name Log File" that CreateDatabase assigns. A database whose files are named
            // otherwise leaves the result false.
            bool bSuccess = false;
            try
            {
                if ((SvrCon != null) && (!string.IsNullOrEmpty(sDatabase)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);
                    if ((svr != null) && (svr.Databases.Contains(sDatabase)))
                    {
                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sDatabase];
                        if ((db != null) && (db.IsAccessible))
                        {
                            if (bDataFile)
                            {
                                string sDBName = sDatabase + " Data File";
                                foreach (Microsoft.SqlServer.Management.Smo.FileGroup fg in db.FileGroups)
                                {
                                    foreach (Microsoft.SqlServer.Management.Smo.DataFile df in fg.Files)
                                    {
                                        if (df.Name == sDBName)
                                        {
                                            df.Shrink(nSizeMB, Microsoft.SqlServer.Management.Smo.ShrinkMethod.TruncateOnly);
                                            bSuccess = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Every log file with the matching logical name is shrunk; with
                                // the single log file CreateDatabase makes, that is one call.
                                string sDBName = sDatabase + " Log File";
                                foreach (Microsoft.SqlServer.Management.Smo.LogFile lf in db.LogFiles)
                                {
                                    if (lf.Name == sDBName)
                                    {
                                        lf.Shrink(nSizeMB, Microsoft.SqlServer.Management.Smo.ShrinkMethod.TruncateOnly);
                                        bSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown compressing database file.", 51298);
                bSuccess = false;
            }

            return bSuccess;
        }

        // check for open and closed attached Ixmebex databases (and verify EstimateTrackerMetrics - dynamically added in rev 4.0)
        private bool AttachedDeNovoRepositoryList(Microsoft.SqlServer.Management.Common.ServerConnection SvrCon, ref List<string> Repositories)
        {
            // Collects the names of attached databases that contain all four tables USBLRangeObs,
            // USBLVectorObs, EstimateTrackerMetrics and ObsTrackerMetrics; that is how a
            // current-schema repository is recognised here. A database whose table list cannot be
            // read is forced off the server: sessions killed, single-user set, taken offline and
            // detached, each step ignoring its own errors. Names are appended to the caller's list
            // without clearing it, and the result is true whenever the list ends non-empty.
            bool bSuccess = false;
            try
            {
                if (SvrCon != null)
                {
                    // A null list is replaced with a new one; because Repositories is passed by
                    // ref, the caller receives it.
                    if (Repositories == null)
                    {
                        Repositories = new List<string>();
                    }

                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(SvrCon);

                    foreach (Microsoft.SqlServer.Management.Smo.Database db in svr.Databases)
                    {
                        bool bUSBLRangeExists = false;
                        bool bUSBLVectorExists = false;
                        bool bEstimateTrackerMetricsExists = false;
                        bool bObsTrackerMetricsExists = false;

                        try
                        {
                            if (db.Tables != null)
                            {
                                bUSBLRangeExists = db.Tables.Contains("USBLRangeObs");
                                bUSBLVectorExists = db.Tables.Contains("USBLVectorObs");
                                bEstimateTrackerMetricsExists = db.Tables.Contains("EstimateTrackerMetrics");
                                bObsTrackerMetricsExists = db.Tables.Contains("ObsTrackerMetrics");
                            }

                            // All four tables must be present. A database with an older schema
                            // that lacks any of them is skipped, not detached.
                            if (bUSBLRangeExists && bUSBLVectorExists && bEstimateTrackerMetricsExists && bObsTrackerMetricsExists)
                            {
                                Repositories.Add(db.Name);
                            }
                        }
                        catch (System.Exception)
                        {
                            // The Pre-testing of the Repository has thrown an exception!
                            // This is typically because the current database has been detached from the SQL Server.
                            // As such, attempt to force the detachment of the repository.
                            try
                            {
                                // The forced detach runs only if the name is still listed. Each
                                // step has its own empty catch, so a failure in one does not stop
                                // the next.
                                if (svr.Databases.Contains(db.Name))
                                {
                                    // kill any processes attached
                                    try
                                    {
                                        svr.KillAllProcesses(db.Name);
                                    }
                                    catch (System.Exception)
                                    {
                                    }

                                    // Set a database to SINGLE_USER to close the existing connection
                                    try
                                    {
                                        db.DatabaseOptions.UserAccess = Microsoft.SqlServer.Management.Smo.DatabaseUserAccess.Single;
                                        // terminate any existing connections attached to the database we're trying to detach, plus check immediately (visus NEXT_USER)
                                        db.Alter(Microsoft.SqlServer.Management.Smo.TerminationClause.RollbackTransactionsImmediately);
                                    }
                                    catch (System.Exception)
                                    {
                                    }

                                    try
                                    {
                                        svr.Databases[db.Name].SetOffline();
                                        svr.DetachDatabase(db.Name, false, false);
                                    }
                                    catch (System.Exception)
                                    {
                                    }

                                    bSuccess = !svr.Databases.Contains(db.Name);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Only a failure of the surrounding lookup reaches this log entry;
                                // failures of the individual detach steps are swallowed without
                                // logging.
                                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking database.  It is likely that the database no longer exists,"
                                    + " and therefore the database has been detached to reset the reference.", 51299);
                            }
                        }
                    }

                    if (Repositories.Count > 0)
                    {
                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown checking for application repository databases.", 51300);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine the repository version - the local application version and the last time that it was changed
        /// </summary>
        /// <param name="repository">the database repository object</param>
        /// <returns>false if check fails, true otherwise</returns>
        private bool GetRepositoryVersionImpl(ref IRepositoryDetails repository)
        {
            // Reads schema product, version, issue and dates from dbo.GetLogVersion into
            // repository.Version, creating the object when it is null. The procedure is called
            // only when the database exists on the server and contains a SysVersion table;
            // otherwise the method returns false without logging. Creation and upgrade dates that
            // come back NULL become DateTime.MinValue. Product, version, issue and schema date are
            // cast directly, so a NULL in any of them is logged and gives false.
            bool bSuccess = false;

            try
            {
                if (repository != null)
                {
                    string sRepository = repository.Name;

                    Microsoft.SqlServer.Management.Common.ServerConnection conn = null;
                    // The SMO connection follows the repository's connection type: User logs in
                    // with its own credentials, SA uses sa with SysAdminPwd, and any other type
                    // passes only the server name. The stored procedure call below uses
                    // repository.ConnectionString instead, so the two can authenticate
                    // differently.
                    if (repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        conn = new Microsoft.SqlServer.Management.Common.ServerConnection(repository.Server, repository.User, repository.Password);
                    }
                    else if (repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        conn = new Microsoft.SqlServer.Management.Common.ServerConnection(repository.Server, "sa", repository.SysAdminPwd);
                    }
                    else
                    {
                        conn = new Microsoft.SqlServer.Management.Common.ServerConnection(repository.Server);
                    }

                    // A failing timeout setter is only logged; the connection then keeps its
                    // default timeout.
                    try
                    {
                        conn.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(conn);
                    if (svr != null)
                    {
                        // The SMO indexer gives null for a name the server does not know, and this
                        // check turns that into a plain false.
                        Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[sRepository];
                        if ((db != null) && (db.Tables.Contains("SysVersion")))
                        {
                            SqlConnection sqlConnection = null;
                            SqlCommand cmd = null;
                            try
                            {
                                sqlConnection = new SqlConnection(repository.ConnectionString);
                                cmd = new SqlCommand();
                                // The command timeout is in seconds and applies to the procedure
                                // call. It is separate from the 30-second connect timeout on the
                                // SMO connection.
                                cmd.CommandTimeout = 60;        // NB long running query has timed out after 30 seconds - overnight test

                                if ((sqlConnection != null) && (cmd != null))
                                {
                                    cmd.Connection = sqlConnection;
                                    cmd.CommandType = CommandType.StoredProcedure;

                                    cmd.CommandText = "dbo.GetLogVersion";

                                    SqlParameter localProduct = new SqlParameter("@SchemaProduct", SqlDbType.NVarChar, 20);
                                    SqlParameter localVersion = new SqlParameter("@SchemaVersion", SqlDbType.NVarChar, 10);
                                    SqlParameter localIssue = new SqlParameter("@SchemaIssue", SqlDbType.NVarChar, 5);
                                    SqlParameter localDate = new SqlParameter("@SchemaDate", SqlDbType.DateTime);
                                    SqlParameter creationDate = new SqlParameter("@CreationDate", SqlDbType.DateTime);
                                    SqlParameter upgradeDate = new SqlParameter("@UpgradeDate", SqlDbType.DateTime);

                                    localProduct.Direction = ParameterDirection.Output;
                                    localVersion.Direction = ParameterDirection.Output;
                                    localIssue.Direction = ParameterDirection.Output;
                                    localDate.Direction = ParameterDirection.Output;
                                    creationDate.Direction = ParameterDirection.Output;
                                    upgradeDate.Direction = ParameterDirection.Output;

                                    localProduct.Value = null;
                                    localVersion.Value = null;
                                    localIssue.Value = null;
                                    localDate.Value = null;
                                    creationDate.Value = null;
                                    upgradeDate.Value = null;

                                    cmd.Parameters.Add(localProduct);
                                    cmd.Parameters.Add(localVersion);
                                    cmd.Parameters.Add(localIssue);
                                    cmd.Parameters.Add(localDate);
                                    cmd.Parameters.Add(creationDate);
                                    cmd.Parameters.Add(upgradeDate);

                                    sqlConnection.Open();
                                    cmd.ExecuteNonQuery();

                                    System.DateTime dtCreation = System.DateTime.MinValue;
                                    System.DateTime dtUpgrade = System.DateTime.MinValue;
                                    // Only these two dates may be NULL; MinValue stands for "not
                                    // recorded".
                                    if (creationDate.Value != System.DBNull.Value)
                                    {
                                        dtCreation = (System.DateTime)creationDate.Value;
                                    }
                                    if (upgradeDate.Value != System.DBNull.Value)
                                    {
                                        dtUpgrade = (System.DateTime)upgradeDate.Value;
                                    }

                                    if (repository.Version == null)
                                    {
                                        // A new RepositoryVersion takes product, version, issue,
                                        // schema date, creation date and upgrade date, in that
                                        // order.
                                        repository.Version = new RepositoryVersion((string)localProduct.Value, (string)localVersion.Value, (string)localIssue.Value, (System.DateTime)localDate.Value, dtCreation, dtUpgrade);
                                    }
                                    else
                                    {
                                        repository.Version.SchemaProduct = (string)localProduct.Value;
                                        repository.Version.SchemaVersion = (string)localVersion.Value;
                                        repository.Version.SchemaIssue = (string)localIssue.Value;
                                        repository.Version.SchemaDate = (System.DateTime)localDate.Value;
                                        repository.Version.CreationDate = dtCreation;
                                        repository.Version.UpgradeDate = dtUpgrade;
                                    }

                                    bSuccess = true;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting the repository version details using Stored Procedure.", 51301);
                            }
                            finally
                            {
                                if (sqlConnection != null)
                                {
                                    sqlConnection.Close();
                                    sqlConnection = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting the repository version details.", 51302);
                bSuccess = false;
            }

            return bSuccess;
        }

        private bool GetSQLServerInfoFromVer(ref string sInstVersion, ref string sSqlSvrVersion, ref int nMajorVer, ref string sSuggestedPwd)
        {
            // Maps an instance version string to a display label and the suggested sa password for
            // that release, and returns the major version. Majors 9 to 15 are recognised and
            // return true. Any other major sets the label to "SQL Server Unknown", clears the
            // password and returns false. An empty version string is replaced with "unknown"
            // through the ref parameter and the password is cleared, while the label and the major
            // version keep their old values.
            bool bSuccess = false;

            try
            {
                if (!string.IsNullOrEmpty(sInstVersion))
                {
                    nMajorVer = GetMajorVersion(sInstVersion);

                    switch (nMajorVer)
                    {
                        case 9:
                            sSqlSvrVersion = "SQL Server 2005";
                            sSuggestedPwd = "<SA_PASSWORD_2005>";
                            bSuccess = true;
                            break;
                        case 10:
                            sSqlSvrVersion = "SQL Server 2008";
                            sSuggestedPwd = "<SA_PASSWORD_2008>";
                            bSuccess = true;
                            // Major version 10 covers two labels; a minor of 50 or more adds "
                            // R2". Example: "10.50.1600.1" gives major 10 and minor 50, so the
                            // label gains R2, while "10.0.1600.22" gives minor 0 and keeps the
                            // plain label.
                            if (GetMinorVersion(sInstVersion) >= 50)
                            {
                                sSqlSvrVersion += " R2";
                            }
                            break;
                        case 11:
                            sSqlSvrVersion = "SQL Server 2012";
                            sSuggestedPwd = "<SA_PASSWORD_2012>";
                            bSuccess = true;
                            break;
                        case 12:
                            sSqlSvrVersion = "SQL Server 2014";
                            sSuggestedPwd = "<SA_PASSWORD_2014>";
                            bSuccess = true;
                            break;
                        case 13:
                            sSqlSvrVersion = "SQL Server 2016";
                            sSuggestedPwd = "<SA_PASSWORD_2016>";
                            bSuccess = true;
                            break;
                        case 14:
                            sSqlSvrVersion = "SQL Server 2017";
                            sSuggestedPwd = "<SA_PASSWORD_2017>";
                            bSuccess = true;
                            break;
                        case 15:
                            sSqlSvrVersion = "SQL Server 2019";
                            sSuggestedPwd = "<SA_PASSWORD_2019>";
                            bSuccess = true;
                            break;
                        default:
                            sSqlSvrVersion = "SQL Server Unknown";
                            sSuggestedPwd = "";
                            bSuccess = false;
                            break;
                    }
                }
                else
                {
                    sInstVersion = "unknown";
                    sSuggestedPwd = "";
                    bSuccess = false;
                }
            }
            catch (System.Exception ex)
            {
                sSqlSvrVersion = "SQL Server Unknown";
                sSuggestedPwd = "";
                bSuccess = false;
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown in GetSQLServerInfoFromVer when trying to determine sa Logins password. (Instances version found is {0}).", sInstVersion);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51724);
            }

            return bSuccess;
        }

        private int GetMajorVersion(string sVersion)
        {
            // Takes the text before the first dot and converts it to an integer. Example:
            // "13.0.5026.0" gives "13" and so 13, and a string with no dot is converted whole, so
            // "12" gives 12. Text that is not a number, or a null string, is logged and gives -1.
            int nMajorVer = -1;

            try
            {
                string sVer = sVersion;

                int nDecimaLocation = sVersion.IndexOf(".");
                if (nDecimaLocation > 0)
                {
                    sVer = sVersion.Substring(0, nDecimaLocation);
                }

                if (!string.IsNullOrEmpty(sVer))
                {
                    nMajorVer = Convert.ToInt32(sVer);
                }
            }
            catch (System.Exception ex)
            {
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown in GetMajorVersion when trying to determine sa Logins password, using version '{0}'.",
                    sVersion);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51725);
                nMajorVer = -1;
            }

            return nMajorVer;
        }

        private int GetMinorVersion(string sVersion)
        {
            // Takes the text between the first and second dots. Example: "10.50.1600.1" has dots
            // at positions 2 and 5, so Substring(3, 2) gives "50" and the result is 50. With no
            // dot at all, the text stays empty and -1 is returned. A conversion failure is logged
            // and also gives -1.
            int nMinorVer = -1;

            try
            {
                string sVer = string.Empty;

                int nDecimaLocation = sVersion.IndexOf(".");
                int nDecimaLocation2 = sVersion.IndexOf(".", nDecimaLocation + 1);
                if (nDecimaLocation > 0)
                {
                    if (nDecimaLocation2 <= 0)
                    {
                        sVer = sVersion.Substring(nDecimaLocation);
                    }
                    else
                    {
                        sVer = sVersion.Substring(nDecimaLocation + 1, nDecimaLocation2 - (nDecimaLocation + 1));
                    }
                }

                if (!string.IsNullOrEmpty(sVer))
                {
                    nMinorVer = Convert.ToInt32(sVer);
                }
            }
            catch (System.Exception ex)
            {
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown in GetMinorVersion when trying to determine sa Logins password, using version '{0}'.",
                                                                sVersion);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51726);
                nMinorVer = -1;
            }

            return nMinorVer;
        }

        private bool TestSQLLogin(string sServer, string sUsername, string sPassword)
        {
            // Checks a SQL login by opening and closing a connection to the named instance on the
            // local machine (".\" plus the instance name), against the master database with SQL
            // authentication. Connection pools are cleared before and after, so the open is a
            // fresh login rather than a reused pooled connection, and the tested credentials do
            // not stay in a pool. A rejected login is expected and logged as information; the
            // result is simply whether Open succeeded.
            bool bSuccess = false;

            try
            {
                string sInstaceName = ".\\" + sServer;
                SqlConnection.ClearAllPools();

                SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
                connBuilder.DataSource = sInstaceName;
                connBuilder.InitialCatalog = "Master";
                connBuilder.UserID = sUsername ?? string.Empty;
                connBuilder.Password = sPassword ?? string.Empty;
                connBuilder.IntegratedSecurity = false;

                SqlConnection testConn = new SqlConnection(connBuilder.ConnectionString);
                try
                {
                    testConn.Open();
                    bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    string sMsg = string.Format("[LOG]:[RA] Expected exception thrown in TestSQLLogin should password be wrong. (Server: {0}, Username: {1}).",
                        sServer, sUsername);
                    Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51726, System.Diagnostics.EventLogEntryType.Information);
                    bSuccess = false;
                }
                finally
                {
                    // Close and the second ClearAllPools run even after a failed Open.
                    testConn.Close();
                    SqlConnection.ClearAllPools();
                }
            }
            catch (System.Exception ex)
            {
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown in TestSQLLogin. (Server: {0}, Username: {1}).",
                    sServer, sUsername);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51725);
                bSuccess = false;
            }

            return bSuccess;
        }

        #endregion protected helper methods

        #region IRepositoryAdmin methods

        /// <summary>
        /// NB Ixmebex applications assume NLogger process has
        /// exclusive over the repository - this means than NLogger
        /// itself cannot call this to detach a database without sorting
        /// its other instance (which is probably possible during dual-running
        /// but not yet done!)
        /// NB that one way to determine that the database may not really be
        /// detached is via Enterprise Manager.  In this notation, if svr name
        /// is SVR01 the object SVRO01(SQL Server) \ Databases \ RepNav \Management
        /// will indicate whether there are locks in place on the datavase on SVR01.
        /// </summary>
        /// <param name="Repository">the repository details with which to write/detach the files</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public virtual bool ArchiveRepository(IRepositoryDetails Repository, string sArchiveFileName)
        {
            // Backs up one repository to sArchiveFileName through BackupDatabase. A null
            // repository returns false without contacting the server, and any error is logged and
            // gives false.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    // The connection is chosen by type: User logs in with the repository's own
                    // user and password, SA logs in as sa with SysAdminPwd, and any other type
                    // passes only the server name to ServerConnection. The public methods below
                    // repeat this three-way choice.
                    if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                    }
                    else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                    }

                    // ConnectTimeout is in seconds. A failure to set it is logged without an event
                    // id, and the connection keeps its default.
                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bSuccess = this.BackupDatabase(svrCon, Repository.Name, sArchiveFileName);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when archiving repository.", 51303);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// archives the database repository by backing up the database
        /// </summary>
        /// <param name="Repositories">the repository details with which to read/backup the database</param>
        /// <param name="ArchiveFileNames">the backup file names</param>
        /// <returns>false if detach, false otherwise</returns>
        public virtual bool ArchiveRepositoryFiles(List<IRepositoryDetails> Repositories, List<string> ArchiveFileNames)
        {
            // Archives each repository to the file at the same index. Every repository is
            // attempted even after a failure. The result is the logical AND of all results: true
            // for an empty list, false if any backup failed. A file list shorter than the
            // repository list throws at the first missing index; that is logged and returns false,
            // and the backups already written remain.
            bool bSuccess = true;

            try
            {
                if (Repositories != null && ArchiveFileNames != null)
                {
                    int index = 0;
                    foreach (IRepositoryDetails repository in Repositories)
                    {
                        bool bSuccess2 = this.ArchiveRepository(repository, ArchiveFileNames[index]);
                        // Once bSuccess is false it never returns to true, so this is equivalent
                        // to bSuccess &= bSuccess2.
                        if (bSuccess && !bSuccess2)
                        {
                            bSuccess = bSuccess2;
                        }
                        index++;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when archiving repository files.", 51304);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// restore repository databases using the given archive files
        /// NB RestoreDatabase cannot be assigned virtual since not declared virtual in interface
        /// </summary>
        /// <param name="Con">the database connection details</param>
        /// <param name="sDatabase">the name of the database</param>
        /// <param name="sArchiveFileName">the backup file name for the database</param>
        /// <param name="sFolder">the folder path to restore the database and logger to</param>
        /// <param name="nLogSizeDefault">expected size in bytes - used only if files are to be created from scratch</param>
        /// <param name="nLogMaxSizeDefault">expected max size in bytes - used only if files are to be created from scratch</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        ///     if fales, an existing repository will persist</param>
        /// <returns>false if restore fails, false otherwise</returns>
        public virtual bool RestoreRepository(IConnectionDetails Con, string sDatabase, string sArchiveFileName, string sFolder,
            Int64 nLogSizeDefault, Int64 nLogMaxSizeDefault, bool bDeleteExisting)
        {
            // Restores one database by passing the SMO connection held in Con straight to
            // RestoreDatabase. A null Con throws here, is logged and gives false.
            bool bSuccess = false;

            try
            {
                bSuccess = this.RestoreDatabase(Con.SvrCon, sDatabase, sArchiveFileName, sFolder,
                    nLogSizeDefault, nLogMaxSizeDefault, bDeleteExisting);
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when restoring repository.", 51305);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// restore repository databases using the given archive files
        /// </summary>
        /// <param name="Con">the database connection details</param>
        /// <param name="Databases">the database names</param>
        /// <param name="ArchiveFileNames">the backup file names</param>
        /// <param name="sFolder">the folder path to restore the database and logger to</param>
        /// <param name="LogSizeDefault">expected size in bytes - used only if files are to be created from scratch</param>
        /// <param name="LogMaxSizeDefault">expected max size in bytes - used only if files are to be created from scratch</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        ///     if false, an existing repository will not be overwritten</param>
        /// <returns>false if restore fails</returns>
        public virtual bool RestoreRepositoryFiles(IConnectionDetails Con, List<string> Databases, List<string> ArchiveFileNames, string sFolder,
            Int64 LogSizeDefault, Int64 LogMaxSizeDefault, bool bDeleteExisting)
        {
            // Restores each database from the archive at the same index, in list order, all into
            // the same folder with the same size defaults. Both lists must be non-null and of
            // equal length for anything to be restored. Each restore runs even after an earlier
            // one failed, and the result is false if any of them failed.
            bool bSuccess = true;

            try
            {
                if (Databases != null && ArchiveFileNames != null && Databases.Count == ArchiveFileNames.Count)
                {
                    for (int index = 0; index < Databases.Count; index++)
                    {
                        bool bSuccess2 = this.RestoreRepository(Con, Databases[index], ArchiveFileNames[index], sFolder,
                            LogSizeDefault, LogMaxSizeDefault, bDeleteExisting);
                        if (bSuccess && !bSuccess2)
                        {
                            bSuccess = bSuccess2;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when restoring repository files.", 51306);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// deletes a database repository files
        /// </summary>
        /// <param name="Repository">the repository details with which to delete the database</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public virtual bool DeleteRepository(IRepositoryDetails Repository)
        {
            // Builds the connection from the repository's connection type and drops the database
            // through DeleteDatabase, which also re-attaches detached files so that the server
            // deletes them.
            bool bSuccess = false;

            try
            {
                Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                {
                    svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                }
                else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                {
                    svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                }
                else
                {
                    svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                }

                try
                {
                    svrCon.ConnectTimeout = 30;
                }
                catch (System.Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                }

                if (Repository != null)
                {
                    bSuccess = this.DeleteDatabase(svrCon, Repository);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when deleting repository.", 51307);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// deletes the database repository
        /// </summary>
        /// <param name="Repositories">the repository details with which to delete the database files</param>
        /// <returns>false if deleting fails, false otherwise</returns>
        public virtual bool DeleteRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            // Deletes each repository in turn. Later ones are still attempted after a failure, and
            // the result is false if any deletion failed.
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    foreach (IRepositoryDetails repository in Repositories)
                    {
                        bool bSuccess2 = this.DeleteRepository(repository);
                        if (bSuccess && !bSuccess2)
                        {
                            bSuccess = bSuccess2;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when deleting repository files.", 51308);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// create a repository db on the server.
        /// NB This method creates all schema required for NLogger, with reference
        /// to current SQL Server schema version 13.
        /// </summary>
        /// <param name="aRepository">repository details</param>
        /// <param name="bDeleteExisting">if true, then any database of the same name is attached (either way) will drop/delete,
        ///     if fales, an existing repository will persist</param>
        /// <returns>false if create fails, true otherwise</returns>
        public virtual bool CreateRepositoryFile(IRepositoryDetails aRepository, bool bDeleteExisting)
        {
            // Creates a repository database from the schema script in the assembly resources,
            // creating the target folder first if needed. CreateDatabase runs once, and a second
            // time when it reports failure or when Name_Data.mdf or Name_Log.ldf is missing
            // afterwards. The result is true only when the last attempt succeeded and both files
            // exist. With bDeleteExisting false, an existing database makes CreateDatabase return
            // true, so the result then depends on the two files being present in Path.
            bool bSuccess = false;
            try
            {
                if (aRepository != null)
                {
                    // Size and MaxSize are in bytes and only matter if CreateDatabase has to build
                    // the database from scratch.
                    string sDatabase = aRepository.Name;
                    string sFolder = aRepository.Path;
                    Int64 nSize = aRepository.Size;
                    Int64 nMaxSize = aRepository.MaxSize;

                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    if (aRepository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(aRepository.Server, aRepository.User, aRepository.Password);
                    }
                    else if (aRepository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(aRepository.Server, "sa", aRepository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(aRepository.Server);
                    }

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    // if the folder doesn't exist, then create it...
                    if (!System.IO.Directory.Exists(sFolder))
                    {
                        // A new folder is created with the access rules the security helper puts
                        // into dirSec, not the inherited defaults. An existing folder is left to
                        // the security check that CreateDatabase performs.
                        DirectorySecurity dirSec = new DirectorySecurity();
                        Ixmebex.Helpers.SystemSecurity.SetUserDirectorySecurity(dirSec);

                        System.IO.Directory.CreateDirectory(sFolder, dirSec);
                    }

                    // The schema comes from the LoggerRepository.Resources set under the name
                    // DeNovoDatabaseSchema1. GetCurrentRepositorySchemaVersion reads the same
                    // resource, so the version it reports describes the schema created here. A
                    // missing resource ends in an exception that is logged and gives false.
                    ResourceManager resMan = new ResourceManager("LoggerRepository.Resources", Assembly.GetExecutingAssembly());
                    if (resMan != null)
                    {
                        string sSchema = resMan.GetObject("DeNovoDatabaseSchema1").ToString();

                        bSuccess = this.CreateDatabase(svrCon, sDatabase, sFolder, sSchema, nSize, nMaxSize, bDeleteExisting);

                        string sDataFile = sFolder + "\\" + sDatabase + "_Data.mdf";
                        string sLogFile = sFolder + "\\" + sDatabase + "_Log.ldf";
                        if (!bSuccess || !System.IO.File.Exists(sDataFile) || !System.IO.File.Exists(sLogFile))
                        {
                            bSuccess = false;
                            // The retry uses the same arguments. Suppose the first attempt created
                            // the database but failed the table check. The second attempt then
                            // finds it on the server and, with bDeleteExisting true, drops and
                            // recreates it; with false, it accepts the database as it is.
                            bSuccess = this.CreateDatabase(svrCon, sDatabase, sFolder, sSchema, nSize, nMaxSize, bDeleteExisting);
                            if (!bSuccess || !System.IO.File.Exists(sDataFile) || !System.IO.File.Exists(sLogFile))
                            {
                                bSuccess = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when creating repository.", 51309);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// determine whether a database is attached in SQL Server
        /// </summary>
        /// <param name="Repository">repository details</param>
        /// <returns>true if attached, false otherwise</returns>
        public virtual bool IsRepositoryAttached(IRepositoryDetails Repository)
        {
            // Builds the connection from the repository's connection type and asks SMO whether the
            // name is attached. Files on disk are not considered; RepositoryFilesExist checks
            // those.
            bool bRet = false;
            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                    }
                    else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                    }

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bRet = this.IsDatabaseAttached(svrCon, Repository.Name);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository is attached.", 51310);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// determine whether the (data and logger) files for the repository exist
        /// </summary>
        /// <param name="Repository">repository details</param>
        /// <returns>true if exist, false otherwise</returns>
        public virtual bool RepositoryFilesExist(IRepositoryDetails Repository)
        {
            // Checks files on disk only, through CheckDatabaseFilesExist, without contacting the
            // server. A null repository returns false.
            bool bRet = false;
            try
            {
                if (Repository != null)
                {
                    bRet = this.CheckDatabaseFilesExist(Repository);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository is attached.", 51310);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// determine whether the named repository exists in the given connection.
        /// Returns true if the database is attached, false otherwise
        /// </summary>
        /// <param name="Repository">the repository details with which to write/detach the files</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public virtual bool RepositoryExists(IRepositoryDetails Repository)
        {
            // Existence here means attached to the server. A repository whose files are on disk
            // but detached reports false.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    bSuccess = this.IsRepositoryAttached(Repository);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when checking repository exists.", 51310);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// attach repository files to the given connection.
        /// const Int32 DATABASE_ALREADY_ATTACHED = 15041;
        /// const Int32 OPERATING_SYSTEM_ERROR = 5133;
        /// </summary>
        /// <param name="Repository">repository details with which to attach</param>
        /// <returns>false if attach fails, true otherwise</returns>
        public virtual bool AttachRepository(IRepositoryDetails Repository)
        {
            // Attaches the repository's conventional file pair, Path\Name_Data.mdf and
            // Path\Name_Log.ldf, using the repository's connection type. If the database is
            // already attached, that counts as success and nothing else is done. After a failed
            // attach, attachment is checked again, so a database that became attached another way
            // still gives true.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    bSuccess = this.IsRepositoryAttached(Repository);
                    if (!bSuccess)
                    {

                        Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                        if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                        }
                        else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                        }
                        else
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                        }

                        try
                        {
                            svrCon.ConnectTimeout = 30;
                        }
                        catch (System.Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                        }

                        string sDatabase = Repository.Name;
                        string sDataFile = Repository.Path + "\\" + Repository.Name + "_Data.mdf";
                        string sLogFile = Repository.Path + "\\" + Repository.Name + "_Log.ldf";

                        bSuccess = this.AttachDatabase(svrCon, sDatabase, sDataFile, sLogFile);
                        if (!bSuccess && this.IsRepositoryAttached(Repository))
                        {
                            bSuccess = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when attaching repository.", 51311);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// detach repository files from the given connection.
        /// NB SQL Server says that all of the following must be true:
        /// ☺	All users must be disconnected from the database.
        /// ☺	The database must not be an article of any type of replication.
        /// ☺	User ‘sa’ or a member of the ‘db_owner’ role must ensure that either a checkpoint has occurred or commit all transactions in all databases after setting a database to single user mode. Additionally, user ‘sa’ or a member of the ‘db_owner’ role must ensure that ddl_users account is the only account that executes Data Definition Language (DDL) during detach.
        /// ☺	Mirrored databases do not allow DROP DATABASE or alter the database state to OFFLINE.
        /// ☺	If the database has full-text indexes, user ‘sa’ or a member of the ‘db_owner’ role must shut down the server to detach and then attach the database.
        /// ☺	If the database has snapshots, user ‘sa’ or a member of the ‘db_owner’ role must set the database to SINGLE_USER mode.
        /// </summary>
        /// <param name="Repository">repository details with which to detach</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public virtual bool DetachRepository(IRepositoryDetails Repository)
        {
            // Detaches the repository's database through DetachDatabase using the sa login with
            // SysAdminPwd, whatever the repository's connection type. If that fails and a sysadmin
            // password is set, a second attempt is made on a new sa connection. Information
            // entries in the event log mark the retry and its success.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bSuccess = this.DetachDatabase(svrCon, Repository.Name);
                    if (!bSuccess && Repository != null && !string.IsNullOrEmpty(Repository.SysAdminPwd))
                    {
                        // attempt to use the system account, should the login account have issues with detaching the database.
                        Ixmebex.Helpers.WindowsEvent.Log("Try to use the system account to detach the database (" + Repository.Name + ") that failed to detach", System.Diagnostics.EventLogEntryType.Information);
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);

                        try
                        {
                            svrCon.ConnectTimeout = 30;
                        }
                        catch (System.Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                        }

                        bSuccess = this.DetachDatabase(svrCon, Repository.Name);

                        if (bSuccess)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log("Successfully detached database (" + Repository.Name + ") that originally failed to detached", System.Diagnostics.EventLogEntryType.Information);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", 51312);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// detach a database from SQL Server.  DOES NOT REMOVE THE DATA AND LOG FILES.  IF THIS IS
        /// USED, THEN THE CALLING APPLICATION MUST HANDLE MANUAL REMOVE OF NDF AND LDF FILES
        /// </summary>
        /// <param name="SvrCon">connection details</param>
        /// <param name="sDatabaseName">database to detach, as known to server</param>
        /// <returns>true if database found and detached, false otherwise</returns>
        public virtual bool DetachDatabase(IConnectionDetails SvrCon, string sDatabaseName)
        {
            // Overload for callers that hold IConnectionDetails. It unwraps the SMO connection and
            // runs the same sequence of owner change, single-user mode, offline and detach.
            bool bSuccess = false;

            try
            {
                bSuccess = this.DetachDatabase(SvrCon.SvrCon, sDatabaseName);
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", 51305);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// attempt to determine whether a current instance is attached to the db server,
        /// detach it if so, then reattach it
        /// </summary>
        /// <param name="Repository">repository details db name, etc</param>
        /// <returns>false if transaction fails, true otherwise</returns>
        public virtual bool ReAttachRepository(IRepositoryDetails Repository)
        {
            // Cycles a repository's attachment using the sa login. If the database is attached it
            // is detached first, without checking the detach result. The conventional
            // Name_Data.mdf and Name_Log.ldf pair is then attached only if the database is now
            // absent. If the detach left it attached, the method returns false without attaching.
            // DeleteDatabase relies on this to bring detached files back onto the server before
            // dropping them.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    string sDatabase = Repository.Name;
                    // Attachment checks go through IsRepositoryAttached, which connects with the
                    // repository's own connection type, while the detach and attach here use the
                    // sa connection.
                    string sDataFile = Repository.Path + "\\" + Repository.Name + "_Data.mdf";
                    string sLogFile = Repository.Path + "\\" + Repository.Name + "_Log.ldf";

                    if (this.IsRepositoryAttached(Repository))
                    {
                        this.DetachDatabase(svrCon, Repository.Name);
                    }

                    if (!this.IsRepositoryAttached(Repository))
                    {
                        bSuccess = this.AttachDatabase(svrCon, sDatabase, sDataFile, sLogFile);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when re-attaching repository.", 54311);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// attach repository files from the given connection.
        /// </summary>
        /// <param name="Repositories">repository list with which to detach</param>
        /// <returns>false if attach fails, false otherwise</returns>
        public virtual bool AttachRepositoryFiles(List<IRepositoryDetails> Repositories, List<IRepositoryDetails> FailedToAttachRepositories)
        {
            // Attaches each repository in turn and continues after failures; the result is false
            // if any attach failed. Each repository that failed is appended to
            // FailedToAttachRepositories when the caller supplied that list.
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    foreach (IRepositoryDetails repository in Repositories)
                    {
                        bool bSuccess2 = this.AttachRepository(repository);
                        if (bSuccess && !bSuccess2)
                        {
                            bSuccess = bSuccess2;
                        }
                        if (!bSuccess2)
                        {
                            if (FailedToAttachRepositories == null)
                            {
                                FailedToAttachRepositories = new List<IRepositoryDetails>();
                            }
                            FailedToAttachRepositories.Add(repository);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when attaching repository files.", 51313);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// detach repository files from the given connection.
        /// </summary>
        /// <param name="Repositories">repository list with which to detach</param>
        /// <returns>false if detach fails, false otherwise</returns>
        public virtual bool DetachRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            // Detaches each repository in turn through DetachRepository and continues after
            // failures; the result is false if any detach failed.
            bool bSuccess = true;

            try
            {
                if (Repositories != null)
                {
                    foreach (IRepositoryDetails repository in Repositories)
                    {
                        bool bSuccess2 = this.DetachRepository(repository);
                        if (bSuccess && !bSuccess2)
                        {
                            bSuccess = bSuccess2;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when detaching repository files.", 51314);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// shrinks the size of the database repository files to the specified size
        /// </summary>
        /// <param name="Repository">the repository details with which to compress the database</param>
        /// <param name="bDataFile">true to shrink the data file; false to shrink the loggers file</param>
        /// <param name="nSizeMB">the minimum size of the target file in MegaBytes</param>
        /// <returns>false if detach fails, true otherwise</returns>
        public virtual bool CompressRepositoryFile(IRepositoryDetails Repository, bool bDataFile, int nSizeMB)
        {
            // Builds the connection from the repository's connection type and shrinks either the
            // data file (bDataFile true) or the log file through CompressDatabaseFile.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                    }
                    else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                    }

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bSuccess = this.CompressDatabaseFile(svrCon, Repository.Name, bDataFile, nSizeMB);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when compressing repository.", 51315);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// returns the size of the database repository
        /// </summary>
        /// <param name="Repository">the repository details with which to check the database</param>
        /// <param name="dSize">the DB record size in bytes</param>
        /// <param name="dSpaceUsed">the DB space used in bytes</param>
        /// <param name="dSpaceAvailable">the DB space available in bytes</param>
        /// <param name="dMaxSize">the max size of the DB in bytes</param>
        /// <returns>false if detach fails, false otherwise</returns>
        public virtual bool GetDatabaseSize(IRepositoryDetails Repository, ref double dSize, ref double dSpaceUsed, ref double dSpaceAvailable, ref double dMaxSize)
        {
            // Builds the connection from the repository's connection type and returns
            // DatabaseSize's byte values for the first data file. The outputs come back as -1 when
            // the database is absent or inaccessible.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                    }
                    else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                    }

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bSuccess = this.DatabaseSize(svrCon, Repository.Name, ref dSize, ref dSpaceUsed, ref dSpaceAvailable, ref dMaxSize);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository size.", 51316);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// checks how old the database repository is
        /// </summary>
        /// <param name="Repository">the repository details with which to check the database</param>
        /// <param name="itp">an optional time provider, which allows us to account for managed time inaccuracies</param>
        /// <returns>time span of repository age, TimeSpan.Zero if repository age cannot be queried</returns>
        public virtual TimeSpan GetDatabaseAge(IRepositoryDetails Repository, Time.ITimeProvider itp)
        {
            // Age is measured from the time held in DTOpened when it is set. The current time
            // comes from the time provider's approximate common time when a provider is given,
            // otherwise from the UTC clock. Only when DTOpened is unset does the method fall back
            // to the database's creation date in SQL Server. Any failure on that path yields
            // TimeSpan.Zero.
            TimeSpan ageSpan = new TimeSpan();

            try
            {
                if (Repository != null)
                {
                    // CommonTime.MinValue marks DTOpened as unset, which sends the lookup to the
                    // server.
                    if (Repository.DTOpened != CommonTime.MinValue)      // time when file was open in Loggers
                    {
                        if (itp != null)
                        {
                            ageSpan = itp.GetApproximateCommonTime() - Repository.DTOpened;
                        }
                        else
                        {
                            ageSpan = new CommonTime(DateTime.UtcNow) - Repository.DTOpened;
                        }
                    }
                    else
                    {
                        Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                        if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                        }
                        else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                        }
                        else
                        {
                            svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                        }

                        try
                        {
                            svrCon.ConnectTimeout = 30;
                        }
                        catch (System.Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                        }

                        if (!this.DatabaseAge(svrCon, Repository.Name, ref ageSpan))    // time when database was created in SQL Server
                        {
                            ageSpan = TimeSpan.Zero;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository age.", 51317);
                ageSpan = TimeSpan.Zero;
            }

            return ageSpan;
        }

        /// <summary>
        /// checks how much space is available in the database repository
        /// </summary>
        /// <param name="Repository">the repository details with which to check the database</param>
        /// <param name="dDataAvailableSpace">the amount of bytes available in the data file</param>
        /// <param name="dDataFileSize">the data files size in bytes</param>
        /// <param name="dLogAvailableSpace">the amount of bytes available in the log file</param>
        /// <param name="dLogFileSize">the log files size in bytes</param>
        /// <returns>false if check fails, true otherwise</returns>
        public virtual bool GetDatabaseAvailableSpace(IRepositoryDetails Repository, ref double dDataAvailableSpace, ref double dDataFileSize, ref double dLogAvailableSpace, ref double dLogFileSize)
        {
            // Builds the connection from the repository's connection type and returns
            // DatabaseAvailableSpace's byte values for the named data and log files.
            bool bSuccess = false;

            try
            {
                if (Repository != null)
                {
                    Microsoft.SqlServer.Management.Common.ServerConnection svrCon = null;
                    if (Repository.eConnectionType == eConnectionStringType.eUserConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, Repository.User, Repository.Password);
                    }
                    else if (Repository.eConnectionType == eConnectionStringType.eSysAdminConnection)
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server, "sa", Repository.SysAdminPwd);
                    }
                    else
                    {
                        svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(Repository.Server);
                    }

                    try
                    {
                        svrCon.ConnectTimeout = 30;
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    bSuccess = this.DatabaseAvailableSpace(svrCon, Repository.Name, ref dDataAvailableSpace, ref dDataFileSize, ref dLogAvailableSpace, ref dLogFileSize);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting available repository space.", 51318);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// checks basic statistics of the database repository
        /// </summary>
        /// <param name="repository">the repository details with which to check the database</param>
        /// <returns>false if check fails, true otherwise</returns>
        public virtual bool GetDatabaseStatistics(ref IRepositoryDetails repository)
        {
            // Picks the newest statistics procedure in the database: GetLogStatistics3, then
            // GetLogStatistics2, then the original GetLogStatistics. Revision 1 goes to
            // DatabaseStatistics, and revisions 2 and 3 go to DatabaseObservationStatistics. When
            // none is found, or the probe itself fails, nothing is queried and the method returns
            // false.
            bool bSuccess = false;

            try
            {
                if (repository != null)
                {
                    int nUseStoredProc = 0;

                    try
                    {
                        // The probe uses a SqlConnection built from the repository's connection
                        // string and wrapped for SMO, so it authenticates the same way as the
                        // statistics query. The using block disposes it once the procedure list
                        // has been read.
                        using (Microsoft.Data.SqlClient.SqlConnection sqlDataConnID = new Microsoft.Data.SqlClient.SqlConnection(repository.ConnectionString))
                        {
                            Microsoft.SqlServer.Management.Common.ServerConnection svrCon = new Microsoft.SqlServer.Management.Common.ServerConnection(sqlDataConnID);
                            if (svrCon != null)
                            {
                                Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(svrCon);
                                if (svr != null)
                                {
                                    // An unknown database name yields null from the SMO indexer,
                                    // which leaves nUseStoredProc at 0.
                                    Microsoft.SqlServer.Management.Smo.Database db = svr.Databases[repository.Name];
                                    if (db != null)
                                    {
                                        if (db.StoredProcedures.Contains("GetLogStatistics3"))
                                        {
                                            nUseStoredProc = 3;
                                        }
                                        else if (db.StoredProcedures.Contains("GetLogStatistics2"))
                                        {
                                            nUseStoredProc = 2;
                                        }
                                        else if (db.StoredProcedures.Contains("GetLogStatistics"))
                                        {
                                            nUseStoredProc = 1;
                                        }
                                    }
                                }

                                sqlDataConnID.Close();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository statistics 1.", 51319);
                        nUseStoredProc = 0;
                    }

                    if (nUseStoredProc == 1)
                    {
                        bSuccess = this.DatabaseStatistics(ref repository);
                    }
                    else if (nUseStoredProc > 1)
                    {
                        bSuccess = this.DatabaseObservationStatistics(ref repository, nUseStoredProc);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository statistics 2.", 51319);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// returns the application version details of the current logger Repository schema
        /// </summary>
        /// <returns>the most current version details for the known resource compiled Repository schema version</returns>
        public virtual IRepositoryVersion GetCurrentRepositorySchemaVersion()
        {
            // Reads the schema script compiled into the resources and extracts the version, issue
            // and date strings it assigns. They are returned with the product install name and
            // MinValue creation and upgrade dates. Any failure, such as a date that DateTime.Parse
            // cannot read, is logged and gives null.
            RepositoryVersion version = null;

            try
            {
                ResourceManager resMan = new ResourceManager("LoggerRepository.Resources", Assembly.GetExecutingAssembly());
                if (resMan != null)
                {
                    string sSchema = resMan.GetObject("DeNovoDatabaseSchema1").ToString();

                    // Each marker string is 23 characters long, padded with spaces to the same
                    // width, so adding 23 to its position lands on the first character of the
                    // quoted value. The length is the distance to the next quote, searched from
                    // one past that point. Example: in SET @SCHEMA_VERSION = '13', the value
                    // starts right after the opening quote, the closing quote is two characters
                    // later, and 13 is read.
                    int nVersStartLoc = sSchema.IndexOf("SET @SCHEMA_VERSION = '", 0) + 23;
                    int nVersEndLoc = sSchema.IndexOf("'", nVersStartLoc + 1) - nVersStartLoc;
                    string sVersion = sSchema.Substring(nVersStartLoc, nVersEndLoc);
                    nVersStartLoc = sSchema.IndexOf("SET @SCHEMA_ISSUE   = '", 0) + 23;
                    nVersEndLoc = sSchema.IndexOf("'", nVersStartLoc + 1) - nVersStartLoc;
                    string sIssue = sSchema.Substring(nVersStartLoc, nVersEndLoc);
                    nVersStartLoc = sSchema.IndexOf("SET @SCHEMA_DATE    = '", 0) + 23;
                    nVersEndLoc = sSchema.IndexOf("'", nVersStartLoc + 1) - nVersStartLoc;
                    string sDate = sSchema.Substring(nVersStartLoc, nVersEndLoc);

                    // DateTime.Parse reads the date text with the current culture's rules.
                    version = new RepositoryVersion(Ixmebex.ProductSettings.InstallName, sVersion, sIssue, System.DateTime.Parse(sDate), DateTime.MinValue, DateTime.MinValue);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown getting current repository schema version.", 51769);
                version = null;
            }

            return version;
        }

        /// <summary>
        /// returns the version details of the repository
        /// </summary>
        /// <param name="repository">the repository details to query (repository name and connection)</param>
        /// <returns>false if check fails, true otherwise</returns>
        public virtual bool GetRepositoryVersion(ref IRepositoryDetails repository)
        {
            // Delegates to GetRepositoryVersionImpl for a non-null repository; a null repository
            // returns false.
            bool bSuccess = false;

            try
            {
                if (repository != null)
                {
                    bSuccess = this.GetRepositoryVersionImpl(ref repository);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repository version.", 51320);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// find attached database that are Ixmebex installed databases, fro each get the schema metadata (such a date)
        /// retrieve all Ixmebex database schemas, since we do not know which repository to check yet.  If any records
        /// are found, return true, else return false.
        /// </summary>
        /// <param name="Con">the DB connection to query</param>
        /// <param name="Repositories">the list of canidate Ixmebex databases</param>
        /// <returns>false if check fails, true otherwise</returns>
        public virtual bool GetAttachedDeNovoRepositoryList(IConnectionDetails Con, ref List<string> Repositories)
        {
            // Unwraps the SMO connection from Con and returns AttachedDeNovoRepositoryList's
            // result. That listing can detach databases whose tables it cannot read.
            bool bSuccess = false;

            try
            {
                if (Con != null)
                {
                    bSuccess = AttachedDeNovoRepositoryList(Con.SvrCon, ref Repositories);
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting attached repositories.", 51321);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// find the latest repository indexer for the logging databases.  This used when saving data to the current
        /// repository and determining what database to save that data to.
        /// </summary>
        /// <param name="sJobLogFilesFolder">the folder where logging databases might be kept</param>
        /// <param name="sJobName">the job name to narrow the search for databases</param>
        /// <param name="eType">the sensor type of the database/file pair</param>
        /// <returns>the latest index found, 0 if no repifitory is found</returns>
        public virtual int GetRepositoriesLatestIndex(string sJobLogFilesFolder, string sJobName, eLogType eType)
        {
            // Finds the highest numeric index among files in the log folder named JobName +
            // LogType + "_" + index. LogType is "Events" for event logs, "CalibrationEvents" for
            // calibration events, and empty for any other type. The index ends at the next
            // underscore or, failing that, at the next dot. Example: job Job1, type Event and
            // files Job1Events_3_Data.mdf and Job1Events_12_Log.ldf give 12. Zero is returned when
            // the folder is missing, when nothing matches, or when any matched name has a
            // non-numeric index.
            int nLatestIndex = 0;

            try
            {
                if (!string.IsNullOrEmpty(sJobLogFilesFolder) && !string.IsNullOrEmpty(sJobName))
                {
                    string sLogType = "";
                    if (eType == eLogType.eEventLog)
                    {
                        sLogType = "Events";
                    }
                    else if (eType == eLogType.eCalEventLog)
                    {
                        sLogType = "CalibrationEvents";
                    }

                    if (System.IO.Directory.Exists(sJobLogFilesFolder))
                    {
                        string sFileNameSearch = sJobName + sLogType + "_*.*";
                        string sFileNameExtract = sJobLogFilesFolder + "\\" + sJobName + sLogType + "_";
                        // The pattern JobName + LogType + "_*.*" matches data and log files alike,
                        // so the same index can appear several times; only the maximum matters.
                        string[] directories = System.IO.Directory.GetFiles(sJobLogFilesFolder, sFileNameSearch);
                        if (directories != null && directories.Length > 0)
                        {
                            int nHighestIndex = 0;
                            // Directory.GetFiles returns full paths, so this prefix length
                            // includes the folder and separator. Example: D:\Logs\Job1Events_ is
                            // 19 characters, so the index is read from position 19.
                            int nLengthBeforeIndex = sFileNameExtract.Length;
                            foreach (string sDatabaseFilePath in directories)
                            {
                                int nDatabaseNameEnd = sDatabaseFilePath.IndexOf("_", nLengthBeforeIndex);
                                if (nDatabaseNameEnd == -1)
                                {
                                    // Falls back to the dot for names such as Job1Events_7.mdf,
                                    // where no underscore follows the index.
                                    nDatabaseNameEnd = sDatabaseFilePath.IndexOf(".", nLengthBeforeIndex);
                                }

                                // The index text runs from the end of the prefix to the delimiter
                                // found above. An empty or non-numeric piece makes Convert.ToInt32
                                // throw, and the whole search returns 0.
                                int nIndex = Convert.ToInt32(sDatabaseFilePath.Substring(nLengthBeforeIndex, nDatabaseNameEnd - nLengthBeforeIndex));
                                if (nIndex > nHighestIndex)
                                {
                                    nHighestIndex = nIndex;
                                }
                            }

                            nLatestIndex = nHighestIndex;
                        }
                        else
                        {
                            Ixmebex.Helpers.WindowsEvent.Log("Unable to find any repositories in the Log Files folder when getting latest repository index, therefore defaulting to zero.  This is expected when loading an existing job file from another system, without its supporting log files.", 51830, System.Diagnostics.EventLogEntryType.Information);
                            nLatestIndex = 0;
                        }
                    }
                    else
                    {
                        Ixmebex.Helpers.WindowsEvent.Log("Unable to find Log Files folder when getting latest repository index, therefore defaulting to zero.  This is expected when loading an existing job file from another system, without its supporting log files.", 51829, System.Diagnostics.EventLogEntryType.Information);
                        nLatestIndex = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[RA] Unexpected exception thrown when getting repositories latest index.", 51322);
                nLatestIndex = 0;
            }

            return nLatestIndex;
        }

        public virtual bool DatabaseLoginExists(IConnectionDetails Con, string sLogin)
        {
            // True when a server login with this name exists. A null connection or an empty name
            // returns false without contacting the server.
            bool bRet = false;
            try
            {
                if ((Con != null) && (Con.SvrCon != null) && (!string.IsNullOrEmpty(sLogin)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(Con.SvrCon);
                    if (svr != null)
                    {
                        bRet = svr.Logins.Contains(sLogin);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string sServer = "Unknown";
                if ((Con != null) && (Con.SvrCon != null))
                {
                    sServer = Con.SvrCon.ToString();
                }
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown when checking if Login exists. (Using Server {0}, Login {1}).", sServer, sLogin);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51721);
                bRet = false;
            }

            return bRet;
        }

        public virtual bool CreateDatabaseLogin(IConnectionDetails Con, string sLogin, string sLoginPassword)
        {
            // Creates a SQL-authentication login with the given password and the sysadmin role,
            // without enforcing password policy. An existing login of that name returns true at
            // once and keeps its current password and roles. The password is applied at Create and
            // again through ChangePassword after the role is added.
            bool bRet = false;
            try
            {
                if ((Con != null) && (Con.SvrCon != null) && (!string.IsNullOrEmpty(sLogin)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(Con.SvrCon);
                    if (svr != null)
                    {
                        // The SMO indexer returns null for an unknown login, which sends control
                        // to the creation branch.
                        Microsoft.SqlServer.Management.Smo.Login login = svr.Logins[sLogin];
                        if (login != null)
                        {
                            bRet = true;
                        }
                        else
                        {
                            login = new Microsoft.SqlServer.Management.Smo.Login(svr, sLogin);
                            if (login != null)
                            {
                                login.LoginType = Microsoft.SqlServer.Management.Smo.LoginType.SqlLogin;
                                login.PasswordPolicyEnforced = false;
                                login.Create(sLoginPassword);
                                // Every new login is made a sysadmin, whatever role the caller
                                // later checks with VerifyDatabaseLoginRole.
                                login.AddToRole("sysadmin");
                                login.ChangePassword(sLoginPassword);

                                bRet = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string sServer = "unknown";
                if ((Con != null) && (Con.SvrCon != null))
                {
                    sServer = Con.SvrCon.ToString();
                }

                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to create new Login. (Using Server {0}, Login {1}).",
                    sServer, sLogin);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51722);
                bRet = false;
            }

            return bRet;
        }

        public virtual bool VerifyDatabaseLoginRole(IConnectionDetails Con, string sLogin, string sLoginPassword, string sRole)
        {
            // Ensures an existing login belongs to sRole and adds it when it is not yet a member;
            // both cases return true. A login that does not exist returns false, and none is
            // created.
            bool bRet = false;
            try
            {
                if ((Con != null) && (Con.SvrCon != null) && (!string.IsNullOrEmpty(sLogin)))
                {
                    Microsoft.SqlServer.Management.Smo.Server svr = new Microsoft.SqlServer.Management.Smo.Server(Con.SvrCon);
                    if (svr != null)
                    {
                        Microsoft.SqlServer.Management.Smo.Login login = svr.Logins[sLogin];
                        if (login != null)
                        {
                            if (login.IsMember(sRole))
                            {
                                bRet = true;
                            }
                            else
                            {
                                login.AddToRole(sRole);
                                bRet = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string sServer = "unknown";
                if ((Con != null) && (Con.SvrCon != null))
                {
                    sServer = Con.SvrCon.ToString();
                }

                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to verify Login role. (Using Server {0}, Login {1}, Role {2}).",
                    sServer, sLogin, sRole);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51922);
                bRet = false;
            }

            return bRet;
        }

        public virtual string GetDefaultSAPassword(string sInstanceName, int nRegLocation = 32)
        {
            // Looks up a named instance in the local-machine registry and returns the suggested sa
            // password for its SQL Server release. The password is returned only when a test login
            // with it succeeds; otherwise the result is empty. Only instance names that contain
            // the fixed instance text tested here are looked up.
            string sPassword = string.Empty;
            try
            {
                string sSQLServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
                string sInstanceNamesKey = sSQLServerKey + @"\Instance Names\SQL";

                RegistryKey rkReg64 = null;
                RegistryKey rkInstanceNames = null;

                // The 64-bit view is opened only when the caller asks for 64. rkReg64 holds
                // whichever base key was opened, 64-bit or 32-bit, and is reused below for the
                // version lookup.
                if ((sInstanceName.Contains("IXMEBEX")) && (nRegLocation == 64))
                {
                    rkReg64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    rkInstanceNames = rkReg64.OpenSubKey(sInstanceNamesKey);
                }

                // The 32-bit lookup runs only when nRegLocation is 32, so a request for 64 that
                // finds nothing does not fall back to the 32-bit view. Any other value finds
                // nothing and returns empty.
                if ((rkInstanceNames == null) && (sInstanceName.Contains("IXMEBEX")) && (nRegLocation == 32))
                {
                    rkReg64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    rkInstanceNames = rkReg64.OpenSubKey(sInstanceNamesKey);
                }

                if (rkInstanceNames != null)
                {
                    // this does not always return a usable PC.  For example, it can return IXMEBEX on a PC
                    // that has IXMEBEX (32-bit) and IXMEBEX32 (64-bit) if the sa password for IXMEBEX does not work.
                    // It would be better to check whether the password works!
                    string sInstance = "unknown";
                    string sInstanceVersion = "unknown";
                    string sSvrVersion = "unknown";
                    string sSuggestedPassword = "unknown";
                    int nMajorVersion = -1;

                    // The Instance Names\SQL key maps each instance name to an instance id. That
                    // id's MSSQLServer\CurrentVersion subkey holds the version string, which
                    // GetSQLServerInfoFromVer turns into the suggested password.
                    sInstance = rkInstanceNames.GetValue(sInstanceName, string.Empty) as string;
                    if (!string.IsNullOrEmpty(sInstance))
                    {
                        string sInstanceExe = sSQLServerKey + @"\" + sInstance + @"\MSSQLServer\CurrentVersion";
                        RegistryKey rkInstanceExe = rkReg64.OpenSubKey(sInstanceExe);
                        if (rkInstanceExe != null)
                        {
                            sInstanceVersion = rkInstanceExe.GetValue("CurrentVersion", string.Empty) as string;
                            // An unrecognised release leaves the suggested password empty through
                            // GetSQLServerInfoFromVer.
                            GetSQLServerInfoFromVer(ref sInstanceVersion, ref sSvrVersion, ref nMajorVersion, ref sSuggestedPassword);
                        }

                        if (rkInstanceExe != null)
                        {
                            rkInstanceExe.Close();
                        }

                        // test the password to see if it works.
                        if (TestSQLLogin(sInstanceName, "sa", sSuggestedPassword))
                        {
                            // The suggested password is returned only after TestSQLLogin shows
                            // that it opens an sa connection on this instance.
                            sPassword = sSuggestedPassword;
                        }
                    }
                    else
                    {
                        sInstance = "unknown";
                        sPassword = string.Empty;
                    }
                }

                // Registry keys opened above are closed before returning.
                if (rkInstanceNames != null)
                {
                    rkInstanceNames.Close();
                }

                if (rkReg64 != null)
                {
                    rkReg64.Close();
                }
            }
            catch (System.Exception ex)
            {
                string sMsg = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to determine sa Logins password. (Using Server {0}).", sInstanceName);
                Ixmebex.Helpers.WindowsEvent.Log(ex, sMsg, 51723);
                sPassword = string.Empty;
            }

            return sPassword;
        }

        private static int CompareIxmebexInstanceByVersion(string x, string y)
        {
            // Comparison for List.Sort that puts instances whose names contain the fixed instance
            // text first, with higher numeric suffixes ahead of lower ones. The suffix is whatever
            // remains after that text is removed; a bare name leaves an empty suffix, which
            // TryParse turns into 0. Example: a name ending in 32 compared with the bare name
            // gives 32 > 0 and result -1, so the suffixed instance sorts first.
            int result = 1;

            try
            {
                if ((x.Contains("IXMEBEX")) && (y.Contains("IXMEBEX")))
                {
                    int nInstX = 0;
                    int.TryParse(x.Replace("IXMEBEX", ""), out nInstX);

                    int nInstY = 0;
                    int.TryParse(y.Replace("IXMEBEX", ""), out nInstY);

                    // Equal suffixes compare as 0, a larger x gives -1 so x sorts first, and a
                    // smaller x keeps the initial 1 so y comes first.
                    result = ((nInstX == nInstY) ? 0 : result);
                    result = ((nInstX > nInstY) ? -1 : result);
                }
                else if (x.Contains("IXMEBEX"))
                {
                    // A marked name sorts ahead of an unmarked one, and two unmarked names
                    // compare as equal.
                    result = -1;
                }
                else if (!y.Contains("IXMEBEX"))
                {
                    result = 0;
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return result;
        }

        public virtual string GetDefaultInstance(out int nRegLocation)
        {
            // Picks the instance to use. Instance names are read from both registry views, sorted
            // with CompareIxmebexInstanceByVersion and walked in that order. The first instance
            // whose service is running is returned at once. Until then, each instance whose
            // startup type is neither Undefined nor Disabled replaces the current choice. When
            // none is running, the last such instance in sorted order wins; with none at all, the
            // fixed default name is kept.
            string sDefaultInstance = "IXMEBEX";
            nRegLocation = 0;

            try
            {
                string sInstanceNamesKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";

                List<string> sInstanceList = new List<string>();
                List<int> sInstanceLocation = new List<int>();
                // When the helper reports no names, nothing is searched, and the default name and
                // nRegLocation 0 are returned.
                if (Ixmebex.Helpers.RegistryHelper.GetValueNamesFrom32n64BitReg(RegistryHive.LocalMachine, sInstanceNamesKey, sInstanceList, sInstanceLocation) > 0)
                {
                    // The unsorted copy keeps names aligned with sInstanceLocation, so each
                    // instance's registry view is found by its position in the original order. A
                    // name listed twice resolves to its first occurrence.
                    List<string> sOrigInstanceList = new List<string>(sInstanceList);
                    sInstanceList.Sort(CompareIxmebexInstanceByVersion);
                    foreach (string sInstance in sInstanceList)
                    {
                        nRegLocation = sInstanceLocation.ElementAt(sOrigInstanceList.IndexOf(sInstance));
                        // SQL Server named instances run as the service MSSQL$ followed by the
                        // instance name; for an instance called SQL01 the service is MSSQL$SQL01.
                        string sServiceName = "MSSQL$" + sInstance;
                        bool bRunning;
                        using (ServiceController sis = new ServiceController(sServiceName))
                        {
                            bRunning = sis.Status.Equals(ServiceControllerStatus.Running);
                        }
                        eSvcStartupType eSvcStartupType = GetServiceStartupType(sServiceName);

                        if (bRunning)
                        {
                            sDefaultInstance = sInstance;
                            break;
                        }

                        // A stopped instance whose startup type is anything other than Undefined
                        // or Disabled becomes the fallback choice, and the loop keeps looking for
                        // a running one.
                        switch (eSvcStartupType)
                        {
                            case eSvcStartupType.Undefined:
                                break;
                            case eSvcStartupType.Disabled:
                                break;
                            default:
                                sDefaultInstance = sInstance;
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return sDefaultInstance;
        }

        public virtual int GetInstanceRegistryLocation(string sInstanceName)
        {
            // Reports which registry view lists the instance: 64 when the 64-bit view's Instance
            // Names\SQL key holds a non-empty value for it, otherwise 32 when the 32-bit view
            // does, otherwise 0. The 64-bit view is checked first, so an instance listed in both
            // views reports 64.
            int nRegLocation = 0;

            string sSQLServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
            string sInstanceNamesKey = sSQLServerKey + @"\Instance Names\SQL";
            string sDefaultInstance = string.Empty;
            RegistryKey rkReg64;
            rkReg64 = null;

            if (nRegLocation == 0)
            {
                rkReg64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey rkInstanceNames = rkReg64.OpenSubKey(sInstanceNamesKey);
                if (rkInstanceNames != null)
                {
                    string sInstance = rkInstanceNames.GetValue(sInstanceName, string.Empty) as string;
                    if (!string.IsNullOrEmpty(sInstance))
                    {
                        nRegLocation = 64;
                    }
                    rkInstanceNames.Close();
                }
                rkReg64.Close();
            }

            if (nRegLocation == 0)
            {
                rkReg64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey rkInstanceNames = rkReg64.OpenSubKey(sInstanceNamesKey);
                if (rkInstanceNames != null)
                {
                    string sInstance = rkInstanceNames.GetValue(sInstanceName, string.Empty) as string;
                    if (!string.IsNullOrEmpty(sInstance))
                    {
                        nRegLocation = 32;
                    }
                    rkInstanceNames.Close();
                }
                rkReg64.Close();
            }

            return nRegLocation;
        }

        private eSvcStartupType GetServiceStartupType(string sServiceName)
        {
            // Reads the service's Start value from its key under SYSTEM\CurrentControlSet\Services
            // and casts it to eSvcStartupType. A missing key or a missing value gives -1 and so
            // Undefined, and any read error also gives Undefined.
            eSvcStartupType eSvcStart = eSvcStartupType.Undefined;

            try
            {
                int nSvcStart = -1;
                Microsoft.Win32.RegistryKey regSvc = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + sServiceName, false);
                if (regSvc != null)
                {
                    // The -1 default stands for a missing Start value, which the branch below
                    // turns into Undefined.
                    nSvcStart = System.Convert.ToInt32(regSvc.GetValue("Start", -1));
                }

                if (nSvcStart == -1)
                {
                    eSvcStart = eSvcStartupType.Undefined;
                }
                else
                {
                    // The raw number is cast without a range check. A value outside 0 to 4 becomes
                    // an unnamed enum value, which GetDefaultInstance's switch treats like an
                    // enabled startup type.
                    eSvcStart = (eSvcStartupType)nSvcStart;
                }
            }
            catch (System.Exception)
            {
                eSvcStart = eSvcStartupType.Undefined;
            }

            return eSvcStart;
        }

        #endregion  // IRepositoryAdmin methods

        /// <summary>
        /// windows service start up type, as held in the service's registry "Start" value
        /// </summary>
        public enum eSvcStartupType : int
        {
            /// <summary>
            /// GetServiceStartupType also returns this value when the Start value is missing or
            /// cannot be read.
            /// </summary>
            Undefined = 0,
            AutomaticDelayed = 1,
            Automatic = 2,
            Manual = 3,
            /// <summary>
            /// GetDefaultInstance skips instances with this value, and those with Undefined, when
            /// it chooses a fallback.
            /// </summary>
            Disabled = 4,
        }
    }
    #endregion generic SQL Server information utilities
}
