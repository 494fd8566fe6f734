/*
 * Carries why a scale changed, plus a guide's pixel position and value; the constructor sets only
 * Reason.
 */
using System;

namespace Ixmebex.UIControls
{



	[Serializable]
	public class ScaleChangedEventArgs
	{
		public ScaleChangeReason Reason;
		public int GuideClientPixelPosition;
		public double GuideValueUnits;

		public ScaleChangedEventArgs(ScaleChangeReason r)
		{
			Reason = r;
		}
	}
}
