/*
 * Attitude at an instant for one device: the pitch/roll and heading of the device's top-level
 * vehicle, taken from the vehicle's in-use sources and turned from the sensor's mounting into the
 * vehicle frame. A USBL reply carries its own attitude: with external attitude the reply itself
 * is used as pitch/roll and heading; otherwise the transceiver's internal pitch and roll (when
 * measured) with the vehicle's heading. An attitude record that came in the same batch as a
 * position fix replaces the request for its own device. Every attitude item obtained is added to
 * the caller's log list, except for USBL replies, whose vehicle attitude the receive node has
 * already logged.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.TrackerObservations
{
    public partial class ObservationManager
    {
        public void CollectPitchRollHeading(DeviceUID deviceUID, AssociationUID assocUID, InstrumentTime TimeStampRaw, List<IDataItem> ToLog, PitchRollAndHeading Attitude, IUSBLRangeObs usblObs, IPitchRollHeadingObs prh, ITimeConverter timeConverter)
        {
            if (usblObs != null)
            {
                IUSBLRangeObsExternalAttitude external = usblObs as IUSBLRangeObsExternalAttitude;
                if (external != null)
                {
                    Attitude.PitchRollObs = external;
                    Attitude.HeadingObs = external;
                    return;
                }
                if (!double.IsNaN(usblObs.InternalPitch) && !double.IsNaN(usblObs.InternalRoll))
                {
                    Attitude.PitchRollObs = new PitchRollObs(new PitchRollObsUID(), usblObs.SourceUID, null, assocUID, TimeStampRaw,
                                                             usblObs.InternalPitch, true, usblObs.InternalRoll, true);
                }
            }

            IReferenceFrame vehicle;
            List<IDataItem> attitudeObs = GetPitchRollHeadingForDevice(deviceUID, assocUID, TimeStampRaw, out vehicle, timeConverter);
            if (vehicle == null)
                return;
            if (prh != null)
            {
                attitudeObs.RemoveAll(o => o.SourceUID == prh.SourceUID);
                attitudeObs.Add(prh);
            }

            BaseUID pitchRollSource = vehicle.GetPitchRollDeviceUIDInUse();
            BaseUID headingSource = vehicle.GetHeadingDeviceUIDInUse();
            foreach (IDataItem item in attitudeObs)
            {
                if (item == null)
                    continue;
                if (usblObs == null)
                {
                    ToLog.Add(item);
                    if (item is IPitchRollObs && item.SourceUID == pitchRollSource)
                    {
                        Attitude.PitchRollObs = TransformPitchRollHeading(item) as IPitchRollObs;
                    }
                }
                if (item is IHeadingObs && item.SourceUID == headingSource)
                {
                    Attitude.HeadingObs = TransformPitchRollHeading(item) as IHeadingObs;
                }
            }
        }
    }
}
