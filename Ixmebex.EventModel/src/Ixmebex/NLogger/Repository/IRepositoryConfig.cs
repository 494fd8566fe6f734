/*
 * Controls the repositories the logger writes to: starting and stopping logging, registering
 * repositories, choosing the active one, and listing repositories by state for a log type. Setting
 * a repository active takes every other repository offline, so only one is active at a time. A
 * newly added repository starts offline, or in a waiting state when bWaiting is true. The critical
 * disk flag latches: once set, nothing more is logged until ClearCriticalDiskSpaceThreshold is
 * called, and the CriticalDiskSpaceEvent fires only once per latch.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
   public interface IRepositoryConfig
   {
      //#####################################################################################################
      //#####################################   REPOSITORY CONFIG   #########################################
      //#####################################################################################################
      /// <summary>
      /// Start logging data
      /// </summary>
      Boolean StartLogging();

      /// <summary>
      /// Stop logging data
      /// </summary>
      Boolean StopLogging();

      /// <summary>
      /// To be used on close of application
      /// </summary>
      void ShutdownEvent();

      /// <summary>
      /// Add a repository (database) to the repository logger
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      /// <param name="bWaiting">If true puts the repository in waiting instead of offline, useful to stop errors during startup</param>
      Boolean AddRepository(IRepositoryDetails aRepository, Boolean bWaiting);

      /// <summary>
      /// Remove a repository (database) from the repository logger
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      Boolean RemoveRepository(IRepositoryDetails aRepository);

      /// <summary>
      /// Set the specified repository as active. Any other repository will be taken offline.
      /// Also the specified repository will be initialised as a master and archive repository
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      Boolean SetActiveRepository(IRepositoryDetails aRepository);

      /// <summary>
      /// Update the properties of the specified repository
      /// </summary>
      /// <param name="aRepository">Repository details</param>
      Boolean UpdateRepositoryDetails(IRepositoryDetails aRepository);

      /// <summary>
      /// Update the statistics for the specified repository
      /// </summary>
      Boolean GetRepositoryStatistics(ref IRepositoryDetails aRepository);

      /// <summary>
      /// Get all the repositories available for logging
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get the online repositories
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetOnlineRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get all the offline repositories (includes attached and detached repositories)
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetOfflineRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get all the offline attached repositories
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetAttachedOfflineRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get all the static repositories
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetStaticOnlineRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get all the non-static repositories
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetNonStaticRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get all the non-active repositories
      /// </summary>
      /// <param name="eType">The type of database. Should be used to determine if the databases are for logging data or event</param>
      List<IRepositoryDetails> GetNonActiveRepositoryDetails(eLogType eType);

      /// <summary>
      /// Get the current active repository
      /// </summary>
      /// <param name="eType">Type of repository</param>
      IRepositoryDetails GetActiveRepository(eLogType eType);

      /// <summary>
      /// Get the next repository to use after the active repository
      /// </summary>
      /// <param name="eType">Type of repository</param>
      IRepositoryDetails GetNextRepository(eLogType eType);

      /// <summary>
      /// Sets the disk threshold to critical, CriticalDiskSpaceEvent will be raised once and repository will be movd to offline mode.
      /// User must call ClearCriticalDiskSpaceThreshold before more data will be logged
      /// </summary>
      void SetCriticalDiskSpaceThreshold();

      /// <summary>
      /// Clears the disk threshold from critical, user can now log again. CriticalDiskSpaceEvent will once again be raised once when repository is critical
      /// </summary>
      void ClearCriticalDiskSpaceThreshold();

   }
}
