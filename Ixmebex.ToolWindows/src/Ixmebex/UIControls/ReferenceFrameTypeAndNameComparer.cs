/*
 * Orders reference frames for display by the type of their UID, then by name. The rules are tried
 * in a fixed order: a vehicle frame goes before a beacon, a surface vessel frame goes before any
 * frame that is not a vessel, and every other pair is ordered by name, ignoring case.
 */
using System.Collections.Generic;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Sort such that a vehicle comes before a beacon
    /// Ship comes before any other frame
    /// Otherwise frames are sorted by alphabetical name
    /// </summary>
    internal class ReferenceFrameTypeAndNameComparer : IComparer<IReferenceFrame>
    {
        public int Compare(IReferenceFrame x, IReferenceFrame y)
        {
            //check parameters aren't null
            if (x == null || y == null)
            {
                // A null frame is rejected rather than sorted to one end, so sorting a list that
                // holds a null frame fails.
                throw new System.ArgumentException();
            }

            //check vehicle frames
            if ((x.GetUID() is VehicleReferenceFrameUID) && (y.GetUID() is BeaconDeviceUID))
            {
                //vehicle comes before beacon, so x comes first
                return -1;
            }
            if ((x.GetUID() is BeaconDeviceUID) && (y.GetUID() is VehicleReferenceFrameUID))
            {
                //vehicle comes before beacon, so y comes first
                return 1;
            }

            //check vessel frames
            if ((x.GetUID() is SurfaceVesselReferenceFrameUID) && !(y.GetUID() is SurfaceVesselReferenceFrameUID))
            {
                //ship comes before other frames, so x comes first
                return -1;
            }
            // When both frames or neither are vessel frames, the pair falls through to the name
            // comparison, which ignores case: "rov1" against "ROV1" gives 0.
            if (!(x.GetUID() is SurfaceVesselReferenceFrameUID) && (y.GetUID() is SurfaceVesselReferenceFrameUID))
            {
                //ship comes before other frames, so y comes first
                return 1;
            }

            //otherwise sort by name
            return string.Compare(x.GetName(), y.GetName(), true);
        }
    }
}
