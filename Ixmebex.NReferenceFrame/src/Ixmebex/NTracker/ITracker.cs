/*
 * What the tracker gives each of its managers: the sibling managers, the device provider, logger
 * and event manager, the dual-redundancy manager and the covariance matrices it relays, the
 * shared NMath lock, asynchronous logging, blocking reads of logged records, and the tracker's
 * events and alarms.
 */
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.EventModel;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.NTracker
{
    public interface ITracker : IEventAndAlarm
    {
        IEnvironmentalManager EnvironmentalManagerInterface { get; }

        IGeodesyManager GeodesyManagerInterface { get; }

        IObservationManager ObservationManagerInterface { get; }

        IReferenceFrameManager ReferenceFrameManagerInterface { get; }

        IFilterManager FilterManagerInterface { get; }

        IDeviceProvider DeviceProviderInterface { get; }

        ILogger LoggerInterface { get; set; }

        IEventManager EventMgrInterface { get; }

        IDualRedundantManager DualRedundantManagerInterface { get; }

        void SubscribeTo_CoVarianceMatrixUpdate(BaseSuperDelegate del);

        LevelledReaderWriterLockSlim NMathRWLock { get; }

        void LogAsync(IReadOnlyCollection<IDataItem> ToLog);

        ILoggerDataItem GetLastSQLDatabaseRecord(DataItemType dit, CommonTime time, PhysicalObjectUID SrcUID);

        List<ILoggerDataItem> GetTopNSQLDatabaseRecords(DataItemType dit, PhysicalObjectUID SrcUID, int topN);
    }
}
