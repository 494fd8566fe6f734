/*
 * Lists the trigger detection choices, Positive then Negative, as a new object array on each call,
 * so callers can change the array safely.
 */
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.TODInterface
{
  /// <summary>
  /// This class implements helpers for the TOD interface.
  /// </summary>
  public class TODHelpers
  {
    /// <summary>
    /// Returns a list of the available trigger types.
    /// </summary>
    public static object[] GetTriggerTypes()
    {
      return new object[] { TriggerDetection.Positive,
                                TriggerDetection.Negative };
    }
  }
}
