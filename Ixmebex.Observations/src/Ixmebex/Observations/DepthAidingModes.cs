/*
 * Bit flags that combine, e.g. Measurement | Manual is 0x03, while None is zero.
 */
using System;

namespace Ixmebex.Observations
{
    ///<summary>
    ///   The Enumeration of depth aiding modes
    ///</summary>
	[Flags]
	public enum DepthAidingModes : uint
	{
		None      = 0x00,
		Measurement   = 0x01,
		Manual   = 0x02,
		Barometer = 0x04,
		Velocity = 0x08
	}
}
