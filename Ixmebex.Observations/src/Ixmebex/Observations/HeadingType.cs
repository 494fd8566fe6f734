/*
 * North reference of a heading: default(HeadingType) is True, while Unknown is -1.
 */
using System;

namespace Ixmebex.Observations
{
    ///<summary>
    ///   Enumerator for Heading Type
    ///</summary>
	public enum HeadingType : int
	{
		Unknown = -1,
		True = 0,
		Magnetic = 1,
		Grid = 2,
		Compass = 3,
		Gyro = 4,
		DeadReckoned = 5,
		External = 6,
		Measured = 7,
		Standard = 8
	}
}
