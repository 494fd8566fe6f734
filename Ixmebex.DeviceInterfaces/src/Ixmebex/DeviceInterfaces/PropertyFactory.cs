/*
 * Builds a fresh DeviceProperties subtype for a device: it creates the object with TP's
 * parameterless constructor, assigns the UID, and then clears the modified flags so the result
 * starts with no recorded changes.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.INS.Interface;
using Ixmebex.UID;

namespace Ixmebex.DeviceInterfaces
{
  /// <summary>
  /// This static class handles the creation of default device property objects.
  /// </summary>
  public static class PropertyFactory
  {
    /// <summary>
    /// This method will create the <see cref="DeviceProperties"/> object.
    /// </summary>
    /// <param name="uid">A <see cref="DeviceUID"/></param>
    /// <typeparam name="TP">A <see cref="DeviceProperties"/></typeparam>
    /// <returns>A <see cref="DeviceProperties"/></returns>
    public static TP CreateDefaultProperties<TP>(DeviceUID uid) where TP : DeviceProperties, new()
    {
      var properties = new TP {DeviceUID = uid};
      // Clearing must come after the UID is assigned. Any flag raised while the object was being
      // set up, including by DeviceUID's setter, is then discarded.
      properties.ClearModifiedPropertyFlags();
      return properties;
    }
  }
}
