/*
 * Pairs an interrogation event with the command text and the transceiver UID it belongs to, so the
 * three travel together. All three are set once in the constructor and afterwards are only read
 * through properties.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
  /// <summary>
  /// Used by the TCVR to store Compatt commands and also communicate the parameters to the scheduler
  /// </summary>
  public class CompattCommandInformation
  {
    private CommandInterrogation m_Event;
    /// <summary>
    /// Transceiver UID
    /// </summary>
    DeviceUID m_UID = null;
    /// <summary>
    /// String to send to the device
    /// </summary>
    string m_sCommand = string.Empty;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="oEvent"></param>
    /// <param name="sCommand"></param>
    /// <param name="deviceUID"></param>
    public CompattCommandInformation(CommandInterrogation oEvent, string sCommand, DeviceUID deviceUID)
    {
      // No argument is checked, so nulls are stored and handed back unchanged.
      m_Event = oEvent;
      m_sCommand = sCommand;
      m_UID = deviceUID;
    }

    public CommandInterrogation Event { get { return m_Event; } }

    public DeviceUID UID { get { return m_UID; } }

    public string Command { get { return m_sCommand; } }
  }
}
