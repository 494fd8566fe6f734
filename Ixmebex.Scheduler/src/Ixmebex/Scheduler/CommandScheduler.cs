/*
 * Queues one manual command at a time. On the next acoustic run, it books an interrogation and its
 * reply window on the shared timeline and then sends the command through the system interface.
 * SendCommand only records the transceiver, text and wait under a write lock and marks the command
 * pending. RunAcoustics then uses that state once. Devices that support manual commands are
 * subscribed as they are added and unsubscribed when removed, and every reply they report is fired
 * again to this scheduler's own subscribers.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
  [Serializable]
  public class CommandScheduler : Task, ITcvrCommand
  {
    /// <summary>
    /// Subscribers registered through SubscribeTo_ManualCommandReply receive from here every reply
    /// relayed by ReceiveManualCommandReplyHandler.
    /// </summary>
    [NonSerialized]
    internal SuperDelegate m_ManualCommandReplySuperDelegate;

    public CommandInterrogation m_oCommandDown;

    public CommandInterrogation m_oCommandUp;

    /// <summary>
    /// Length in milliseconds of the reply window booked after each interrogation; it is 6000 until
    /// SendCommand supplies another value.
    /// </summary>
    private int m_nMaxCommandWait = 6000;

    private string m_sCommand = "";

    private bool m_bSent;

    /// <summary>
    /// Set by SendCommand and cleared by RunAcoustics when it takes the command for a single
    /// attempt, whether or not the command goes out.
    /// </summary>
    private bool m_bPending;

    /// <summary>
    /// Null means RunAcoustics picks the first transceiver the system lists.
    /// </summary>
    private DeviceUID m_CommandTransceiver;

    /// <summary>
    /// Held around the writes in SendCommand and the read in RunAcoustics, so the transceiver, text
    /// and wait of one call are stored and taken together.
    /// </summary>
    private LevelledReaderWriterLockSlim m_SendCommandLock = new LevelledReaderWriterLockSlim(1.0, "SchedulerSendCommandLock");

    /// <summary>
    /// Constructor
    /// </summary>
    public CommandScheduler(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline, NSHMonitor pNSHMonitor)
      : base(pISystem, pAcousticTimeline, pNSHMonitor)
    {
      m_ManualCommandReplySuperDelegate = new SuperDelegate("ManualCommandSuperDelegate");
    }

    public virtual void SubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler, long nRate)
    {
      m_ManualCommandReplySuperDelegate.SubscribeTo(ManualCommandReplyhandler, nRate);
    }

    public virtual void UnSubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler)
    {
      m_ManualCommandReplySuperDelegate.UnSubscribeTo(ManualCommandReplyhandler);
    }

    /// <summary>
    /// Only records the request; the transmission happens on the next RunAcoustics call, and a
    /// later SendCommand made before then overwrites this one.
    /// </summary>
    public bool SendCommand(DeviceUID TransceiverUID, string sCommand, int nMaxCommandWait)
    {
      bool flag = false;
      using (m_SendCommandLock.EnterWrite(33000))
      {
        m_CommandTransceiver = TransceiverUID;
        m_sCommand = sCommand;
        m_nMaxCommandWait = nMaxCommandWait;
        m_bSent = false;
        m_bPending = true;
        if (m_bSent)
        {
          flag = true;
        }
      }
      return flag;
    }

    public override PCInstrumentTime RunAcoustics()
    {
      bool bPending;
      DeviceUID oTransceiver;
      string sCommand;
      int nMaxCommandWait;
      using (m_SendCommandLock.EnterWrite(33000))
      {
        bPending = m_bPending;
        m_bPending = false;
        oTransceiver = m_CommandTransceiver;
        sCommand = m_sCommand;
        nMaxCommandWait = m_nMaxCommandWait;
      }

      if (bPending)
      {
        m_bSent = false;

        if (oTransceiver == null)
        {
          // Falls back to the first listed transceiver; when none is listed the UID stays null.
          List<DeviceUID> lsRoot = m_ISystem.GetTransceivers(false);
          if (lsRoot.Count > 0)
            oTransceiver = lsRoot[0];
        }

        CommandInterrogation obCompattCommand = new CommandInterrogation(PCInstrumentTime.Now,
          TimeSpan.FromMilliseconds(500.0));
        // The reply window opens once the 500 ms interrogation has ended plus the reverberation
        // delay, and lasts the maximum wait. With the default 6000 ms and a 200 ms delay, a
        // command booked at time t listens from t+0.7 s to t+6.7 s.
        CommandReply obReplyEvent = new CommandReply(obCompattCommand.End + m_ISystem.GetReverbDelay(),
          TimeSpan.FromMilliseconds(nMaxCommandWait));

        // The command is transmitted only when the timeline accepts both events. A rejected
        // booking is not retried, because pending was cleared above either way.
        if (m_AcousticTimeline.AddCompattCommand(oTransceiver, obCompattCommand, obReplyEvent))
          m_bSent = m_ISystem.SendCompattCommand(obCompattCommand, sCommand, oTransceiver);
      }

      return PCInstrumentTime.Now + TimeSpan.FromMilliseconds(100.0);
    }

    /// <summary>
    /// Called when the scheduler is notified that a device has been added to the network.
    /// </summary>
    /// <param name="pDevice"></param>
    public override void NotifyDeviceAdded(IDevice pDevice)
    {
      try
      {
        if (pDevice != null)
        {
          DeviceUID obUID = pDevice.UID;
          var pManualCommand = pDevice as global::Ixmebex.DeviceManager.ManualCommand.IManualCommand;
          if (pManualCommand != null)
          {
            // When the device could not be newly added to the subscribed list, the handler is
            // unsubscribed before subscribing again rather than being subscribed a second time on
            // top.
            if (AddToListOfSubscribedDevices(obUID))
            {
              pManualCommand.SubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler, 0L);
            }
            else
            {
              pManualCommand.UnSubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler);
              pManualCommand.SubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler, 0L);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Failures are logged and swallowed, so the caller's notification goes on.
        WindowsEvent.Log(e, "", 31027);
        m_ISystem.DebugWriteLine(e.Message);
      }
    }

    /// <summary>
    /// Called when a device is removed from the system/network.
    /// </summary>
    /// <param name="instanceUID"></param>
    public override void NotifyDeviceRemoved(DeviceUID instanceUID)
    {
      // The device is looked up again by UID; if it is no longer found or lacks manual command
      // support, only its list entry is removed.
      var pManualCommand = m_ISystem.DeviceManager.GetDevice(instanceUID) as global::Ixmebex.DeviceManager.ManualCommand.IManualCommand;
      if (pManualCommand != null)
      {
        pManualCommand.UnSubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler);
      }
      RemoveFromListOfSubscribedDevices(instanceUID);
    }

    public void ReceiveManualCommandReplyHandler(object o, IList<EventArgs> eaList)
    {
      foreach (EventArgs eventArgs in eaList)
      {
        global::System.EventArgs eventIn = eventArgs;
        try
        {
          var oIn = eventIn as global::Ixmebex.DeviceManager.ManualCommand.ManualCommandReplyEventArgs;
          if (oIn != null)
          {
            // Each reply is fired again as new event args stamped with the current time at which
            // it is relayed here.
            m_ManualCommandReplySuperDelegate.Fire(this,
              new global::Ixmebex.DeviceManager.ManualCommand.ManualCommandReplyEventArgs(oIn.Reply,
                PCInstrumentTime.Now, true));
          }
          else
          {
            // Events of any other type are still forwarded, with an empty reply, so subscribers
            // get one event for each item received.
            string sReply = "";
            m_ManualCommandReplySuperDelegate.Fire(this,
              new global::Ixmebex.DeviceManager.ManualCommand.ManualCommandReplyEventArgs(sReply, PCInstrumentTime.Now, true));
          }
        }
        catch (Exception e)
        {
          // Each item has its own try, so a failure on one still lets the rest of the batch be
          // relayed.
          WindowsEvent.Log(e, "", 31028);
          m_ISystem.DebugWriteLine(e.Message);
        }
      }
    }

    /// <summary>
    /// Wait of the most recent SendCommand, in milliseconds.
    /// </summary>
    public int MaxWait 
    { 
      get { 
        return m_nMaxCommandWait; 
      }
    }

    public override void Reset()
    {
    }

    public override void SaveToXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement root)
    {
    }

    public override void LoadFromXML(System.Xml.XmlDocument doc)
    {
    }

  }
}
