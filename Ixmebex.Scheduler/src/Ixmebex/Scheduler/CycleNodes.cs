/*
 * Holds the devices taking part in one cycle: the transceiver that interrogates, the receiving
 * transceivers and the transponders. Both lists can be replaced wholesale through their setters,
 * and the counts always reflect whichever list is currently assigned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixmebex.Scheduler
{
  public class CycleNodes
  {
    public CycleNodes()
    {
    }

    public UID.DeviceUID Interrogator
    {
      get
      {
        return m_CmdTransceiver;
      }
      set
      {
        m_CmdTransceiver = value;
      }
    }
    private UID.DeviceUID m_CmdTransceiver;

    public List< UID.DeviceUID > Receivers
    {
      get
      {
        return m_Receivers;
      }
      set
      {
        m_Receivers = value;
      }
    }
    private List< UID.DeviceUID > m_Receivers = new List< UID.DeviceUID >();

    public int ReceiverCount { get { return m_Receivers.Count; } }

    public List< UID.DeviceUID > Transponders
    {
      get
      {
        return m_Transponders;
      }
      set
      {
        m_Transponders = value;
      }
    }
    private List< UID.DeviceUID > m_Transponders = new List< UID.DeviceUID >();

    public int TransponderCount { get { return m_Transponders.Count; } }

    /// <summary>
    /// For diagnostic purposes
    /// </summary>
    /// <returns></returns>
    public string GetTrace()
    {
      // Each entry is followed by a closing bracket with no opening one and no space, and a null
      // interrogator adds nothing after the label. For example: "CmdTransceiver:  Receivers: A]B]
      // Transponders: ".
      StringBuilder oSB = new StringBuilder("CmdTransceiver: ", 50);
      oSB.Append(m_CmdTransceiver);

      oSB.Append(" Receivers: ");
      foreach (var oT in m_Receivers)
        oSB.Append(oT + "]");

      oSB.Append(" Transponders: ");
      foreach (var oT in m_Transponders)
        oSB.Append(oT + "]");

      return oSB.ToString();
    }
  }
}
