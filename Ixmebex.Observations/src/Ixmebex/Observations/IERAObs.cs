/*
 * Riser and stack angle readings in degrees on X and Y, with a validity flag per angle and a type
 * saying which ram angle the reading relates to.
 */
using System;

namespace Ixmebex.Observations
{
    ///<summary>
    ///ERA data base class
    ///</summary>
    public interface IERAObs : IDataItem
    {
        /// <summary>
        /// Riser Angle measured in degrees [XAxis]
        /// </summary>
        double RiserAngleX { get; set; }

        /// <summary>
        /// Riser Angle measured in degrees [YAxis]
        /// </summary>
        double RiserAngleY { get; set; }

        /// <summary>
        /// Stack Angle measured in degrees [XAxis]
        /// </summary>
        double StackAngleX { get; set; }

        /// <summary>
        /// Stack Angle measured in degrees [YAxis]
        /// </summary>
        double StackAngleY { get; set; }

        /// <summary>
        /// There is one flag per angle, so a reading may carry valid riser angles while its stack
        /// angles are invalid.
        /// </summary>
        bool RiserAngleXValid { get; set; }
        bool RiserAngleYValid { get; set; }
        bool StackAngleXValid { get; set; }
        bool StackAngleYValid { get; set; }

        /// <summary>
        /// Enumerates whether measurement relates to ERA(Yellow), or SRA, IRA(Blue)
        /// </summary>
        ERAType Type { get; set; }
    }
}
