/*
 * Keeps the list of databases that reads treat as one combined data set. Entries are added or
 * removed one at a time, or cleared in bulk by log type, and each call reports success as a bool.
 */
using Ixmebex.UID;
using System;

namespace Ixmebex.NLogger.Repository
{
   public interface IReadDataConfig
   {
      //#####################################################################################################
      //#####################################   REPOSITORY CONFIG   #########################################
      //#####################################################################################################
      /// <summary>
      /// Adds a repository (database) to the list of repositories for reading data. This is useful if you
      /// want to read multiple databases as one data set. Either a Date/Time or DataObjectUID must be set,
      /// the database will return results from either of the values that is set
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      bool AddRepositoryLog(IRepositoryDetails aRepository);

      /// <summary>
      /// Removes a repository (database) from the list of repositories for reading data.
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      bool RemoveRepositoryLog(IRepositoryDetails aRepository);

      /// <summary>
      /// Removes all repositories of the specified type from the list of repositories for reading data
      /// </summary>
      /// <param name="sType">Type of repository</param>
      bool RemoveAllRepositoryLogs(eLogType sType);

   }
}
