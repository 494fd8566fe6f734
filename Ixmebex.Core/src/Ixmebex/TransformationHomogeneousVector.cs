/*
 * Four-element NMath vector that pairs with TransformationHomogeneous: the x, y, z constructor
 * marks a point with a last element of 1, and TransformationHomogeneous.Product wraps its results
 * in this type.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace Ixmebex
{
    /// <summary>
    /// A four element array representing a vector in 3D space.  It is intended to be
    /// used with a 4x4 homogeneous transformation matrix.
    /// 
    /// The fourth element is 1 for a vector representing an object which can be 
    /// offset and rotated by homogeneous transformation matrix multiplication.
    /// 
    /// The fourth element is 0 for a vector representing an object which can only
    /// be rotated by homogeneous transformation matrix multiplication.
    /// 
    /// Implementation of a DoubleVector which is derived from the CenterSpace Software
    /// C#.NET NMath Vector Library (http://www.centerspace.net/products/nmath/).
    /// </summary>
    [Serializable()]
    public class TransformationHomogeneousVector : DoubleVector
    {
        /// <summary>
        /// Wraps V's contents without checking that there are four elements or that the last one is
        /// 0 or 1; TransformationHomogeneous.Product uses it to wrap the NMath product.
        /// </summary>
        public TransformationHomogeneousVector(DoubleVector V) : base(V)
        {
        }

        public TransformationHomogeneousVector(double x, double y, double z) : base(4)
        {
            this[0] = x;
            this[1] = y;
            this[2] = z; 
            // A last element of 1 lets the offset column of a TransformationHomogeneous move the
            // point. A direction needs this element set to 0 after construction, and Product
            // resets it to 1 on output.
            this[3] = 1;
        }

        /// <summary>
        /// Initializes a new instance of the TransformationHomogeneousVector class 
        /// that can be serialized.
        /// </summary>
        /// <param name="si">The SerializationInfo to populate with the data.</param>
        /// <param name="context">The source or destination for the serialized stream.</param>
        public TransformationHomogeneousVector(SerializationInfo si,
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

    }
}
