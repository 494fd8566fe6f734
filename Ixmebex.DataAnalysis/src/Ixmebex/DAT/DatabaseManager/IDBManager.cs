/*
 * Defines the public contract for SQL Server repositories of logged data: a list of repository
 * details, readers for events, alarms, legends and several observation types, and operations that
 * load, detach, restore and re-sort repositories. The readers return typed lists, while loading,
 * detaching and restoring report their outcome as a Boolean.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Observations;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.DAT.DatabaseManager
{
    public interface IDBManager
    {
        List<IRepositoryDetails> DataRepositoriesList { get; }

        /// <summary>
        /// Unlike the observation readers, events and alarms are read with only a decimation
        /// argument, with no repository name, version or time window.
        /// </summary>
        List<IEvent> ReadEvents(Int32 decimation);

        List<IAlarm> ReadAlarms(Int32 decimation);

        Dictionary<String, RefFrameProperties> ReadUID2Legend(String repository);

        /// <summary>
        /// Every observation reader has the same parameters: repository name, repository version, a
        /// CommonTime window and a decimation order.
        /// </summary>
        List<IUSBLRangeObs> ReadUSBLRangeObs(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        List<IPitchRollHeadingObs> ReadPRHObs(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        List<IDepthObs> ReadDepthObs(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        List<IGPSLatLongObs> ReadLatLongObs(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        List<IDATGridPositionObs> ReadGridPositionObs(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        List<IObsValid> ReadObsValid(String repository, IRepositoryVersion Version, CommonTime from, CommonTime to, Int32 orderofdecimation);

        void DetachOldRepositoriesSynchronously();

        bool LoadDatabaseProperties(string XmlStr);

        bool LoadRepositories(string[] sFilePath);

        bool DetachDatabase(ServerConnection SvrCon, string sDatabase);

        bool RestoreRepository(ServerConnection SvrCon, string sDatabase, string sArchiveFileName, string sFolder, Int64 nLogSizeDefault, Int64 nLogMaxSizeDefault, bool bDeleteExisting);

        void ReSortForLogger();
    }
}
