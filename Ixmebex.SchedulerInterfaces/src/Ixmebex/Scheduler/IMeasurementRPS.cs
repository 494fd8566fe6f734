/*
 * The riser-profiling measurement scheduler as the screens drive and follow it: a user asks for a
 * measurement as soon as possible or cancels it, reads the current status, and subscribers are
 * told each time the status changes.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Scheduler
{
    public interface IMeasurementRPS
    {
        void RequestMeasurement(bool bFast);

        void CancelMeasurement();

        RPSStatusEventArgs GetStatus();

        void SubscribeTo_StatusChanged(BaseSuperDelegate del);

        void UnSubscribeTo_StatusChanged(BaseSuperDelegate del);
    }
}
