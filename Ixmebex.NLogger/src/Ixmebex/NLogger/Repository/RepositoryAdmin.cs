/*
 * Routes every administration call for a data store to one of two back ends, chosen once in the
 * constructor from the repository type, and wraps each call so that no exception leaves this
 * class. Each public method passes its arguments unchanged to the held delegate and returns its
 * result. On any exception it writes a Windows event carrying the exception, a message and usually
 * an eLogError code. It then returns false, zero, an empty string, null, a fixed instance name or
 * a zero TimeSpan. The only state is the repository type and the delegate, both set in the
 * constructor and never reassigned, so the methods may be called in any order. Because the
 * delegate can also return false or zero by itself, the return value alone does not tell a logged
 * exception from an ordinary negative result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Repository
{
    /// <summary> Concrete repository method handler
    /// for Repository Administration methods.
    /// </summary>
    [Serializable()]
    public class RepositoryAdmin : IRepositoryAdmin
    { /// <summary>Establish the repository type being managed.</summary>
        /// <summary>
        /// Read only by the constructor to choose the delegate; no other method of this class looks
        /// at it again.
        /// </summary>
        private eRepositoryType m_eRepositoryType;

        /// <summary>Reference to the repository logger 
        /// that will do all the work (implementation is repository type dependant).
        /// </summary>
        private IRepositoryAdmin ra;

        /// <summary>
        /// Constructor to create an instance of the specific repository 
        /// for which adminstration methods are to be called.
        /// </summary>
        /// <param name="eRepType">Identifies the repository type being managed.</param>
        public RepositoryAdmin(eRepositoryType eRepType = eRepositoryType.SQLServer)
        {
            // With the default argument, an instance built without arguments manages SQL Server.
            m_eRepositoryType = eRepType;

            // The delegate is chosen only here, so every later call on this instance goes to the
            // same back end. For a type that matches neither branch, ra stays null. Each later
            // call then throws NullReferenceException inside its own try block and takes the
            // logged-failure path, returning that method's default.
            if (m_eRepositoryType == eRepositoryType.SQLServer)
            {
                // Both back ends are held only as IRepositoryAdmin, so this class uses nothing
                // specific to either one beyond the interface methods it forwards.
                ra = new RepositoryAdminSQLServer();
            }
            else if (m_eRepositoryType == eRepositoryType.SQLite)
            {
                ra = new RepositoryAdminSQLite();
            }
        }

        /// <summary> Requests backup of a single attached repository to an archive file. 
        /// Supports backing up De Novo repositories via include files or 
        /// Run Log repositories via exclude files.
        ///   Exclude files are for compatibility with SSMS Maintenance Plan Wizard option 
        ///      to be used to exlude tempdb. 
        ///      The Archive (BAK, File Dump) applet does its own query of databases 
        ///      to exclude tempdb.
        /// </summary>
        /// <param name="Repository">Description of the repository to be backed up.</param>
        /// <param name="sArchiveFileName">Name of file to store repository.</param>
        public virtual bool ArchiveRepository(
            IRepositoryDetails Repository,
            string sArchiveFileName)
        {
            // The value returned is either the delegate's own answer or the false set in the
            // catch. A false result therefore covers both a failure the delegate reported and an
            // exception logged here.
            bool bSuccess = false;

            try
            {
                // No argument is checked here. A null Repository or an empty archive name reaches
                // the delegate as it is, and if that makes it throw, the catch below turns it into
                // a logged false.
                bSuccess = ra.ArchiveRepository(
                    Repository,
                    sArchiveFileName);
            }
            catch (System.Exception eMainException)
            {
                // The event carries the exception, a fixed message and an eLogError value cast to
                // int as the event code. The exception is not rethrown, so callers only ever see
                // the bool.
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when archiving repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_ARCHIVE_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests backup of multiple attached repositories to archive files. 
        /// Supports backing up De Novo repositories via include files or 
        /// Run Log repositories via exclude files.
        ///   Exclude files are for compatibility with SSMS Maintenance PLan Wizard option 
        ///      to be used to exlude tempdb. 
        ///      The ARchive (BAK, File Dump) applet does its own query of databases 
        ///      to exclude tempdb when scanning the repository folder.
        /// </summary>
        /// <param name="Repositories">Collection of descriptions for each repository 
        /// to be backed up.</param>
        /// <param name="ArchiveFileNames">List of filenames corresponding
        /// to each repository to be backed up.</param>
        public virtual bool ArchiveRepositoryFiles(
            List<IRepositoryDetails> Repositories,
            List<string> ArchiveFileNames)
        {
            // The initial true never reaches the return. It is always replaced, either by the
            // delegate's result or by the false in the catch.
            bool bSuccess = true;

            try
            {
                // Both lists are forwarded as the same references. How each repository is matched
                // to an archive name, and what happens when the two counts differ, is decided by
                // the delegate and not here.
                bSuccess = ra.ArchiveRepositoryFiles(
                    Repositories,
                    ArchiveFileNames);
            }
            catch (System.Exception eMainException)
            {
                // An exception part way through a batch yields one false for the whole call, and
                // nothing here reports which repositories were archived before it.
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when archiving repository files.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_ARCHIVE_REPOSITORY_FILES);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests restore of a single repository from an archive file.
        /// Supports restoring De Novo repositories via include file.
        /// Supports restoring Run Log repositories via exclude file.
        /// </summary>
        /// <param name="SvrCon">Connection details.</param>
        /// <param name="sDatabase">Name of database (assumed to be same as filename 
        /// of archive file and not including '.bak' suffix).</param>
        /// <param name="sArchiveFileName">Name of file to be restored (must include '.bak').</param>
        /// <param name="sFolder">Desired destination folder for new database files 
        /// (does not have to be same location as archive).</param>
        /// <param name="nLogSizeDefault">The default transaction log file size 
        /// if the log size has not been saved in the repository.</param>
        /// <param name="nLogMaxSizeDefault">The maximum default transaction log file size 
        /// if a larger size hasnot been saved in the repository.</param>
        /// <param name="bDeleteExisting">Flag indicating if an existing repository 
        /// with the same name as the archive file should be deleted.</param>
        public virtual bool RestoreRepository(
            IConnectionDetails SvrCon,
            string sDatabase,
            string sArchiveFileName,
            string sFolder,
            long nLogSizeDefault,
            long nLogMaxSizeDefault,
            bool bDeleteExisting)
        {
            // False is returned both when the delegate reports a failed restore and when it
            // throws.
            bool bSuccess = false;

            try
            {
                // The two default log sizes are forwarded without any check of sign or order, so
                // nothing here requires nLogSizeDefault to be at most nLogMaxSizeDefault.
                // bDeleteExisting is also passed through, and whether an existing store is removed
                // before a failure is up to the delegate.
                bSuccess = ra.RestoreRepository(
                    SvrCon,
                    sDatabase,
                    sArchiveFileName,
                    sFolder,
                    nLogSizeDefault,
                    nLogMaxSizeDefault,
                    bDeleteExisting);
            }
            catch (System.Exception eMainException)
            {
                // Only the exception and fixed text are logged; the database name, archive name
                // and folder are not added to the message.
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when restoring repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_RESTORE_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests restore of a collection of repositories from an archive files.
        /// Supports restoring De Novo repositories via include files.
        /// Supports restoring Run Log repositories via exclude files.
        /// </summary>
        ///  <param name="SvrCon">Connection details.</param>
        /// <param name="Databases">Names of the databases.</param>
        /// <param name="ArchiveFileNames">Names of the file to be restored (must include '.bak').</param>
        /// <param name="sFolder">Desired destination folder for database files 
        /// (should be same location as archive).</param>
        /// <param name="LogSizeDefault">The default transaction log file size 
        /// if the log size has not been saved in the repository.</param>
        /// <param name="LogMaxSizeDefault">The maximum default transaction log file size 
        /// if a larger size hasnot been saved in the repository.</param>
        /// <param name="bDeleteExisting">Flag indicating if an existing repository 
        /// with the same name as the archive file should be deleted.</param>
        public virtual bool RestoreRepositoryFiles(
            IConnectionDetails SvrCon,
            List<string> Databases,
            List<string> ArchiveFileNames,
            string sFolder,
            long LogSizeDefault,
            long LogMaxSizeDefault,
            bool bDeleteExisting)
        {
            // As with the other batch methods, this starting true is always overwritten before it
            // is returned.
            bool bSuccess = true;

            try
            {

                // All seven arguments go through in the order the delegate declares them. The two
                // name lists are passed as references, so any change the delegate makes to them is
                // seen by the caller.
                bSuccess = ra.RestoreRepositoryFiles(
                    SvrCon,
                    Databases,
                    ArchiveFileNames,
                    sFolder,
                    LogSizeDefault,
                    LogMaxSizeDefault,
                    bDeleteExisting);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when restoring repository files.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_RESTORE_REPOSITORY_FILES);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Request to delete a repository (bot the database and associated files).
        /// </summary>
        /// <param name="Repository">Ddescription of the repository to be deleted.</param>
        public virtual bool DeleteRepository(IRepositoryDetails Repository)
        {
            // Starts false, so a thrown exception and a delete the delegate refuses both return
            // false.
            bool bSuccess = false;

            try
            {
                // Nothing in this wrapper undoes work the delegate did before throwing. A false
                // result may therefore follow a partly completed delete.
                bSuccess = ra.DeleteRepository(Repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when deleting repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_DELETE_REPOSITORY);
                bSuccess = false;

            }

            return bSuccess;
        }

        /// <summary>
        /// Request to delete a repository (both the database and associated files).
        /// </summary>
        /// <param name="Repositories">List of repository details to be deleted.</param>
        public virtual bool DeleteRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            // Always replaced before the return, by the delegate's answer or by the catch's false.
            bool bSuccess = true;

            try
            {
                // The list reference goes straight to the delegate, so an empty or null list is
                // the delegate's case to handle, or to throw on.
                bSuccess = ra.DeleteRepositoryFiles(Repositories);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when deleting repository files.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_DELETE_REPOSITORY_FILES);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Request to create a new repository database file.
        /// </summary>
        /// <param name="aRepository">Description of the repository to create.</param>
        /// <param name="bDeleteExisting">Flag indicating whether file 
        ///     should be deleted if it already exists.</param>
        /// <returns>True if new file is successfully created, 
        /// false if file exist and is not overwritten.</returns>
        public virtual bool CreateRepositoryFile(IRepositoryDetails aRepository, bool bDeleteExisting)
        {
            // False covers three outcomes: creation failed, the delegate declined to overwrite an
            // existing file, or the call threw.
            bool bSuccess = false;

            try
            {
                // bDeleteExisting is only passed on. This wrapper never touches the file system
                // itself.
                bSuccess = ra.CreateRepositoryFile(aRepository, bDeleteExisting);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when creating repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_CREATE_REPOSITORY);
                bSuccess = false;

            }

            return bSuccess;
        }

        /// <summary>
        /// Checks if the specified repository (database) is attached.
        /// </summary>
        /// <param name="Repository">Description of the repository to check.</param>
        public virtual bool IsRepositoryAttached(IRepositoryDetails Repository)
        {
            // A false here is ambiguous to the caller. It means either that the repository is not
            // attached or that the check threw; only the event log separates the two.
            bool bSuccess = false;

            try
            {
                // The check is entirely the delegate's, so what attached means for a SQLite store
                // is decided by RepositoryAdminSQLite.
                bSuccess = ra.IsRepositoryAttached(Repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when checking repository is attached.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_CHECK_IS_ATTACHED);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Checks if the archive and log files for the repository are present.
        /// If the database is attached all the files are present by definition.
        /// </summary>
        /// <param name="Repository">Description of the repository to check.</param>
        public virtual bool RepositoryFilesExist(IRepositoryDetails Repository)
        {
            // As with the attach check, a false here may be a real no or a logged exception.
            bool bSuccess = false;

            try
            {
                // The delegate's answer is returned unchanged, with no extra check made on disk
                // here.
                bSuccess = ra.RepositoryFilesExist(Repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when checking repository files exist.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_CHECK_IS_ATTACHED);
                bSuccess = false;

            }

            return bSuccess;
        }

        /// <summary>
        /// Checks if the database is present.
        /// </summary>
        /// <param name="Repository">Description of the repository to check.</param>
        public virtual bool RepositoryExists(IRepositoryDetails Repository)
        {
            // Starts false, so an exception reads to the caller the same as a store that is
            // absent.
            bool bSuccess = false;

            try
            {
                // Presence of the database itself, as opposed to its files, is asked of the
                // delegate.
                bSuccess = ra.RepositoryExists(Repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when checking repository exists.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_CHECK_IS_ATTACHED);
                bSuccess = false;

            }

            return bSuccess;
        }


        /// <summary> 
        /// Requests to attach a single repository back to the SQL Server instance.
        /// </summary>
        /// <param name="Repository">Description of the repository to be attached.</param>
        public virtual bool AttachRepository(IRepositoryDetails Repository)
        {
            // A false here means either that the delegate reported a failed attach or that it
            // threw.
            bool bSuccess = false;

            try
            {
                // The repository description goes to the delegate unchanged; this wrapper adds no
                // check that it is not already attached.
                bSuccess = ra.AttachRepository(Repository);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when attaching repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_ATTACH_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests to detach a single repository from the SQL Server instance.
        /// </summary>
        /// <param name="Repository">Description of the repository to be detached.</param>
        public virtual bool DetachRepository(IRepositoryDetails Repository)
        {
            // Starts false so that a thrown exception reads the same as a failed detach.
            bool bSuccess = false;

            try
            {
                // No attached-state check is made first; detaching a store that is not attached is
                // left to the delegate.
                bSuccess = ra.DetachRepository(Repository);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_DETACH_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>  
        /// Requests to detach a database by name from the repository. 
        /// </summary>
        /// <param name="Con">Connection details to database instance.</param>
        /// <param name="sDatabaseName">Name of the database to be detached.</param>
        public virtual bool DetachDatabase(IConnectionDetails Con, string sDatabaseName)
        {
            // Same false-on-failure pattern as DetachRepository, but the database is named
            // directly rather than described by an IRepositoryDetails.
            bool bSuccess = false;

            try
            {
                // Takes a connection and a bare name, so a database can be detached without first
                // building a repository description.
                bSuccess = ra.DetachDatabase(Con, sDatabaseName);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when detaching repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_DETACH_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary> 
        /// Requests to re-attach a single repository back to the SQL Server instance.
        /// This is used to repair a detached database.
        /// </summary>
        /// <param name="Repository">Description of the repository to be attached.</param>
        public virtual bool ReAttachRepository(IRepositoryDetails Repository)
        {
            // Starts false; an exception during the repair reads the same as a failed re-attach.
            bool bSuccess = false;

            try
            {
                // The repair steps, and whether a store that is already attached is handled,
                // belong to the delegate.
                bSuccess = ra.ReAttachRepository(Repository);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when re-attaching repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_REATTACH_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests to attach a collection of repositories back to the SQL Server instance. 
        /// Returns false if any repository fails to attach.
        /// </summary>
        /// <param name="Repositories">List of repositories to be attached.</param>
        /// <param name="FailedToAttachRepositories">List of repositories that failed to attach.</param>
        public virtual bool AttachRepositoryFiles(List<IRepositoryDetails> Repositories,
            List<IRepositoryDetails> FailedToAttachRepositories)
        {
            // Overwritten before the return, by the delegate's result or by false in the catch.
            bool bSuccess = true;

            try
            {
                // FailedToAttachRepositories is a list the caller supplies, and the delegate
                // receives that same reference. Any entries it adds stay visible to the caller
                // even if it throws afterwards, so the list can be read after either outcome.
                bSuccess = ra.AttachRepositoryFiles(Repositories, FailedToAttachRepositories);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when attaching repository files.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_ATTACH_REPOSITORY_FILES);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary> 
        /// Requests detach of a collection of repositories from the SQL Server instance. 
        /// Returns false if any repository fails to detach.
        /// </summary>
        /// <param name="Repositories">List of repositories to be detached.</param>
        public virtual bool DetachRepositoryFiles(List<IRepositoryDetails> Repositories)
        {
            // Never returned as is; the delegate's result or the catch's false replaces it.
            bool bSuccess = true;

            try
            {
                // Unlike the attach batch, no list of failures is handed back, so the caller
                // learns only that at least one detach failed or that the call threw.
                bSuccess = ra.DetachRepositoryFiles(Repositories);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when detaching repository files.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_DETACH_REPOSITORY_FILES);
                bSuccess = false;
            }

            return bSuccess;
        }
        /// <summary>
        ///  Requests a repository be compressed.
        /// </summary>
        /// <param name="Repository">Description of the repository to be compressed.</param>
        /// <param name="bDataFile">Flag indicating if the data file should be compressed 
        /// or the log file.</param>
        /// <param name="nSizeMB">Desired size in Megabytes 
        /// to which the file should be compressed.</param>
        public virtual bool CompressRepositoryFile(IRepositoryDetails Repository, bool bDataFile, int nSizeMB)
        {
            // False covers a failed shrink, a delegate refusal and a thrown exception alike.
            bool bSuccess = false;

            try
            {
                // nSizeMB reaches the delegate without a range check, so zero or negative sizes
                // are left to it. bDataFile picks the data file when true and the log file when
                // false.
                bSuccess = ra.CompressRepositoryFile(Repository, bDataFile, nSizeMB);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when compressing repository.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_SHRINK_REPOSITORY);
                bSuccess = false;
            }

            return bSuccess;
        }
        /// <summary>
        /// Requests to obtain the overall size of the repository.
        /// </summary>
        /// <param name="Repository">Description of the repository to check.</param>
        /// <param name="dSize">The current size of the database in Megabytes.</param>
        /// <param name="dSpaceUsed">The amount of space in Megabytes within 
        /// the database that is actually being used.</param>
        /// <param name="dSpaceAvailable">The amount of space in Megabytes 
        /// that is available in the database for further use.</param>
        /// <param name="dMaxSize">The maximum size in Megabytes 
        /// that the database can grow to.</param>
        public virtual bool GetDatabaseSize(IRepositoryDetails Repository,
            ref double dSize, ref double dSpaceUsed, ref double dSpaceAvailable, ref double dMaxSize)
        {
            // A false result does not reset the four sizes. They keep whatever values the caller
            // passed in or the delegate wrote.
            bool bSuccess = false;

            try
            {
                // The four sizes are passed by ref, so the delegate writes straight into the
                // caller's variables. Any value it wrote before throwing stays there even though
                // false is returned. For example, if dSize was set to 512 before an exception, the
                // caller still sees 512 next to a false result.
                bSuccess = ra.GetDatabaseSize(
                    Repository, ref dSize, ref dSpaceUsed, ref dSpaceAvailable, ref dMaxSize);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting repository size.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_GET_REPOSITORY_SIZE);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns the repository's age as the delegate measures it against the supplied time
        /// provider, so a test can fix "now" through itp. On failure it returns a zero TimeSpan,
        /// which a caller cannot tell from a store whose age really is zero.
        /// </summary>
        public virtual TimeSpan GetDatabaseAge(IRepositoryDetails Repository, Ixmebex.Time.ITimeProvider itp)
        {
            // The variable starts at new TimeSpan(), which equals TimeSpan.Zero. The explicit
            // reset in the catch therefore returns the same value a fresh instance would.
            TimeSpan days;
            days = new TimeSpan();

            try
            {
                // Only the provider's notion of the current time is used here. No clock is read
                // directly in this wrapper.
                days = ra.GetDatabaseAge(
                    Repository, 
                    itp);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting repository age.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_GET_REPOSITORY_AGE);
                days = TimeSpan.Zero;
            }

            return days;
        }
        /// <summary>
        /// Requests to obtain the available space of the repository.
        /// </summary>
        /// <param name="Repository">Description of the repository to check.</param>
        /// <param name="dDataAvailableSpace">The amount of space in Megabytes 
        /// that is available in the data file for further use.</param>
        /// <param name="dDataFileSize">The total file size 
        /// in Megabytes for the data file.</param>
        /// <param name="dLogAvailableSpace">The amount of space in Megabytes 
        /// that is available in the log file for further use.</param>
        /// <param name="dLogFileSize">The total file size 
        /// in Megabytes for the log file.</param>
        public virtual bool GetDatabaseAvailableSpace(IRepositoryDetails Repository,
            ref double dDataAvailableSpace, ref double dDataFileSize, ref double dLogAvailableSpace, ref double dLogFileSize)
        {
            // As in GetDatabaseSize, false leaves the four ref values as the delegate or caller
            // last set them.
            bool bSuccess = false;

            try
            {
                // The data and log figures are written by the delegate through ref. A partial
                // write before an exception is kept, even though the return is false.
                bSuccess = ra.GetDatabaseAvailableSpace(
                    Repository, ref dDataAvailableSpace, ref dDataFileSize, ref dLogAvailableSpace, ref dLogFileSize);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting available repository space.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_GET_REPOSITORY_SPACE);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Requests to check the repository operational statistics.
        /// </summary>
        ///  <param name="repository">Repository for which to get statistics (input/output).</param>
        public virtual bool GetDatabaseStatistics(ref IRepositoryDetails repository)
        {
            // Starts false, so the caller must treat the statistics on repository as unreliable
            // whenever false comes back.
            bool bSuccess = false;

            try
            {
                // repository is passed by ref. The delegate may fill in fields of the caller's
                // object or swap the caller's reference for another object. Either change stays in
                // place if it throws afterwards.
                bSuccess = ra.GetDatabaseStatistics(ref repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting repository statistics.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_GET_REPOSITORY_STATISTICS);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Determines the current version of the database.
        /// </summary>
        public virtual IRepositoryVersion GetCurrentRepositorySchemaVersion()
        {
            // null is the failure value here. A caller must check for it before using the version,
            // since a thrown exception is logged and turned into null.
            IRepositoryVersion version = null;

            try 
            {
                // Takes no repository or connection argument, so which schema it reports is
                // decided entirely by the chosen delegate.
                version = ra.GetCurrentRepositorySchemaVersion();
            }
            catch (System.Exception eException)
            {
                WindowsEvent.Log(eException, "[LOG]:[RA] Unexpected exception thrown getting current repository schema version.", (int)eLogError.ERROR_UNEXPECTED_CURRENT_SCHEMA_VERSION);
                version = null;
            }

            return version;
        }

        /// <summary>
        /// Requests to update the repository version details.
        /// </summary>
         /// <param name="repository">Details and version of the repository for which version is to be updated.</param>
        public virtual bool GetRepositoryVersion(ref IRepositoryDetails repository)
        {
            // Same ref contract as GetDatabaseStatistics: the version details land in the caller's
            // object or reference, and false marks failure.
            bool bSuccess = false;

            try
            {
                // The delegate may update the passed description in place or replace the
                // reference, as both are reachable through ref.
                bSuccess = ra.GetRepositoryVersion(ref repository);
            }
            catch (System.Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting repository version.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_GET_REPOSITORY_VERSION);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Supports moving De Novo and Run Log repositories outside the primary Archive and Restore applet.
        /// Used by Object Exchange auto-archive process.
        /// </summary>
        /// <param name="SvrCon">Connection details.</param>
        /// <param name="Repositories">List of names of the attached repositories.</param>
        public virtual bool GetAttachedDeNovoRepositoryList(IConnectionDetails SvrCon,
            ref List<String> Repositories)
        {
            // A false result gives no guarantee about the list's contents. The delegate may have
            // filled or replaced it before failing.
            bool bResult = false;

            try
            {
                // Repositories is passed by ref, so the delegate can append to the caller's list
                // or assign a new one. A null list from the caller is therefore acceptable only if
                // the delegate assigns one.
                bResult = ra.GetAttachedDeNovoRepositoryList(
                    SvrCon,
                    ref Repositories);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting attached repositories.", (int)eLogError.ERROR_UNEXPECTED_EXCEPTION_ATTACHED_DB);
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        ///  Returns the latest repository - if repository belongs to a job with repository files from other jobs.
        /// </summary>
        /// <param name="sJobName">job Name</param>
        /// <param name="sJobLogFilesFolder">Folder where repository files are stored</param>
        public virtual int GetRepositoriesLatestIndex(string sJobLogFilesFolder, string sJobName, eLogType eType)
        {
            // The fallback index is 0. A caller cannot tell a real index of 0 from a logged
            // exception by the return alone.
            int nResult;

            nResult = 0;

            try
            {
                // The folder, job name and log type are forwarded in that order; note the
                // parameter order is folder first, then job name.
                nResult = ra.GetRepositoriesLatestIndex(sJobLogFilesFolder, sJobName, eType);
            }
            catch (Exception eMainException)
            {
                WindowsEvent.Log(eMainException, "[LOG]:[RA] Unexpected exception thrown when getting repositories latest index.", (int)eLogError.ERROR_UNEXPECTED_GET_DATABASE_INDEX);
                // Resets to 0 even if the delegate had no chance to return, so the fallback stays
                // fixed at 0.
                nResult = 0;
            }

            return nResult;
        }


        /// <summary>
        /// Asks the delegate whether the login exists on the server described by SvrCon. A thrown
        /// exception returns false, the same as a login that is absent.
        /// </summary>
        public virtual bool DatabaseLoginExists(IConnectionDetails SvrCon, string sLogin)
        {
            bool bResult;

            bResult = false;

            try
            {
                bResult = ra.DatabaseLoginExists(SvrCon, sLogin);
            }
            catch (System.Exception eMainException)
            {
                // SvrCon may be null on this path, so its text is taken only when present;
                // otherwise "unknown" goes into the message.
                string sSvrCon = "unknown";
                if (null != SvrCon)
                {
                    sSvrCon = SvrCon.ToString();
                }
                // The message names the server and the login so the event shows which login check
                // failed. sLogin is formatted as it is, and a null prints as empty.
                string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown when checking if Login exists. (Using Server {0}, Login {1}).", sSvrCon, sLogin);
                WindowsEvent.Log(eMainException, sEx, (int)eLogError.ERROR_UNEXPECTED_LOGIN_EXISTS);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Creates the login through the delegate. False means the creation failed or threw, and
        /// this wrapper does not check beforehand whether the login already exists.
        /// </summary>
        public virtual bool CreateDatabaseLogin(IConnectionDetails SvrCon, string sLogin, string sLoginPassword)
        {
            bool bResult;

            bResult = false;

            try
            {
                bResult = ra.CreateDatabaseLogin(SvrCon, sLogin, sLoginPassword);
            }
            catch (System.Exception eMainException)
            {
                // Guards against a null SvrCon so that building the log message cannot itself
                // throw inside the catch.
                string sSvrCon = "unknown";
                if (null != SvrCon)
                {
                    sSvrCon = SvrCon.ToString();
                }
                // sLoginPassword is not among the format arguments, so the password does not
                // appear in the event text.
                string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to create new Login. (Using Server {0}, Login {1}).", sSvrCon, sLogin);
                WindowsEvent.Log(eMainException, sEx, (int)eLogError.ERROR_UNEXPECTED_LOGIN_CREATE);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Asks the delegate whether the login holds the named role, passing the password along.
        /// Any exception yields false, so "not in role" and "could not check" look the same to the
        /// caller.
        /// </summary>
        public virtual bool VerifyDatabaseLoginRole(IConnectionDetails SvrCon,
            string sLogin, string sLoginPassword, string sRole)
        { 
            bool bResult;

            bResult = false;

            try
            {
                // All four arguments go through unchanged; no check is made here that sRole is
                // non-empty.
                bResult = ra.VerifyDatabaseLoginRole(SvrCon, sLogin, sLoginPassword, sRole);
            }
            catch (System.Exception eMainException)
            {
                // Same null guard as the other login methods, so the message can always be built.
                string sSvrCon = "unknown";
                if (null != SvrCon)
                {
                    sSvrCon = SvrCon.ToString();
                }
                // The message lists server, login and role but leaves out sLoginPassword.
                string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to verify Login role. (Using Server {0}, Login {1}, Role {2}).", sSvrCon, sLogin, sRole);
                WindowsEvent.Log(eMainException, sEx, (int)eLogError.ERROR_UNEXPECTED_LOGIN_ROLE);
                bResult = false;
            }

            return bResult;
        }
        
       /// <summary>
       /// Returns the delegate's password for the instance, or an empty string when the lookup
       /// throws. The empty string is therefore both the failure value and whatever the delegate
       /// itself may return for no password.
       /// </summary>
       public virtual string GetDefaultSAPassword(string sInstanceName, int nRegLocation)
        {
            string sPassword;

            // Set before the try so the method returns a defined value even if the delegate never
            // returns.
            sPassword = string.Empty;

            try
            {
                sPassword = ra.GetDefaultSAPassword(sInstanceName, nRegLocation);
            }
            catch (System.Exception eMainException)
            {
                // Only the instance name is put into the message; the password is never logged
                // here.
                string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown when trying to determine sa Logins password. (Using Server {0}).", sInstanceName);
                WindowsEvent.Log(eMainException, sEx, (int)eLogError.ERROR_UNEXPECTED_DEFAULT_SA_PASSWORD);
                sPassword = string.Empty;
            }

            return sPassword;
        }
       /// <summary>
       /// Returns the delegate's default instance name and registry location. If the lookup throws,
       /// it returns a fixed instance name instead, and the location is 0 or whatever the delegate
       /// had written before throwing.
       /// </summary>
       public virtual string GetDefaultInstance(out int nRegLocation)
       {
           string sInstance;

           // The fixed name is the value returned whenever the delegate throws. Once the delegate
           // returns normally, its answer replaces this value.
           sInstance = "IXMEBEX";
           // An out parameter must be assigned before any return. Setting it here covers the path
           // where the delegate throws before writing it.
           nRegLocation = 0;

           try
           {
               // nRegLocation is handed on as the same out variable, so the delegate writes
               // straight into the caller's storage.
               sInstance = ra.GetDefaultInstance(out nRegLocation);
           }
           catch (System.Exception eMainException)
           {
               // Logs with the single-argument overload, so this event carries no custom message
               // or eLogError code, unlike most of the other methods.
               WindowsEvent.Log(eMainException);
           }

           return sInstance;
       }

        /// <summary>
        /// Returns the delegate's registry location for the named instance, or 0 if the lookup
        /// throws.
        /// </summary>
        public virtual int GetInstanceRegistryLocation(string sInstanceName)
        {
            // 0 is both the fallback and the value reported by GetDefaultInstance on failure, so
            // the two methods agree on what a failed lookup gives.
            int nRegLocation = 0;

            try
            {
                nRegLocation = ra.GetInstanceRegistryLocation(sInstanceName);
            }
            catch (System.Exception eMainException)
            {
                // Logged without message or code, and the exception is swallowed so the caller
                // receives 0.
                WindowsEvent.Log(eMainException);
            }

            return nRegLocation;
        }
    } // End of RepositoryAdmin class.
} // End of Ixmebex.NLogger.Repository namespace
