/*
 * Straight-line estimates between two timestamped samples, for double and for CommonTime values;
 * equal sample times return the later value, which avoids dividing by zero.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable]
    public class InterpolationHelper
    {
        #region Public Methods

        public static double LinearInterpolator(InstrumentTime NewObservationTime,
                                                InstrumentTime prevTimeStamp,
                                                double prevValue,
                                                InstrumentTime nextTimeStamp,
                                                double nextValue)
        {
            if (prevTimeStamp != nextTimeStamp)
            {
                // Example: 2.0 at tick 100 and 4.0 at tick 200, asked at tick 150, give 2.0 + 2.0
                // * 50 / 100 = 3.0; times outside the pair extend the line.
                return prevValue + (nextValue - prevValue) * (NewObservationTime.Ticks - prevTimeStamp.Ticks) / (nextTimeStamp.Ticks - prevTimeStamp.Ticks);
            }
            return nextValue;
        }

        public static CommonTime LinearInterpolator(InstrumentTime NewObservationTime,
                                                    InstrumentTime prevTimeStamp,
                                                    CommonTime prevValue,
                                                    InstrumentTime nextTimeStamp,
                                                    CommonTime nextValue)
        {
            if (prevTimeStamp != nextTimeStamp)
            {
                double valueSpan = nextValue.Ticks - prevValue.Ticks;
                double elapsed = NewObservationTime.Ticks - prevTimeStamp.Ticks;
                // The span is scaled in double and truncated toward zero: value ticks 1000 to 2000
                // over times 0 to 10, asked at 3, give offset 300 and result 1300.
                long offset = (long)(valueSpan * elapsed / (nextTimeStamp.Ticks - prevTimeStamp.Ticks));
                return new CommonTime(prevValue.Ticks + offset);
            }
            return nextValue;
        }

        #endregion
    }
}
