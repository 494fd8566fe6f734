/*
 * Holds the one setting specific to a Scout AHRS, a magnetic heading offset, on top of the shared
 * DeviceProperties base. Copying and Clone carry the offset across, and setting it records the
 * ScoutAHRSPropertyModified.MagneticHeadingOffset key through SetModifiedProperties.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.INS.Interface;

namespace Ixmebex.DeviceInterfaces
{
  /// <summary>
  /// Properties for a Scout AHRS.
  /// </summary>
  [Serializable]
  public class ScoutAhrsProperties : DeviceProperties
  {
    private double m_MagneticHeadingOffset;


    /// <summary>
    /// Creates a new <see cref="ScoutAhrsProperties"/> class.
    /// </summary>
    public ScoutAhrsProperties() : base()
    {      
    }

    /// <summary>
    /// Creates a new <see cref="ScoutAhrsProperties"/> as a copy of another.
    /// </summary>
    /// <param name="properties">The source properties</param>
    public ScoutAhrsProperties(ScoutAhrsProperties properties)
      : base(properties)
    {
      // A null source leaves the offset at 0.
      if (properties != null)
      {
        m_MagneticHeadingOffset = properties.m_MagneticHeadingOffset;
      }
    }

    /// <inheritdoc />
    public override DeviceProperties Clone()
    {
      return new ScoutAhrsProperties(this);
      
    }

    /// <summary>
    /// Gets or sets the magnetic heading offset.
    /// </summary>
    public double MagneticHeadingOffset
    {
      get => m_MagneticHeadingOffset;
      set
      {
        m_MagneticHeadingOffset = value;
        // The key is recorded on every set, even when the new value equals the old one.
        SetModifiedProperties(ScoutAHRSPropertyModified.MagneticHeadingOffset);
      }
    }
  }
}
