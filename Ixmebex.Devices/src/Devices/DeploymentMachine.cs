/*
 * Drives a pole-and-gate deployment machine through a PLC that it reaches with Modbus commands,
 * and raises alarms from the machine's sensor inputs and from vessel speed. A 3000 ms timer reads
 * ten discrete inputs from slave 1 and updates CurrentSettings through SendCommand. Each poll then
 * raises or clears the conflicting-sensor and offline alarms, closes any action stopwatch whose
 * end sensor is now on, and publishes a capability status. The Send*Command methods write a single
 * register and set m_bActiomFromUser so the poll skips its turn, and they start the stopwatch that
 * a later poll stops. Speed observations from subscribed devices feed a hysteresis alarm that runs
 * only while the pole is deployed and is cleared after 5 s without data, and the last action times
 * and durations are saved to and loaded from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml;

using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UsageCounters;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{

  /// <summary>
  /// Implementation of the DeploymentMachineInterface. This class is associated with the logic to support an interface between
  /// a Deployment Machine controller and a winch in order to deploy and control a Sound Velocity Probe.
  /// </summary>
  [Serializable()]
  public class DeploymentMachine : Device_Communicable, IDeploymentMachine
  {
    #region MemberVariables

    /// <summary>
    /// Fires every 3000 ms and drives m_pollingTimer_Elapsed; the handler stops it at the start of
    /// a poll and starts it again at the end, so the next poll is counted from the end of this one.
    /// </summary>
    private Ixmebex.Helpers.NonReEntrantTimer m_pollingTimer;
    /// <summary>
    /// Reset before each transmit in TransmitReceive, which then waits on it for up to 100 ms while
    /// reply bytes collect.
    /// </summary>
    private readonly ManualResetEvent m_timeoutEvent = new ManualResetEvent(false);
    /// <summary>
    /// True while a Send*Command method or StopCommand is writing to the PLC; the poll handler
    /// returns at once while it is set, so sensors and alarms are not re-evaluated in the middle of
    /// a user action.
    /// </summary>
    private bool m_bActiomFromUser;
    /// <summary>
    /// Holds the single read request built in the constructor; every poll sends this same list.
    /// </summary>
    private List<Command> m_pollingCommands = new List<Command>();
    /// <summary>
    /// One stopwatch per action. The matching Send*Command starts it when bSet is true and stops it
    /// when bSet is false, and LogDeploymentMachineUpDownCloseOpenTimes stops, records and resets
    /// it once the end sensor reports.
    /// </summary>
    private Stopwatch m_swPoleDown = new Stopwatch();
    private Stopwatch m_swPoleUp = new Stopwatch();
    private Stopwatch m_swGateOpen = new Stopwatch();
    private Stopwatch m_swGateClose = new Stopwatch();
    /// <summary>
    /// The poll reads m_nNumberOfBitsToRead discrete inputs from this slave starting at
    /// m_nStartAddress, that is inputs 0 to 9; the writes use the same slave with 0 in the same
    /// address position.
    /// </summary>
    private const byte m_nPlcSlaveAddress = 1;
    private const ushort m_nNumberOfBitsToRead = 10;
    private const ushort m_nStartAddress = 0;
    /// <summary>
    /// Watchdog for speed data, restarted on every accepted speed observation. After 5000 ms
    /// without one it clears the speed alarm and stops itself; it is not started in the
    /// constructor, so it runs only once a speed observation has arrived.
    /// </summary>
    private  NonReEntrantTimer m_noVelocityReceivedTimer;
    /// <summary>
    /// Moment and duration of the last completed deploy, retract, open and close. They are filled
    /// when polling sees the end sensor and persisted through Load and Save.
    /// </summary>
    private CommonTime m_lastPoleDownTime;
    private CommonTime m_lastPoleUpTime;
    private CommonTime m_lastGateOpenTime;
    private CommonTime m_lastGateCloseTime;
    private TimeSpan m_lastPoleDownDuration;
    private TimeSpan m_lastPoleUpDuration;
    private TimeSpan m_lastGateOpenDuration;
    private TimeSpan m_lastGateCloseDuration;
    /// <summary>
    /// Size of the speed history; UpdateSpeedThresholdAlarms drops the oldest entries whenever more
    /// than this many are held.
    /// </summary>
    private int m_nMaxObservations = 10;
    private List<SpeedObs> m_speedObsHistory;
    /// <summary>
    /// Alarm threshold and hysteresis in knots; these defaults stay in force unless the constructor
    /// parses values from application settings.
    /// </summary>
    private double m_speedAlarmThresholdKnots = 7.0;
    private double m_speedAlarmHysteresisKnots = 0.5;
    /// <summary>
    /// Converts metres per second to knots; for example 4 m/s becomes about 7.78 knots.
    /// </summary>
    private const double m_nKnotsPerMetrePerSecond = 1.943840;
    #endregion

    #region Constructors

    /// <summary>
    /// Deployment Machine constructor.
    /// </summary>
    public DeploymentMachine
    (
        Device device,
        DeviceUID DeviceUID,
        Ixmebex.Communication.ICommunicationDevice iCommsDevice,
        SuperDelegate PropertyUpdatedDelegate,
        SuperDelegate commandSequenceStateChangedDelegate,
        SuperDelegate operationalStatusChangedDelegate,
        ITimeProvider itp
    )
      : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
      // Current and desired settings start as separate default property objects for this instance;
      // only CurrentSettings is updated by the polls.
      CurrentSettings = PropertyFactory.CreateDefaultProperties<DeploymentMachineProperties>(m_DeviceInstanceUID);
      DesiredSettings = PropertyFactory.CreateDefaultProperties<DeploymentMachineProperties>(m_DeviceInstanceUID);

      // Initialise liveness test ... It doesn't apply to this type of device
      m_eCommandSequenceState = CommandSequenceState.Finished_OK;

      // Capability starts as not provided; PublishDeploymentMachineStatus replaces it from the
      // first poll on.
      SetDeviceCapabilityAndStatus(DeviceCapability.DeploymentMachine, CapabilityStatus.NotApplicable);

      // Yet to be Initialised
      CurrentSettings.Initialised = false;
      DesiredSettings.Initialised = false;

      m_speedObsHistory = new List<SpeedObs>(m_nMaxObservations);

      // Speed alarm settings come from the DeviceManager section. double.TryParse uses the invariant
      // culture, and a missing or unparsable value leaves the field default of 7.0 threshold or
      // 0.5 hysteresis.
      var applicationSerializer = ApplicationSerializer.Open(false);
      double speedAlarmThreshold = 0.0;
      double speedAlarmHysteresis = 0.0;

      bool isAlarmThresholdValid = double.TryParse(applicationSerializer.GetSettingsData("DeviceManager", "DeploymentMachineSpeedAlarmThresholdKnots"), NumberStyles.Float, CultureInfo.InvariantCulture, out speedAlarmThreshold);
      bool isHysteresisValid = double.TryParse(applicationSerializer.GetSettingsData("DeviceManager", "DeploymentMachineSpeedAlarmHysteresisKnots"), NumberStyles.Float, CultureInfo.InvariantCulture, out speedAlarmHysteresis);
      if (isAlarmThresholdValid)
      {
        m_speedAlarmThresholdKnots = speedAlarmThreshold;
      }

      if (isHysteresisValid)
      {
        m_speedAlarmHysteresisKnots = speedAlarmHysteresis;
      }

      // Try to read velocity messages at least every 5s.
      m_noVelocityReceivedTimer = new NonReEntrantTimer(5000);
      m_noVelocityReceivedTimer.Elapsed += m_noVelocityReceivedTimer_Elapsed;

      // Create any polling timers
      m_pollingTimer = new NonReEntrantTimer(3000);
      m_pollingTimer.Elapsed += m_pollingTimer_Elapsed;
      m_pollingTimer.Start();

      // Add polling commands
      m_pollingCommands.AddRange(new List<Command>()
                                  {
                                    new Modbus_Command (this, ModbusFunctionCode.ReadInputStatus, m_nPlcSlaveAddress, m_nStartAddress, m_nNumberOfBitsToRead, 0)
                                  }
      );
      // A rate of 0.1 Hz asks for one update every 10 s.
      SetRequiredUpdateRateHz(0.1); // We should resyn every 10 seconds
    }
    #region Properties

    /// <summary>
    /// Wrapper around the CurrentDeviceProperties property.
    /// </summary>
    private DeploymentMachineProperties CurrentSettings
    {
      // Yields null if the base field holds some other property type, because of the as cast.
      get
      {
        return m_CurrentDeviceProperties as DeploymentMachineProperties;
      }

      set
      {
        m_CurrentDeviceProperties = value;
      }
    }

    /// <summary>
    /// Wrapper around the DesiredDeviceProperties property.
    /// </summary>
    private DeploymentMachineProperties DesiredSettings
    {
      get
      {
        return m_DesiredDeviceProperties as DeploymentMachineProperties;
      }

      set
      {
        m_DesiredDeviceProperties = value;
      }
    }

    /// <summary>
    /// Public accessors over the stored action times and durations; Load assigns them from XML and
    /// Save writes them back.
    /// </summary>
    public CommonTime LastPoleDownTime
    {
      get
      {
        return m_lastPoleDownTime;
      }

      set
      {
        m_lastPoleDownTime = value;
      }
    }

    public CommonTime LastPoleUpTime
    {
      get
      {
        return m_lastPoleUpTime;
      }

      set
      {
        m_lastPoleUpTime = value;
      }
    }
    public CommonTime LastGateOpenTime
    {
      get
      {
        return m_lastGateOpenTime;
      }

      set
      {
        m_lastGateOpenTime = value;
      }
    }
    public CommonTime LastGateCloseTime
    {
      get
      {
        return m_lastGateCloseTime;
      }

      set
      {
        m_lastGateCloseTime = value;
      }
    }

    public TimeSpan LastPoleDownDuration
    {
      get
      {
        return m_lastPoleDownDuration;
      }

      set
      {
        m_lastPoleDownDuration = value;
      }
    }

    public TimeSpan LastPoleUpDuration
    {
      get
      {
        return m_lastPoleUpDuration;
      }

      set
      {
        m_lastPoleUpDuration = value;
      }
    }
    public TimeSpan LastGateOpenDuration
    {
      get
      {
        return m_lastGateOpenDuration;
      }

      set
      {
        m_lastGateOpenDuration = value;
      }
    }
    public TimeSpan LastGateCloseDuration
    {
      get
      {
        return m_lastGateCloseDuration;
      }

      set
      {
        m_lastGateCloseDuration = value;
      }
    }
    #endregion




    #endregion Constructors

    #region Methods

    /// <summary>
    /// Builds a fresh default property set keyed to this device's UID; the as cast yields null when
    /// T is not compatible with DeploymentMachineProperties.
    /// </summary>
    public override T GetDefaultProperties<T>()
    {
      return PropertyFactory.CreateDefaultProperties<DeploymentMachineProperties>(this.CurrentSettings.DeviceUID) as T;
    }

    void m_pollingTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // While a user action is in progress the tick is skipped without stopping the timer, so
      // polling resumes on a later tick.
      if (m_bActiomFromUser == true)
      {
        // performing an action do not send polling message to avoid any further alarms.
        return;
      }

      // Give status of our device ...
      m_pollingTimer.Stop();

      // Device is initialized, even if we are not connected
      this.CurrentSettings.Initialised = true;

      // SendCommand sets Initialised from the exchange result and overrides the true set just
      // above. Alarms and timing are evaluated only when the read succeeded, while the status
      // publish below runs either way.
      if (SendCommand(m_pollingCommands))
      {
        // A pole read as both deployed and retracted, or a gate read as both open and closed,
        // raises one alarm; when both pairs conflict, the message names the pole.
        if ((CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn))
          || (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen)))
        {
          //Pole sensors(deployed and retracted or Gate opened and closed) cannot be true at the same time;
          string sensor = (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn)) ? "pole" : "gate";
          PublishAlarm(DeviceAlarms.DeploymentMachineConflictingSensorStatus, DeviceAlarmState.DeviceAlarmState_On, new List<string>() { this.GetComputedDeviceDisplayName(), sensor});
        }
        else
        {
          PublishAlarm(DeviceAlarms.DeploymentMachineConflictingSensorStatus, DeviceAlarmState.DeviceAlarmState_Off);
        }

        if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ControllerOffline))
        {
          PublishAlarm(DeviceAlarms.DeploymentMachineOffline, DeviceAlarmState.DeviceAlarmState_On);
        }
        else
        {
          PublishAlarm(DeviceAlarms.DeploymentMachineOffline, DeviceAlarmState.DeviceAlarmState_Off);
        }
        // Runs after the fresh read, so the stopwatches are closed against the current sensor
        // states.
        LogDeploymentMachineUpDownCloseOpenTimes();
      }

      PublishDeploymentMachineStatus();
      m_pollingTimer.Start();
    }
    //Compute duration for last Deployment Machine Retract,Deploy Pole, Open/Close Valve actions and publish it as an event
    private void LogDeploymentMachineUpDownCloseOpenTimes()
    {
      // Each block closes a timed action once its end sensor is on. The ElapsedTicks test also
      // catches a stopwatch already stopped by a bSet false call, so that action is still logged
      // when the sensor later reports. Example: a deploy whose deployed sensor is first seen at a
      // poll 2.4 s later logs 2.40 seconds, and the measured time can include the wait for that
      // poll.
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn))
      {
        if (m_swPoleUp.IsRunning || m_swPoleUp.ElapsedTicks > 0)
        {
          m_swPoleUp.Stop();
          // The moment comes from the time provider's approximate clock and the duration from the
          // stopwatch; the Reset afterwards keeps the same action from being reported again on
          // later polls.
          LastPoleUpTime = TimeProvider.GetApproximateCommonTime();
          LastPoleUpDuration = m_swPoleUp.Elapsed;
          string action = "retract";
          string actionDuration = string.Format("{0:#0.00} seconds", m_swPoleUp.Elapsed.TotalSeconds);
          m_swPoleUp.Reset();
          // All four actions share one event. Receivers tell them apart by the first string
          // (retract, deploy, open or close) and get the duration with two decimals, such as 12.50
          // seconds.
          PublishEvent(DeviceEvents.PoleUpDownValveClosedStateDurationHasChanged, new List<string>() { action, actionDuration});
        }
      }

      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut))
      {
        if (m_swPoleDown.IsRunning || m_swPoleDown.ElapsedTicks > 0)
        {
          m_swPoleDown.Stop();
          LastPoleDownTime = TimeProvider.GetApproximateCommonTime();
          LastPoleDownDuration = m_swPoleDown.Elapsed;
          string action = "deploy";
          string actionDuration = string.Format("{0:#0.00} seconds", m_swPoleDown.Elapsed.TotalSeconds);
          m_swPoleDown.Reset();
          PublishEvent(DeviceEvents.PoleUpDownValveClosedStateDurationHasChanged, new List<string>() { action, actionDuration});
        }
      }

      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
      {
        if (m_swGateOpen.IsRunning || m_swGateOpen.ElapsedTicks > 0)
        {
          m_swGateOpen.Stop();
          LastGateOpenTime = TimeProvider.GetApproximateCommonTime();
          LastGateOpenDuration = m_swGateOpen.Elapsed;
          string action = "open";
          string actionDuration = string.Format("{0:#0.00} seconds", m_swGateOpen.Elapsed.TotalSeconds);
          m_swGateOpen.Reset();
          PublishEvent(DeviceEvents.PoleUpDownValveClosedStateDurationHasChanged, new List<string>() { action, actionDuration });
        }
      }

      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed))
      {
        if (m_swGateClose.IsRunning || m_swGateClose.ElapsedTicks > 0)
        {
          m_swGateClose.Stop();
          LastGateCloseTime = TimeProvider.GetApproximateCommonTime();
          LastGateCloseDuration = m_swGateClose.Elapsed;
          string action = "close";
          string actionDuration = string.Format("{0:#0.00} seconds", m_swGateClose.Elapsed.TotalSeconds);
          m_swGateClose.Reset();
          PublishEvent(DeviceEvents.PoleUpDownValveClosedStateDurationHasChanged, new List<string>() { action, actionDuration});
        }
      }
    }

    /// <summary>
    /// Order matters, because offline or uninitialised wins over every sensor combination. Only
    /// three sensor combinations map to a status; any other, such as pole deployed with gate closed
    /// or a pole between sensors, leaves the previously published status in place.
    /// </summary>
    private void PublishDeploymentMachineStatus()
    {
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ControllerOffline)
          || !CurrentSettings.Initialised)
      {
        SetDeviceCapabilityAndStatus(DeviceCapability.DeploymentMachine, CapabilityStatus.Bad);
      }
      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
      {
        SetDeviceCapabilityAndStatus(DeviceCapability.DeploymentMachine, CapabilityStatus.DeploymentUpOpen);
      }
      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed))
      {
        SetDeviceCapabilityAndStatus(DeviceCapability.DeploymentMachine, CapabilityStatus.DeploymentUpClosed);
      }
      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
      {
        SetDeviceCapabilityAndStatus(DeviceCapability.DeploymentMachine, CapabilityStatus.DeploymentDownOpen);
      }
    }

    /// <summary>
    /// Fires only when 5000 ms pass without an accepted speed observation; with no speed data the
    /// alarm is switched off, and the timer stays stopped until the next observation restarts it.
    /// </summary>
    private void m_noVelocityReceivedTimer_Elapsed(object o, ElapsedEventArgs e)
    {
      PublishAlarm(DeviceAlarms.DeployMachineSpeedAlarm, DeviceAlarmState.DeviceAlarmState_Off);
      m_noVelocityReceivedTimer.Stop();
    }

    /// <summary>
    /// Runs base initialisation, then sets the comms buffer interval to 0 when a buffer exists.
    /// </summary>
    public override void Initialise()
    {
      base.InitialiseDevice();

      if (m_DataCommsBuffer != null)
      {
        m_DataCommsBuffer.Interval = 0;
      }
    }

    public override void SetProperties(DeviceProperties deviceProperties)
    {
      if (deviceProperties != null)
      {
        if (deviceProperties is DeploymentMachineProperties)
        {
          DeploymentMachineProperties newProperties = (DeploymentMachineProperties)deviceProperties;
        }
      }
    }

    /// <summary>
    /// Returns the same object the polls update, not a copy.
    /// </summary>
    public DeploymentMachineProperties GetCurrentProperties()
    {
      return CurrentSettings;
    }

    public DeploymentMachineProperties GetDesiredProperties()
    {
      return DesiredSettings;
    }

    /// <summary>
    /// Used for the property broadcast after every command, so receivers get a clone rather than
    /// the live settings.
    /// </summary>
    public override Ixmebex.DeviceManager.Interface.DeviceProperties GetPropertiesCopy()
    {
      return CurrentSettings.Clone();
    }

    /// <summary>
    /// Subscribes to the device before adding it to the base list, so if the subscription throws,
    /// the device is not added and the error is only logged. A device already in the list is
    /// ignored, so repeated calls do not subscribe twice.
    /// </summary>
    public override void AddObservationBroadcasterDevice(IDevice txDevice)
    {
      if (txDevice != null)
      {
        if (!m_ObservationBroadcasterUIDList.Contains(txDevice))
        {
          try
          {
            txDevice.SubscribeTo_DeviceObservations(DeviceObservationHandler, 0, DeviceSubscriptionTypes.All);
            base.AddObservationBroadcasterDevice(txDevice);
          }
          catch (System.Exception e)
          {
            WindowsEvent.Log(e.Message);
          }
        }
      }
    }

    /// <summary>
    /// Removes the device from the base list first and then unsubscribes; a failing unsubscribe is
    /// logged, and the device stays out of the list.
    /// </summary>
    public override void RemoveObservationBroadcasterDevice(IDevice txDevice)
    {
      if (txDevice != null)
      {
        base.RemoveObservationBroadcasterDevice(txDevice);
        try
        {
          txDevice.UnSubscribeTo_DeviceObservations(DeviceObservationHandler);
        }
        catch (System.Exception e)
        {
          WindowsEvent.Log(e.Message);
        }
      }
    }

    ///Device observation handler for SpeedObs and AngularSpeedObs
    private void DeviceObservationHandler
    (
        object o,
        IList<EventArgs> eaList
    )
    {

      // If Deployment machine pole is not deployed, stop processing Velocity/Angular Velocity messages
      if (eaList != null && eaList.Count > 0)
      {
        // The pole is checked once per batch. A non-empty batch is dropped whole while the
        // deployed sensor is off, so speed alarms are raised or cleared only while the pole is
        // down, and the no-velocity timer is not restarted.
        var csl = GetCurrentProperties();
        if (!csl.GetInputStatus(DeploymentMachineInputs.SonarOut))
        {
          return;
        }
      }

      if (eaList != null)
      {
        foreach (EventArgs ea in eaList)
        {
          // Only SpeedObs items inside DeviceObservationEventArgs are used; other event and data
          // types are skipped.
          DeviceObservationEventArgs ae = ea as DeviceObservationEventArgs;
          if (ae != null)
          {
            foreach (IDataItem di in ae.DeviceObservations)
            {
              SpeedObs speedObservation = di as SpeedObs;
              if (speedObservation != null)
              {
                // Observations whose source device is cloaked are ignored and do not restart the
                // watchdog.
                if (Device_Base.m_queryDeviceStatusInterface.IsDeviceCloacked(speedObservation.SourceUID as DeviceUID))
                {
                  // Has this event arg originated from the device of interest ?
                }
                else
                {
                  UpdateSpeedThresholdAlarms(speedObservation);
                  // Stop followed by Start restarts the 5000 ms countdown from this observation.
                  m_noVelocityReceivedTimer.Stop();
                  m_noVelocityReceivedTimer.Start();
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Alarm with hysteresis over the stored history. With the defaults 7.0 and 0.5, 3.7 m/s is
    /// 7.19 knots and sets the alarm, and 3.5 m/s is 6.80 knots, inside the band, so it changes
    /// nothing. 3.3 m/s is 6.41 knots and clears the alarm only if none of the last 10 stored
    /// speeds was 7.0 knots or more.
    /// </summary>
    private void UpdateSpeedThresholdAlarms(SpeedObs speedObservation)
    {
      // Update alarm state for each new velocity message depending on its value with respect to speed threshold
      double armingSpeedKnots = speedObservation.Speed * m_nKnotsPerMetrePerSecond;
      if (armingSpeedKnots >= m_speedAlarmThresholdKnots)
      {
        // The threshold is formatted with the invariant culture, so it always prints with a dot,
        // such as 7.5.
        var message = new List<string>() { this.GetComputedDeviceDisplayName(), m_speedAlarmThresholdKnots.ToString(CultureInfo.InvariantCulture) };
        PublishAlarm(DeviceAlarms.DeployMachineSpeedAlarm, DeviceAlarmState.DeviceAlarmState_On, message);
      }
      else if (armingSpeedKnots < m_speedAlarmThresholdKnots - m_speedAlarmHysteresisKnots)
      {
        bool shouldCleanAlarmState = true;

        // Value is smaller than (threshold - hysteresis), check that the alarm state can be cleaned ie :
        // all messages registered in the history are also smaller than (threshold - hysteresis).
        foreach (var speedObs in m_speedObsHistory)
        {
          // Stored readings are compared against the full threshold, not threshold minus
          // hysteresis, so a stored 6.8 knots does not block clearing.
          if (speedObs.Speed * m_nKnotsPerMetrePerSecond >= m_speedAlarmThresholdKnots)
          {
            shouldCleanAlarmState = false;
            break;
          }
        }

        if (shouldCleanAlarmState)
        {
          PublishAlarm(DeviceAlarms.DeployMachineSpeedAlarm, DeviceAlarmState.DeviceAlarmState_Off);
        }
      }

      // Keep track of the last N velocity messages
      m_speedObsHistory.Add(speedObservation);
      // The new reading is stored after the check, so the clear decision looks only at earlier
      // readings; the oldest entries are dropped so that at most 10 remain.
      while (m_speedObsHistory.Count() > m_nMaxObservations)
      {
        m_speedObsHistory.RemoveAt(0);
      }
    }

    #region Application methods

    /// <summary>
    /// Load device properties from DeviceSettings.xml.
    /// This function should only restore the CurrentProperties. It must not have any effect on the DesiredProperties.
    /// </summary>
    public override bool Load(XmlElement xmlSettings)
    {
      // MinValue is passed as the default for every attribute. Any exception is logged and makes
      // the method return false, and the properties assigned before the failure keep their new
      // values.
      bool bOK = false;
      try
      {
        LastPoleDownTime = CommonTime.LoadAttribute(xmlSettings, "LastPoleDownTime", CommonTime.MinValue);
        LastPoleDownDuration = XMLHelper.LoadAttribute(xmlSettings, "LastPoleDownDuration", TimeSpan.MinValue);
        LastPoleUpTime = CommonTime.LoadAttribute(xmlSettings, "LastPoleUpTime", CommonTime.MinValue);
        LastPoleUpDuration = XMLHelper.LoadAttribute(xmlSettings, "LastPoleUpDuration", TimeSpan.MinValue);
        LastGateCloseTime = CommonTime.LoadAttribute(xmlSettings, "LastGateCloseTime", CommonTime.MinValue);
        LastGateCloseDuration = XMLHelper.LoadAttribute(xmlSettings, "LastGateCloseDuration", TimeSpan.MinValue);
        LastGateOpenTime = CommonTime.LoadAttribute(xmlSettings, "LastGateOpenTime", CommonTime.MinValue);
        LastGateOpenDuration = XMLHelper.LoadAttribute(xmlSettings, "LastGateOpenDuration", TimeSpan.MinValue);

        bOK = true;
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e);
      }
      return bOK;
    }

    /// <summary>
    /// Save device property settings.
    /// Saves own settings into supplied pointer and exposes them when return
    /// Overload this function and supply proper settings into the supplied reference XML_Element.
    /// </summary>
    public override bool Save
    (
        System.Xml.XmlDocument doc,
        ref System.Xml.XmlElement SettingsElement
    )
    {
      // Writes the four times and then the four durations as attributes of SettingsElement. An
      // exception is logged and makes the method return false, and attributes already written stay
      // in the element.
      bool bOK = false;
      try
      {
        LastPoleDownTime.SaveAttribute(ref doc, ref SettingsElement, "LastPoleDownTime");
        LastPoleUpTime.SaveAttribute(ref doc, ref SettingsElement, "LastPoleUpTime");
        LastGateCloseTime.SaveAttribute(ref doc, ref SettingsElement, "LastGateCloseTime");
        LastGateOpenTime.SaveAttribute(ref doc, ref SettingsElement, "LastGateOpenTime");
        XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LastPoleDownDuration", LastPoleDownDuration);
        XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LastPoleUpDuration", LastPoleUpDuration);
        XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LastGateCloseDuration", LastGateCloseDuration);
        XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LastGateOpenDuration", LastGateOpenDuration);

        bOK = true;
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e);
      }
      return bOK;
    }


    /// <summary>
    /// Template data is the same attribute set as the normal save.
    /// </summary>
    public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
    {
      return Save(doc, ref SettingsElement);
    }

    public override bool Apply()
    {
      bool bOK = AsyncApply();
      ApplyCleanUpActions(bOK);

      return bOK;
    }

    private bool AsyncApply()
    {
      return true;
    }

    /// <summary>
    /// Writes 0x0002 when bSet is true and 0x0000 when it is false. The call is ignored while
    /// Initialised is false, which SendCommand sets after any failed exchange, so after a failure
    /// user commands wait for a successful poll. On success, a set starts the retract stopwatch and
    /// resets the deploy one, so an interrupted deploy is not logged later.
    /// </summary>
    public void SendUpCommand(bool bSet)
    {
      if (this.CurrentSettings.Initialised == false)
      {
        return;
      }
      m_bActiomFromUser = true;
      Modbus_Command cmd = new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (bSet == true) ? (ushort)0x0002 : (ushort)0x0000);
      if (this.SendCommand(new List<Command>() { cmd }))
      {
        if (bSet)
        {
          m_swPoleUp.Start();
          m_swPoleDown.Reset();
        }
        else
        {
          m_swPoleUp.Stop();
        }
        // Usage counts every successful write, including the bSet false write; a failed write
        // counts as a failure instead.
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineRetractPoleUsage);
      }
      else
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineRetractPoleFailure);
      }
      // Status is published before the flag is cleared, so any poll tick landing during this call
      // is skipped.
      PublishOperationalStatus();
      m_bActiomFromUser = false;
    }

    /// <summary>
    /// Same sequence as SendUpCommand with value 0x0004; a set starts the deploy stopwatch and
    /// resets the retract one.
    /// </summary>
    public void SendDownCommand(bool bSet)
    {
      if (this.CurrentSettings.Initialised == false)
      {
        return;
      }
      m_bActiomFromUser = true;
      Modbus_Command cmd = new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (bSet == true) ? (ushort)0x0004 : (ushort)0x0000);
      if (this.SendCommand(new List<Command>() { cmd }))
      {
        if (bSet)
        {
          m_swPoleDown.Start();
          m_swPoleUp.Reset();
        }
        else
        {
          m_swPoleDown.Stop();
        }
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineDeployPoleUsage);
      }
      else
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineDeployPoleFailure);
      }
      PublishOperationalStatus();
      m_bActiomFromUser = false;
    }

    /// <summary>
    /// Same sequence with value 0x0010 for closing the gate; a set starts the close stopwatch and
    /// resets the open one.
    /// </summary>
    public void SendCloseValveCommand(bool bSet)
    {
      if (this.CurrentSettings.Initialised == false)
      {
        return;
      }
      m_bActiomFromUser = true;
      Modbus_Command cmd = new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (bSet == true) ? (ushort)0x0010 : (ushort)0x0000);
      if (this.SendCommand(new List<Command>() { cmd }))
      {
        if (bSet)
        {
          m_swGateClose.Start();
          m_swGateOpen.Reset();
        }
        else
        {
          m_swGateClose.Stop();
        }
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineCloseValveUsage);
      }
      else
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineCloseValveFailure);
      }
      PublishOperationalStatus();
      m_bActiomFromUser = false;
    }

    /// <summary>
    /// Same sequence with value 0x0008 for opening the gate; a set starts the open stopwatch and
    /// resets the close one.
    /// </summary>
    public void SendOpenValveCommand(bool bSet)
    {
      if (this.CurrentSettings.Initialised == false)
      {
        return;
      }
      m_bActiomFromUser = true;
      Modbus_Command cmd = new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (bSet == true) ? (ushort)0x0008 : (ushort)0x0000);
      if (this.SendCommand(new List<Command>() { cmd }))
      {
        if (bSet)
        {
          m_swGateOpen.Start();
          m_swGateClose.Reset();
        }
        else
        {
          m_swGateOpen.Stop();
        }
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineOpenValveUsage);
      }
      else
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineOpenValveFailure);
      }
      PublishOperationalStatus();
      m_bActiomFromUser = false;
    }

    /// <summary>
    /// Writes 0x0000, the same value the Send*Command methods write with bSet false, but it leaves
    /// every stopwatch untouched and publishes no operational status, so a running stopwatch keeps
    /// counting until its end sensor is seen.
    /// </summary>
    public void StopCommand()
    {
      if (this.CurrentSettings.Initialised == false)
      {
        return;
      }
      m_bActiomFromUser = true;
      Modbus_Command cmd = new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (0x0000));
      if (this.SendCommand(new List<Command>() { cmd }))
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineStopUsage);
      }
      else
      {
        UsageCounterManager.IncrementCounter(Category.DeploymentMachineStopFailure);
      }
      m_bActiomFromUser = false;
    }

    /// <summary>
    /// Toggle power command so that controller changes status enable
    /// Output : this-> associated result and message
    /// </summary>
    public void TurnPowerOnCommand()
    {
      // Acts only when PowerEnable reads off, as of the last successful poll. The register is
      // pulsed: 0x0001 is written, the calling thread is blocked for 100 ms, and then 0x0000 is
      // written.
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.PowerEnable) == false)
      {
        // Toggle power enable bit
        SendCommand(new List<Command>() { new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (ushort)(0x0001)) });
        System.Threading.Thread.Sleep(100);
        SendCommand(new List<Command>() { new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (ushort)(0x0000)) });
      }
    }

    /// <summary>
    /// Toggle power command so that controller changes status disable
    /// Output : this-> associated result and message
    /// </summary>
    public void TurnPowerOffCommand()
    {
      // Sends the same 100 ms pulse, but only when PowerEnable reads on; since both methods send
      // an identical pulse, this input check is what picks the direction.
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.PowerEnable) == true)
      {
        // Toggle power enable bit
        SendCommand(new List<Command>() { new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (ushort)(0x0001)) });
        System.Threading.Thread.Sleep(100);
        SendCommand(new List<Command>() { new Modbus_Command(this, ModbusFunctionCode.WriteSingleRegister, m_nPlcSlaveAddress, 0x0, 0x0, (ushort)(0x0000)) });
      }
    }

    /// <summary>
    /// Return command allowed only if controller return the right input status
    /// Output : this-> associated command allowed.
    /// </summary>
    public List<ActionAllowed> GetActionAllowed()
    {
      // Built from the last polled inputs, and nothing is allowed when power is off or either
      // sensor pair conflicts. Example: pole retracted with gate closed gives only OpenValve, pole
      // retracted with gate open gives DeployPole and CloseValve, and pole deployed with gate open
      // gives only RetractPole.
      List<ActionAllowed> res = new List<ActionAllowed>();
      if (!CurrentSettings.GetInputStatus(DeploymentMachineInputs.PowerEnable))
      {
        // controller is offline so no command is allowed
        return res;
      }
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn)
      || (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed) && CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
      )
      {
        return res;
      }

      // Pole retracted: with neither gate sensor on, both DeployPole and OpenValve are offered.
      if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn))
      {
        if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed))
        {
          res.Add(ActionAllowed.OpenGate);
        }
        else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
        {
          res.Add(ActionAllowed.Polldown);
          res.Add(ActionAllowed.CloseGate);
        }
        else  // Gate Open Sensor and Gate Close Sensor are not true
        {
          res.Add(ActionAllowed.Polldown);
          res.Add(ActionAllowed.OpenGate);
        }
      }
      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut))
      {
        // With the pole deployed, only an open gate allows an action; a deployed pole whose gate
        // is not reported open yields an empty list.
        if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
        {
          res.Add(ActionAllowed.PollUp);
        }
      }

      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveOpen))
      {
        // This branch is reached only when neither pole sensor is on, since both were tested
        // above, so with the gate open the list ends with CloseValve and RetractPole.
        if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarIn))
        {
          res.Add(ActionAllowed.CloseGate);
        }
        else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.SonarOut))
        {
          res.Add(ActionAllowed.PollUp);
        }
        else  //PoleRetractSensor and PoleDeployedSensor are not true
        {
          res.Add(ActionAllowed.CloseGate);
          res.Add(ActionAllowed.PollUp);
        }
      }

      else if (CurrentSettings.GetInputStatus(DeploymentMachineInputs.ValveClosed))
      {
        res.Add(ActionAllowed.OpenGate);

      }
      else
      {
        // With no pole or gate sensor on, only OpenValve is offered.
        res.Add(ActionAllowed.OpenGate);
      }
      return res;
    }

    /// <summary>
    /// Called by method to send command to a device
    /// </summary>
    private bool SendCommand
    (
        List<Command>commands,
        bool bProvideClientFeedback = false
    )
    {
      // Every command path goes through here. The exchange result becomes Initialised, and a
      // property copy is broadcast after every attempt, whether it succeeded or not.
      bool result = ExecuteCommands(commands, bProvideClientFeedback);
      if (result == true)
      {
        this.CurrentSettings.Initialised = true;
      }
      else
      {
        this.CurrentSettings.Initialised = false;
      }

      this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
      return result;
    }

    /// <summary>
    /// Starts a fresh exchange: it clears Reply, sends, and waits up to 100 ms. On timeout, the
    /// bytes that DecodeReceiveStream gathered in m_dataReceived become the reply, stamped with the
    /// time of their first chunk, and the buffer is cleared for the next exchange; if nothing
    /// arrived, Reply stays null.
    /// </summary>
    public void TransmitReceive
    (
        byte[] byteToSend,
        out Ixmebex.Communication.DataBuffer Reply
    )
    {
      Reply = null;
      m_timeoutEvent.Reset();
      TransmitData(byteToSend, InstrumentTime.MinValue);

      bool bTimedOut = !m_timeoutEvent.WaitOne(100);
      if (bTimedOut == true)
      {
        lock (m_dataReceived)
        {
        if (m_dataReceived.Count > 0)
        {
          Reply = new DataBuffer(m_dataReceived.ToArray(), m_dataReceivedTimestamp, 0, 0);
          UpdateTelegramRate(PCInstrumentTime.Now);
        }

        m_dataReceived.Clear();
        m_dataReceivedTimestamp = InstrumentTime.MinValue;
        }
      }
    }

    /// <summary>
    /// Shared between DecodeReceiveStream, which appends incoming chunks, and TransmitReceive,
    /// which turns them into a reply and clears them.
    /// </summary>
    private List<byte> m_dataReceived = new List<byte>(50);
    private InstrumentTime m_dataReceivedTimestamp = InstrumentTime.MinValue;

    protected override SortedList<InstrumentTime, string> DecodeReceiveStream
    (
        Ixmebex.Communication.ReceivedDataEventArgs ReceivedData,
        out bool bDecodedOK,
        Ixmebex.DeviceManager.Interface.PortAllocation ePortAllocation
    )
    {
      bDecodedOK = false;
      SortedList<InstrumentTime, string> list = new SortedList<InstrumentTime, string>();
      try
      {
        if (ReceivedData != null)
        {
          if (ReceivedData.DataPkt != null)
          {
            if (ReceivedData.DataPkt.RawData != null)
            {
              byte[] buff = ReceivedData.DataPkt.GetBytes();

              // The timestamp is taken from the first chunk only, so a reply split over several
              // packets carries the time its first bytes arrived.
              lock (m_dataReceived)
              {
              if (m_dataReceived.Count == 0)
              {
                m_dataReceivedTimestamp = ReceivedData.DataPkt.Timestamp;
              }

              m_dataReceived.AddRange(buff);
              }
              // The returned list holds only this chunk, rendered as text and keyed by its
              // timestamp.
              list.Add(ReceivedData.DataPkt.Timestamp, ReceivedData.DataPkt.GetBytes().RenderBytesToString());
            }
          }
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e);
      }

      return list;
    }

    /// <summary>
    /// Returns true without any exchange; reachability is reflected instead by the Initialised flag
    /// that the polls maintain.
    /// </summary>
    protected override bool PingDevice()
    {
      return true;
    }

    protected override void AppendDataCommsToBuffer(byte[] TXData, InstrumentTime qpcTXTime)
    {
      // Nothing is buffered when no one listens to comms events. Data containing a zero byte is
      // buffered as the ASCII bytes of its rendered text rather than raw, and other data passes
      // through unchanged.
      if (m_CommsEventDelegate.SubscriberCount <= 0)
      {
        return;
      }
      byte[] TXDataClone = TXData;
      if (TXData.ToList().Contains(0))
      {
        string strTXData = TXData.RenderBytesToString();
        TXDataClone = Encoding.ASCII.GetBytes(strTXData);
      }

      base.AppendDataCommsToBuffer(TXDataClone, qpcTXTime);
    }

    #endregion
    #endregion Methods

    #region Events
    #endregion Events

  }

}
