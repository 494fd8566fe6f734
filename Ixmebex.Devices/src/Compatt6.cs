/*
 * Drives one compact beacon through the telemetry transceiver held in m_iTelemetryTransceiver.
 * Each public call updates CurrentSettings or DesiredSettings, builds a list of TypeIVCommandSet
 * commands and runs it through ExecuteCommands, then reports through PublishCommandSequenceEvent,
 * alarms and BroadcastDevicePropertyUpdate. Most operations hand a worker method to
 * AsyncMethodInvoker, SimpleThread or delegate BeginInvoke, and a matching callback calls
 * EndInvoke to collect the boolean result and broadcast it. DesiredSettings holds requested
 * values, which AsyncApply and UpdateBeaconConfiguration copy into CurrentSettings and send to the
 * beacon. Several workers serialize on m_BeaconBaseStateLock, and m_bReset decides whether a
 * configuration pass also clears battery/tilt overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.Threading;
using System.Runtime.Remoting.Messaging;

using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.AssetConversion;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.BeaconInterface;

using Ixmebex.Time;
using Ixmebex.DeviceInterfaces;

using Ixmebex.UID;
using Devices;
using Ixmebex.Devices.Transceivers.RangingDisseminator;
using Ixmebex;

#region Class 

  /// <summary>
  /// The class implements IType4Device itself, so GetType4DeviceInterface returns this instance.
  /// The constructor sets up capabilities, default settings and the standing telemetry command list
  /// before any request can run.
  /// </summary>
  [Serializable]
  public class Compatt6 : Beacon_Base, IType4Device
  {

    #region Variables

    /// <summary>
    /// Each member is a distinct bit, so several actions can be OR-ed into one value; for example
    /// Finished combined with Operational gives 1 | 2 = 3.
    /// </summary>
    [Flags]
    private enum WhatToDo : uint
    {
      Nothing = 0x00000000, //0
      PublishCommandSequenceEvent_Finished = 0x00000001, //1
      PublishOperationStatus_Operational = 0x00000002, //2
      SetDeviceCapabilityAndStatus_Ranging_GOOD = 0x00000004, //4
      PublishAlarm_BeaconTilted_RAISE = 0x00000008, //8
      PublishAlarm_BeaconTilted_CLEAR = 0x00000010, //16
      PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_NO_TELEMETRY = 0x00000020, //32
      PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_FAILED_TO_UPDATE = 0x00000040, //64
    }

    /// <summary>
    /// This is false after construction and after ResetDefaults, and true after Load or a
    /// successful UpdateBeaconConfiguration. While it is false, the non-direct configuration path
    /// also queues an FS_Command when the beacon ID is unknown, plus an SC_Command that resets the
    /// battery override flag.
    /// </summary>
    protected bool m_bReset;

    protected Ixmebex.Helpers.InstrumentTime m_LastUnitStatusCheckTime = Ixmebex.Helpers.InstrumentTime.MinValue;

    /// <summary>
    /// The serializer is opened once per type and shared by every instance. It supplies SystemIndex
    /// here and the default operating depth read in UpdateTelemetryDevice.
    /// </summary>
    private static readonly ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open(false);

    /// <summary>
    /// The value is read once, when the instance is created. A missing setting gives "1", and
    /// Convert.ToInt32 throws during construction if the stored text is not an integer. Zero
    /// selects automatic channels in the constructor. Values above zero allow the multi-user
    /// SUB_Command paths and are used to index VirtualBeaconCollection.
    /// </summary>
    private readonly int m_nSystemIndex = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "SystemIndex", "1"));

    #endregion

    #region Nested Types

    /// <summary>
    /// Bundles the release type and the feedback flag into one object, because the invoker for
    /// AsyncRelease passes a single argument of this type to the worker.
    /// </summary>
    internal class ReleaseObject
    {
      public ReleaseType ReleaseType { get; }

      public bool ProvideClientFeedback { get; }

      public ReleaseObject(ReleaseType releaseType, bool provideClientFeedback)
      {
        ReleaseType = releaseType;
        ProvideClientFeedback = provideClientFeedback;
      }
    }

    /// <summary>
    /// Uses the same single-argument packing for AsyncALSRequest: the link status mode plus the
    /// client feedback flag.
    /// </summary>
    internal class LinkStatusObject
    {
      public LinkStatusMode Mode { get; }

      public bool ProvideClientFeedback { get; }

      public LinkStatusObject(LinkStatusMode mode, bool provideClientFeedback)
      {
        Mode = mode;
        ProvideClientFeedback = provideClientFeedback;
      }
    }

    /// <summary>
    /// This signature lets AquadoppStartThread run through BeginInvoke. It matches
    /// StartOrReadAquadoppAsynchronously parameter for parameter.
    /// </summary>
    private delegate void ThreadedAquadoppStartDelegate(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);

    /// <summary>
    /// This signature lets SensorMeasurementThread run through BeginInvoke with the same three
    /// arguments as GetSensorMeasurementAsyncronously.
    /// </summary>
    private delegate void ThreadedSensorMeasurementDelegate(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);

    #endregion

    #region Constructors

    /// <summary>
    /// Order matters here. Defaults are written to CurrentSettings, every modified flag is set, and
    /// only then is DesiredSettings cloned from it, so both start with identical values and flags.
    /// The detection-level adjustment and capability statuses come after the clone and touch only
    /// CurrentSettings and the base.
    /// </summary>
    public Compatt6(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
      SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
      : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
      // Only these five telemetry capabilities are advertised; the flags are OR-ed into a single
      // value.
      m_telemetryCapabilities = TelemetryCapabilities.Release |
                                TelemetryCapabilities.GetAccelerometer |
                                TelemetryCapabilities.GetAcousticLinkStatus |
                                TelemetryCapabilities.GetMagnetometer |
                                TelemetryCapabilities.GetSeaPressure;

      // High-memory addressing is set right after creation, before the power and gain defaults for
      // this device generation are applied.
      CurrentSettings = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(DeviceUID);
      CurrentSettings.AddressingType = AddressingType.Compatt6;
      CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, CurrentSettings.TransducerType);

      //Auro Handler
      if (m_nSystemIndex == 0)
      {
        // With SystemIndex 0, both the interrogate and reply channels become the automatic channel
        // in the automatic band. Any other index keeps the channels from the default properties.
        CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AutoChannel, Frequency_Band.Unknown);
        CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AutoChannel, Frequency_Band.Unknown);
      }

      // Telemetry speeds and the detection and validation levels start at fixed defaults.
      // SetDefaultDetectionLevel can later replace the detection level of 48, depending on the
      // address.
      CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.Speed_50ms;
      CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Receive_50ms;
      CurrentSettings.DetectionLevel = 48;
      CurrentSettings.Validationlevel = 48;

      // Pressure and temperature are the only sensors added by default.
      CurrentSettings.Sensors.Add(new SensorData(SensorType.Pressure));
      CurrentSettings.Sensors.Add(new SensorData(SensorType.Temperature));

      // The default turnaround of 80 is also the first entry in the list that GetTurnAroundTime
      // builds.
      CurrentSettings.TurnAroundTime = 80;
      // Eight receive gains, from 0 to 70 in steps of 10.
      CurrentSettings.ReceiveGainList = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };
      CurrentSettings.TelemetryPower = Telemetry_Power.High;

      CurrentSettings.BeaconStyle = BeaconStyle.Standard;
      CurrentSettings.DepthSensorOffset = BeaconDepthSensorOffsets.XPTStandardDirectionalDepthSensorOffset_METERS;

      // Every modified flag is set before the clone, so DesiredSettings inherits the same full set
      // of flags.
      CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);

      CurrentSettings.HasTelemetry = true;

      // The clone is cast with as. At this point DesiredSettings holds the same default values as
      // CurrentSettings.
      DesiredSettings = CurrentSettings.Clone() as BeaconProperties;

      // This runs after the clone, so any level it picks lands only in CurrentSettings, and
      // DesiredSettings keeps 48.
      SetDefaultDetectionLevel();

      // All eight capability statuses start as GOOD, and nothing else in this class changes them.
      SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Communication, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_Operation, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_Power, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_Main, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_System, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_Sensors, CapabilityStatus.Good);
      SetDeviceCapabilityAndStatus(DeviceCapability.Cap_Environmental, CapabilityStatus.Good);
      
      // Registers depth and pitch/roll as the observables this device can supply.
      AddDeviceObservables(typeof(IDepthObs));
      AddDeviceObservables(typeof(IPitchRollObs));

      // These standing commands are built with a null transceiver. The per-request commands later
      // in the class are built with m_iTelemetryTransceiver instead.
      m_TelemetryCommands.Add(new TypeIVCommandSet.SENS_Command(null, this, false, false, true));
      m_TelemetryCommands.Add(new TypeIVCommandSet.ADOP_Command(null, this, false));
      m_TelemetryCommands.Add(new TypeIVCommandSet.CS_Command(null, this, false, CommandMode.Get, false));
      m_TelemetryCommands.Add(new TypeIVCommandSet.FS_Command(null, this, false));
      m_TelemetryCommands.Add(new TypeIVCommandSet.VS_Command(null, this, false, TimeProvider));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns null rather than an empty array, so callers must check for null before iterating.
    /// </summary>
    public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
    {
      return null;
    }

    public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
    {
      return BeaconTelemetrySchemes.Receive(CurrentSettings);
    }

    /// <summary>
    /// Replaces the caller's list with the wideband individual and common interrogate channels for
    /// the given band, then appends the automatic channel. The return value is the
    /// InterrogateChannel property, not an element taken from that list.
    /// </summary>
    public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
    {
      InterrogateChannels = FrequencyChart.GetChannelsOfType(new[]
      {
        typeof(WidebandIndividualInterrogateChannel), typeof(WidebandCommonInterrogateChannel)
      }, band);

      InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AutoChannel, Frequency_Band.Unknown));

      return InterrogateChannel;
    }

    /// <summary>
    /// Both arguments are ignored and the list is left unchanged; the reply channel always comes
    /// from CurrentSettings.
    /// </summary>
    public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
    {
      return CurrentSettings.ReplyChannel;
    }

    /// <summary>
    /// The turnaround list and the returned value are independent of both channel arguments.
    /// </summary>
    public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
    {
      if (dTurnAroundTimes != null)
      {
        // Appends 80, 120, 160 and so on up to 640 in steps of 40, which is 15 values, without
        // clearing the list first. A null list is skipped, and only the current turnaround time is
        // returned.
        for (double dCount = 80.0; dCount <= 640; dCount += 40)
          dTurnAroundTimes.Add(dCount);
      }

      return CurrentSettings.TurnAroundTime;
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.Interface.IDevice.ResetDefaults()"/>
    /// </summary>
    public override BeaconProperties ResetDefaults()
    {
      // The cast uses as. The battery and update timestamps go back to MinValue, and the
      // fixed-status flag is cleared before the copy is taken.
      IType4Properties iProp = CurrentSettings as IType4Properties;

      m_LastBatteryCheckTime = Ixmebex.Helpers.CommonTime.MinValue;
      m_LastUpdateTime = Ixmebex.Helpers.PCInstrumentTime.MinValue;
      iProp.SetFixedStatusCompleteFlag(false);
      BeaconProperties copy = null;
      // Every modified flag is set on the copy that the caller receives; if the cast fails, null
      // is returned.
      copy = GetPropertiesCopy() as BeaconProperties;

      if (copy != null)
        copy.SetModifiedProperties(DevicePropertyModified.All);

      // Clearing m_bReset makes the next non-direct UpdateBeaconConfiguration also queue the
      // battery override reset and, for an unknown ID, an FS_Command.
      m_bReset = false;
      return copy;
    }

    /// <summary>
    /// Hands the work to AsyncEnableSensor through the invoker. EnableSensorCallback then receives
    /// the worker's boolean through EndInvoke.
    /// </summary>
    public override void EnableSensor(SensorType eSensorType)
    {
      GenericDelegate<SensorType, bool> sensorDelegate = new GenericDelegate<SensorType, bool>(AsyncEnableSensor);
      AsyncCallback callBack = new AsyncCallback(EnableSensorCallback);
      AsyncMethodInvoker<SensorType, bool> sensorInvoker = new AsyncMethodInvoker<SensorType, bool>(eSensorType, sensorDelegate, callBack);
      
      if (sensorInvoker != null)
        sensorInvoker.Execute();
    }

    /// <summary>
    /// AsyncDelegate is the GenericDelegate passed to the invoker. EndInvoke returns the worker's
    /// result and rethrows any exception the worker raised, which is caught here and written to the
    /// event log.
    /// </summary>
    internal void EnableSensorCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;

      if (results != null)
      {
        GenericDelegate<SensorType, bool> rtDelegate = (GenericDelegate<SensorType, bool>)results.AsyncDelegate;

        if (rtDelegate != null)
        {
          try
          {
            if (rtDelegate.EndInvoke(ia))
            {
              BeaconProperties m_currentSettingsCopy = GetPropertiesCopy() as BeaconProperties;
              if (m_currentSettingsCopy != null)
                m_currentSettingsCopy.AreAnyPropertiesModified();
            }
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// The flags are written in a fixed order. SensorUpdatesEnabled goes true and GyroHRPEnabled
    /// false before the SENS_Command runs. On success GyroHRPEnabled becomes true; on failure
    /// SensorUpdatesEnabled is put back to false. The property update is broadcast either way,
    /// while the operational status and the Finished event follow only on success.
    /// </summary>
    internal bool AsyncEnableSensor(SensorType eSensorType)
    {
      bool bResult = false;
      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Enabling Lodestar", false, true);

      CurrentSettings.SensorUpdatesEnabled = true;

      var gyroHRPCommand = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false, true, true);
      CurrentSettings.GyroHRPEnabled = false;

      if (ExecuteCommands(new List<Command>() { gyroHRPCommand }, true))
      {
        bResult = true;
        CurrentSettings.GyroHRPEnabled = true;
      }
      else
        CurrentSettings.SensorUpdatesEnabled = false;

      BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

      if (bResult)
      {
        PublishOperationalStatus(OperationalStatus.Operational);
        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Finished", false, true);
      }

      return bResult;
    }

    public override void DisableSensor(SensorType eSensorType)
    {
      GenericDelegate<SensorType, bool> sensorDelegate = new GenericDelegate<SensorType, bool>(AsyncDisableSensor);
      AsyncCallback callBack = new AsyncCallback(DisableSensorCallback);
      AsyncMethodInvoker<SensorType, bool> sensorInvoker = new AsyncMethodInvoker<SensorType, bool>(eSensorType, sensorDelegate, callBack);

      if (sensorInvoker != null)
        sensorInvoker.Execute();
    }

    internal void DisableSensorCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;

      if (results != null)
      {
        GenericDelegate<SensorType, bool> rtDelegate = (GenericDelegate<SensorType, bool>)results.AsyncDelegate;

        if (rtDelegate != null)
        {
          try
          {
            if (rtDelegate.EndInvoke(ia))
              BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// Mirrors AsyncEnableSensor. SensorUpdatesEnabled is cleared before the same SENS_Command and
    /// set back to true if the command fails. On success the gyro status text becomes Off and
    /// GyroHRPEnabled becomes false.
    /// </summary>
    internal bool AsyncDisableSensor(SensorType eSensorType)
    {
      bool bResult = false;
      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Disabling Lodestar", false, true);

      CurrentSettings.SensorUpdatesEnabled = false;

      var gyroHRPCommand = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false, true, true);

      if (ExecuteCommands(new List<Command>() { gyroHRPCommand }, true))
      {
        PublishAlarm(DeviceAlarms.ErrorHighAccelarationRMS, DeviceAlarmState.RaiseAlarm);
        PublishAlarm(DeviceAlarms.LowAccelerationPower, DeviceAlarmState.RaiseAlarm);

        bResult = true;
        CurrentSettings.GyroSensorStatus = "";
        CurrentSettings.GyroSensorStatus = "Off";
        CurrentSettings.GyroHRPEnabled = false;
      }
      else
        CurrentSettings.SensorUpdatesEnabled = true;

      BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

      if (bResult)
      {
        PublishOperationalStatus(OperationalStatus.Operational);
        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Finished", false, true);
      }

      return bResult;
    }

    /// <summary>
    /// The returned flag is whatever the invoker's Execute reports. The outcome of the
    /// arm-and-release sequence itself reaches ReleaseCallback through EndInvoke.
    /// </summary>
    public override bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
    {
      bool success = false;

      GenericDelegate<ReleaseObject, bool> releaseDelegate = new GenericDelegate<ReleaseObject, bool>(AsyncRelease);
      AsyncCallback callBack = new AsyncCallback(ReleaseCallback);
      AsyncMethodInvoker<ReleaseObject, bool> releaseInvoker = new AsyncMethodInvoker<ReleaseObject, bool>(new ReleaseObject(releaseType, provideClientFeedback), releaseDelegate, callBack);

      if (releaseInvoker != null)
        success = releaseInvoker.Execute();

      return success;
    }

    /// <summary>
    /// On success, Release is marked modified and the properties are broadcast. A
    /// RemoteRequestEventArgs carrying the result is broadcast in both cases.
    /// </summary>
    internal void ReleaseCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;
      if (results != null)
      {
        GenericDelegate<ReleaseObject, bool> rtDelegate = (GenericDelegate<ReleaseObject, bool>)results.AsyncDelegate;
        if (rtDelegate != null)
        {
          try
          {
            bool result = rtDelegate.EndInvoke(ia);

            if (result)
            {
              CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Release);
              BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }

            BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.Release, result));
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// Navigation commands on the transceiver are disabled for the whole sequence and re-enabled at
    /// its end. The command sequence state saved on entry is restored before returning.
    /// </summary>
    internal bool AsyncRelease(ReleaseObject releaseObject)
    {
      if (releaseObject == null)
        return false;

      bool provideClientFeedback = releaseObject.ProvideClientFeedback;
      ReleaseType releaseType = releaseObject.ReleaseType;

      bool bResult = false;
      // The state is captured before any event is published, so it can be put back after the
      // release sequence whatever events were raised in between.
      CommandSequenceState oldState = m_eCommandSequenceState;

      if (m_iTelemetryTransceiver != null)
      {
        m_iTelemetryTransceiver.DisableNavigationCommands = true;
        List<Command> commands = new List<Command>();

        //If this devices UID is currently unknown, find its unique release address
        if (CurrentSettings.BeaconID == "Unknown")
        {
          commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));

          // The FS_Command runs on its own first. ReleaseFitted is checked only after that command
          // succeeds, and a NoRelease value ends the sequence with Finished rather than Failed.
          if (ExecuteCommands(commands, provideClientFeedback))
          {
            if (CurrentSettings.ReleaseFitted == ReleaseType.None)
              PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "No release mechanism found", false, true);
            else
            {
              ReleaseType rType;
              // ReleaseFitted can hold a value that is not a single defined member. Its text is
              // then split on commas and the first part is parsed back, so a value printing as "A,
              // B" yields A.
              if (!Enum.IsDefined(typeof(ReleaseType), CurrentSettings.ReleaseFitted))
              { 
                string[] arr = CurrentSettings.ReleaseFitted.ToString().Split(',');
                rType = (ReleaseType)Enum.Parse(typeof(ReleaseType), arr[0]);
              }
              else
                rType = CurrentSettings.ReleaseFitted;

              //Ready to release - Set up the commands needed
              commands.Clear();
              // The list keeps Arm ahead of Release, and both go out in one ExecuteCommands call
              // using the release type derived from ReleaseFitted.
              commands.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.ReleaseCommand.Arm, rType));
              commands.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.ReleaseCommand.Release, rType));

              if (ExecuteCommands(commands, provideClientFeedback))
              {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                bResult = true;
              }
              else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release", false, true);
            }
          }
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to identify beacon - process aborted", false, true);
        }
        else
        {
          // With a known beacon ID, the caller's releaseType is used directly instead of
          // ReleaseFitted, and no FS_Command is sent.
          commands.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.ReleaseCommand.Arm, releaseType));
          commands.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.ReleaseCommand.Release, releaseType));

          if (ExecuteCommands(commands, provideClientFeedback))
          {
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            bResult = true;
          }
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release", false, true);
        }

        m_iTelemetryTransceiver.DisableNavigationCommands = false;
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

      m_eCommandSequenceState = oldState;
      return bResult;
    }

    /// <summary>
    /// The returned flag is Execute's. The command outcome reaches BatteryTiltOverrideCallback,
    /// which also sends the remote request reply.
    /// </summary>
    public override bool BatteryTiltOverride(bool provideClientFeedback = true)
    {
      bool bResult = false;

      GenericDelegate<bool, bool> BattDelegate = new GenericDelegate<bool, bool>(AsyncBatteryTiltOverride);
      AsyncCallback callBack = new AsyncCallback(BatteryTiltOverrideCallback);
      AsyncMethodInvoker<bool, bool> BattInvoker = new AsyncMethodInvoker<bool, bool>(provideClientFeedback, BattDelegate, callBack);
      if (BattInvoker != null)
        bResult = BattInvoker.Execute();

      return bResult;
    }

    /// <summary>
    /// On success the current override flag is copied from DesiredSettings. The callback runs after
    /// the worker returns, so this assignment sets the final value of
    /// CurrentSettings.BatteryTiltFlagOverride.
    /// </summary>
    internal void BatteryTiltOverrideCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;
      if (results != null)
      {
        GenericDelegate<bool, bool> rtDelegate = (GenericDelegate<bool, bool>)results.AsyncDelegate;
        if (rtDelegate != null)
        {
          try
          {
            bool result = rtDelegate.EndInvoke(ia);
            if (result)
            {
              if (!DesiredSettings.BatteryTiltFlagOverride)
                CurrentSettings.BatteryTiltFlagOverride = false;
              else
                CurrentSettings.BatteryTiltFlagOverride = true;

              BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }

            BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.BatteryTiltOverride, result));
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// DesiredSettings.BatteryTiltFlagOverride chooses the commands. True sends one SC_Command that
    /// sets the override. False sends an SC_Command that resets it, followed by a direct
    /// VS_Command.
    /// </summary>
    internal bool AsyncBatteryTiltOverride(bool provideClientFeedback)
    {
      bool bResult = false;

      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting battery/tilt override", false, true);

      if (m_iTelemetryTransceiver != null)
      {
        List<Command> commands = new List<Command>();

        if (DesiredSettings.BatteryTiltFlagOverride)
          commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.SC_Command.SCParameter.eBatteryOverrideFlag, false, false));
        else
        {
          commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.SC_Command.SCParameter.eResetBatteryOverrideFlag, false, false));
          commands.Add(new TypeIVCommandSet.VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider, CommandMode.Direct));
        }

        if (ExecuteCommands(commands, provideClientFeedback))
        {
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
          // On success the BeaconIsTilted alarm is raised and the override flag on
          // GetCurrentSettings() is set true for either branch. The callback then applies the
          // desired value.
          BeaconProperties currentProps = GetCurrentSettings();
          PublishAlarm(DeviceAlarms.BeaconIsTilted, DeviceAlarmState.RaiseAlarm);

          if (currentProps != null)
            currentProps.BatteryTiltFlagOverride = true;

          bResult = true;
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set battery/tilt override", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

      return bResult;
    }

    /// <summary>
    /// The worker thread starts only when the transceiver reports IType4Properties settings, but
    /// true is returned in every case, including when no thread starts. The results arrive as a
    /// RemoteRequestEventArgs from GetBatteryStatusThreadProc.
    /// </summary>
    public override bool GetBatteryStatus(bool provideClientFeedback = true)
    {
      if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() != null && m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
        SimpleThread.Start(GetBatteryStatusThreadProc, provideClientFeedback, true, string.Empty);

      return true;
    }

    /// <summary>
    /// The object argument is the boxed feedback flag that GetBatteryStatus passes to
    /// SimpleThread.Start.
    /// </summary>
    private void GetBatteryStatusThreadProc(object o)
    {

      try
      {
        // The write lock is held, with no timeout, for the whole VS_Command exchange and both
        // broadcasts, so this cannot overlap other workers that take the same lock.
        using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
        {
          bool bProvideClientFeedback = (bool)o;

          if (GetDesiredSettings() != null && m_iTelemetryTransceiver != null)
          {
            try
            {
              // The VS_Command is built with TimeProvider. On success the refreshed properties are
              // broadcast before the Finished event.
              bool success = this.ExecuteCommands(new List<Command>() { new TypeIVCommandSet.VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider) }, bProvideClientFeedback);

              if (success)
              {
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
              }
              else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Failed to retrieve battery status", false, true);

              // The GetBatteryStatus remote request is broadcast with the outcome after either
              // branch.
              BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.Battery, success));
            }
            catch (Exception ex)
            {
              WindowsEvent.Log(ex, "Attempt to get battery status");
            }
          }
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
    {
      foreach (EventArgs ea in eaList)
      {
      }
    }

    /// <summary>
    ///   <see cref="Ixmebex.Generic.DataTypes.Primitives.IShutdown.ShutDown()"/>
    /// </summary>
    public override void ShutDown()
    {
      // The turnaround time and the address are handed back, using the values still in
      // CurrentSettings, before base.ShutDown runs.
      this.ReleaseTAT(CurrentSettings.TurnAroundTime);
      AddressLookupTable.ReleaseAddress(CurrentSettings.Address);
      
      base.ShutDown();
    }
    #endregion

    #region Beacon/TAG XML Handler Methods

    /// <summary>
    /// Sets m_bReset, so a later non-direct configuration skips the override reset. The attributes
    /// written by Save are read first; then CurrentSettings and DesiredSettings load their own data
    /// from the same element, and base.Load decides the return value.
    /// </summary>
    public override bool Load(XmlElement e)
    {
      m_bReset = true;
      m_LastBatteryCheckTime = Ixmebex.Helpers.CommonTime.LoadAttribute(e, "BatteryCheckTime", Ixmebex.Helpers.CommonTime.MinValue);
      GetCurrentSettings().BeaconID = XMLHelper.LoadAttribute(e, "BeaconUID", String.Empty);

      string releaseType = XMLHelper.LoadAttribute(e, "ReleaseType", ReleaseType.None.ToString());
      // An empty ReleaseType attribute falls back to NoRelease. A name that is not a ReleaseType
      // member makes Enum.Parse throw.
      GetCurrentSettings().ReleaseFitted = (ReleaseType)Enum.Parse(typeof(ReleaseType), (releaseType != String.Empty ? releaseType : ReleaseType.None.ToString()));

      GetCurrentSettings().HasTelemetry = XMLHelper.LoadAttribute(e, "HasTelemetry", true);
      // The three gyro flags are loaded into both current and desired settings, while Save writes
      // only the current ones.
      GetCurrentSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
      GetDesiredSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
      GetCurrentSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
      GetDesiredSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
      GetCurrentSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
      GetDesiredSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
      GetCurrentSettings().Functionality = XMLHelper.LoadEnumCollection<Functionality>("Functionality", e);

      CurrentSettings.Load(e);
      DesiredSettings.Load(e);

      return base.Load(e);
    }

    /// <summary>
    /// Writes the attributes that Load reads, then the base data, then CurrentSettings. The result
    /// comes from CurrentSettings.Save; the value returned by base.Save is not used.
    /// </summary>
    public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
    {
      m_LastBatteryCheckTime.SaveAttribute(ref doc, ref SettingsElement, "BatteryCheckTime");
      XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BeaconUID", GetCurrentSettings().BeaconID);
      XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HasTelemetry", GetCurrentSettings().HasTelemetry);
      XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ReleaseType", GetCurrentSettings().ReleaseFitted);
      XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroHRPEnabled", GetCurrentSettings().GyroHRPEnabled);
      XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroDepthEnabled", GetCurrentSettings().GyroDepthEnabled);
      XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroSoundSpeedEnabled", GetCurrentSettings().GyroSoundSpeedEnabled);
      XMLHelper.SaveEnumCollection(ref doc, ref SettingsElement, "Functionality", GetCurrentSettings().Functionality);

      base.Save(doc, ref SettingsElement);
      return CurrentSettings.Save(doc, ref SettingsElement);
    }
    #endregion

    #region Protected Methods

    protected void SetDefaultDetectionLevel()
    {
      //Only apply default ssb detection for beacons that have never been configured.
      //Ones that have been configured will already have read all thier settings and
      //these will be correctly stored within the .xml file being used by the system.
      if (CurrentSettings.ArePropertiesModified(TransceiverPropertyModified.DetectionLevel))
      {
        // Addresses map to levels by range: 101 to 1514 gives 48, 1701 to 3114 gives 42, and 5001
        // to 6314 gives 35. An address such as 1600 or 4000 leaves the level unchanged. The ranges
        // do not overlap, so at most one assignment runs.
        if (CurrentSettings.Address.Value >= 101 && CurrentSettings.Address.Value <= 1514)
          CurrentSettings.DetectionLevel = 48;

        if (CurrentSettings.Address.Value >= 1701 && CurrentSettings.Address.Value <= 3114)
          CurrentSettings.DetectionLevel = 42;

        if (CurrentSettings.Address.Value >= 5001 && CurrentSettings.Address.Value <= 6314)
          CurrentSettings.DetectionLevel = 35;
      }
    }

    public void CheckDPTProperties()
    {
      var commands = new List<Command>();
    }

    /// <summary>
    /// Pushes the DesiredSettings telemetry power and gain, and the CurrentSettings detection level
    /// and ranging power, to the transceiver. ApplyProperties then applies them together. Nothing
    /// happens without a transceiver.
    /// </summary>
    internal override void UpdateTelemetryDevice()
    {
      if (m_iTelemetryTransceiver != null)
      {
        double dOperatingRange = 2000;
        double dParsedRange;

        // The default of 2000 is kept if the Job setting is missing or not a number. Only a parsed
        // value is written into the transceiver's desired operating range.
        if (Double.TryParse(s__ApplicationSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"), out dParsedRange))
        {
          dOperatingRange = dParsedRange;
          m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange = dOperatingRange;
        }

        m_iTelemetryTransceiver.SetTelemetryPowerLevel(DesiredSettings.TelemetryPower);
        m_iTelemetryTransceiver.SetTelemetryGainLevel(DesiredSettings.TelemetryGain);

        // The timeout comes from the transceiver's own desired operating range, rounded up to
        // whole seconds. For example, a calculated 2700 ms becomes 2.7 and then 3, which is cast
        // to Telemetry_Wait.
        Telemetry_Wait TelemetryTimeout = (Telemetry_Wait)(int)Math.Ceiling(Command.CalculateTimeoutMillisecsFromOperatingRange(m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange) / 1000.0);
        m_iTelemetryTransceiver.SetTelemetryWait(TelemetryTimeout);
        m_iTelemetryTransceiver.SetDetectionLevel(CurrentSettings.DetectionLevel);
        m_iTelemetryTransceiver.SetRangePower(CurrentSettings.TransceiverRangingPower);

        // The gain lookup uses the local dOperatingRange, which stays 2000 when parsing failed
        // even if the transceiver holds another range. The band enum is passed as its integer
        // value.
        int iChannel = (int)GetCurrentSettings().FrequencyBand;
        AutoGainControl.GetGainFromChannel(m_iTelemetryTransceiver, GetCurrentSettings().Address.Value, iChannel, dOperatingRange);

        m_iTelemetryTransceiver.ApplyProperties();
      }
    }

    /// <summary>
    /// Telemetry power, wait and gain are copied straight into the current settings when flagged
    /// modified. Everything else is only merged into DesiredSettings for a later AsyncApply. Input
    /// that is null or not BeaconProperties is ignored.
    /// </summary>
    public override void SetProperties(DeviceProperties deviceProperties)
    {
      if (deviceProperties == null || !(deviceProperties is BeaconProperties))
        return;
      
      BeaconProperties iProp = deviceProperties as BeaconProperties;

      if (iProp.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
        GetCurrentSettings().TelemetryPower = iProp.TelemetryPower;

      if (iProp.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
        GetCurrentSettings().TelemetryWait = iProp.TelemetryWait;

      if (iProp.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
        GetCurrentSettings().TelemetryGain = iProp.TelemetryGain;

      DesiredSettings.Update(deviceProperties as BeaconProperties);
    }

    /// <summary>
    /// Always builds LPTBeaconProperties for this device's UID. The as T cast yields null when T is
    /// not compatible with that type.
    /// </summary>
    public override T GetDefaultProperties<T>()
    {
      return (PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(CurrentSettings.DeviceUID) as T);
    }

    /// <summary>
    /// Reads DesiredSettings.Enabled when the thread runs, not when Enable or Disable was called,
    /// and uses it to choose the message, the SUB_Command state and the request type. Exactly one
    /// command is sent: a SUB_Command for this system index or a verify CS_Command.
    /// </summary>
    private void EnableDisableThreadProc(object o)
    {
      try
      {
        BeaconProperties iProp = GetDesiredSettings();
        bool bProvideClientFeedback = (bool)o;

        if (iProp != null && m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
        {
          try
          {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, iProp.Enabled ? "Enabling beacon" : "Disabling beacon", false, true);
            List<Command> commands = new List<Command>();
            
            if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser() && m_nSystemIndex > 0 && iProp.InterrogateMode == InterrogateMode.NAV) // if not master
              commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, CommandMode.Get, iProp.Enabled));
            else
              commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, CommandMode.Get, false));

            bool result = ExecuteCommands(commands, bProvideClientFeedback);

            // On success, Enabled is marked modified and broadcast. The RemoteRequestEventArgs is
            // broadcast after either outcome.
            if (result)
            {
              CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Enabled);
              BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
              PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", true, true);
            }
            else
              PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable/disable beacon", false, true);

            BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), iProp.Enabled ? RemoteRequestType.Enable : RemoteRequestType.Disable, result));
        }
          catch (Exception ex)
          {
            WindowsEvent.Log(ex, "Attempt to Enable/Disable Beacon - was beacon configured in first place?");
          }
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// The desired flag must be set before the thread starts, because the thread reads it from
    /// DesiredSettings instead of taking it as a parameter. The same holds for Disable.
    /// </summary>
    public override void Enable(bool provideClientFeedback = true)
    {
      DesiredSettings.Enabled = true;
      SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback, true, string.Empty);
    }

    public override void Disable(bool provideClientFeedback = true)
    {
      DesiredSettings.Enabled = false;
      SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback, true, string.Empty);
    }
    #endregion

    #region Interfaces

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.Transceiver.IsType4Beacon"/>
    /// </summary>
    public override bool IsType4Beacon()
    {
      return true;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.Interface.DeviceInterfaceDecorator.GetType4DeviceInterface()"/>
    /// </summary>
    public override IType4Device GetType4DeviceInterface()
    {
      return this;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.RequestAcousticLinkStatus()"/>
    /// </summary>
    public override bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
    {
      return ALSRequest(eMode, provideClientFeedback);
    }

    /// <summary>
    /// Wraps the mode and feedback flag into a LinkStatusObject for the single-argument invoker.
    /// The boolean returned is Execute's, while the link status result reaches ALSCallback.
    /// </summary>
    internal bool ALSRequest(LinkStatusMode eMode, bool provideClientFeedback)
    {
      bool bResult = false;

      GenericDelegate<LinkStatusObject, bool> AlinkStatDelegate = new GenericDelegate<LinkStatusObject, bool>(AsyncALSRequest);
      AsyncCallback callBack = new AsyncCallback(ALSCallback);
      AsyncMethodInvoker<LinkStatusObject, bool> AlinkStatInvoker = new AsyncMethodInvoker<LinkStatusObject, bool>(new LinkStatusObject(eMode, provideClientFeedback), AlinkStatDelegate, callBack);
      if (AlinkStatInvoker != null)
        bResult = AlinkStatInvoker.Execute();

      return bResult;
    }

    /// <summary>
    /// AcousticLinkStatus is marked modified and broadcast whatever the result, followed by a
    /// LinkQuality remote request that carries the result.
    /// </summary>
    internal void ALSCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;
      if (results != null)
      {
        GenericDelegate<LinkStatusObject, bool> rtDelegate = (GenericDelegate<LinkStatusObject, bool>)results.AsyncDelegate;
        if (rtDelegate != null)
        {
          try
          {
            bool result = rtDelegate.EndInvoke(ia);

            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus);
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

            BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.LinkStatus, result));
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// Runs under the write lock with no timeout. Only LinkStatusMode.Telemetry asks the
    /// ALS_Command to include telemetry; every other mode requests the link status alone, and the
    /// system index is passed to the command.
    /// </summary>
    internal bool AsyncALSRequest(LinkStatusObject linkStatusObject)
    {
      bool bResult = false;
      bool bNewALS = false;
      bool bDoTele = false;

      if (linkStatusObject == null)
        return false;

      LinkStatusMode eMode = linkStatusObject.Mode;
      bool bProvideClientFeedback = linkStatusObject.ProvideClientFeedback;

      using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
      {
        if (m_iTelemetryTransceiver != null)
        {
          if (eMode == LinkStatusMode.Telemetry) //Update telemetry and link status
            bDoTele = true;

          TypeIVCommandSet.ALS_Command command = new TypeIVCommandSet.ALS_Command(m_iTelemetryTransceiver, this, false, bDoTele, m_nSystemIndex);
          List<Command> commands = new List<Command>() { command };
          PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Requesting link status", false, true);

          if (ExecuteCommands(commands, false))
          {
            bResult = true;
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
          }
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed link status", false, true);
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
      }

      return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.ChangeBeaconLockStatus"/>
    /// </summary>
    public override bool ChangeBeaconLockStatus(bool bStatus, bool bSkipTelemetry)
    {
      return ChangeLockStatus(bStatus, bSkipTelemetry);
    }

    /// <summary>
    /// With bSkipTelemetry set, nothing is sent: only a properties copy gets the new lock status
    /// and is broadcast, and false is returned. Otherwise the worker runs through the invoker, and
    /// the returned flag is Execute's.
    /// </summary>
    internal bool ChangeLockStatus(bool bStatus, bool bSkipTelemetry)
    {
      bool bResult = false;

      if (bSkipTelemetry)
      {
        //Apply changes to local copy then broadcast to all listeners
        BeaconProperties copy = GetPropertiesCopy() as BeaconProperties;
        copy.BeaconLockedStatus = bStatus;
        this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), copy));
      }
      else
      {
        GenericDelegate<bool, bool> lockStatusDelegate = new GenericDelegate<bool, bool>(AsyncChangeBeaconLockStatus);
        AsyncCallback callBack = new AsyncCallback(ChangeBeaconLockStatusCallback);
        AsyncMethodInvoker<bool, bool> lockStatusInvoker = new AsyncMethodInvoker<bool, bool>(bStatus, lockStatusDelegate, callBack);
        if (lockStatusInvoker != null)
          bResult = lockStatusInvoker.Execute();
      }

      return bResult;
    }

    /// <summary>
    /// Only a successful change marks BeaconLockedStatus modified and broadcasts. No remote request
    /// event follows from this callback.
    /// </summary>
    internal void ChangeBeaconLockStatusCallback(IAsyncResult ia)
    {
      AsyncResult results = ia as AsyncResult;

      if (results != null)
      {
        GenericDelegate<bool, bool> rtDelegate = (GenericDelegate<bool, bool>)results.AsyncDelegate;

        if (rtDelegate != null)
        {
          try
          {
            bool result = rtDelegate.EndInvoke(ia);

            if (result)
            {
              //Apply changes to local copy then broadcast to all listeners
              CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BeaconLockedStatus);
              BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }
          }
          catch (Exception ex)
          {
            WindowsEvent.Log("" + ex);
          }
        }
      }
    }

    /// <summary>
    /// An FS_Command is queued ahead of the lock command while the beacon ID is still unknown. A
    /// bStatus of true locks all, and false unlocks all.
    /// </summary>
    internal bool AsyncChangeBeaconLockStatus(bool bStatus)
    {
      bool bResult = false;

      if (m_iTelemetryTransceiver != null)
      {
        List<Command> commands = new List<Command>();

        //If this devices UID is currently unknown, find its unique release address
        if (CurrentSettings.BeaconID == "Unknown")
          commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
        
        commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, bStatus ? TypeIVCommandSet.SC_Command.SCParameter.eLockFlag : TypeIVCommandSet.SC_Command.SCParameter.eUnlockFlag, false, false));

        PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Changing beacon lock status", false, true);

        if (ExecuteCommands(commands, true))
        {
          bResult = true;
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed lock status", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

      return bResult;
    }

    /// <summary>
    /// <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.GetSensorMeasurementAsyncronously(SensorType, PCInstrumentTime, bool)"/>
    /// </summary>
    public override void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
    {
      // Starts SensorMeasurementThread through delegate BeginInvoke with no callback, so this
      // returns at once and the result is reported only through events.
      new ThreadedSensorMeasurementDelegate(SensorMeasurementThread).BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);
    }

    /// <summary>
    /// <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.GetSensorMeasurementAsyncronously(SensorType, PCInstrumentTime, bool)"/>
    /// </summary>
    private void SensorMeasurementThread(List<SensorType> sensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
    {
      // The transceiver must exist and be initialised. The write lock is then held for the
      // SENS_Command and for the GetSensorInfo broadcast that follows it.
      if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
      {
        using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
        {
          var command = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false, false, true);
          var commands = new List<Command>() { command };

          // The GetSensorInfo reply is broadcast after either outcome, still inside the lock.
          bool result = ExecuteCommands(commands, bProvideClientFeedback);
          if (result)
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);

          BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.Sensors, result));
        }
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
    }

    /// <summary>
    /// <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.GetSensorMeasurementSynchronously(List{SensorType}, PCInstrumentTime, bool, out List{IDataItem})"/>
    /// </summary>
    public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, 
      bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
    {
      // On every failure path measurements stays null; on success it is the command's
      // CommandResultList. bWaitForWarmup goes to the command as given, and a null
      // nMaxWarmupWaitSeconds keeps the command's own warm-up limit.
      measurements = null;
      bool bResult = false;

      if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
      {
        TypeIVCommandSet.SENS_Command command = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false, false, bWaitForWarmup);

        if(nMaxWarmupWaitSeconds != null)
          command.MaxWarmupWaitSeconds = nMaxWarmupWaitSeconds;
        
        List<Command> commands = new List<Command>() { command };

        if (ExecuteCommands(commands, bProvideClientFeedback))
        {
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
          measurements = command.CommandResultList;
          bResult = true;
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

      return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.StartOrReadAquadoppSynchronously(bool, bool, byte, PCInstrumentTime, bool, out List{IDataItem})"/>
    /// </summary>
    public override bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements)
    {
        // The start event is Starting only when client feedback is requested, and Unknown
        // otherwise. Depending on its two flags, the same ADOP_Command can start sampling, read
        // results, or both; measurements is filled only on success.
        measurements = null;
        bool bResult = false;

        PublishCommandSequenceEvent(bProvideClientFeedback ? CommandSequenceState.Started_WithCancel : CommandSequenceState.Unknown, "Requesting AquaDopp data",
                                    false, true);

        if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
        {
            var command = new TypeIVCommandSet.ADOP_Command(m_iTelemetryTransceiver, this, false, bStartADOP, bReadADOP, nSamplesToAverage);
            var commands = new List<Command>() { command };

            if (ExecuteCommands(commands, bProvideClientFeedback))
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                measurements = command.CommandResultList;
                bResult = true;
            }
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get AquaDopp data", false, true);
        }
        else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

        return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.StartOrReadAquadoppAsynchronously(bool, bool, byte, PCInstrumentTime, bool)"/>
    /// </summary>
    public override void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
    {
        // No callback or EndInvoke is attached and no data comes back, so only the published
        // events report the outcome.
        new ThreadedAquadoppStartDelegate(AquadoppStartThread).BeginInvoke(bStartADOP, bReadADOP, nSamplesToAverage, requiredTxTime, bProvideClientFeedback, null, null);
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.StartOrReadAquadoppAsynchronously(bool, bool, byte, PCInstrumentTime, bool)"/>
    /// </summary>
    private void AquadoppStartThread(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
    {
        // Unlike the synchronous version, this always publishes Starting, whatever the feedback
        // flag.
        PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Requesting AquaDopp data", false, true);
        
        if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
        {
            var command = new TypeIVCommandSet.ADOP_Command(m_iTelemetryTransceiver, this, false, bStartADOP, bReadADOP, nSamplesToAverage);
            var commands = new List<Command>() { command };

            if (ExecuteCommands(commands, bProvideClientFeedback))
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get AquaDopp data", false, true);
        }
        else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.EnablePulsePositionModeAsync(CompattDataReplyType)"/>
    /// </summary>
    protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
    {
      // DataReplyType is written to CurrentSettings in every branch. A verify CS_Command is sent
      // only when the transceiver's settings are IType4Properties, and it is built after the new
      // reply type is in place. Without a transceiver, or with another kind, the change stays
      // local and counts as success.
      bool success = false;

      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Enabling pulse position depth", false, true);

      if (m_iTelemetryTransceiver != null)
      {
        if (m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
        {
          CurrentSettings.DataReplyType = ePulsePositionReplyType;

          List<Command> commands = new List<Command>();
          commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, CommandMode.Get, false));

          if (ExecuteCommands(commands, true))
          {
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            success = true;
          }
          else
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Failed to enable pulse position depth", false, true);
        }
        else
        {
          CurrentSettings.DataReplyType = ePulsePositionReplyType;
          success = true;

          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
        }
      }
      else
      {
        CurrentSettings.DataReplyType = ePulsePositionReplyType;
        success = true;

        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
      }

      // On success this calls BeaconPropertiesUpdated rather than BroadcastDevicePropertyUpdate.
      if (success)
        BeaconPropertiesUpdated(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

      return success;
    }

    #region IType4Device members

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.GetDeviceUID()"/>
    /// </summary>
    public DeviceUID GetDeviceUID()
    {
      return this.GetDeviceInstanceUID();
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.DiscoveryMode(double, List{Acoustics.Interfaces.SignalType}, Acoustics.Interfaces.Frequency_Band)"/>
    ///   No need to implement a discovery mode for a beacon device.
    /// </summary>
    public void DiscoveryMode(double dOperatingRange, List<Ixmebex.Acoustics.Interfaces.SignalType> eSignalTypeList, Ixmebex.Acoustics.Interfaces.Frequency_Band freqBand)
    {
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.CanDoDiscovery()"/>
    ///   No need to implement a discovery mode for a beacon device.
    /// </summary>
    public bool CanDoDiscovery()
    {
      return false;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.SubscribeTo_Discovery(Generic.DataTypes.Primitives.BaseSuperDelegate)"/>
    ///   No need to implement a discovery mode for a beacon device.
    /// </summary>
    public void SubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
    {
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.UnSubscribeTo_Discovery(Generic.DataTypes.Primitives.BaseSuperDelegate)"/>
    ///   No need to implement a discovery mode for a beacon device.
    /// </summary>
    public void UnSubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
    {
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.BroadCastBeaconDiscovery(EventArgs)"/>
    ///   No need to implement a discovery mode for a beacon device.
    /// </summary>
    public void BroadCastBeaconDiscovery(EventArgs e)
    {
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.SetTime()"/>
    ///   Only 6G TelemetryTransceivers can do this.
    /// </summary>
    public bool SetTime()
    {
      // The transceiver object itself must implement IType4Device. The time converter snapshot is
      // taken once, when the TIME_Command is built, and the command runs with feedback off.
      bool bResult = false;
      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting time", false, true);
      if (m_iTelemetryTransceiver is IType4Device)
      {
        List<Command> commands = new List<Command>() { new TypeIVCommandSet.TIME_Command(m_iTelemetryTransceiver, this, false, TimeProvider.GetTimeConverterSnapshot()) };
        if (ExecuteCommands(commands, false))
        {
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
          PublishOperationalStatus(OperationalStatus.Operational);
          bResult = true;
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time - No 6G Transceiver available", false, true);

      return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.SetTimeOffset(bool)"/>
    /// </summary>
    public bool SetTimeOffset(bool bIsDopplerCompensated)
    {
      // Needs a transceiver whose current settings report Is6GTransceiver. The TSYNC_Command sets
      // the offset with the Doppler flag passed through, and on success the refreshed properties
      // are broadcast.
      bool bResult = false;
      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting time offset", false, true);

      if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver)
      {
        List<Command> commands = new List<Command>() { new TypeIVCommandSet.TSYNC_Command(m_iTelemetryTransceiver, this, TypeIVCommandSet.CommandOperation.Set, bIsDopplerCompensated) };

        if (ExecuteCommands(commands, false))
        {
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Setting time offset complete", false, true);
          this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
          PublishOperationalStatus(OperationalStatus.Operational);
          bResult = true;
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time offset", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time offset - No 6G Transceiver available", false, true);

      return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.GetTimeOffset(bool)"/>
    /// </summary>
    public bool GetTimeOffset(bool bIsDopplerCompensated)
    {
      // Uses the same checks and flow as SetTimeOffset, but with a Get operation; the retrieved
      // offset reaches listeners through the property broadcast on success.
      bool bResult = false;
      PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Getting time offset", false, true);

      if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver)
      {
        List<Command> commands = new List<Command>() { new TypeIVCommandSet.TSYNC_Command(m_iTelemetryTransceiver, this, TypeIVCommandSet.CommandOperation.Get, bIsDopplerCompensated) };

        if (ExecuteCommands(commands, false))
        {
          PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Getting time offset complete", false, true);
          this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
          PublishOperationalStatus(OperationalStatus.Operational);
          bResult = true;
        }
        else
          PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get time offset", false, true);
      }
      else
        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get time offset - No 6G Transceiver available", false, true);

      return bResult;
    }

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.IType4Device.SetupPingerTracking(PingerTrackingInfo)"/>
    /// </summary>
    public bool SetupPingerTracking(PingerTrackingInfo pti)
    {
      return false;
    }

    #endregion
    #endregion

    #region Async Methods

    /// <summary>
    ///   <see cref="Ixmebex.DeviceManager.TransceiverInterface.ITransceiver.AsyncApply()"/>
    /// </summary>
    internal override bool AsyncApply(bool bForceValues)
    {
      // There are two outcomes. If the desired command mode lacks Direct and ForceSettings is on,
      // or the transceiver is not 6G, DesiredSettings is merged into CurrentSettings locally and
      // reported without talking to the beacon. Otherwise UpdateBeaconConfiguration sends it. With
      // no transceiver, false is returned without calling the base.
      bool success = false;

      if (m_iTelemetryTransceiver != null)
      {
        TransceiverProperties tParams = m_iTelemetryTransceiver.GetCurrentSettings();

        if ((!DesiredSettings.CommandMode.HasFlag(CommandMode.Direct) && DesiredSettings.ForceSettings) || (m_iTelemetryTransceiver != null && tParams != null && !tParams.Is6GTransceiver))
        {
          // We don't need to do anything if the beacon has never been configured - since there is nothing we need to do just apply the changes and allow the 
          // properties to be logged and sent to the client application
          this.CurrentSettings.Update(this.DesiredSettings);
          PublishOperationalStatus(OperationalStatus.Operational);
          // This path reports Operational and broadcasts without sending any command, so success
          // here only means the local merge ran.
          this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceUID(), this.GetPropertiesCopy()));
          success = true;
        }
        else
          success = this.UpdateBeaconConfiguration(DesiredSettings.CommandMode);

        // base.AsyncApply receives the outcome, and its return value becomes this method's.
        return base.AsyncApply(success);
      }

      return success;
    }

    /// <summary>
    /// Local-only settings flagged modified in DesiredSettings are copied into CurrentSettings
    /// under the write lock before any command list is built. The lock is released before the
    /// result is published.
    /// </summary>
    private bool UpdateBeaconConfiguration(CommandMode eCommandMode)
    {
      bool success = false;

      using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
      {
        List<Command> commands = new List<Command>();

        // Each copy happens only when its flag is set, so desired values that are not flagged
        // never overwrite current ones.
        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
          CurrentSettings.SmsTrackingEnabled = DesiredSettings.SmsTrackingEnabled;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
          CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
          CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
          CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
          CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
          CurrentSettings.OperatingRangeMetres = DesiredSettings.OperatingRangeMetres;
        
        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
          CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
          CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
          CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSPort))
          CurrentSettings.SMSPort = DesiredSettings.SMSPort;

        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
          CurrentSettings.SMSSpareDigits = DesiredSettings.SMSSpareDigits;

        //Is it a dumb beacon?
        bool isARemoteDevice = !eCommandMode.HasFlag(CommandMode.Backups) && !eCommandMode.HasFlag(CommandMode.Commands);

        //If we are going to set parameters etc, ensure we explicitly state that we need to find the unique release address
        if (eCommandMode.HasFlag(CommandMode.Direct) || eCommandMode.HasFlag(CommandMode.Apply))
        {
          // isARemoteDevice is true only when neither Backups nor Commands is set, and it is the
          // feedback flag for every ExecuteCommands call here. Direct without Apply sends FS, US,
          // VS and CS in that order; with Apply only FS and US are sent.
          commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
          commands.Add(new TypeIVCommandSet.US_Command(m_iTelemetryTransceiver, this, false));
          if (!eCommandMode.HasFlag(CommandMode.Apply))
          {
            commands.Add(new TypeIVCommandSet.VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider));
            commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));
          }

          if (ExecuteCommands(commands, isARemoteDevice))
          {
            // Multi-user beacons get a follow-up SUB_Command that enables this system index,
            // except in Apply mode, and the SUB result then decides success.
            if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser() && !eCommandMode.HasFlag(CommandMode.Apply))
            {
              commands.Clear();

              //Now a master or multi-responder has been set up using the address range we still need to enable it in some cases
              commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));

              success = ExecuteCommands(commands, isARemoteDevice);
            }
            else
              success = true;

            // The two derived types tested here end with BeaconStyle Unknown in both current and
            // desired settings after a direct or apply pass.
            if (this is WMT || this is AvTrak6)
            {
              CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
              DesiredSettings.BeaconStyle = BeaconStyle.Unknown;
            }
          }
        }
        else
        {
          //Not direct, back-up, apply or command
          //Some of this code is only being done if %DesiredSettings% has set certain flags and because of it 
          //we can limit the amount of possibly altering the current setup of the beacon if the parameters are not needed.
          commands.Clear();
          {
            // The path depends on the desired interrogate channel's signal type, compared as
            // integers against two ModulationScheme values. For those two schemes, commands are
            // added only for flagged receive-gain, responder, channel, timing or power changes, so
            // an unchanged set adds none.
            if ((int)GetDesiredSettings().InterrogateChannel.SignalType == (int)ModulationScheme.Stepped_Medium || (int)GetDesiredSettings().InterrogateChannel.SignalType == (int)ModulationScheme.Maximum_BPSK_Product)
            {
              if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain, BeaconPropertyModified.ResponderMode))
              {
                // ResponderTrigger is cleared in DesiredSettings before the CS_Command is built.
                GetDesiredSettings().ResponderTrigger = false;
                commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, true));
              }

              if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.InterrogateChannel, BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.TurnAroundTime, BeaconPropertyModified.BeaconTransmitPower, BeaconPropertyModified.ActivityTime)
                  && ProductSettings.SupportsMultiUser() && GetCurrentSettings().Functionality.Contains(Functionality.MultiUser))
              {
                commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
              }
            }
            else
            {
              // if Telemetry and master beacon disable it
              if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && m_nSystemIndex > 0 && ProductSettings.SupportsMultiUser()
                  && GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.NeedsTelemetry))
              {
                // m_nSystemIndex must be a valid VirtualBeaconCollection index. When the current
                // entry is active, the desired entry is marked inactive first; either way a
                // SUB_Command with the disable state is queued.
                if (GetCurrentSettings().VirtualBeaconCollection[m_nSystemIndex].Active)
                {
                  GetDesiredSettings().VirtualBeaconCollection[m_nSystemIndex].Active = false;
                  commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                }
                else
                  commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
              }

              // For other schemes a CS_Command is always queued, after any SUB_Command.
              commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));

              // if duo is already initialised lets invalidate unit properties: battery status
              if (!m_bReset)
              {
                //If this devices UID is currently unknown, find its unique release address
                if (CurrentSettings.BeaconID == "Unknown")
                  commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));

                //Clear any battery/tilt overrides
                commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.SC_Command.SCParameter.eResetBatteryOverrideFlag, false, false));
              }
            }

            // One ExecuteCommands call sends whatever this branch queued.
            success = ExecuteCommands(commands, isARemoteDevice);
          }
        }
      }

      // Success sets m_bReset, so later passes skip the override reset. Failure publishes Faulty
      // without a command sequence event.
      if (success)
      {
        m_bReset = true;
        PublishOperationalStatus(OperationalStatus.Operational);
        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
        this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceUID(), this.GetPropertiesCopy()));
      }
      else
        PublishOperationalStatus(OperationalStatus.NonOperational);

      // A remote request reply is broadcast only in Backups or Commands mode. It is SetParameters
      // when Backups is set, even if Commands is also set, and ReadStatus otherwise.
      if (eCommandMode.HasFlag(CommandMode.Backups) || eCommandMode.HasFlag(CommandMode.Commands))
        BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), eCommandMode.HasFlag(CommandMode.Backups) ? RemoteRequestType.SetAll : RemoteRequestType.GetAll, success));

      return success;
    }

    #endregion

  }

#endregion
