/*
 * Lists PRH calibration states; Unknown is pinned at -1 so the rest number upward from 0.
 */
namespace Ixmebex.UI
{
  #region public enum PRHCalibrationState

  /// <summary>
  /// PRH Calibration States.
  /// </summary>
  public enum PRHCalibrationState
  {
    /// <summary>
    /// State is unknown.
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Calibration has started.
    /// </summary>
    Started,

    /// <summary>
    /// Waiting to calibrate.
    /// </summary>
    Calibrating,

    /// <summary>
    /// Calibration has stopped.
    /// </summary>
    Stopped,

    /// <summary>
    /// Progress takes the value 3.
    /// </summary>
    Progress,

    /// <summary>
    /// Complete takes the value 4, the highest.
    /// </summary>
    Complete
  }

  #endregion public enum PRHCalibrationState
}
