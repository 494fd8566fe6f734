/*
 * Carries a wand state to event handlers. The state is fixed in the constructor and read back
 * through Connected, which can hold any WandState value, not only a connected one.
 */
using System;

namespace Ixmebex.DeviceInterfaces.IWand.Events
{
  /// <summary>
  /// Event arguments for connected events.
  /// </summary>
  public class iWandConnectedEventArgs : EventArgs
  {
    private WandState m_eState = WandState.Unkown;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="eState"></param>
    public iWandConnectedEventArgs(WandState eState)
    {
      // Always overwrites the field's WandState.Unkown default.
      m_eState = eState;
    }

    /// <summary>
    /// Returns the connected state of the wand.
    /// </summary>
    public WandState Connected
    {
      get => m_eState;
    }
  }
}
