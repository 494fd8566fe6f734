/*
 * Builds a checksummed $PSONLVR sentence from lever-arm settings. In order it holds the time, six
 * transceiver fields, a literal 0.0, three GPS offset fields and six IMU fields. Each part helper
 * returns empty fields of the right count when no matching lever arm exists, so the field
 * positions never shift.
 */
using Ixmebex.INS;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.INS
{
    internal class PSONLVR
    {
        public static string GeneratePSONLVR(Ixmebex.INS.Interface.LodestarProperties lsp, double dTime)
        {
            string psonlver = string.Empty;

            // With no lever arms the result is empty text. The helpers enumerate the arms without
            // their own null check, so this check must come first.
            var leverarms = lsp.LodestarLeverArms;
            if (leverarms != null)
            {
                psonlver += "$PSONLVR";
                psonlver += string.Format(",{0:F6}", dTime);
                psonlver += GenerateTranceiverPart(leverarms, lsp.GetAidingDeviceUIDList());
                psonlver += string.Format(",0.0");
                psonlver += GenerateGPSPart(leverarms);
                psonlver += GenerateIMUPart(lsp);
                psonlver += "*";
                psonlver = psonlver + OutputHelper.CalculateChecksum(psonlver) + "\r\n";
            }
            return psonlver;
        }

        internal static string GenerateIMUPart(Ixmebex.INS.Interface.LodestarProperties lsp)
        {
            string retVal = ",,,,,,";

            // If several INS lever arms exist, the last one wins because each match overwrites
            // retVal.
            foreach (var leverArm in lsp.LodestarLeverArms)
            {
                if (leverArm.UID is INSDeviceUID)
                {
                    double dShipPitch = lsp.LodestarToShipPitchCorrection;
                    double dShipRoll = lsp.LodestarToShipRollCorrection;
                    double dShipHeading = lsp.LodestarToShipHeadingCorrection;

                    double dLsPitch = 0.0;
                    double dLsRoll = 0.0;
                    double dLsHeading = 0.0;

                    // The rotation uses the negated ship corrections with no translation.
                    TransformationHomogeneous lodestar2ship = new TransformationHomogeneous(-dShipPitch, -dShipRoll, -dShipHeading, 0, 0, 0);

                    TransformationHomogeneous lsfrmGeographic = new TransformationHomogeneous();
                    // The entries set here swap the first two axes and negate the third. Combining
                    // this matrix on both sides of lodestar2ship re-expresses the rotation in the
                    // swapped axes.
                    lsfrmGeographic[0, 0] = 0;
                    lsfrmGeographic[0, 1] = 1;
                    lsfrmGeographic[1, 0] = 1;
                    lsfrmGeographic[1, 1] = 0;
                    lsfrmGeographic[2, 2] = -1;

                    TransformationHomogeneous lodestar2lsBody = TransformationHomogeneous.Product(lsfrmGeographic, lodestar2ship, lsfrmGeographic);

                    double M11 = lodestar2lsBody[0, 0];
                    double M12 = lodestar2lsBody[0, 1];
                    double M13 = lodestar2lsBody[0, 2];
                    double M23 = lodestar2lsBody[1, 2];
                    double M33 = lodestar2lsBody[2, 2];

                    // The angles are read back from the combined matrix: pitch from M23 and M33,
                    // roll from M13, and heading from M12 and M11, all converted to degrees.
                    dLsPitch = Math.Atan2(M23, M33) * 180.0 / Math.PI;
                    dLsRoll = Math.Sign(-M13) * 90.0;      /* In case of cos(pitch) == 0 */
                    // Rounding can push |M13| slightly past 1, where Asin would return NaN. The
                    // ±90 value set above covers that case.
                    if (Math.Abs(M13) <= 1)
                        dLsRoll = Math.Asin(-M13) * 180.0 / Math.PI;   /*  range: -90° to 90° */

                    dLsHeading = Math.Atan2(M12, M11) * 180.0 / Math.PI;
                    // Heading is moved into 0–360; for example, -90 becomes 270.
                    dLsHeading = (dLsHeading + 360) % 360;

                    retVal = string.Format(",{0:F3},{1:F3},{2:F3},{3:F3},{4:F3},{5:F3}",
                        leverArm.StarboardOffset,
                        leverArm.ForwardOffset,
                        leverArm.DepthOffset,
                        dLsPitch,
                        dLsRoll,
                        dLsHeading);
                }
            }
            return retVal;
        }

        internal static string GenerateGPSPart(IEnumerable<Ixmebex.INS.Interface.LodestarLeverArm> LodestarLeverArms)
        {
            string retVal = ",,,";

            foreach ( var LodestarLeverArm in LodestarLeverArms )
            {
                // Only arms whose UID is a PositionDeviceUID count, and the last one found wins.
                if(LodestarLeverArm.UID is PositionDeviceUID)
                {
                    retVal = string.Format(",{0:F3},{1:F3},{2:F3}",
                        LodestarLeverArm.StarboardOffset, 
                        LodestarLeverArm.ForwardOffset, 
                        LodestarLeverArm.DepthOffset);
                }
            }
            return retVal;
        }

        internal static string GenerateTranceiverPart(IEnumerable<Ixmebex.INS.Interface.LodestarLeverArm> LodestarLeverArms, List<DeviceUID> AidingDevices)
        {
            string retVal = ",,,,,,";
            // An arm is used only when it is a USBL range arm, its UID is a
            // TransceiverDeviceUID and that UID is in the aiding-device list. If several qualify,
            // the last one wins.
            var offsetTransceiver = LodestarLeverArms.Where(l => l.Type == Ixmebex.INS.Interface.LeverArmType.USBLRange &&
            l.UID is TransceiverDeviceUID &&
            AidingDevices.Contains(l.UID));
            foreach (var LodestarLeverArm in offsetTransceiver)
            {
                retVal = string.Format(",{0:F3},{1:F3},{2:F3},{3:F3},{4:F3},{5:F3}",
                    //<UIDOfObject;PitchOffset-deg;RollOffset-deg;HeadingOffset-deg;StarBoardOffset-m;ForwardOffset-m;DepthOffset-m>
                    LodestarLeverArm.PitchOffset,
                    LodestarLeverArm.RollOffset,
                    LodestarLeverArm.HeadingOffset,
                    LodestarLeverArm.StarboardOffset,
                    LodestarLeverArm.ForwardOffset,
                    LodestarLeverArm.DepthOffset);
            }
            return retVal;
        }
    }
}
