/*
 * Quaternion with vector part X, Y, Z and scalar W. It is built from components, from an axis and
 * an angle, or from a rotation matrix, and converts back to a TransformationHomogeneous. Vectors
 * are rotated by q·v·q*, and Slerp and Lerp interpolate between orientations. Equality compares
 * each component within Epsilon. Several members assume unit length: Invert returns only the
 * conjugate, and the angle properties take Acos of W directly.
 */
using System;
using CenterSpace.NMath.Core;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Quaternions class exposes a Quaternion object with associated operation
    /// members
    /// </summary>
    public class Quaternion
    {
        // Define machine epsilon at which numbers are assumed to be equal
        public static readonly double Epsilon = 1.0e-10;
        // member definitions of the quaternion
        double m_X;
        double m_Y;
        double m_Z;
        double m_W;

        /// <summary>
        /// Vector part of quaternion, i component
        /// </summary>
        public double X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        /// <summary>
        /// Vector part of quaternion, j component
        /// </summary>
        public double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        /// <summary>
        /// Vector part of quaternion, k component
        /// </summary>
        public double Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        /// <summary>
        /// Scalar part of quaternion
        /// </summary>
        public double W
        {
            get { return m_W; }
            set { m_W = value; }
        }

        /// <summary>
        /// Return the angle of rotation in radians
        /// </summary>
        public double RotationAngleRadians
        {
            // Valid only for a unit quaternion: W = 0.7071 gives 90°. The result lies in 0..2π,
            // and W outside [-1, 1] gives NaN.
            get { return (2.0 * Math.Acos(W)); }
        }

        /// <summary>
        /// Return the angle of rotation in degrees
        /// </summary>
        public double RotationAngleDegrees
        {
            get { return (2.0 * Math.Acos(W) * 180.0 / Math.PI); }
        }

        /// <summary>
        /// Rotation axis vector
        /// </summary>
        public DoubleVector Axis
        {
            get
            {
                // sin(acos(W)) equals sqrt(1 - W²), the vector-part length of a unit quaternion.
                // For the identity (W = 1) it is 0, and the unscaled (0, 0, 0) is returned instead
                // of dividing by zero.
                Double len = Math.Sin(2.0 * Math.Acos(W) / 2.0);
                DoubleVector ax = new DoubleVector(3);
                ax[0] = X;
                ax[1] = Y;
                ax[2] = Z;
                if (len > Epsilon) {
                   ax[0] /= len;
                   ax[1] /= len;
                   ax[2] /= len;
                }
                return ax;
            }
        }

        /// <summary>
        /// Returns TRUE if Euclidean norm = 1
        /// Returns FALSE otherwise
        /// </summary>
        public bool IsNormalized
        {
            get
            {
                // The length must be within Epsilon of 1; no components are changed.
                if (Math.Abs(Math.Sqrt(X * X + Y * Y + Z * Z + W * W) - 1.0) < Epsilon)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Constructor - General asignment
        /// </summary>
        public Quaternion()
        {
        }

        /// <summary>
        /// Constructor - Component assignment
        /// </summary>
        /// <param name="x">X component of quaternion</param>
        /// <param name="y">Y component of quaternion</param>
        /// <param name="z">Z component of quaternion</param>
        /// <param name="w">W component of quaternion</param>
        public Quaternion(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Constructor - Axis and rotation angle assignment
        /// </summary>
        /// <param name="axis">Rotation axis</param>
        /// <param name="rotationDegrees">Rotation angle in degrees</param>
        public Quaternion(DoubleVector axis, double rotationDegrees)
        {
            // The axis is expected to be unit length. Normalize rescales the whole quaternion, so
            // a longer axis changes the angle: axis (0, 0, 2) with 90° ends with W ≈ 0.447, about
            // 127°.
            if (axis.Length != 3)
            {
                throw new System.ArgumentException(
                    "The dimension of the DoubleVector: \"axis\" must be 3");
            }
            // Quaternions use half the rotation angle: 90° gives sin 45° on the axis and cos 45°
            // for W.
            Double rot = rotationDegrees * Math.PI / 180.0;
            Double halfRotSin = Math.Sin(rot / 2.0);
            X = halfRotSin * axis[0];
            Y = halfRotSin * axis[1];
            Z = halfRotSin * axis[2];
            W = Math.Cos(rot / 2.0);
            this.Normalize();
        }

        /// <summary>
        /// Constructor - Matrix assignment
        /// </summary>
        /// <param name="m"></param>
        public Quaternion(DoubleMatrix m)
        {
            // The fields are passed as out arguments directly because properties cannot be passed
            // by reference.
            CalculateQuaternionFromMatrix(m, out m_X, out m_Y, out m_Z, out m_W);
        }

        /// <summary>
        /// This function is intended to be called to generate unit quaternions,
        /// but is available for general normalization
        /// </summary>
        public void Normalize()
        {
            // A quaternion of length at most Epsilon, such as (0, 0, 0, 0), is left unchanged
            // rather than divided by zero.
            Double length = Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            if (length > Epsilon)
            {
                m_X /= length;
                m_Y /= length;
                m_Z /= length;
                m_W /= length;
            }
        }

        /// <summary>
        /// This function returns the left-handed transformation matrix as generated
        /// from the internal quaternion representation of orientation
        /// </summary>
        public TransformationHomogeneous ToMatrix()
        {
            // Normalize changes this instance, so the caller's quaternion is unit length
            // afterwards.
            TransformationHomogeneous M = null;
            // normalize first - for the benefit of the caller
            Normalize();
            // Calculate the matrix
            CalculateMatrixFromQuaternion(X, Y, Z, W, out M);
            return M;
        }

        /// <summary>
        /// Return the conjugate of the quaternion
        /// </summary>
        /// <returns></returns>
        public Quaternion Conjugate()
        {
            return new Quaternion(-X, -Y, -Z, W);
        }

        /// <summary>
        /// Return the quaternion inverse
        /// </summary>
        /// <returns></returns>
        public Quaternion Invert()
        {
            // Equals the inverse only for a unit quaternion; otherwise a true inverse would also
            // be divided by the squared length.
            return Conjugate();
        }

        /// <summary>
        /// Rotate point vector v by the current unit quaternion
        /// Input v must be 3x1 matrix
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public DoubleVector RotationOperator(DoubleVector v)
        {
            // Reads only v[0..2] and treats them as a pure quaternion with W = 0. For a unit
            // quaternion the product's W is zero and only X, Y, Z are returned.
            Quaternion vq = new Quaternion(v[0], v[1], v[2], 0.0);
            Quaternion result = this * vq * this.Conjugate();
            DoubleVector vr = new DoubleVector(3);
            vr[0] = result.X;
            vr[1] = result.Y;
            vr[2] = result.Z;
            return vr;
        }

        /// <summary>
        /// product of this quaternion with q
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        public Double Dot(Quaternion q)
        {
            // Four-component dot product; for unit quaternions it is the cosine of half the angle
            // between the two rotations.
            return (X * q.X + Y * q.Y + Z * q.Z + W * q.W);
        }

        /// <summary>
        /// Return boolean true if this Quaternion is equalt to obj
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            Quaternion q = obj as Quaternion;
            // This cast comparison goes through operator ==, which returns true for a null
            // right-hand side only when the left is null as well.
            if (q == (Quaternion)null) return false;
            if ((object)this == (object)q) return true; // check reference equality
            // Each component may differ by less than Epsilon. q and -q encode the same rotation
            // but compare unequal.
            if (Math.Abs(this.X - q.X) < Epsilon &&
                Math.Abs(this.Y - q.Y) < Epsilon &&
                Math.Abs(this.Z - q.Z) < Epsilon &&
                Math.Abs(this.W - q.W) < Epsilon) return true;
            return false;
        }

        /// <summary>
        /// Hash function override
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equals compares within Epsilon, which is not transitive, so no component-based hash
            // can agree with it; every quaternion hashes alike.
            return 0;
        }

        /// <summary>
        /// Return a string representation of a quaternion
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            String s = String.Format("X={0:F4}, Y={1:F4}, Z={2:F4}, W={3:F4}",
                this.X, this.Y, this.Z, this.W);
            return s;
        }

        /// <summary>
        /// Operational members
        /// </summary>
        /// <param name="q"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static Quaternion operator *(Quaternion q, double scale)
        {
            return new Quaternion(q.X * scale, q.Y * scale, q.Z * scale, q.W * scale);
        }

        public static Quaternion operator *(double scale, Quaternion q)
        {
            return new Quaternion(q.X * scale, q.Y * scale, q.Z * scale, q.W * scale);
        }

        /// <summary>
        /// Hamilton product; the order matters, so q1·q2 is generally not q2·q1.
        /// </summary>
        public static Quaternion operator *(Quaternion q1, Quaternion q2)
        {
            return new Quaternion
            {
                W = q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z,
                X = q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y,
                Y = q1.W * q2.Y - q1.X * q2.Z + q1.Y * q2.W + q1.Z * q2.X,
                Z = q1.W * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.W
            };
        }

        public static Quaternion operator +(Quaternion q1, Quaternion q2)
        {
            return new Quaternion
            {
                X = q1.X + q2.X,
                Y = q1.Y + q2.Y,
                Z = q1.Z + q2.Z,
                W = q1.W + q2.W
            };
        }

        public static Quaternion operator -(Quaternion q1, Quaternion q2)
        {
            return new Quaternion
            {
                X = q1.X - q2.X,
                Y = q1.Y - q2.Y,
                Z = q1.Z - q2.Z,
                W = q1.W - q2.W
            };
        }

        public static bool operator ==(Quaternion q1, Quaternion q2)
        {
            // object.Equals is used for the null checks so this operator is not called
            // recursively. Both null gives true; only q1 null gives q2.Equals(null), which is
            // false.
            if (!object.Equals(q1, null))
                return q1.Equals(q2);
            if (object.Equals(q2, null))
                return true;
            return q2.Equals(q1);
        }

        public static bool operator !=(Quaternion q1, Quaternion q2)
        {
            return !(q1 == q2);
        }

        /// <summary>
        /// Negation gives the same rotation and is used by Slerp to take the shorter path.
        /// </summary>
        public static Quaternion operator -(Quaternion q)
        {
            return new Quaternion(-q.X, -q.Y, -q.Z, -q.W);
        }

        public static DoubleVector RotationOperator(Quaternion q, DoubleVector v)
        {
            if (q == (Quaternion)null || (object)v == null)
                throw new System.ArgumentException("One or both q or v are null");

            return q.RotationOperator(v);
        }

        /// <summary>
        /// This spherical interpolation function takes start (qA) and end (qB) quaternions,
        /// and a t value 0 <= t <= 1, and returns an interpolated quaternion
        /// </summary>
        /// <param name="qA"></param>
        /// <param name="qB"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Quaternion Slerp(Quaternion qA, Quaternion qB, double t)
        {
            Quaternion qr = null;
            if (qA == (Quaternion)null || qB == (Quaternion)null)
                throw new System.ArgumentException("One or both qA or qB are null");

            if ((t < 0.0) || (t > 1.0))
            {
                throw new System.ArgumentException(
                    "t < 0 or t > 1.0 is not allowed");
            }

            // calculate the cosine of the angle
            Double cosHalfTheta = qA.Dot(qB);
            // A negative dot product means the interpolation would take the long way round, so qA
            // is replaced by -qA, which encodes the same rotation.
            if (cosHalfTheta < 0.0)
            {
                qA = -qA;
                cosHalfTheta = qA.Dot(qB);
            }
            // angle between quaternions in radians
            Double theta = Math.Acos(cosHalfTheta);
            // theta is the angle between the quaternions in four dimensions, half the rotation
            // angle between the orientations.
            Double sinTheta = Math.Sin(theta);

            // When the two are nearly parallel, sin(theta) is near zero, and qA is returned for
            // any t. If qA was not negated, that is the caller's own object.
            if (Math.Abs(sinTheta) > Epsilon)
            {
                // interpolate
                Double s1 = Math.Sin((1 - t) * theta) / sinTheta;
                // Identity and 90° about z (0, 0, 0.7071, 0.7071) have dot 0.7071, so theta is
                // 45°. At t = 0.5 both weights are 0.3827 / 0.7071 = 0.541, giving (0, 0, 0.383,
                // 0.924), which is 45° about z.
                Double s2 = Math.Sin(t * theta) / sinTheta;
                qr = s1 * qA + s2 * qB;
                // normalize
                qr.Normalize();
            }
            else
            {
                qr = qA;
            }
            return qr;
        }

        /// <summary>
        /// This linear interpolation function takes start (qA), end (qB), and a
        /// t value 0 <= t <= 1, and returns an interpolated quaternion
        /// </summary>
        /// <param name="qA"></param>
        /// <param name="qB"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Quaternion Lerp(Quaternion qA, Quaternion qB, double t)
        {
            if (qA == (Quaternion)null || qB == (Quaternion)null)
                throw new System.ArgumentException("One or both qA or qB are null");

            if ((t < 0.0) || (t > 1.0))
            {
                throw new System.ArgumentException(
                    "t < 0 or t > 1.0 is not allowed");
            }
            double t_comp = 1.0 - t;
            // Unlike Slerp there is no sign flip, so if qB ≈ -qA the blend nears zero length and
            // Normalize leaves it unchanged.
            Quaternion qr = t_comp * qA + t * qB;
            qr.Normalize();
            return qr;
        }

        /// <summary>
        /// Creates a quaerternion that when pre-multiplied the first quaternion
        /// results in the second quaternion.
        /// Result = qB = qA * qA'
        /// </summary>
        /// <param name="qA">First quaternion</param>
        /// <param name="qB">Second quaternion</param>
        /// <returns>Quaternion A'</returns>
        public static Quaternion TransitionPreMultiplier(Quaternion qA, Quaternion qB)
        {
            Quaternion qrtn = null;

            if (qA == (Quaternion)null || qB == (Quaternion)null)
                throw new System.ArgumentException("One or both qA or qB are null");

            // Inputs equal within Epsilon return an exact identity (W = 1) instead of a product
            // rounded near it.
            if (qA == qB)
            {
                // Return zero rotation as the input quaternions are the same
                qrtn = new Quaternion(0.0, 0.0, 0.0, 1.0);
            }
            else
            {
                // qB·qA⁻¹, so for unit quaternions the result multiplied by qA gives qB.
                qrtn = qB * qA.Invert();
                qrtn.Normalize();
            }
            return qrtn;
        }

        /// <summary>
        /// Creates a quaerternion that when post-multiplied the first quaternion
        /// results in the second quaternion.
        /// Result = qB = qA' * qA
        /// </summary>
        /// <param name="qA">First quaternion</param>
        /// <param name="qB">Second quaternion</param>
        /// <returns>Quaternion A'</returns>
        public static Quaternion TransitionPostMultiplier(Quaternion qA, Quaternion qB)
        {
            Quaternion qrtn = null;

            if (qA == (Quaternion)null || qB == (Quaternion)null)
                throw new System.ArgumentException("One or both qA or qB are null");

            if (qA == qB)
            {
                // Return zero rotation as the input quaternions are the same
                qrtn = new Quaternion(0.0, 0.0, 0.0, 1.0);
            }
            else
            {
                // qA⁻¹·qB, so for unit quaternions qA multiplied by the result gives qB.
                qrtn = qA.Invert() * qB;
                qrtn.Normalize();
            }
            return qrtn;
        }

        /// <summary>
        /// Fills the 3x3 block of an identity, so the translation is zero. The layout is the
        /// transpose of the matrix that RotationOperator applies: 90° about z (Z = W = 0.7071)
        /// gives M[0, 1] = 1, mapping (0, 1, 0) to (1, 0, 0).
        /// </summary>
        private void CalculateMatrixFromQuaternion(double X, double Y, double Z, double W, out TransformationHomogeneous M)
        {
            M = new TransformationHomogeneous();
            M[0, 0] = 1.0 - 2.0 * Y * Y - 2.0 * Z * Z;
            M[0, 1] = 2.0 * X * Y + 2.0 * W * Z;
            M[0, 2] = 2.0 * X * Z - 2.0 * W * Y;

            M[1, 0] = 2.0 * X * Y - 2.0 * W * Z;
            M[1, 1] = 1.0 - 2.0 * X * X - 2.0 * Z * Z;
            M[1, 2] = 2.0 * Y * Z + 2.0 * W * X;

            M[2, 0] = 2.0 * X * Z + 2.0 * W * Y;
            M[2, 1] = 2.0 * Y * Z - 2.0 * W * X;
            M[2, 2] = 1.0 - 2.0 * X * X - 2.0 * Y * Y;
        }

        /// <summary>
        /// Rotation matrix to quaternion.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        /// <param name="W"></param>
        private void CalculateQuaternionFromMatrix(DoubleMatrix matrix, out Double X, out Double Y, out Double Z, out Double W)
        {
            Double m00 = matrix[0, 0];
            Double m01 = matrix[0, 1];
            Double m02 = matrix[0, 2];
            Double m10 = matrix[1, 0];
            Double m11 = matrix[1, 1];
            Double m12 = matrix[1, 2];
            Double m20 = matrix[2, 0];
            Double m21 = matrix[2, 1];
            Double m22 = matrix[2, 2];
            // calculate the trace of the matrix T
            Double T = 0.25 * (1.0 + m00 + m11 + m22);

            // Calculation
            if (T > Epsilon)
            {
                // For the layout written by CalculateMatrixFromQuaternion, (1 + trace) / 4 = W².
                // The differences of mirrored entries are 4·W times each vector component; for
                // example m12 - m21 = 4WX.
                W = Math.Sqrt(T);
                X = (m12 - m21) / (4.0 * W);
                Y = (m20 - m02) / (4.0 * W);
                Z = (m01 - m10) / (4.0 * W);
            }
            else
            {
                // When W is near zero (a 180° rotation), -(m11 + m22) / 2 = X² for a unit
                // quaternion, and the off-diagonal entries 2XY and 2XZ give Y and Z.
                W = 0.0;
                T = -0.5 * (m11 + m22);
                if (T > Epsilon)
                {
                    X = Math.Sqrt(T);
                    Y = m01 / (2 * X);
                    Z = m02 / (2 * X);
                }
                else
                {
                    X = 0.0;
                    // With W and X both near zero, m22 = 1 - 2Y², so (1 - m22) / 2 = Y². If that
                    // is also near zero, the rotation is taken to be about z.
                    T = 0.5 * (1 - m22);
                    if (T > Epsilon)
                    {
                        Y = Math.Sqrt(T);
                        Z = m12 / (2 * Y);
                    }
                    else
                    {
                        Y = 0.0;
                        Z = 1.0;
                    }
                }
            }
        }
    }
}
