/*
 * Holds a fixed snapshot of the SNTP client state: the PC's offset in milliseconds, the update
 * rate in seconds, and the time of the update. All three are set once in the constructor and
 * cannot change afterwards.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.TODInterface
{
  /// <summary>
  /// Provides information relating to the SNTP client status.
  /// </summary>
  public class SntpInfo
  {
    /// <summary>
    /// Gets the offset of the PC from the SNTP time source.
    /// </summary>
    public double OffsetInMs
    {
      get;
    }

    /// <summary>
    /// Gets the time of the last update.
    /// </summary>
    public DateTime TimeOfUpdate
    {
      get;
    }

    /// <summary>
    /// Gets the rate of updates.
    /// </summary>
    public double UpdateRateInSec
    {
      get;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SntpInfo"/> class.
    /// </summary>
    /// <param name="offsetInMs">The determined offset.</param>
    /// <param name="updateRateInSec">The rate of updates.</param>
    /// <param name="timeOfUpdate">The time of the update.</param>
    public SntpInfo(double offsetInMs, double updateRateInSec, DateTime timeOfUpdate)
    {
      // Parameters come in the order offset, rate, time, which differs from the order the
      // properties are assigned in.
      OffsetInMs = offsetInMs;
      TimeOfUpdate = timeOfUpdate;
      UpdateRateInSec = updateRateInSec;
    }

    /// <inheritdoc />
    public override string ToString() => $"SNTP Info: Offset:{OffsetInMs}ms";
  }
}
