/*
 * Pairs a 3D position with its variance and keeps a running sum, StateSum, that callers add to
 * through StateSumAdd. Position and variance can be given at construction or set later through the
 * properties. The sum always starts at zero and has no reset, so each instance keeps accumulating
 * for its whole life.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// A paired set of 3D position and variance data.
    /// </summary>
    public class PositionAndVariance
    {
        #region Private Members
        PositionXYZ m_Position;
        PositionXYZ m_Variance;
        /// <summary>
        /// Left unassigned, so it starts at 0.0 under either constructor.
        /// </summary>
        double m_dStateSum;
        #endregion
        
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PositionAndVariance()
        {
            
        }

        /// <summary>
        /// Constructor with position and variance initialisation.
        /// </summary>
        /// <param name="position">Type of <see cref="PositionXYZ"/></param>
        /// <param name="variance">Type of <see cref="PositionXYZ"/></param>
        public PositionAndVariance(PositionXYZ position, PositionXYZ variance)
        {
            m_Position = position;
            m_Variance = variance;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get/Set the position
        /// </summary>
        public PositionXYZ Position
        {
            get => m_Position;
            set => m_Position = value;
        }

        /// <summary>
        /// Get/Set the position variance.
        /// </summary>
        public PositionXYZ Variance
        {
            get => m_Variance;
            set => m_Variance = value;
        }

        /// <summary>
        /// Get the state value in use.
        /// </summary>
        public double StateSum => m_dStateSum;
        #endregion

        #region Public Methods

        /// <summary>
        /// Add to the current value.
        /// </summary>
        /// <param name="a">double</param>
        public void StateSumAdd(double a)
        {
            // Example: StateSumAdd(1.5) then StateSumAdd(-0.5) leaves StateSum at 1.0; a NaN
            // argument makes the sum NaN from then on.
            m_dStateSum += a;
        }
        #endregion
        
        
    }
}
