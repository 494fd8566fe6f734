/*
 * Manages databases and their files for repositories: archiving and restoring, creating and
 * deleting, attaching and detaching, shrinking, size and age queries, version and index lookups,
 * and server login and instance checks. Most operations come in a single form and a list form. The
 * list forms pair their lists by position: Repositories[i] goes with ArchiveFileNames[i], and
 * Databases[i] with ArchiveFileNames[i]. Each method reports success as its return value, and
 * measured results come back through ref or out parameters.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Time;

namespace Ixmebex.NLogger.Repository
{
   public interface IRepositoryAdmin
   {
      //#######################################################################################################
      //#####################################   REPOSITORY ADMIN   ############################################
      //#######################################################################################################
      /// <summary>
      /// Move the repository to the specified archive file, warning this will detach the repository from SQL Management Studio
      /// </summary>
      /// <param name="Repository">Repository connection details</param>
      /// <param name="sArchiveFileName">The archive file to move the repository set to</param>
      bool ArchiveRepository(IRepositoryDetails Repository, String sArchiveFileName);

      /// <summary>
      /// Move the repository files to the specified archive files, warning this will detach the repository(s) from SQL Management Studio
      /// </summary>
      /// <param name="Repositories">Repository connection details</param>
      /// <param name="ArchiveFileNames">The archive filenames to archive the repositories to</param>
      bool ArchiveRepositoryFiles(List<IRepositoryDetails> Repositories, List<String> ArchiveFileNames);

      /// <summary>
      /// Restore a repository from the specified archived files
      /// </summary>
      /// <param name="SvrCon">Connection to restore the database on</param>
      /// <param name="sDatabase">Name of the database to restore</param>
      /// <param name="sArchiveFileName">The archived files to restore from</param>
      /// <param name="sFolder">The default folder where the database should be restored to, this can be changed by passing a repository into 'AttachRepository'</param>
      /// <param name="nLogSizeDefault">New log file size</param>
      /// <param name="nLogMaxSizeDefault">Maximum allowable size of the log file</param>
      /// <param name="bDeleteExisting">Delete an existing database with the same name, if true the current database is deleted and replaced by the archived database</param>
      bool RestoreRepository(IConnectionDetails SvrCon, String sDatabase, String sArchiveFileName, String sFolder, Int64 nLogSizeDefault, Int64 nLogMaxSizeDefault, Boolean bDeleteExisting);

      /// <summary>
      /// Restore a repositories from the specified archived files
      /// </summary>
      /// <param name="SvrCon">Connection to restore the database on</param>
      /// <param name="Databases">List of database names to restore</param>
      /// <param name="ArchiveFileNames">The archived files to restore from, this must contain the same number of entries as the databases list</param>
      /// <param name="sFolder">The default folder where the database should be restored to, this can be changed by passing a repository into 'AttachRepository'</param>
      /// <param name="LogSizeDefault">New log file size</param>
      /// <param name="LogMaxSizeDefault">Maximum allowable size of the log file</param>
      /// <param name="bDeleteExisting">Delete an existing database with the same name, if true the current database is deleted and replaced by the archived database</param>
      bool RestoreRepositoryFiles(IConnectionDetails SvrCon, List<String> Databases, List<String> ArchiveFileNames, String sFolder, Int64 LogSizeDefault, Int64 LogMaxSizeDefault, Boolean bDeleteExisting);


      /// <summary>
      /// Permanently deletes the repository
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool DeleteRepository(IRepositoryDetails Repository);

      /// <summary>
      /// Deletes set of repository files used by the specified repositories
      /// </summary>
      /// <param name="Repositories">Repositories details</param>
      bool DeleteRepositoryFiles(List<IRepositoryDetails> Repositories);

      /// <summary>
      /// Creates a repository and allocates sufficient space to log the amount of days specified
      /// </summary>
      /// <param name="aRepository">Repository to create</param>
      /// <param name="bDeleteExisting">Delete existing files, and repository</param>
      bool CreateRepositoryFile(IRepositoryDetails aRepository, Boolean bDeleteExisting);

      /// <summary>
      /// Check if specified repository is attached
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool IsRepositoryAttached(IRepositoryDetails Repository);

      /// <summary>
      /// Check if repository files exist on hard drive
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool RepositoryFilesExist(IRepositoryDetails Repository);

      /// <summary>
      /// Check if repository exists on server
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool RepositoryExists(IRepositoryDetails Repository);

      /// <summary>
      /// Attach a repository set, returns false if attach fails, check .\TestLogs\AttachFailedLog_dd-MM-yyy_HH-mm-ss.csv
      /// for the details
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool AttachRepository(IRepositoryDetails Repository);

      /// <summary>
      /// Detach a repository
      /// </summary>
      /// <param name="Repository">Repository details</param>
      bool DetachRepository(IRepositoryDetails Repository);

      /// <summary>
      /// Detach a database. Use this option if you do not have a Repository.db and are sure
      /// you wish to remove the database from SQL.
      /// </summary>
      /// <param name="Con">Connection details, used to pass the connection string</param>
      /// <param name="sDatabaseName">Database name to be detached</param>
      bool DetachDatabase(IConnectionDetails Con, String sDatabaseName);

      /// <summary>
      /// Attach and detach current repository. Useful when moving repository using code
      /// or windows explorer
      /// </summary>
      /// <param name="Repository">Repository details (use default folder path if changed)</param>
      bool ReAttachRepository(IRepositoryDetails Repository);

      /// <summary>
      /// Attach a repository sets
      /// </summary>
      /// <param name="Repositories">Repository details</param>
      /// <param name="FailedToAttachRepositories">Returns the list of repositories that failed to attach</param>
      bool AttachRepositoryFiles(List<IRepositoryDetails> Repositories, List<IRepositoryDetails> FailedToAttachRepositories);

      /// <summary>
      /// Detach a repository set
      /// </summary>
      /// <param name="Repositories">Repository details</param>
      bool DetachRepositoryFiles(List<IRepositoryDetails> Repositories);

      /// <summary>
      /// Compress the database size to the minimum
      /// </summary>
      /// <param name="Repository">Repository Details</param>
      /// <param name="bDataFile">Compress data file else log file</param>
      /// <param name="nSizeMB">target size in megabytes</param>
      bool CompressRepositoryFile(IRepositoryDetails Repository, Boolean bDataFile, int nSizeMB);

      /// <summary>
      /// Get the size of the specified repository/database
      /// </summary>
      /// <param name="Repository">Repository details</param>
      /// <param name="dSize">Repository size in Megabytes</param>
      /// <param name="dSpaceUsed">Amount of space used in Megabytes</param>
      /// <param name="dSpaceAvailable">Amount of space available in Megabytes</param>
      /// <param name="dMaxSize">Max allowable size if set</param>
      bool GetDatabaseSize(IRepositoryDetails Repository, ref Double dSize, ref Double dSpaceUsed, ref Double dSpaceAvailable, ref Double dMaxSize);

      /// <summary>
      /// Gets the elapsed time since the repository was created
      /// </summary>
      /// <param name="Repository">Repository details</param>
      TimeSpan GetDatabaseAge(IRepositoryDetails Repository, ITimeProvider itp);

      /// <summary>
      /// Get the current amount of space used by the database (local and sql server)
      /// </summary>
      /// <param name="Repository">Repository details to check</param>
      /// <param name="dDataAvailableSpace">Current available space left in repository data file in MB</param>
      /// <param name="dDataFileSize">Current size of repository data file in MB</param>
      /// <param name="dLogAvailableSpace">Current available space left in repository log file in MB</param>
      /// <param name="dLogFileSize">Current size of repository log file in MB</param>
      Boolean GetDatabaseAvailableSpace(IRepositoryDetails Repository, ref Double dDataAvailableSpace, ref Double dDataFileSize, ref Double dLogAvailableSpace, ref Double dLogFileSize);

      /// <summary>
      /// Fill in free space, repository size, record count and the database/connection name
      /// </summary>
      /// <param name="Repository">Repository details to check</param>
      Boolean GetDatabaseStatistics(ref IRepositoryDetails Repository);

      /// <summary>
      /// Get the schema version of the repository from a portal dll
      /// </summary>
      IRepositoryVersion GetCurrentRepositorySchemaVersion();

      /// <summary>
      /// Get the repository version info
      /// Array [0] = Major version
      /// Array [1] = Minor version
      /// Array [2] = Revision number
      /// Array [3] = Build number
      /// </summary>
      /// <param name="Repository">Repository connection details</param>
      Boolean GetRepositoryVersion(ref IRepositoryDetails Repository);

      /// <summary>
      /// Get the list of old and new repositories according to the repository criteria
      /// </summary>
      /// <param name="SvrCon">Connection to build list against</param>
      /// <param name="Repositories">Repository list relating to the file count</param>
      Boolean GetAttachedDeNovoRepositoryList(IConnectionDetails SvrCon, ref List<String> Repositories);

      /// <summary>
      ///  Gets the repositories latest index.
      /// </summary>
      /// <param name="sFolder">Repository Folder</param>
      /// <param name="sJobName">Job name</param>
      /// <param name="eType">Repository Type</param>
      int GetRepositoriesLatestIndex(String sFolder, String sJobName, eLogType eType);

      /// <summary>
      /// Check if a Microsoft login acount currently exists on the sql server
      /// </summary>
      /// <param name="SvrCon">Connection to check</param>
      /// <param name="sLogin">Login name to check</param>
      Boolean DatabaseLoginExists(IConnectionDetails SvrCon, String sLogin);

      /// <summary>
      /// Create a Microsoft login acount on the sql server
      /// </summary>
      /// <param name="SvrCon">Connection to check</param>
      /// <param name="sLogin">Login name to create</param>
      /// <param name="sLoginPassword">Login password to create</param>
      Boolean CreateDatabaseLogin(IConnectionDetails SvrCon, String sLogin, String sLoginPassword);

      /// <summary>
      /// Verify the specified user has a role for the repository or master
      /// </summary>
      /// <param name="SvrCon">Connection to check</param>
      /// <param name="sLogin">Login name</param>
      /// <param name="sLoginPassword">Password for Login</param>
      /// <param name="sRole">Role database (fixed server role) to look for</param>
      Boolean VerifyDatabaseLoginRole(IConnectionDetails SvrCon, String sLogin, String sLoginPassword, String sRole);

      /// <summary>
      /// Returns the SA password required for the specified instance
      /// </summary>
      /// <param name="sInstanceName">Instance</param>
      String GetDefaultSAPassword(String sInstanceName, Int32 nRegLocation = 32);

      /// <summary>
      /// Returns the default SQL instance for the device
      /// </summary>
      /// <param name="nRegLocation">Registry Location that the instance is installed 32bit/64bit</param>
      String GetDefaultInstance(out Int32 nRegLocation);

      /// <summary>
      /// Method to determine if SQL instance is 32bit or not
      /// </summary>
      /// <param name="sInstanceName">Instance to check</param>
      Int32 GetInstanceRegistryLocation(String sInstanceName);

   }
}
