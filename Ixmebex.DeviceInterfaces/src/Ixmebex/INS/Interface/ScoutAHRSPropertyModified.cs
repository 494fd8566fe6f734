using System;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.INS.Interface
{
  /// <summary>
  /// Functions derived from <see cref="DevicePropertyModified"/> for a Scout AHRS.
  /// </summary>
  [Serializable]
  public class ScoutAHRSPropertyModified : DevicePropertyModified
  {
    /// <summary>
    /// Changed magnetic heading offset.
    /// </summary>
    public static readonly ScoutAHRSPropertyModified MagneticHeadingOffset = new ScoutAHRSPropertyModified("MagneticHeadingOffset");

    /// <summary>
    /// Creates a new <see cref="ScoutAHRSPropertyModified"/> class object.
    /// </summary>
    /// <param name="propertyUid">The UID of the modified property.</param>
    protected ScoutAHRSPropertyModified(string propertyUid)
      : base(propertyUid)
    {
    }
  }
}
