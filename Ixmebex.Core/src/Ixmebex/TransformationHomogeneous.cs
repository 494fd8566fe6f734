/*
 * Builds 4x4 homogeneous transforms from pitch, roll, heading and an x, y, z offset, then
 * multiplies them, inverts them and decomposes them back into angles. Every angle constructor
 * fills the matrix from TransformationHomogeneousMatrix, which composes translation · heading ·
 * tilt. GetRotationMatrixForDynamicAnglesCbn and UnPitchRollHeadingForDynamicAnglesCbn wrap a
 * direction-cosine matrix between two copies of the same axis-swap matrix, so each one reverses
 * the other's frame change. Product and Inverse reset the bottom row to 0, 0, 0, 1 after each
 * NMath call. PitchRollHeading repeats the tilt arithmetic on a single point, and
 * InvertOrientation chains Inverse and UnPitchRollHeading.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using System;
using System.Linq;
using CenterSpace.NMath.Core;

using System.Runtime.Serialization;

namespace Ixmebex
{
    /// <summary>
    /// 4x4 homogeneous transformation matrix.
    /// 
    /// Implementation of a DoubleMatrix which is derived from the CenterSpace Software
    /// C#.NET NMath Matrix Library (http://www.centerspace.net/products/nmath/).
    /// </summary>
    [Serializable()]
    public class TransformationHomogeneous : DoubleMatrix
    {
        /// <summary>
        /// Creates an identity homogeneous transformation matrix.
        /// </summary>
        public TransformationHomogeneous() : base(4, 4)
        {
            // Only the diagonal is written here; LodestarToOrFromIxmebex,
            // GetRotationMatrixForDynamicAnglesCbn and CalculateMatrixFromQuaternion all treat the
            // result as the identity and then overwrite selected entries.
            for (int i = 0; i < 4; i++)
            {
                this[i, i] = 1;
            }
        }

        /// <summary>
        /// Creates a copy of a DoubleMatrix object.
        /// </summary>
        /// <param name="M">The DoubleMatrix to copy.</param>
        public TransformationHomogeneous(DoubleMatrix M) : base(M)
        {
        }

        /// <summary>
        /// Creates a translation DoubleMatrix from offets
        /// </summary>
        /// <param name="offset">x,y,z translation</param>
        public TransformationHomogeneous(IPositionXYZ offset) : base(4, 4)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // The whole matrix is rebuilt for each of the 16 entries and one entry is
                    // kept. With all angles zero, sp = sr = 0 and cR = 1, so R1 and R2 are
                    // identities and only the offsets land in column 3.
                    this[i, j] = TransformationHomogeneousMatrix(0.0, 0.0, 0.0, offset.X, offset.Y, offset.Z)[i, j];
                }
            }
        }

        /// <summary>
        /// Creates an orientation DoubleMatrix from pitch roll heading and offset
        /// </summary>
        /// <param name="orientation">pitch roll heading</param>
        /// <param name="offset">x y z translation</param>
        public TransformationHomogeneous(IPitchRollHeading orientation, IPositionXYZ offset) : base(4, 4)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Every angle is negated before it reaches TransformationHomogeneousMatrix. So
                    // this overload and the six-double overload give different matrices for the
                    // same numbers, and InvertOrientation applies the same negation.
                    this[i, j] = TransformationHomogeneousMatrix(-1.0 * orientation.Pitch, -1.0 * orientation.Roll, -1.0 * orientation.Heading, offset.X, offset.Y, offset.Z)[i, j];
                }
            }
        }
        
        /// <summary>
        /// Creates an orientation DoubleMatrix from pitch roll heading and offset
        /// </summary>
        /// <param name="dPitch">pitch</param>
        /// <param name="dRoll">roll</param>
        /// <param name="dHeading">heading</param>
        /// <param name="x">x translation</param>
        /// <param name="y">y translation</param>
        /// <param name="z">z translation</param>
        public TransformationHomogeneous(double dPitch, double dRoll, double dHeading,
                                    double x, double y, double z) : base(4, 4)
        {
            // The matrix is built once and then copied entry by entry, because a constructor can
            // fill this instance's storage but cannot replace it.
            DoubleMatrix tempMatrix = TransformationHomogeneousMatrix(dPitch, dRoll, dHeading, x, y, z);
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    this[i, j] = tempMatrix[i, j];
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the TransformationHomogeneous class that can be serialized.
        /// </summary>
        /// <param name="si">The SerializationInfo to populate with the data.</param>
        /// <param name="context">The source or destination for the serialized stream.</param>
        public TransformationHomogeneous(SerializationInfo si,
                  StreamingContext context) : base(si, context)
        {
        }

        /// <summary>
        /// Implements the <see cref="System.Runtime.Serialization.ISerializable"/> interface 
        /// and populates the SerializationInfo with the data needed to serialize the object.
        /// </summary>
        /// <param name="si">The SerializationInfo to populate with the data.</param>
        /// <param name="ctx">The destination for the serialized stream.</param>
        public override void GetObjectData(SerializationInfo si,
                                  StreamingContext ctx)
        {
            base.GetObjectData(si, ctx);               // Call to base class
        }
        
        /// <summary>
        /// Returns dynamic total rotation matrix.
        /// 
        /// Angles are assigned between the inertial reference frame "c" 
        /// (x points North, y points East, z points Center of Earth) and 
        /// the body frame frame "b" (x forward, y to Starboard, z down.)  
        /// 
        /// Therefore the matrix below rotates lodestar "c" coordinates into "b" or visa versa.
        /// </summary>
        /// <param name="dPitchGravityInDegrees">Pitch (Rotate about Y) measured from measured from gravity vector Z(-references earth center) axis to b Z axis (down).</param>
        /// <param name="dRollGravityInDegrees">Roll measured from gravity vector Y axis to b Y axis (starboard).</param>
        /// <param name="dHeadingInDegrees">Heading measured from c North to b x axis (forward).</param>
        /// <returns>The Transf we just created.</returns>
        public static TransformationHomogeneous GetRotationMatrixForDynamicAnglesCbn(
            double dPitchGravityInDegrees, double dRollGravityInDegrees, double dHeadingInDegrees)
        {
            // base is geodetic and for rotation to based on vehicle pitch, roll and heading
            double pitch = dPitchGravityInDegrees * Math.PI / 180.0;
            double roll;
            // double.Epsilon is the smallest positive double, so this branch runs only when the
            // cosine is zero or subnormal. It keeps the division below from dividing by zero.
            if (Math.Abs(Math.Cos(pitch)) < double.Epsilon)
            {
                roll = 0.0;
            }
            else
            {
                // Converts a roll measured from gravity into the Euler roll: sin(roll) =
                // sin(gravity roll) / cos(pitch). For pitch 60° and gravity roll 20°: 0.342 / 0.5
                // = 0.684, so roll ≈ 43.2°. With pitch 0 the roll passes through unchanged.
                double sinException = Math.Sin(dRollGravityInDegrees * Math.PI / 180.0) / Math.Cos(pitch);
                // Math.Asin returns NaN outside [-1, 1], so the ratio is clamped to ±90° and keeps
                // its sign. For pitch 60° and gravity roll 30°, 0.5 / 0.5 = 1 gives exactly 90°.
                if (Math.Abs(sinException) >= 1)
                {
                    roll = Math.Sign(sinException) * Math.PI / 2.0;
                }
                else
                {
                    roll = Math.Asin(sinException);
                }
            }
            double heading = dHeadingInDegrees * Math.PI / 180.0;

            TransformationHomogeneous returnMatrix = new TransformationHomogeneous();
            // Entries follow the heading-pitch-roll (Z-Y-X) direction-cosine layout: column 0 is
            // the body forward axis in c coordinates. With all three angles zero the 3x3 block is
            // the identity.
            returnMatrix[0, 0] = Math.Cos(pitch) * Math.Cos(heading);
            returnMatrix[1, 0] = Math.Cos(pitch) * Math.Sin(heading);
            returnMatrix[2, 0] = -1 * Math.Sin(pitch);
            returnMatrix[0, 1] = Math.Sin(roll) * Math.Sin(pitch) * Math.Cos(heading) - Math.Cos(roll) * Math.Sin(heading);
            returnMatrix[1, 1] = Math.Sin(roll) * Math.Sin(pitch) * Math.Sin(heading) + Math.Cos(roll) * Math.Cos(heading);
            returnMatrix[2, 1] = Math.Sin(roll) * Math.Cos(pitch);
            returnMatrix[0, 2] = Math.Cos(roll) * Math.Sin(pitch) * Math.Cos(heading) + Math.Sin(roll) * Math.Sin(heading);
            returnMatrix[1, 2] = Math.Cos(roll) * Math.Sin(pitch) * Math.Sin(heading) - Math.Sin(roll) * Math.Cos(heading);
            returnMatrix[2, 2] = Math.Cos(roll) * Math.Cos(pitch);
            // This matrix swaps x and y and negates z, and it is its own inverse. Multiplying it
            // on both sides re-expresses the rotation in the other axis order. The translation
            // column stays zero because none of the three factors has an offset.
            TransformationHomogeneous lodestarToOrFromIxmebex = LodestarToOrFromIxmebex();
            return Product(lodestarToOrFromIxmebex, returnMatrix, lodestarToOrFromIxmebex);
        }

        /// <summary>
        /// Reverses GetRotationMatrixForDynamicAnglesCbn. Applying the swap matrix on both sides
        /// again cancels the earlier swap, because applying it twice gives the identity. The angles
        /// are then read back from the Z-Y-X layout, and roll is converted back to the gravity
        /// reference.
        /// </summary>
        public void UnPitchRollHeadingForDynamicAnglesCbn(out double dPitchDegrees, out double dRollDegrees, out double dHeadingDegrees)
        {
            TransformationHomogeneous lodestarToOrFromIxmebex = LodestarToOrFromIxmebex();
            TransformationHomogeneous bMc = Product(lodestarToOrFromIxmebex, this, lodestarToOrFromIxmebex);
            // In that layout [2, 1] = sin(roll)·cos(pitch) and [2, 2] = cos(roll)·cos(pitch), so
            // Atan2 recovers roll whenever cos(pitch) is positive.
            double roll = Math.Atan2(bMc[2, 1], bMc[2, 2]);
            double pitch;
            //asin returns NAN if out of -1 to 1 range
            if (bMc[2, 0] > 1)
            {
                pitch = (-Math.PI / 2.0);
            }
            else if (bMc[2, 0] < -1)
            {
                pitch = (Math.PI / 2.0);
            }
            else
            {
                pitch = -1 * Math.Asin(bMc[2, 0]);
            }
            double heading = Math.Atan2(bMc[1, 0], bMc[0, 0]);
            // Reverses the conversion made when the matrix was built: sin(gravity roll) =
            // sin(roll)·cos(pitch). For pitch 60° and roll 43.2°: 0.684 · 0.5 = 0.342, giving 20°.
            roll = Math.Asin(Math.Sin(roll) * Math.Cos(pitch));
            dPitchDegrees = pitch * 180.0 / Math.PI;
            dRollDegrees = roll * 180.0 / Math.PI;
            dHeadingDegrees = heading * 180.0 / Math.PI;
            //normalize heading to 0 to 360
            dHeadingDegrees = ((dHeadingDegrees + 360) % 360);
        }
        
        /// <summary>
        /// 4x4 identity Matrix where first element is 0.
        /// 
        /// b is in Lodestar coordinates with x north, y east and z down
        /// 
        /// s is in ixmebex coordinates with x forward, y starboard, z down
        /// 
        /// For a vector Vs = Matrix.Product(LodestarToOrFromIxmebexMatrix, Matrix.Product(MbToMs, Matrix.Product(LodestarToOrFromIxmebexMatrix, Vb)))
        /// </summary>
        /// <returns>4x4 matrix with 1 along diagonal line except in first element which is 0 to allow transform from lodestar to ixmebex or visa versa</returns>
        private static TransformationHomogeneous LodestarToOrFromIxmebex()
        {
            // Swaps the x and y axes and negates z. Applying it twice gives the identity, so the
            // same matrix serves both directions and callers build a new one each time.
            TransformationHomogeneous lodestarToOrFromIxmebexMatrix = new TransformationHomogeneous();
            lodestarToOrFromIxmebexMatrix[0, 0] = 0;
            lodestarToOrFromIxmebexMatrix[0, 1] = 1;

            lodestarToOrFromIxmebexMatrix[1, 0] = 1;
            lodestarToOrFromIxmebexMatrix[1, 1] = 0;

            lodestarToOrFromIxmebexMatrix[2, 2] = -1;//correct for the inverted z axis, but probably not needed since the pitch angles are computed with z down
            return lodestarToOrFromIxmebexMatrix;
        }

        /// <summary>
        /// Creates a translation and rotation DoubleMatrix.
        /// 
        /// Angles are assigned between the inertial reference frame "c" 
        /// (x points North, y points East, z points Center of Earth) and 
        /// the body frame frame "b" (x forward, y to Starboard, z down.)  
        /// 
        /// Therefore the matrix below rotates lodestar "c" coordinates into "b" 
        /// Pitch Nose Down = Negative, 
        /// Roll Starboard Down = Positive, 
        /// Heading Clockwise from North = Positive
        /// dy or dx constrained to 1.0
        /// </summary>
        /// <param name="dPitch">Pitch (Rotate about Y) measured from c X axis (ahead) to b X axis (forward)</param>
        /// <param name="dRoll">Roll (Rotate About X) measured from c Y axis (starboard) to B -Z axis (up)</param>
        /// <param name="dHeading">Heading (Rotate about Z). Measured from c X (Ahead) to b X axis (forward).</param>
        /// <param name="x">x translation</param>
        /// <param name="y">y translation</param>
        /// <param name="z">z translation</param>
        /// <returns>A TransformationHomogeneous that includes rotation and translation.</returns>
        private static DoubleMatrix TransformationHomogeneousMatrix(double dPitch, double dRoll, double dHeading,
                                    double x, double y, double z)
        {
            //matrix operations are expensive, do inline calcs and only instantiate one time
            DoubleMatrix transformR1 = DoubleMatrix.Identity(4);
            // R1 holds the combined pitch-roll tilt and R2 holds the heading. The translation
            // matrix starts as the identity and receives only the offsets.
            DoubleMatrix transformR2 = DoubleMatrix.Identity(4);
            DoubleMatrix tempTranslateMatrix = DoubleMatrix.Identity(4);

            double hdg = (Math.PI / 180.0) * dHeading;//convert to radians
            double sh = Math.Sin(hdg);
            double ch = Math.Cos(hdg);

            // roll around x a;
            double sp = Math.Sin((Math.PI / 180.0) * dPitch);
            // The roll sine is negated, so a positive roll gives a negative sr; UnPitchRollHeading
            // negates it back.
            double sr = -Math.Sin((Math.PI / 180.0) * dRoll);
            // R1 is built from the two sines rather than the angles. Its third row [sr, sp, cR] is
            // a unit vector, with cR = sqrt(1 - sr² - sp²). For pitch 30° and roll 0 that row is
            // [0, 0.5, 0.866].
            double tR = sr * sr + sp * sp;
            double cR = 0;
            // When sr² + sp² exceeds 1, for example pitch 60° with roll 60° (0.75 + 0.75 = 1.5),
            // cR stays 0 instead of taking the square root of a negative number.
            if (tR <= 1.0)
            {
                cR = Math.Sqrt(1.0 - tR);
            }

            // The sines alone cannot tell pitch 30° from pitch 150°. The sign of cos(pitch) picks
            // the branch, and the second branch flips the signs that mirror the tilt into the
            // other hemisphere, including cR in [2, 2].
            if ((Math.Cos((Math.PI / 180.0) * dPitch) >= 0.0))// if cos pitch is greater than 0
            {
                // This is the single rotation about a horizontal axis that carries the unit vector
                // [sr, sp, cR] onto the z axis, written with the 1/(1 + cR) terms. The upper-left
                // block is symmetric, and sr = sp = 0 gives the identity.
                transformR1[0, 0] = 1.0 - sr * sr / (cR + 1); transformR1[0, 1] = -sr * sp / (cR + 1.0); transformR1[0, 2] = -sr;
                transformR1[1, 0] = -sr * sp / (cR + 1.0); transformR1[1, 1] = 1.0 - sp * sp / (cR + 1.0); transformR1[1, 2] = -sp;
                transformR1[2, 0] = sr; transformR1[2, 1] = sp; transformR1[2, 2] = cR;
            }
            else
            {
                transformR1[0, 0] = 1.0 - sr * sr / (cR + 1.0); transformR1[0, 1] = -sr * sp / (cR + 1.0); transformR1[0, 2] = sr;
                transformR1[1, 0] = sr * sp / (cR + 1.0); transformR1[1, 1] = sp * sp / (cR + 1.0) - 1; transformR1[1, 2] = -sp;
                transformR1[2, 0] = sr; transformR1[2, 1] = sp; transformR1[2, 2] = -cR;
            }

            // Heading rotation about z, with row 0 = [ch, sh]. For heading 90° the point (1, 0)
            // maps to (0, -1).
            transformR2[0, 0] = (ch); transformR2[0, 1] = (sh);
            transformR2[1, 0] = (-sh); transformR2[1, 1] = (ch);
            tempTranslateMatrix[0, 3] = x;
            tempTranslateMatrix[1, 3] = y;
            tempTranslateMatrix[2, 3] = z;
            // The order T·(R2·R1) tilts a point first, then applies the heading, then adds the
            // offset, so the offsets themselves are never rotated.
            return NMathFunctions.Product(tempTranslateMatrix, NMathFunctions.Product(transformR2, transformR1));
        }

        /// <summary>
        /// Multiplies A * B.  This product
        /// rotates or transforms the coordinate axes of
        /// B to the coordinate axes of A.
        /// 
        /// Using Array Operations:
        /// [ax,ay,az,xa]   [bx, xb]
        /// [ay,by,bz,ya] * [by, yb] = [xc yc]
        /// [az,bz,cz,za]   [bz, zb]
        /// [0, 0, 0, 1 ]   [w0, w1]
        /// </summary>
        /// <param name="A">TransformationHomogeneous A</param>
        /// <param name="B">TransformationHomogeneous B.  This product
        /// rotates or transforms the coordinate axes of
        /// B to the coordinate axes of A</param>
        /// <returns>TransformationHomogeneous AB</returns>
        public static TransformationHomogeneous Product(TransformationHomogeneous A, TransformationHomogeneous B)
        {
            TransformationHomogeneous returnMatrix = new TransformationHomogeneous(NMathFunctions.Product(A as DoubleMatrix, B as DoubleMatrix));
            // Resets the bottom row after every product, so rounding, or an input that is not
            // affine, can never leave anything but 0, 0, 0, 1 there.
            returnMatrix[3, 0] = 0;
            returnMatrix[3, 1] = 0;
            returnMatrix[3, 2] = 0;
            returnMatrix[3, 3] = 1;
            return returnMatrix;
        }
        /// <summary>
        /// Multiplies A * B * C.  This product
        /// rotates A * rotates B * rotates C, does not do nested translations, only final translation
        /// </summary>
        /// <param name="A">TransformationHomogeneous A</param>
        /// <param name="B">TransformationHomogeneous B</param>
        /// <param name="C">TransformationHomogeneous C</param>
        /// <returns>TransformationHomogeneous A * B * C</returns>
        public static TransformationHomogeneous Product(TransformationHomogeneous A, TransformationHomogeneous B, TransformationHomogeneous C)
        {
            // C is multiplied by B first and the result is then multiplied by A; the bottom row is
            // reset the same way as in the two-matrix Product.
            TransformationHomogeneous returnMatrix = new TransformationHomogeneous(NMathFunctions.Product(A, NMathFunctions.Product(B, C)));
            returnMatrix[3, 0] = 0;
            returnMatrix[3, 1] = 0;
            returnMatrix[3, 2] = 0;
            returnMatrix[3, 3] = 1;
            return returnMatrix;
        }

       /// <summary>
        /// Returns the product of the transformation homogeneous matrix 
        /// and a transformation homogeneous vector.
        /// </summary>
        /// <param name="A">TransformationHomogeneous A</param>
        /// <param name="B">A TransformationHomogeneousVector B</param>
        /// <returns>The product A * B.</returns>
        public static TransformationHomogeneousVector Product(TransformationHomogeneous A, TransformationHomogeneousVector B)
        {
            TransformationHomogeneousVector V = new TransformationHomogeneousVector(
                NMathFunctions.Product(A, B));
            // The result always has w = 1, even when B had w = 0 to mark a direction, so a rotated
            // direction comes back marked as a point.
            V[3] = 1;//normalize incase exception
            return V;
        }

        /// <summary>
        /// Uses NMath's general 4x4 inverse rather than a transpose, then resets the bottom row.
        /// For a rotation R with offset t, the result holds the transpose of R and the offset -(R
        /// transposed)·t.
        /// </summary>
        public TransformationHomogeneous Inverse()
        {
            TransformationHomogeneous InvT = new TransformationHomogeneous(NMathFunctions.Inverse(this as DoubleMatrix));
            InvT[3, 0] = 0;
            InvT[3, 1] = 0;
            InvT[3, 2] = 0;
            InvT[3, 3] = 1;
            return InvT;
        }

        /// <summary>
        /// Clear the offsets if this Transformation object is being used for rotation only
        /// </summary>
        public void ClearOffset()
        {
            // Zeroing column 3 removes the translation and leaves the 3x3 rotation block
            // untouched.
            this[0, 3] = 0.0;
            this[1, 3] = 0.0;
            this[2, 3] = 0.0;
            this[3, 3] = 1.0;

        }

        /// <summary>
        /// Gets the x, y and z offsets.
        /// </summary>
        public void GetXYZOffset(out double x, out double y, out double z)
        {
            x = this[0, 3];
            y = this[1, 3];
            z = this[2, 3];
        }
        public IPositionXYZ GetXYZOffset()
        {
            // Returns the same column-3 values as the out overload, wrapped in a PositionXYZ.
            return new PositionXYZ(this[0, 3], this[1, 3], this[2, 3]);
        }

        /// <summary>
        /// Translate by x,y,height to new coordinate system with reference to lodestar
        /// </summary>
        public static void PitchRollHeading(double Pitch, double Roll, double Heading, double x, double y, double height, bool prFirst,
            out double newx, out double newy, out double newheight)
        {
            // Applies the tilt and heading of TransformationHomogeneousMatrix to one point without
            // building matrices. prFirst = true tilts first and then applies the heading, matching
            // the matrix (R2·R1); false applies the heading first (R1·R2). No translation is
            // applied.
            double hdg = (Math.PI / 180.0) * Heading;//convert to radians
            double sh = Math.Sin(hdg);
            double ch = Math.Cos(hdg);
            double headedx;
            double headedy;
            //stage 1 apply heading
            if (prFirst)
            {
                headedx = x;
                headedy = y;
            }
            else
            {
                // Same heading rotation as row 0 and row 1 of R2.
                headedx = (x * ch) + (y * sh);
                headedy = (y * ch) - (x * sh);
            }
            //stage 2 apply pitch and roll
            // roll around x a;
            double sp = Math.Sin((Math.PI / 180.0) * Pitch);
            // The roll sine is negated, as in TransformationHomogeneousMatrix, so both produce the
            // same tilt.
            double sr = -Math.Sin((Math.PI / 180.0) * Roll);
            // When sp² + sr² exceeds 1, cR is held at 0, as in TransformationHomogeneousMatrix.
            double cR = Math.Sqrt(Math.Max(0.0, 1.0 - Math.Pow(sp, 2) - Math.Pow(sr, 2)));
            double A = cR + 1;
            double x2;
            double y2;
            if ((Math.Cos((Math.PI / 180.0) * Pitch) >= 0.0))// if cos pitch is greater than 0
            {
                // Each line is one row of R1 (first branch) multiplied by (headedx, headedy,
                // height); A = 1 + cR.
                x2 = headedx * (1.0 - Math.Pow(sr, 2) / A) - headedy * sr * sp / A - height * sr;
                y2 = headedy * (1.0 - Math.Pow(sp, 2) / A) - headedx * sp * sr / A - height * sp;
                newheight = headedx * sr + headedy * sp + height * cR;
            }
            else
            {
                // Uses the rows of R1's second branch, for when cos(pitch) is negative.
                x2 = headedx * (1.0 - Math.Pow(sr, 2) / A) - headedy * sr * sp / A + height * sr;
                y2 = headedy * (Math.Pow(sp, 2) / A - 1.0) + headedx * sp * sr / A - height * sp;
                newheight = headedx * sr + headedy * sp - height * cR;
            }


            if (prFirst)
            {

                // The heading is applied last here, so the result matches the rotation part of
                // TransformationHomogeneousMatrix for the same angles.
                newx = x2 * ch + y2 * sh;//back to east north
                newy = y2 * ch - x2 * sh;//back to east north
            }
            else
            {
                newx = x2;
                newy = y2;
            }
        }

        /// <summary>
        /// Decomposes the received right-hand orthogonal positive definite 
        /// rotation matrix into pitch, roll, and heading angles for the object 
        /// described by the matrix.
        /// </summary>
        public void UnPitchRollHeading(out double Pitch, out double Roll, out double Heading)
        {
            double sinR;
            double sinP;
            double dHorizExtent;
            double cosP;
            double cosR;
            double cosRcosP;
            double sinHcosP;
            double cosHcosP;

            DoubleMatrix m = this;
            // For matrices built by TransformationHomogeneousMatrix, row 2 equals R1's row [sr,
            // sp, cR], because neither the heading nor the translation changes it. Hence roll =
            // -asin(sr) and pitch = asin(sp), with pitch limited to -90..90 at this point.
            Roll = -System.Math.Asin(m[2, 0]) * 180.0 / System.Math.PI;
            Pitch = System.Math.Asin(m[2, 1]) * 180.0 / System.Math.PI;
            // The horizontal extent sr² + sp² is zero only for a level matrix. In that case the
            // matrix is R2 alone, so [0, 0] = cos and [0, 1] = sin of the heading are read
            // directly in the else branch.
            dHorizExtent = System.Math.Pow((m[2, 0]), 2) + System.Math.Pow((m[2, 1]), 2);
            if (dHorizExtent > 0)
            {
                // m[2, 2] holds +cR, or -cR when cos(pitch) was negative. In that case pitch is
                // mirrored: asin 30° becomes 150°, and -30° becomes 210°, which wraps to -150°.
                if (m[2, 2] >= 0.0)
                {
                    // m[0, 2] and m[1, 2] are the heading rotation applied to (-sr, -sp).
                    // Combining them with sr and sp and dividing by the extent leaves exactly
                    // cos(heading) and sin(heading) for the heading used to build the matrix.
                    cosHcosP = (-m[2, 0] * m[0, 2] - m[2, 1] * m[1, 2]) / dHorizExtent;
                    sinHcosP = (m[2, 0] * m[1, 2] - m[2, 1] * m[0, 2]) / dHorizExtent;
                }
                else
                {
                    Pitch = 180.0 - Pitch;
                    Pitch = fmod(Pitch + 180.0, 360.0) - 180.0;
                    cosHcosP = (m[2, 0] * m[0, 2] - m[2, 1] * m[1, 2]) / dHorizExtent;
                    sinHcosP = (-m[2, 0] * m[1, 2] - m[2, 1] * m[0, 2]) / dHorizExtent;
                }
            }
            else
            {
                cosHcosP = m[0, 0];
                sinHcosP = m[0, 1];
            }

            // Solve for heading.
            Heading = System.Math.Atan2(sinHcosP, cosHcosP) * 180.0 / System.Math.PI;
            // Maps Atan2's -180..180 output into 0..360.
            Heading = ((Heading) + 360.0) % 360.0;
        }


        /// <summary>
        /// Local to C# implementation of C++ Standard library fmod(floating point modulus)
        /// </summary>
        public static double fmod(double x, double y)
        {
            // Truncation keeps the sign of x, so fmod(-30, 360) = -30 and fmod(390, 360) = 30; y =
            // 0 gives NaN.
            return y == 0 ? Double.NaN : x - y * Math.Truncate(x / y);
        }

        /// <summary>
        /// Inverts a pitch, roll and heading orientation.
        /// </summary>
        public static PitchRollHeading InvertOrientation(IPitchRollHeading pitchRollHeading)
        {
            // The angles are negated as in the interface constructor, the matrix is inverted, and
            // the result is decomposed and negated back. The heading formula (-h + 540) % 360 -
            // 180 puts it in -180..180; for example h = 90 gives -90.
            TransformationHomogeneous inverseTransform = new TransformationHomogeneous(-1.0 * pitchRollHeading.Pitch, -1.0 * pitchRollHeading.Roll, -1.0 * pitchRollHeading.Heading, 0.0, 0.0, 0.0).Inverse() as TransformationHomogeneous;

            double pitch, roll, heading;
            inverseTransform.UnPitchRollHeading(out pitch, out roll, out heading);
            return new PitchRollHeading(-1.0 * pitch, -1.0 * roll, ((-1 * heading + 360.0 + 180) % 360) - 180);//normalize by -180 to 180 instead of default
        }
    }
}
