/*
 * Plugin that advertises the time device types and creates TODImpl instances. Every Realize
 * overload builds a TODImpl.
 */
using System;
using Ixmebex.Helpers;
using Devices;
using Ixmebex.DeviceManager.Impl.Devices;

namespace Ixmebex
{
	[Serializable]
  public class _TOD : FusionPlugin, System.IDisposable
	{
    public _TOD()
    {
      Name      = "T.O.D";
      // The four device types reported by GetAvailablePluginTypes.
      m_AvailablePluginType = new Type[] {typeof(UTC), typeof(Receive_NSH_Time), typeof(Send_NSH_Time),typeof(SNTP)}; 
    }

    void System.IDisposable.Dispose()
    {
    }

		public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
		{
      // The flag is not consulted; the same array is always returned.
      return m_AvailablePluginType;
		}

    public override FusionInstance Realize()
    {
      return new TODImpl();
    }

    /// <summary>
    /// Realize-Types
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public override FusionInstance Realize(Type type)
    {
      return new TODImpl();
    }

    /// <summary>
    /// Returns null when the UID is null or construction throws, and logs the exception in the
    /// latter case.
    /// </summary>
    public override FusionInstance Realize(Ixmebex.UID.DeviceUID InstanceUID)
    {
      FusionInstance oRetVal = null;

      try
      {
        if (InstanceUID != null)
        {
          oRetVal = new TODImpl(InstanceUID);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex.ToString());
      }

      return oRetVal;
    }
  }
}
