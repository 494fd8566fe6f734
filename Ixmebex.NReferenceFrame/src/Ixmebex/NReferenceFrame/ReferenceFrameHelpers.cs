/*
 * Converts lever-arm offsets and mounting angles between the vessel, Lodestar and transceiver
 * frames. Every method relies on CalculateTransformMatrix, which turns pitch, roll and heading in
 * degrees into a 3x3 matrix formed as a heading rotation times a tilt matrix. The offset methods
 * pack starboard, forward and down into a vector with down negated, rotate it by that matrix or
 * its transpose, and unpack it so that positive down stays positive. The orientation methods chain
 * two such matrices built from negated angles and read the angles back with GetPitchRollHeading,
 * which expects the same matrix layout.
 */
using System;
using CenterSpace.NMath.Core;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

namespace Ixmebex.NReferenceFrame
{
    public static class ReferenceFrameHelpers
    {
        #region Relative Position Calculations

        #region Position

        /// <summary>
        /// Rotates the transceiver lever arm from the Lodestar frame into the vessel frame and adds
        /// the Lodestar's own offset. With zero angles, a Lodestar at (1, 2, 3) and a transceiver
        /// at (0.5, 0, 1) from it give the vector (0.5, 0, -1). The identity matrix leaves that
        /// unchanged, so the result is (1.5, 2, 3 - (-1)) = (1.5, 2, 4).
        /// </summary>
        public static void CalculateVesselToTransceiverOffset(double lodestarFromVesselStarboard,
            double lodestarFromVesselForward, double lodestarFromVesselDown, double tcvrFromLodestarStarboard,
            double tcvrFromLodestarForward, double tcvrFromLodestarDown, double vesselToLodestarPitch,
            double vesselToLodestarRoll, double vesselToLodestarHeading, out double tcvrFromVesselStarboard, out double tcvrFromVesselForward,
            out double tcvrFromVesselDown)
        {
            DoubleMatrix transform;
            CalculateTransformMatrix(vesselToLodestarPitch, vesselToLodestarRoll, vesselToLodestarHeading, out transform);

            // Down is negated so that the third axis points up, matching the tilt matrix's third
            // row; the up component is subtracted again below to return to down-positive.
            var translationFrame1 = new DoubleVector(tcvrFromLodestarStarboard, tcvrFromLodestarForward, -tcvrFromLodestarDown);

            var rotation = (DoubleVector)NMathFunctions.Product(transform, translationFrame1);

            tcvrFromVesselStarboard = lodestarFromVesselStarboard + rotation[0];

            tcvrFromVesselForward = lodestarFromVesselForward + rotation[1];

            tcvrFromVesselDown = lodestarFromVesselDown - rotation[2];
        }

        /// <summary>
        /// Solves the same relation as CalculateVesselToTransceiverOffset for the Lodestar. The
        /// rotated lever arm is subtracted from the known transceiver position, and the up
        /// component is added back because down is positive, so passing in that method's outputs
        /// returns the Lodestar offsets it began with.
        /// </summary>
        public static void CalculateVesselToLodestarOffset(double tcvrFromVesselStarboard,
            double tcvrFromVesselForward, double tcvrFromVesselDown, double tcvrFromLodestarStarboard, double tcvrFromLodestarForward, double tcvrFromLodestarDown, double vesselToLodestarPitch,
            double vesselToLodestarRoll, double vesselToLodestarHeading, out double lodestarFromVesselStarboard, out double lodestarFromVesselForward,
            out double lodestarFromVesselDown)
        {
            DoubleMatrix transform;
            CalculateTransformMatrix(vesselToLodestarPitch, vesselToLodestarRoll, vesselToLodestarHeading, out transform);

            var translationFrame1 = new DoubleVector(tcvrFromLodestarStarboard, tcvrFromLodestarForward, -tcvrFromLodestarDown);

            var rotation = (DoubleVector)NMathFunctions.Product(transform, translationFrame1);

            lodestarFromVesselStarboard = tcvrFromVesselStarboard - rotation[0];

            lodestarFromVesselForward = tcvrFromVesselForward - rotation[1];

            lodestarFromVesselDown = tcvrFromVesselDown + rotation[2];
        }

        /// <summary>
        /// Recovers the lever arm in the Lodestar frame from the two vessel-frame positions by
        /// rotating their difference with the transpose of the transform. When sin²(roll) +
        /// sin²(pitch) ≤ 1 and the cosine of pitch is non-negative, the tilt matrix is orthonormal,
        /// so the transpose undoes the rotation applied by CalculateVesselToTransceiverOffset.
        /// </summary>
        public static void CalculateLodestarToTransceiverOffset(double tcvrFromVesselStarboard, double tcvrFromVesselForward, 
            double tcvrFromVesselDown, double lodestarFromVesselStarboard, double lodestarFromVesselForward,
            double lodestarFromVesselDown, double vesselToLodestarPitch, double vesselToLodestarRoll, double vesselToLodestarHeading,
            out double tcvrFromLodestarStarboard, out double tcvrFromLodestarForward, out double tcvrFromLodestarDown)
        {
            var translationFrame1 = new DoubleVector(tcvrFromVesselStarboard - lodestarFromVesselStarboard,
                tcvrFromVesselForward - lodestarFromVesselForward, -(tcvrFromVesselDown - lodestarFromVesselDown));

            DoubleMatrix transform;
            CalculateTransformMatrix(vesselToLodestarPitch, vesselToLodestarRoll, vesselToLodestarHeading, out transform);

            var rotation = (DoubleVector)NMathFunctions.Product(transform.Transpose(), translationFrame1);

            tcvrFromLodestarStarboard = rotation[0];

            tcvrFromLodestarForward = rotation[1];

            tcvrFromLodestarDown = 0 - rotation[2];
        }

        #endregion

        #region Orientation

        public static PitchRollHeading CalculateTcvrToVesselOrientation(PitchRollHeading vesselToLodestar, PitchRollHeading lodestarToTcvr)
        {
            CalculateTcvrToVesselOrientation(vesselToLodestar.Pitch, vesselToLodestar.Roll, vesselToLodestar.Heading, lodestarToTcvr.Pitch, lodestarToTcvr.Roll, lodestarToTcvr.Heading, out double tcvrPitch, out double tcvrRoll, out double tcvrHeading);
            return new PitchRollHeading(tcvrPitch, tcvrRoll, tcvrHeading);
        }

        /// <summary>
        /// Composes two rotations: each angle set is negated before its matrix is built, the
        /// product B·A is transposed and decomposed, and the decoded angles are negated back.
        /// Heading normalisation is off, so the heading stays in the atan2 range of about ±180
        /// degrees, not 0 to 360.
        /// </summary>
        public static void CalculateTcvrToVesselOrientation(double VesselToLodestarPitch, double VesselToLodestarRoll, double vesselToLodestarHeading, 
            double LodestarToTcvrPitch, double LodestarToTcvrRoll, double LodestarToTcvrHeading, out double TcvrToVesselPitch,
            out double TcvrToVesselRoll, out double TcvrToVesselHeading)
        {
            var matrixA = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-VesselToLodestarPitch, -VesselToLodestarRoll, -vesselToLodestarHeading, out matrixA);
            var matrixB = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-LodestarToTcvrPitch, -LodestarToTcvrRoll, -LodestarToTcvrHeading, out matrixB);

            double Pitch, Roll, Heading;
            GetPitchRollHeading(NMathFunctions.Product(matrixB, matrixA).Transpose(), false, out Pitch, out Roll, out Heading);

            TcvrToVesselPitch = -Pitch;
            TcvrToVesselRoll = -Roll;
            TcvrToVesselHeading = -Heading;
        }

        /// <summary>
        /// Uses the same composition as CalculateTcvrToVesselOrientation; only the angle sets
        /// placed in A and B differ, here Lodestar-to-transceiver and transceiver-to-vessel.
        /// </summary>
        public static void CalculateVesselToLodestarOrientation(double LodestarToTcvrPitch, double LodestarToTcvrRoll,
            double LodestarToTcvrHeading, double TcvrToVesselPitch, double TcvrToVesselRoll, double TcvrToVesselHeading,
            out double VesselToLodestarPitch, out double VesselToLodestarRoll, out double VesselToLodestarHeading)
        {
            var matrixA = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-LodestarToTcvrPitch, -LodestarToTcvrRoll, -LodestarToTcvrHeading, out matrixA);
            var matrixB = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-TcvrToVesselPitch, -TcvrToVesselRoll, -TcvrToVesselHeading, out matrixB);

            double Pitch, Roll, Heading;
            GetPitchRollHeading(NMathFunctions.Product(matrixB, matrixA).Transpose(), false, out Pitch, out Roll, out Heading);

            VesselToLodestarPitch = -Pitch;
            VesselToLodestarRoll = -Roll;
            VesselToLodestarHeading = -Heading;
        }

        public static void CalculateLodestarToTcvrOrientation(double TcvrToVesselPitch, double TcvrToVesselRoll,
            double TcvrToVesselHeading, double VesselToLodestarPitch, double VesselToLodestarRoll,
            double VesselToLodestarHeading, out double LodestarToTcvrPitch, out double LodestarToTcvrRoll,
            out double LodestarToTcvrHeading)
        {
            var matrixA = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-TcvrToVesselPitch, -TcvrToVesselRoll, -TcvrToVesselHeading, out matrixA);
            var matrixB = DoubleMatrix.Identity(3);
            CalculateTransformMatrix(-VesselToLodestarPitch, -VesselToLodestarRoll, -VesselToLodestarHeading, out matrixB);

            double Pitch, Roll, Heading;
            GetPitchRollHeading(NMathFunctions.Product(matrixB, matrixA).Transpose(), false, out Pitch, out Roll, out Heading);

            LodestarToTcvrPitch = -Pitch;
            LodestarToTcvrRoll = -Roll;
            LodestarToTcvrHeading = -Heading;
        }

        #region Helper functions
        /// <summary>
        /// The first modulo keeps the sign of the input, so adding 360 always makes the value
        /// positive before the second modulo. The result lies in [-180, 180): 190 becomes 550, then
        /// (730 % 360) - 180 = -170, and 180 becomes -180.
        /// </summary>
        public static double NormalizeHeading180(double dHeading)
        {
            dHeading %= 360.0;
            dHeading += 360.0; // Reset to a positive argument - the following modulo will then yield the required normalized heading

            // And return the heading in the range (-180,180]
            return ((((dHeading + 180.0) % 360.0) - 180.0));
        }

        /// <summary>
        /// Reads the third row the way CalculateTransformMatrix fills it, (-sin roll, sin pitch,
        /// ±s): asin of [2,1] gives pitch, and minus asin of [2,0] gives roll. All outputs start as
        /// NaN, so any output left unset by an exception reads as NaN; an entry outside [-1, 1]
        /// makes asin return NaN without throwing.
        /// </summary>
        public static void GetPitchRollHeading(DoubleMatrix m, bool bNormalizeHeading, out double pitchDegrees,
            out double rollDegrees, out double headingDegrees)
        {
            pitchDegrees = rollDegrees = headingDegrees = double.NaN;

            try
            {
                pitchDegrees = Math.Asin(m[2, 1]) * 180.0 / Math.PI;
                rollDegrees = -Math.Asin(m[2, 0]) * 180.0 / Math.PI;

                // A negative [2,2] matches the branch CalculateTransformMatrix takes when the
                // cosine of pitch is negative. Pitch is mirrored to 180 minus pitch and wrapped
                // back into ±180, and heading is read with that branch's signs.
                if (m[2, 2] >= 0)
                {
                    // For a pure heading h, [0,1] is sin h and [1,0] is -sin h, so the atan2
                    // arguments are 2 sin h and 2 cos h; h = 90 gives atan2(2, 0) = 90.
                    headingDegrees = Math.Atan2(m[0, 1] - m[1, 0], m[0, 0] + m[1, 1]) * 180.0 / Math.PI;
                }
                else
                {
                    pitchDegrees = 180.0 - pitchDegrees;
                    pitchDegrees = TransformationHomogeneous.fmod(pitchDegrees + 180.0, 360.0) - 180.0;
                    headingDegrees = Math.Atan2(-m[0, 1] - m[1, 0], m[0, 0] - m[1, 1]) * 180.0 / Math.PI;
                }

                if (bNormalizeHeading)
                {
                    // Adding 360 first keeps the remainder non-negative, so -90 becomes 270.
                    headingDegrees = (headingDegrees + 360) % 360; // Normalize the heading to be between 0-360degrees
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion

        #endregion

        #endregion

        #region Private Functions
        /// <summary>
        /// Forms Ts·Tr from degrees. Tr is a tilt matrix whose third row is (-sin roll, sin pitch,
        /// s), with s = sqrt(1 - sin²roll - sin²pitch). Ts rotates about the vertical axis and
        /// keeps [2,2] at 1 from the identity. With all angles zero, s is 1, and Tr, Ts and the
        /// result are the identity.
        /// </summary>
        private static void CalculateTransformMatrix(double dPitch, double dRoll, double dHeading, out DoubleMatrix rTransform)
        {
            rTransform = DoubleMatrix.Identity(3);
            var Tr = DoubleMatrix.Identity(3);
            var Ts = DoubleMatrix.Identity(3);

            dPitch *= Math.PI / 180;
            dRoll *= Math.PI / 180;
            dHeading *= Math.PI / 180;

            double sigma_p = -Math.Sin(dRoll);
            double sigma_q = Math.Sin(dPitch);
            double temp1 = sigma_p * sigma_p + sigma_q * sigma_q;
            double Temp_Var2 = 0.0;
            // Past a sum of 1 the square root would be NaN, so s stays 0; roll and pitch of 80
            // degrees give about 0.97 + 0.97 = 1.94.
            if (temp1 <= 1)
                Temp_Var2 = Math.Sqrt(1 - temp1);

            // At a pitch of 120 degrees the cosine is negative, so the second form is used, which
            // flips the signs of [0,2], [1,0], [1,1] and [2,2].
            if (Math.Cos(dPitch) >= 0)
            {
                Tr[0, 0] = 1 - (sigma_p * sigma_p) / (Temp_Var2 + 1);
                Tr[0, 1] = -sigma_p * sigma_q / (Temp_Var2 + 1);
                Tr[0, 2] = -sigma_p;

                Tr[1, 0] = -sigma_p * sigma_q / (Temp_Var2 + 1);
                Tr[1, 1] = 1 - (sigma_q * sigma_q) / (Temp_Var2 + 1);
                Tr[1, 2] = -sigma_q;

                Tr[2, 0] = sigma_p;
                Tr[2, 1] = sigma_q;
                Tr[2, 2] = Temp_Var2;
            }
            else
            {
                Tr[0, 0] = 1 - (sigma_p * sigma_p) / (Temp_Var2 + 1);
                Tr[0, 1] = -sigma_p * sigma_q / (Temp_Var2 + 1);
                Tr[0, 2] = sigma_p;

                Tr[1, 0] = sigma_p * sigma_q / (Temp_Var2 + 1);
                Tr[1, 1] = (sigma_q * sigma_q) / (Temp_Var2 + 1) - 1;
                Tr[1, 2] = -sigma_q;

                Tr[2, 0] = sigma_p;
                Tr[2, 1] = sigma_q;
                Tr[2, 2] = -Temp_Var2;
            }

            // Heading rotation rows (cos, sin, 0) and (-sin, cos, 0) map (1, 0, 0) to (0, -1, 0)
            // for a heading of 90.
            Ts[0, 0] = Math.Cos(dHeading);
            Ts[0, 1] = Math.Sin(dHeading);

            Ts[1, 0] = -Math.Sin(dHeading);
            Ts[1, 1] = Math.Cos(dHeading);

            rTransform = NMathFunctions.Product(Ts, Tr);
        }

        #endregion
    }
}
