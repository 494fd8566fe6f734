/*
 * Carries the reason a scale changed, plus an optional guide position in client pixels and in
 * value units.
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
            this.Reason = r;
        }
    }
}
