/*
 * Passes a time-of-day reading to event handlers: the source device's UID, the decoded time, its
 * difference from local time, and a sync flag. All four are fixed in the constructor and are
 * read-only afterwards.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.TODInterface
{
  /// <summary>
  /// Defines EventArgs arguments that are passed when a string is received from a TOD.
  /// </summary>  
  [Serializable()]
  public class TODTimeStringEventArgs : EventArgs
  {
    private DateTime m_dtDateTime;
    private DeviceUID m_DeviceUID;
    private TimeSpan m_difference;
    private bool m_bTimeSynced;

    /// <summary>
    /// Initialises a new instance of the <see cref="TODTimeStringEventArgs"/> class.
    /// </summary>
    /// <param name="deviceUID"></param>
    /// <param name="dtDateTime"></param>
    /// <param name="latestTimeDifference"></param>
    /// <param name="timeSynced"></param>
    public TODTimeStringEventArgs(DeviceUID deviceUID, DateTime dtDateTime, TimeSpan latestTimeDifference, bool timeSynced)
    {
      m_DeviceUID = deviceUID;
      m_dtDateTime = dtDateTime;
      m_difference = latestTimeDifference;
      // Stored exactly as passed. This class does no tolerance comparison of its own, so
      // TimeSynced means whatever the raiser decided.
      m_bTimeSynced = timeSynced;
    }

    /// <summary>
    /// The device UID.
    /// </summary>
    public DeviceUID UID
    {
      get => m_DeviceUID;
    }

    /// <summary>
    /// Gets the TOD time.
    /// </summary>
    public DateTime DateTime
    {
      get => m_dtDateTime;
    }

    /// <summary>
    /// The difference between the received time and localtime.
    /// </summary>
    public TimeSpan Difference
    {
      // Taken as given by the raiser. Its sign convention depends on how the raiser subtracted the
      // two times.
      get => m_difference;
    }

    /// <summary>
    /// Indicates if the latest time difference exceeds the specified tolerance.
    /// </summary>
    public bool TimeSynced
    {
      get => m_bTimeSynced;
    }
    
  }
}
