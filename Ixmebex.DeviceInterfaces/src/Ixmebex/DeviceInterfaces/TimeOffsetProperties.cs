/*
 * Keeps the latest and the one-before-latest offset between local and remote time sources, each in
 * milliseconds. It also holds a validity flag, a Doppler flag and a last-update time. Setting a
 * current offset pushes the old current value into the matching previous slot. Nothing here links
 * the fields: setting an offset leaves IsValid and LastUpdate as they were, so the caller must set
 * them itself.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceInterfaces
{
  /// <summary>
  /// Provides properties about time offsets between local and remote time sources.
  /// </summary>
  [Serializable()]
  public class TimeOffsetProperties
  {
    /// <summary>
    /// NaN marks an offset that has never been set, so the previous value stays NaN until the
    /// current one has been set twice.
    /// </summary>
    private double m_dPreviousLocalTimeOffset = double.NaN;
    private double m_dCurrentLocalTimeOffset = double.NaN;

    private double m_dPreviousRemoteTimeOffset = double.NaN;
    private double m_dCurrentRemoteTimeOffset = double.NaN;

    /// <summary>
    /// Starts true, unlike the other flags, so a new instance counts as Doppler compensated until
    /// told otherwise.
    /// </summary>
    private bool m_bIsDopplerCompensated = true;
    private bool m_bIsValid;
    private DateTime m_lastUpdate = DateTime.MinValue;

    /// <summary>
    /// Gets or sets the currently saved local time offset.
    /// </summary>
    /// <remarks>
    /// Units are ms.
    /// </remarks>
    public double CurrentLocalTimeOffset
    {
      get => m_dCurrentLocalTimeOffset;
      set
      {
        // The previous value must be saved before the current one is overwritten. Example: setting
        // 5 and then 7 leaves Previous 5 and Current 7. Setting 7 again makes both 7.
        m_dPreviousLocalTimeOffset = m_dCurrentLocalTimeOffset;
        m_dCurrentLocalTimeOffset = value;
      }
    }

    /// <summary>
    /// Gets the previously saved local time offset value.
    /// </summary>
    public double PreviousLocalTimeOffset => m_dPreviousLocalTimeOffset;

    /// <summary>
    /// Gets the previously set remote time offset value.
    /// </summary>
    public double PreviousRemoteTimeOffset => m_dPreviousRemoteTimeOffset;

    /// <summary>
    /// Gets or sets the currently saved remote time offset.
    /// </summary>
    /// <remarks>
    /// Units are ms.
    /// </remarks>
    public double CurrentRemoteTimeOffset
    {
      get => m_dCurrentRemoteTimeOffset;
      set
      {
        // Reads through the property getter rather than the field. The result is the same as the
        // local setter: the old current value becomes the previous one.
        m_dPreviousRemoteTimeOffset = CurrentRemoteTimeOffset;
        m_dCurrentRemoteTimeOffset = value;
      }
    }
    /// <summary>
    /// Gets or sets a value that indicates if the time source has been doppler compensated.
    /// </summary>
    public bool IsDopplerCompensated
    {
      get => m_bIsDopplerCompensated;
      set => m_bIsDopplerCompensated = value;
    }

    /// <summary>
    /// Gets or sets the validity status of the time offset properties.
    /// </summary>
    public bool IsValid { get => m_bIsValid;
      set => m_bIsValid = value;
    } 

    /// <summary>
    /// Gets or sets the time that the last update occurred
    /// </summary>
    public DateTime LastUpdate { get => m_lastUpdate;
      set => m_lastUpdate = value;
    }
  }
}
