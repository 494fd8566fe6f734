/*
 * Drops or detaches each SQL Server database in a caller-supplied list on a worker thread, then
 * removes the tool's temporary folder and ends the current process. The list is stored in a field
 * and then read by the thread method. A write-only flag is checked before each database, so a
 * cancel set from another thread stops the loop at the next database. Each database gets its own
 * SMO connection. Failures are logged, and the loop moves on to the next database.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Ixmebex.DAT
{
    /// <summary>
    /// Handle the detach and delete of all repositories as a .NET MarshalByRefObject
    /// that works asynchronously on a background thread
    /// </summary>
    [Serializable]
    public class DATDetach : MarshalByRefObject
    {
        private List<DetachRepositoryConnectionInfoDetails> m_RepositoriesToDetach;
        private Boolean m_DetachOK = true;

        public DATDetach()
        {
            m_DetachOK = true;
        }

        public void DetachRepositoryListAsynchronously(List<DetachRepositoryConnectionInfoDetails> repositoriestodetach)
        {
            // The list is kept in a field because the thread method receives only an object
            // argument. The caller must not change the list while the loop is running, because a
            // modified List<T> makes the foreach throw.
            m_RepositoriesToDetach = repositoriestodetach;
            Ixmebex.Helpers.SimpleThread.Start(DetachRepositoryListThread, true, true, "");
        }

        public void KillProcess()
        {
            Process.GetCurrentProcess().Kill();
        }

        private void DetachRepositoryListThread(object o)
        {
            try
            {
                // The flag is read only between databases, so a database already being processed
                // always finishes before a cancel takes effect.
                foreach (DetachRepositoryConnectionInfoDetails db in m_RepositoriesToDetach)
                {
                    if (m_DetachOK)
                    {
                        ServerConnection conn = new ServerConnection();
                        conn.ConnectionString = db.ServerConnectionString;
                        Console.WriteLine(db.DatabaseName + " is detaching...");
                        if (DetachDatabase(conn, db.DatabaseName, db.Delete))
                        {
                            Console.WriteLine(db.DatabaseName + "detached OK!");
                        }
                        else
                        {
                            Console.WriteLine("FAILED to detach " + db.DatabaseName);
                        }
                    }
                    else
                    {
                        // On cancel, the flag is reset so the instance can be reused, and the
                        // method returns without clearing the temp folder or killing the process.
                        m_DetachOK = true;
                        return;
                    }
                }

                // This cleanup and the process kill are reached only when every database in the
                // list was visited without a cancel.
                DeleteFolderAndContents(GetTempCEFdataPath());

                // This ends the whole process, including this worker thread, so nothing after it
                // runs.
                KillProcess();
            }
            catch (Exception ex)
            {
                // An exception thrown outside DetachDatabase skips the folder cleanup and the
                // kill. It is only logged.
                WindowsEvent.Log(ex);
            }
        }

        public static string GetTempCEFdataPath()
        {
            // Path.GetTempPath already ends with a separator, so the folder name is appended
            // directly. For example, a temp path of C:\Temp\ gives C:\Temp\Ixmebex DAT.
            return Path.GetTempPath() + "Ixmebex DAT";
        }

        public static void DeleteFolderAndContents(string sFolderName)
        {
            try
            {
                if (Directory.Exists(sFolderName))
                {
                    // Must delete the directories contents first, if not delete fails!
                    ClearFolder(sFolderName);
                    // A non-recursive Directory.Delete throws on a non-empty folder. Any such
                    // error is logged here and never reaches the caller.
                    Directory.Delete(sFolderName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Delete any files, and remove and sub folders,
        // Don't delete the folder passed into this function
        // This is a recursive function if sub folders are found.
        private static void ClearFolder(string sFolderName)
        {
            try
            {
                var folder = new DirectoryInfo(sFolderName);

                foreach (var file in folder.GetFiles())
                {
                    file.Delete();
                }

                foreach (var subfolder in folder.GetDirectories())
                {
                    // Each subfolder is emptied before it is deleted. If the recursive call logs
                    // an error and leaves files behind, this Delete throws, and the outer catch
                    // stops processing the rest of this folder.
                    ClearFolder(subfolder.FullName);
                    subfolder.Delete();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true when the database was dropped, when the detach branch was taken, or when no
        /// database by that name exists on the server. This means a database that is already gone
        /// does not count as a failure.
        /// </summary>
        private Boolean DetachDatabase(ServerConnection SvrCon, string sDatabase, Boolean bDelete)
        {
            Boolean bResult = false;

            try
            {
                if (SvrCon != null && !string.IsNullOrEmpty(sDatabase))
                {
                    Server s = new Server(SvrCon);
                    if (s != null)
                    {
                        if (s.Databases.Contains(sDatabase))
                        {
                            Database db = s.Databases[sDatabase];

                            if (db != null)
                            {
                                if (bDelete)
                                {
                                    try
                                    {
                                        // Ends other sessions on the database so they do not block
                                        // the drop.
                                        s.KillAllProcesses(sDatabase);
                                        // Applies the alter with immediate rollback, so open
                                        // transactions are rolled back instead of waited for.
                                        db.Alter(TerminationClause.RollbackTransactionsImmediately);
                                        db.Drop();
                                        bResult = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log(ex);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        s.KillAllProcesses(db.Name);
                                        // The database is returned to multi-user access before it
                                        // is detached. The following Alter commits that change
                                        // while rolling back open transactions.
                                        db.DatabaseOptions.UserAccess = DatabaseUserAccess.Multiple;
                                        db.Alter(TerminationClause.RollbackTransactionsImmediately);
                                        db.SetOwner(SvrCon.TrueLogin);
                                        // The arguments skip updating statistics and ask for the
                                        // full-text index file to be removed.
                                        s.DetachDatabase(sDatabase, false, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log(ex);
                                    }

                                    bResult = true;
                                }
                            }
                        }
                        else
                        {
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from creating the server or looking up the database go to Trace, not to
                // the event log.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                bResult = false;
            }

            return bResult;
        }

        public Boolean DetachOK
        {
            // Setting this to false from another thread stops the loop before its next database.
            // Nothing reads it back from outside the class.
            set { m_DetachOK = value; } // will clear m_DetachOK if user cancels the operation
        }
        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance. OVER-RIDE TO STOP TIMEOUT
        /// </summary>
        /// <returns>An object of type <see cref='System.Runtime.Remoting.Lifetime.ILease'/> used to control the lifetime policy for this instance.</returns>
        /// <remarks>This must be overridden to stop the background thread from timing out after 5 minutes of inactivity.</remarks>
        public override object InitializeLifetimeService()
        {
            return null;
        }

    }
}
