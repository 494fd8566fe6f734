/*
 * The riser-profiling measurement scheduler as the screens drive and follow it: a user asks for a
 * measurement as soon as possible or cancels it, drops a beacon that is no longer monitored from
 * the pending tasks, reads the current status, and subscribers are told each time the status
 * changes.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public interface IMeasurementRPS
    {
        void RequestMeasurement(bool bFast);

        void CancelMeasurement();

        void RemoveBeaconTask(ReferenceFrameUID rf);

        RPSStatusEventArgs GetStatus();

        void SubscribeTo_StatusChanged(BaseSuperDelegate del);

        void UnSubscribeTo_StatusChanged(BaseSuperDelegate del);
    }
}
