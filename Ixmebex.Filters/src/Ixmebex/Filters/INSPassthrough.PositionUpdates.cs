/*
 * The direct delivery of INSPassthrough: each INS grid position goes to the subscribers of the INS
 * device, of the vehicle it sits on, or of every frame, shifted into each subscriber's frame of
 * reference (the world frame when none is given) and carrying the observation's attitude and
 * lat/long, with its heading only when the subscriber asked for it.
 */
using System.Collections.Generic;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public partial class INSPassthrough
    {
        private void SendPositionUpdates(IReferenceFrameManager referenceFrameManager, WorldReferenceFrameUID worldReferenceFrameUid, INSDeviceUID insDeviceUid, IObservationManager observationManager, IGridPositionObs gridPositionObs, ITrackerObservation iTrackerObs, ITimeConverter iTimeConverter)
        {
            ReferenceFrameUID platformUid = referenceFrameManager.GetTopLevelParent(insDeviceUid);
            TrackerObservation trackerObs = iTrackerObs as TrackerObservation;
            foreach (KeyValuePair<ReferenceFrameUID, List<PositionUpdateBaseInfo>> subscription in m_PositionUpdateDelegates)
            {
                if (subscription.Key != m_worldSystemUID && subscription.Key != insDeviceUid && subscription.Key != platformUid)
                {
                    continue;
                }
                foreach (PositionUpdateBaseInfo info in subscription.Value.ToArray())
                {
                    ReferenceFrameUID wrtUid = info.WrtReferenceFrame ?? worldReferenceFrameUid;
                    IGridPositionObs position = SendPositionUpdate(referenceFrameManager, observationManager, worldReferenceFrameUid, wrtUid, gridPositionObs, platformUid);
                    IHeadingObs heading = info.WithHeading ? trackerObs?.HeadingObs : null;
                    info.Send(new ReferenceFramePositionChangedEventArgs(position, wrtUid, false, trackerObs?.PitchRollObs, heading, trackerObs?.LatLong, info.BowsUp, iTimeConverter));
                }
            }
        }
    }
}
