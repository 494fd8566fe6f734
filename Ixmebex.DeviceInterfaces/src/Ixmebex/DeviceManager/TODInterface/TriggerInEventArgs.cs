/*
 * Tells event handlers which device produced a trigger input. The device UID is set once in the
 * constructor and is read-only afterwards.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.TODInterface
{
  /// <summary>
  /// Defines EventArgs arguments that are passed when a trigger input is received from a device.
  /// </summary>  
  [Serializable()]
  public class TriggerInEventArgs : EventArgs
  {
    private DeviceUID m_DeviceUID;

    /// <summary>
    /// Initialises a new instance of the <see cref="TriggerInEventArgs"/> class.
    /// </summary>
    /// <param name="deviceUID"></param>
    public TriggerInEventArgs(DeviceUID deviceUID)
    {
      // The UID is stored without a null check, so handlers get whatever the raiser passed.
      m_DeviceUID = deviceUID;
    }

    /// <summary>
    /// The device UID.
    /// </summary>
    public DeviceUID UID
    {
      get => m_DeviceUID;
    }
    
  }
}
