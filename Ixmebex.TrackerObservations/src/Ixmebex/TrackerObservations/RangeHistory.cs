using System;
using Ixmebex.Helpers;

namespace Ixmebex.TrackerObservations
{
  /// <summary>
  /// Holds one remembered range, the time it is valid for, and a count of missed replies.
  /// </summary>
  public class RangeHistory
  {
    public int NoReplyCount;
    public PCInstrumentTime ValidityTime = PCInstrumentTime.MinValue;
    public TimeSpan Range = TimeSpan.MinValue;

    public RangeHistory(TimeSpan dRange, PCInstrumentTime time)
    {
      Range = dRange;
      ValidityTime = time;
      // The constructor overwrites the field initial values and sets the reply count back to zero.
      NoReplyCount = 0;
    }
  }
}
