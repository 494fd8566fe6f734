/*
 * Drives a GDT USBL transceiver over its main serial port using two TransceiverProperties sets.
 * The desired set holds values written by SetProperties and the setters, and the current set
 * changes only once the unit has accepted a command. Initialise resets the port and address, then
 * sends a chain of commands in which each step runs only if the one before it succeeded;
 * AsyncApply later copies each flagged desired value into current after its command succeeds.
 * Outgoing telegrams go through TransmitReceive, which waits on m_ValidReplyEvent;
 * DecodeReceiveStream sets that event after storing each incoming telegram in m_DataBuffer, and
 * the waiter then checks the four-hex-digit checksum and, when asked, the ";A" address. Load and
 * Save persist the settings and the per-frequency phase calibration table as XML, and the address
 * table is static, so every instance in the process draws from the same nine addresses.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UsageCounters;
using Ixmebex.Helpers;
using System.Threading;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Devices;
using Everyone.Ixmebex.Devices;
using Ixmebex.DeviceManager.Devices;
using Ixmebex.DeviceManager.Devices.Signals;
using Ixmebex.DeviceManager.GDT.SOC;
using Ixmebex.Devices.Transceivers.RangingDisseminator;
using Ixmebex.TCVRs.GDT.FirmwareDownload;
using Ixmebex;
using SystemManager = Ixmebex.SystemManager;

    /// <summary>
    /// GDT USBL transceiver.
    /// </summary>
    [Serializable]
    public class Transceiver_GDT : Transceiver_Base, IRanging, IManualCommand
    {
        #region Internal vars
        internal bool InitialCALDone;
        /// <summary>
        /// Added in full to the reply wait in Receive and TransmitReceive whenever transmit
        /// telemetry is PollPacket, replacing the usual 20% margin; e.g. a 1000 ms timeout becomes
        /// a 6000 ms wait.
        /// </summary>
        private const Int32 _TRANSCEVIER_TIMEOUT = 5000;  // timeout to allow for in terms of fudge factors for command replies, e.g. ABORT, PP, etc.
        #endregion

        #region Private vars
        /// <summary>
        /// Loaded from the IsMultiDropped attribute and read through the IsMultiDropped property.
        /// When true, ResetDeviceAndCommsLine skips the break and power sequence unless a break is
        /// forced, and Initialise skips the AD probe that starts its command chain.
        /// </summary>
        private bool m_bIsMultiDropped;
        private readonly Object TransceiverLock = new Object();
        /// <summary>
        /// Splits the raw received bytes into separate un-stuffed telegrams in DecodeReceiveStream;
        /// each transceiver instance has its own formatter.
        /// </summary>
        private readonly DataFormatters m_DataFormatter = new DataFormatters();
        /// <summary>
        /// Slot i is true while address i is handed out. Because the array is static, it is shared
        /// by every instance. GetNextAvailableAddress claims the lowest free slot from 1 to 9,
        /// ResetDeviceAndCommsLine frees the slot of the current address, and slot 0 is never
        /// claimed.
        /// </summary>
        protected static Boolean[] m_bAvailableAddress = new Boolean[10];

        // ReSharper disable once StaticMemberInGenericType
        private static readonly Regex AddressCheck = new Regex(".*;A(?<Address>\\d*).*\r\n",
                                                               RegexOptions.IgnoreCase |
                                                               RegexOptions.Multiline |
                                                               RegexOptions.Compiled |
                                                               RegexOptions.IgnorePatternWhitespace |
                                                               RegexOptions.CultureInvariant);
        #endregion

        #region Protected vars
        /// <summary>
        /// List of last broadcast initilaise commands sent with a timeout value.
        /// To enable checking that we have not sent a command imediatly after sending a broadcast initilaise command,
        /// which has caused alot of issues in the past with devices crashing.
        /// </summary>
        internal Dictionary<Int32, InstrumentTime> m_BRCommandBuffer = new Dictionary<Int32, InstrumentTime>();

        protected InstrumentTime m_LastExecuteTime = InstrumentTime.MinValue;
        /// <summary>
        /// Created in the constructor with a reference back to this transceiver. Initialise returns
        /// early while its download runs, and FirmwareDownload and FirmwareDownloadAbort act only
        /// according to IsRunning.
        /// </summary>
        protected IFirmwareDownload m_iFirmwareDownload;
        /// <summary>
        /// Counts resets that reach the break stage in ResetDeviceAndCommsLine. There, the fourth
        /// such reset in a row powers the port off and the count starts again at zero.
        /// </summary>
        protected Int32 m_nResetCount;

        internal BRI_Command m_CurrentBRICommand;
        #endregion

        #region Public Methods

        /// <summary>
        /// GDT Transceiver constructor
        /// </summary>
        /// <param name="device">Ixmebex.DeviceManager.Device object owning this object.</param>
        /// <param name="DeviceUID">Device UID for this device.</param>
        /// <param name="iCommsDevice">Communications device reference.</param>
        /// <param name="PropertyUpdatedDelegate">Delegate to method to call when property updated (allocated by base class).</param>
        /// <param name="commandSequenceStateChangedDelegate">Delegate to method to call when command sequence state changed (allocated by base class).</param>
        /// <param name="operationalStatusChangedDelegate">Delegate to method to call when operational status changed (allocated by base class).</param>
        /// <param name="itp">Current time provider</param>
        public Transceiver_GDT(Device device,
                               DeviceUID DeviceUID,
                               ICommunicationDevice iCommsDevice,
                               SuperDelegate PropertyUpdatedDelegate,
                               SuperDelegate commandSequenceStateChangedDelegate,
                               SuperDelegate operationalStatusChangedDelegate,
                               ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Allocate the desired and current property objects.
            m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<TransceiverProperties>(m_DeviceInstanceUID);
            // Two separate factory calls give desired and current settings that start from the
            // same defaults. AsyncApply and SetLBLWaitTimeout send commands only where the two
            // differ, so nothing is sent until a desired value changes.
            m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<TransceiverProperties>(m_DeviceInstanceUID);

            // Allocate the firmware download and admittance test objects
            m_iFirmwareDownload = new GDTFirmwareDownload(this);
            // Both helpers receive this instance so they can drive the transceiver themselves.
            // AdmittanceTestBegin and AdmittanceTestAbort call m_iAdmittanceTest without a null
            // check, so they rely on it being assigned here.
            m_iAdmittanceTest = new GDTAdmittanceTest(this, TimeProvider);

            // Set the max the GDT can expect range wise
            GetCurrentSettings().MaximumRange = UInt32.MaxValue;

            // These are the receive gain choices offered for this unit: 20, 30, 40 and 50.
            m_ReceiveGainList.AddRange(new List<Int32>{20, 30, 40, 50});

            // Set the initial device observables and capabilities
            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Unknown);

            // The unit yields USBL and LBL range observations. Ranging capability stays Unknown
            // until Initialise or AsyncApply reports it operational.
            AddDeviceObservables(new HashSet<System.Type>
                                     {
                                         typeof(IUSBLRangeObs),
                                         typeof(ILBLRangeObs)
                                     },
                                     true);

            // Registers static parsers under this instance UID in RangingDisseminator. Range
            // replies, transmit and receive configurations and broadcast initialise telegrams then
            // pass through ParseInformation in TransmitReceive and DecodeReceiveStream, where the
            // matching command class decodes them.
            RangingDisseminator.AddRangesReceivedParser(GetDeviceInstanceUID(), RR_Command.GetRangeReceivedInformation);
            RangingDisseminator.AddTransmitConfigurationParser(GetDeviceInstanceUID(), IT_Command.GenerateAcousticsFromString);
            RangingDisseminator.AddReceiverConfigurationParser(GetDeviceInstanceUID(), IR_Command.GenerateAcousticsFromString);
            RangingDisseminator.AddBroadcastInitialiseParser(GetDeviceInstanceUID(),BRI_Command.GenerateBroadcastInfoConfiguration);

            ReceivingData = true;
        }

        /// <summary>
        /// gCOM - Get Head size
        /// </summary>
        public override double GetHeadSize()
        {
            return GetCurrentSettings().HeadSize;
        }

        /// <summary>
        /// Executes the health check command for a particular device.
        /// </summary>
        protected override Boolean RunHealthCheckCommands()
        {
            // The health check consists of the single AT command, and the success of that command
            // is the result of the check.
            List<Command> lCommands = new List<Command>
                                          {
                                              new AT_Command(this)
                                          };

            return ExecuteCommands(lCommands);
        }

        /// <summary>
        /// Shuts the transceiver down and resets the communication port.
        /// </summary>
        public override void ShutDown()
        {
            // Cancelled first, before the port voltage is changed and before base.ShutDown runs.
            m_IgnoreRetryCancel.Cancel();

            // Get comms object to allow reset of power.
            ICommunicationDevice CommsObj = GetCommunicationsInterface(PortAllocation.Primary);
            if (CommsObj != null)
            {
                // Port power is left on when the product supports dual redundancy; otherwise the
                // main port is switched off.
                if (!ProductSettings.SupportsDualRedundancy())
                {
                    CommsObj.SetPortVoltage(Voltages.eVoltageOff);
                }
            }

            // Every shutdown publishes the health-check alarm in the OutOfRange state. Initialise
            // publishes the same state after a successful start.
            PublishAlarm(DeviceAlarms.TransceiverHealthCheckErrors, DeviceAlarmState.OutOfRange);

            // The base shutdown runs last, after the port voltage and the alarm have been handled.
            base.ShutDown();
        }

        /// <summary>
        /// Load the GDT transceiver configuration settings from the settings.xml file.
        /// </summary>
        /// <param name="xmlSettings">The XML element object of the device to be loaded.</param>
        /// <returns>True is the load was successful otherwise false.</returns>
        public override Boolean Load(XmlElement xmlSettings)
        {
            Boolean bResult;

            // A failure anywhere is logged and returns false, but values assigned before the
            // failing line are kept. For example, a bad phase table entry leaves TransceiverID,
            // serial number and offsets loaded, while DataRate and IsMultiDropped keep their
            // previous values.
            try
            {
                // Load all common device properties
                GetCurrentSettings().Load(xmlSettings);

                // Load transceiver specific settings
                GetCurrentSettings().TransceiverID = XMLHelper.LoadAttribute(xmlSettings, "TransceiverID", String.Empty);
                // A missing serial number or firmware version loads as String.Empty. Both are
                // written back by Save through the SerialNumber and FirmwareVersion properties.
                GetCurrentSettings().DeviceSerialNumber = XMLHelper.LoadAttribute(xmlSettings, "SerialNumber", String.Empty);
                GetCurrentSettings().FirmwareVersion = XMLHelper.LoadAttribute(xmlSettings, "FirmwareVersion", String.Empty);
                // DataRate defaults to 38400 when the attribute is absent. It is held in a local
                // and stored only after the phase table has loaded.
                Int32 nBaudRate = XMLHelper.LoadAttribute(xmlSettings, "DataRate", 38400);
                // Factory roll and pitch offsets default to 0.0. Save and SaveDeviceTemplateData
                // write them back.
                m_dTransceiverFactoryOffsetRoll = XMLHelper.LoadAttribute(xmlSettings, "FactoryRollOffset", 0.0);
                m_dTransceiverFactoryOffsetPitch = XMLHelper.LoadAttribute(xmlSettings, "FactoryPitchOffset", 0.0);

                // Only the first PhaseCalibrationData element found anywhere under the settings
                // element is read. When there is none, the XmlNodeList indexer yields null and the
                // table in memory is left as it is.
                XmlElement xmlPCTblElement = xmlSettings.GetElementsByTagName("PhaseCalibrationData")[0] as XmlElement;
                if (xmlPCTblElement != null)
                {
                    // Every child node is cast to XmlElement, so a comment or text node inside the
                    // table throws InvalidCastException and the load returns false.
                    foreach (XmlNode xmlChildNode in xmlPCTblElement.ChildNodes)
                    {
                        PhaseCalibrationData PhaseCalibrationTbl = new PhaseCalibrationData((XmlElement)xmlChildNode);
                        if (PhaseCalibrationTbl != null)
                        {
                            // Tables are keyed by frequency, so a repeated frequency replaces the
                            // earlier table and the last entry in the file wins. Entries already
                            // in memory from an earlier load stay unless a new entry with the same
                            // frequency overwrites them.
                            if (m_PhaseCalibrationData.ContainsKey(PhaseCalibrationTbl.Frequency))
                            {
                                m_PhaseCalibrationData[PhaseCalibrationTbl.Frequency] = PhaseCalibrationTbl;
                            }
                            else
                            {
                                m_PhaseCalibrationData.Add(PhaseCalibrationTbl.Frequency, PhaseCalibrationTbl);
                            }
                        }
                    }
                }

                //Load the baud rates
                GetCurrentSettings().DataRate = nBaudRate;

                // Load attributes
                m_bIsMultiDropped = XMLHelper.LoadAttribute(xmlSettings, "IsMultiDropped", false);

                // Report load successful
                bResult = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
                bResult = false;
            }

            // The result is true only when every step above ran without throwing.
            return bResult;
        }

        /// <summary>
        /// Save the GDT transceiver settings to the settings.xml file.
        /// </summary>
        /// <param name="doc">XML document object to save within.</param>
        /// <param name="SettingsElement">XML element within object to save settings.</param>
        /// <returns>True is the save was successful otherwise false.</returns>
        public override Boolean Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            Boolean bResult;

            try
            {
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TransceiverID", GetCurrentSettings().TransceiverID);
                // SerialNumber and FirmwareVersion are read through the properties, which return
                // the same current-settings fields that Load fills.
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SerialNumber", SerialNumber);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FirmwareVersion", FirmwareVersion);

                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsMultiDropped", IsMultiDropped);

                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryRollOffset", m_dTransceiverFactoryOffsetRoll);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryPitchOffset", m_dTransceiverFactoryOffsetPitch);

                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "DataRate", GetCurrentSettings().DataRate);


                // A PhaseCalibrationData element is always written, left empty when the table has
                // no entries, and each table saves itself inside it. Load finds this element again
                // by tag name.
                XmlElement xmlPCData = doc.CreateElement("PhaseCalibrationData");
                SettingsElement.AppendChild(xmlPCData);

                foreach (KeyValuePair<Double, IPhaseCalibrationData> kvpCalibration in m_PhaseCalibrationData)
                {
                    // Dictionary order decides the order of the entries in the file. On reload, a
                    // later entry wins only if two entries share a frequency.
                    kvpCalibration.Value.Save(ref doc, ref xmlPCData);
                }

                // Save parent class properties last to allow all child devices to override directly.
                GetCurrentSettings().Save(doc, ref SettingsElement);

                // Report save successful
                bResult = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Saves the device properties to the DeviceTemplates.xml file.
        /// </summary>
        /// <param name="doc">XML document object to save within.</param>
        /// <param name="SettingsElement">XML element within object to save settings.</param>
        /// <returns>True is the save was successful otherwise false.</returns>
        public override Boolean SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            Boolean bResult = false;

            // Save all common device properties
            try
            {
                // The null check guards only the base template save; the multidrop and offset
                // attributes below are written either way.
                if (GetCurrentSettings() != null)
                {
                    bResult = GetCurrentSettings().SaveDeviceTemplateData(doc, ref SettingsElement);
                }

                // Save attributes
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsMultiDropped", IsMultiDropped);

                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryRollOffset", (Double)m_dTransceiverFactoryOffsetRoll);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryPitchOffset", (Double)m_dTransceiverFactoryOffsetPitch);

                // Report load successful
                bResult = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            return bResult;
        }

        /// <summary>
        /// Sets the desired properties of the GDT transceiver.
        /// </summary>
        /// <param name="deviceProperties">Object containing new desired property values.</param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // Any properties object that is not TransceiverProperties is ignored. Only flagged
            // properties are copied, and mostly into desired settings; nothing reaches the unit
            // until ApplyProperties runs.
            if (deviceProperties is TransceiverProperties properties)
            {
                if (!properties.AreAnyPropertiesModified())
                {
                    return;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.TXTelemetry))
                {
                    GetDesiredSettings().TransmitTelemetry = properties.TransmitTelemetry;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.RXTelemetry))
                {
                    GetDesiredSettings().ReceiveTelemetry = properties.ReceiveTelemetry;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.TelemetryGain))
                {
                    GetDesiredSettings().TelemetryGain = properties.TelemetryGain;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.TelemetryPower))
                {
                    GetDesiredSettings().TelemetryPower = properties.TelemetryPower;
                }


                if (properties.ArePropertiesModified(TransceiverPropertyModified.TelemetryWait))
                {
                    GetDesiredSettings().TelemetryWait = properties.TelemetryWait;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.ImpliedResponder))
                {
                    // For implied responder, mode and channel come from the caller's object.
                    // Ranging power, gain and latency are copied from desired into current
                    // settings, not from the caller.
                    GetDesiredSettings().ImpliedResponderMode = properties.ImpliedResponderMode;
                    GetDesiredSettings().ImpliedResponderChannel = properties.ImpliedResponderChannel;
                    GetCurrentSettings().ImpliedResponderRangingPower = GetDesiredSettings().ImpliedResponderRangingPower;
                    GetCurrentSettings().ImpliedResponderGain = GetDesiredSettings().ImpliedResponderGain;
                    GetCurrentSettings().ImpliedResponderLatency = GetDesiredSettings().ImpliedResponderLatency;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.RequestedOperationlMode))
                {
                    GetDesiredSettings().RequestedOperationalMode = properties.RequestedOperationalMode;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.TxRxMode))
                {
                    // TxRxMode goes straight into current settings without a command.
                    // ResetDeviceAndCommsLine and Initialise read it, so Backdrive takes effect on
                    // the next reset or initialise.
                    GetCurrentSettings().TxRxMode = properties.TxRxMode;
                }

                if (properties.ArePropertiesModified(TransceiverPropertyModified.UserRequestsLBLMode))
                {
                    GetDesiredSettings().UserRequestsLBLMode = properties.UserRequestsLBLMode;
                }
            }
        }

        /// <summary>
        /// Apply new settings to the physical GDT transceiver unit.
        /// </summary>
        /// <returns>True is the apply was successful otherwise false.</returns>
        public override Boolean ApplyProperties()
        {
            // The whole apply runs synchronously on the caller's thread through AsyncApply.
            return AsyncApply(true);
        }
        
        /// <summary>
        /// Downloads the settings immediately if needed, and pushes the rest into the background.
        /// </summary>
        /// <param name="bForceValues">If Postpone, new properties will be set.</param>
        /// <returns>True if initial command succeeds; otherwise false.</returns>
        internal Boolean AsyncApply(Boolean bForceValues)
        {
            // Each setting is sent only while IsInitialised is true, and its current value changes
            // only when the command succeeds. A failed or skipped setting therefore stays
            // different from desired and is tried again on the next apply, and later settings are
            // still attempted after a failure.
            Boolean bResult = true;

            // If the transmit telemetry has not been set to be "N/A" and the current setting
            // is not the desired setting then send the transmit telemetry command to the link.
            if ((GetDesiredSettings().TransmitTelemetry != GetCurrentSettings().TransmitTelemetry) && (GetDesiredSettings().TransmitTelemetry != Transmit_Telemetry.Unknown))
            {
                List<Command> lCommand = new List<Command>();

                // PollPacket is selected with the PP command; every other transmit scheme is sent
                // as a TLN command that carries the scheme.
                if (GetDesiredSettings().TransmitTelemetry == Transmit_Telemetry.PollPacket)
                {
                    lCommand.Add(new PP_Command(this));
                }
                else
                {
                    lCommand.Add(new TLN_Command(this, GetDesiredSettings().TransmitTelemetry));
                }

                // When not initialised, no command is sent and the step counts as a failure.
                // Current transmit telemetry keeps its old value.
                if (IsInitialised && ExecuteCommands(lCommand, true))
                {
                    GetCurrentSettings().TransmitTelemetry = GetDesiredSettings().TransmitTelemetry;
                }
                else
                {
                    bResult = false;
                }
            }

            // If the receive telemetry has not been set to be "N/A" and the current setting is not
            // the desired setting then send the change baud command to the link.
            if ((GetDesiredSettings().ReceiveTelemetry != GetCurrentSettings().ReceiveTelemetry) && (GetDesiredSettings().ReceiveTelemetry != Receive_Telemetry.Unknown))
            {
                if (GetCurrentSettings().ReceiveTelemetry != Receive_Telemetry.Gdt19200 ||
                    GetCurrentSettings().ReceiveTelemetry != Receive_Telemetry.Gdt38400 ||
                    GetCurrentSettings().ReceiveTelemetry != Receive_Telemetry.Gdt57600 ||
                    GetCurrentSettings().ReceiveTelemetry != Receive_Telemetry.Gdt115200 ||
                    GetCurrentSettings().ReceiveTelemetry != Receive_Telemetry.Gdt230400)
                {
                    if (IsInitialised && ExecuteCommands(new ChangeBaud_Command(this, GetDesiredSettings().ReceiveTelemetry), true))
                    {
                        GetCurrentSettings().ReceiveTelemetry = GetDesiredSettings().ReceiveTelemetry;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
            }

            // If telemetry power has been set and the desired telemetry is not equal to the current telemetry send the
            // PWRTLM <power> command
            if (GetDesiredSettings().ArePropertiesModified(TransceiverPropertyModified.TelemetryPower) && GetDesiredSettings().TelemetryPower != Telemetry_Power.Unknown)
            {
                // Telemetry power is sent whenever desired settings flag it as modified and it is
                // not NotSpecified, even if desired already equals current.
                if (IsInitialised && ExecuteCommands(new PL_Command(this, GetDesiredSettings().TelemetryPower), true))
                {
                    GetCurrentSettings().TelemetryPower = GetDesiredSettings().TelemetryPower;
                }
                else
                {
                    bResult = false;
                }
            }

            // Telemetry gain has no NotSpecified guard, so any flagged gain is sent with PG.
            if (GetDesiredSettings().ArePropertiesModified(TransceiverPropertyModified.TelemetryGain))
            {
                if (IsInitialised && ExecuteCommands(new PG_Command(this, GetDesiredSettings().TelemetryGain), true))
                {
                    GetCurrentSettings().TelemetryGain = GetDesiredSettings().TelemetryGain;
                }
                else
                {
                    bResult = false;
                }
            }

			//Beta Hotfix for G7 - If the range is radically changed (e.g. 1km->4km) then we need to
			//wait for the transceiver comms timeout (e.g. from 60km to 4km), so send these specific commands first.
			if (GetDesiredSettings().ArePropertiesModified(TransceiverPropertyModified.OperatingRange))
            {
                // When the operating range changed, TW is sent with
                // ExtraTimeRequiredForPulsePosition from current settings. SetLBLWaitTimeout then
                // sends LW only if desired and current MaximumRange differ.
                if (IsInitialised && ExecuteCommands(new TW_Command(this, GetDesiredSettings().TelemetryWait, GetCurrentSettings().ExtraTimeRequiredForPulsePosition), false))
                {
                    GetCurrentSettings().TelemetryWait = GetDesiredSettings().TelemetryWait;
                    bResult = SetLBLWaitTimeout() && bResult;
                }
                else
                {
                    bResult = false;
                }
            }
            else if (GetDesiredSettings().ArePropertiesModified(TransceiverPropertyModified.TelemetryWait))
            {
                // When only the telemetry wait changed, TW is sent with true in place of the
                // pulse-position time.
                if (IsInitialised && ExecuteCommands(new TW_Command(this, GetDesiredSettings().TelemetryWait,true), false))
                {
                    GetCurrentSettings().TelemetryWait = GetDesiredSettings().TelemetryWait;
                    bResult = SetLBLWaitTimeout() && bResult;
                }
                else
                {
                    bResult = false;
                }
            }

            // Detection level, LBL preference, implied responder fields and requested operational
            // mode are copied into current settings without any command being sent.
            if (GetDesiredSettings().DetectionLevel != GetCurrentSettings().DetectionLevel)
            {
                GetCurrentSettings().DetectionLevel = GetDesiredSettings().DetectionLevel;
            }

            if (GetDesiredSettings().UserRequestsLBLMode != GetCurrentSettings().UserRequestsLBLMode)
            {
                GetCurrentSettings().UserRequestsLBLMode = GetDesiredSettings().UserRequestsLBLMode;
            }

            GetCurrentSettings().ImpliedResponderMode = GetDesiredSettings().ImpliedResponderMode;
            GetCurrentSettings().ImpliedResponderChannel = GetDesiredSettings().ImpliedResponderChannel;
            GetCurrentSettings().ImpliedResponderRangingPower = GetDesiredSettings().ImpliedResponderRangingPower;
            GetCurrentSettings().ImpliedResponderGain = GetDesiredSettings().ImpliedResponderGain;
            GetCurrentSettings().ImpliedResponderLatency = GetDesiredSettings().ImpliedResponderLatency;

            GetCurrentSettings().RequestedOperationalMode = GetDesiredSettings().RequestedOperationalMode;


            // Runs after the implied responder fields have been copied into current settings, so
            // it acts on the new values.
            ConfigureImpliedResponderMode();

            // Completion, operational ranging status and a property broadcast follow on every
            // call, after all the settings above have been tried.
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);

            // I'm no sure if we have send a Device Property update of the state of this transceiver.
            // I can understand why we want to update the device observables, but the rest is not necessary.
            // I would think it's better to set the new properties on the current settings, then wait
            // for the next health check to detect if there is any issue.

            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);

            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

            return bResult;
        }

        /// <summary>
        /// Apply delegate callback
        /// </summary>
        /// <param name="ia">IAsyncResult object</param>
        internal void ApplyCallback(IAsyncResult ia)
        {
            // Completion callback for an asynchronous delegate call. The result is cast to
            // AsyncResult to reach the delegate, and when that delegate is not null the sequence
            // is reported complete and ranging operational. Errors raised while publishing are
            // logged and not rethrown.
            AsyncResult ar = (AsyncResult)ia;
            if (ar != null)
            {
                if ((GenericDelegate<Boolean, Boolean>)ar.AsyncDelegate != null)
                {
                    try
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);

                        SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the transceiver is initialised.
        /// </summary>
        public override Boolean IsInitialised
        {
            get
            {
                return m_bInitialised;
            }

            set
            {
                // Only a real change is acted on, so setting the same value again sends no
                // broadcast. The settings flag is updated and broadcast before the field changes,
                // so a listener that reads IsInitialised during the broadcast still sees the old
                // value.
                if (value != m_bInitialised)
                {
                    GetCurrentSettings().Initialised = value;
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                    m_bInitialised = value;
                }
            }
        }

        /// <summary>
        /// IsMultiDropped - Is the GDT transceiver being used as a part of a Multidrop chain.
        /// </summary>
        public override bool IsMultiDropped
        {
            get
            {
                return m_bIsMultiDropped;
            }
            set
            {
                // Changing this affects only later resets and initialisation; nothing is sent to
                // the unit.
                m_bIsMultiDropped = value;
            }
        }

        /// <summary>
        /// Initialise the GDT transceiver (depreciated, initialisation has now become a multi tier task).
        /// </summary>
        /// <param name="nDeviceSerialNumber">Device serial number.</param>
        /// <param name="nAddress">Transceiver's Address.</param>
        /// <returns>True if the initialisation was successful otherwise false.</returns>
        public override Boolean Initialise(Int32 nDeviceSerialNumber, Int32 nAddress)
        {
            // Returns false without contacting the unit; initialisation is done by
            // Initialise(Boolean).
            return false;
        }

        /// <summary>
        /// Sets the desired telemetry level.
        /// </summary>
        /// <param name="telemetryPower">Telemetry level.</param>
        /// <returns>True if the telemetry level is set to the correct new level in the transceiver otherwise false.</returns>
        public override Boolean SetTelemetryPowerLevel(Telemetry_Power telemetryPower)
        {
            // Nothing is sent here; AsyncApply sends PL when desired settings flag TelemetryPower
            // as modified. The method returns false on every call.
            const Boolean bResult = false;

            GetDesiredSettings().TelemetryPower = telemetryPower;

            return bResult;
        }

        /// <summary>
        /// Sets the telemetry gain
        /// </summary>
        /// <param name="telemetryGain">Telemetry gain</param>
        /// <returns>True is the gain is set in the transceiver.</returns>
        public override Boolean SetTelemetryGainLevel(Int32 telemetryGain)
        {
            // Only the desired gain is stored; AsyncApply sends PG when TelemetryGain is flagged
            // as modified.
            const Boolean bResult = false;

            GetDesiredSettings().TelemetryGain = telemetryGain;

            return bResult;
        }

        /// <summary>
        /// Sets the telemetry wait
        /// </summary>
        /// <param name="telemetryWait">Telemetry wait</param>
        /// <returns>True is the wait is set in the transceiver.</returns>
        public override Boolean SetTelemetryWait(Telemetry_Wait telemetryWait)
        {
            // Only the desired wait is stored; AsyncApply sends TW when TelemetryWait or
            // OperatingRange is flagged as modified.
            const Boolean bResult = false;

            GetDesiredSettings().TelemetryWait = telemetryWait;

            return bResult;
        }

        /// <summary>
        /// Set the position reply timeout depending on the ranging timeout.
        /// </summary>
        /// <param name="bForce">Force a change, even without device to tell is about.</param>
        /// <returns>True if the configuration update was successful otherwise false.</returns>
        protected override bool SetLBLWaitTimeout(bool bForce = false)
        {
            // Returns true without sending anything when desired and current MaximumRange match
            // and bForce is false; otherwise it returns the result of LW. Initialise passes true,
            // so LW is always sent during initialisation.
            bool bResult = true;
            if ((GetDesiredSettings().MaximumRange != GetCurrentSettings().MaximumRange) || bForce)
            {
                bResult = ExecuteCommands(new LW_Command(this), false);
            }

            return bResult;
        }

        /// <summary>
        /// Sets the detection level
        /// </summary>
        /// <param name="detectionLevel">Detection level</param>
        /// <returns>True is the gain is set in the transceiver.</returns>
        public override Boolean SetDetectionLevel(Double detectionLevel)
        {
            // The level is neither stored nor sent, and false is returned. Detection level reaches
            // current settings only through AsyncApply copying the desired value.
            const Boolean bResult = false;

            return bResult;
        }


        /// <summary>
        /// Resets the device and communications line.
        /// </summary>
        /// <param name="bSendBreak">Flag to force the communications line to send a break through the system.</param>
        /// <returns>True is the reset is successful otherwise false.</returns>
        protected virtual Boolean ResetDeviceAndCommsLine(Boolean bSendBreak)
        {
            // Returns true at once in Backdrive mode, and also when multidropped without a forced
            // break. It returns false only when there is no main communications device.
            Boolean bResult = false;

            if (GetCurrentSettings().TxRxMode == TxRxMode.Backdrive)
            {
                return true;
            }

            // Get access to commsobj
            ICommunicationDevice CommsObj = GetCommunicationsInterface(PortAllocation.Primary);
            if (CommsObj != null)
            {
                // The port is reconnected on every call, even when the break sequence below is
                // skipped.
                CommsObj.Reconnect();

                // Send a break signal if we are not connected via multidrop. If only 1 transceiver 
                // connected then we cannot have multidrop so it is safe to send a break.
                if ((!IsMultiDropped || bSendBreak))
                {
                    // Command state and the reply event are reset so that a reply signalled before
                    // the reset is not taken as an answer to the commands sent after it.
                    Command.Reset();
                    m_ValidReplyEvent.Reset();

                    // Check to see if the address needs to be released.
                    if ((GetCurrentSettings().Address > 0) && (GetCurrentSettings().Address < m_bAvailableAddress.Length))
                    {
                        // Frees this unit's slot in the shared address table. Addresses outside 1
                        // to 9, such as Int32.MinValue for an unknown address, free nothing.
                        m_bAvailableAddress[GetCurrentSettings().Address] = false;
                    }

                    // The comparison uses post-increment, so the first three resets in a row see
                    // 0, 1 and 2 and only send a break. The fourth sees 3 > 2, powers the port
                    // off, waits 2 s and restarts the count at zero; with dual redundancy the
                    // power-off is skipped but the 2 s pause remains.
                    if (m_nResetCount++ > 2)
                    {
                        // Power the port off
                        m_nResetCount = 0;
                        if (!ProductSettings.SupportsDualRedundancy())
                        {
                            CommsObj.SetPortVoltage(Voltages.eVoltageOff);
                        }
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        // No break is sent on a Lodestar port or while transmitting is not
                        // allowed. The text "Break Signal" is logged into the comms buffer before
                        // the 300 break is sent.
                        if (CommsObj.GetPortType() != "Lodestar" && TransmitAllowed())
                        {
                            AppendDataCommsToBuffer(Encoding.Default.GetBytes("Break Signal"), PCInstrumentTime.Now);
                            CommsObj.SendBreak(300);
                        }
                    }

                    // Port voltage is set on every pass, which powers the unit back up after the
                    // power-off above.
                    CommsObj.SetPortVoltage(Voltages.eMiniLinkGDTVoltage);
                    // A Lodestar port is fixed at 9600 baud in both settings sets and on the port
                    // itself.
                    if (CommsObj.GetPortType() == "Lodestar")
                    {
                        GetCurrentSettings().DataRate = 9600;
                        GetDesiredSettings().DataRate = 9600;
                        CommsObj.BaudRate = 9600;
                    }

                    // UNLK is sent at the current port rate; then the port is flushed, held for
                    // the pause, and set to 9600 baud. Initialise's SI command afterwards sets the
                    // rate from DataRate.
                    if (TransmitAllowed())
                    {
                        // Send UNLK command
                        List<Command> lcCommands = new List<Command>
                                                       {
                                                           new UNLK_Command(this)
                                                       };
                        ExecuteCommands(lcCommands);
                        CommsObj.Flush();
                        Thread.Sleep(3500); // Needed for UnoDirect 2 (on GDT we must send the reply at 4004 baud)
                        if (TransmitAllowed())
                        {
                            CommsObj.BaudRate = 9600;
                        }
                    }

                    // Success is reported even if UNLK got no reply. The gated command chain in
                    // Initialise is what fails for a silent unit.
                    bResult = true;
                }
                else
                {
                    // Dont initialise, if MultiDropped was expected.
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Initialise the transceiver (Multi-tier task)
        /// </summary>
        /// <param name="bForce">Force re-initialisation even if the Transceiver region does not report address 0.</param>
        /// <returns>True if the initialisation was successful otherwise false.</returns>
        public override Boolean Initialise(Boolean bForce)
        {
            // Transmit and receive configurations held by RangingDisseminator for this unit are
            // dropped before anything is sent, so none carry over into a re-initialisation.
            RangingDisseminator.RemoveTXConfigurationsForTransceiver(GetDeviceInstanceUID());
            RangingDisseminator.RemoveRXConfigurationsForTransceiver(GetDeviceInstanceUID());

            // Force the desired telemetry wait to not equal the current telemetry wait. This can happen on multiple 
            // master restarts when current is not null but the current wait state is different to the desired wait state.
            GetCurrentSettings().TelemetryWait = (Telemetry_Wait)(-1);
            
            // When transmitting is not allowed, or in Backdrive mode, nothing is sent. The unit is
            // marked initialised, a settings copy with Initialised true is broadcast, and the
            // sequence is reported complete; ResetDeviceAndCommsLine(true) returns at once in
            // Backdrive.
            if (!TransmitAllowed() || GetCurrentSettings().TxRxMode == TxRxMode.Backdrive)
            {
                TransceiverInitialisedEvent.Set();
                
                var data = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(),
                                                TransceiverProperties.Copy(GetCurrentSettings()));

                ((TransceiverProperties)data.UpdatedDeviceProperties).Initialised = true;

                ResetDeviceAndCommsLine(true);

                this.IsInitialised = true;
           
                if (data != null)
                {
                    BroadcastDevicePropertyUpdate(data);
                }

                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                
                return true;
            }

            Boolean bResult = false;
            #region Condition testing and common setup
            // Without a communications device the call fails before any status is published.
            if (m_ICommunicationDevice == null)
            {
                return false;
            }

            // While a firmware download runs, initialisation reports success without sending
            // commands or changing state.
            if ((m_iFirmwareDownload != null) && m_iFirmwareDownload.IsRunning())
            {
                return true;
            }
            #endregion

            #region Early initialisation and update of state
            PublishOperationalStatus(OperationalStatus.Initialising);


            // The full sequence runs only when the unit is not yet initialised and the user has
            // not cancelled; otherwise the unit is simply marked initialised.
            if (!IsInitialised && !m_bUserCancelled)
            {
                if (!IsInitialised)
                {
                    // bResult is still false here, so this broadcast tells listeners the unit is
                    // uninitialised while the sequence runs.
                    DevicePropertyUpdateEventArgs data = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), TransceiverProperties.Copy(GetCurrentSettings()));
                    ((TransceiverProperties)data.UpdatedDeviceProperties).Initialised = bResult;
                    if (data != null)
                    {
                        BroadcastDevicePropertyUpdate(data);
                    }
                    
                    #region Initialisation Steps List
                    List<Command> lcCommands = new List<Command>();
                    #endregion

                    if (lcCommands != null)
                    {
                        // bForce is passed on as the send-break flag, so a forced initialise
                        // breaks and resets a multidropped line too.
                        if (ResetDeviceAndCommsLine(bForce))
                        {
                            // Nothing is sent without a valid dongle. ServerWithoutDongle is then
                            // published once, guarded by m_bSentNoConnectEvent, which the next
                            // valid dongle check clears.
                            if (ProductSettings.IsDongleValid)
                            {
                                m_bSentNoConnectEvent = false;

                                // Clear the receive telemetry setting.
                                SetUpTelemetrySpeed(Receive_Telemetry.Unknown);

                                // Clear the transmit telemetry setting.
                                SetDownTelemetrySpeed(Transmit_Telemetry.Unknown);

                                #region Initialisation
                                // Both telemetry settings were just cleared to NotSpecified, so a
                                // later AsyncApply or SetDownTelemetrySpeed/SetUpTelemetrySpeed
                                // sees a difference and sends them again. transmitSwitchedOn gates
                                // the whole chain below.
                                bool transmitSwitchedOn = false;
                                List<Command> commands = new List<Command>();

                                //  Set the transceiver's baud rate
                                commands.Add(new SI_Command(this, GetCurrentSettings().DataRate, GetCommunicationsInterface(PortAllocation.Primary)));

                                // The result of SI is not checked; the chain below runs either
                                // way, after a 1 s pause.
                                ExecuteCommands(commands);
                                GetAidingDevice(typeof(INSDeviceUID));
                                Thread.Sleep(1000);

                                // The address probe runs only when the unit is not multidropped. A
                                // multidropped unit therefore never sets transmitSwitchedOn, and
                                // this initialisation ends with bResult false.
                                if (!IsMultiDropped)
                                {
                                    lcCommands.Add(new AD_Command(this));
                                    if (ExecuteCommands(new AD_Command(this)))
                                    {
                                        transmitSwitchedOn = true;
                                    }
                                }

                                if (transmitSwitchedOn)
                                {
                                    // Claims the lowest free address from the shared table and
                                    // sets the unit to it; -1 is passed when all nine slots are
                                    // taken. A claimed slot is not released here if later steps
                                    // fail; the next ResetDeviceAndCommsLine frees the slot of the
                                    // current address.
                                    if (ExecuteCommands(new AD_Command(this, GetNextAvailableAddress())))
                                    {
                                        // The LUD reply selects one of two chains. In each chain a
                                        // step runs only if the one before succeeded, so the first
                                        // failure stops the chain with bResult false. Both chains
                                        // end with PL at Level_7, PG with 2, and a BRI command
                                        // with 0, 0, 0, true, after which current comms are
                                        // cleared.
                                        if (ExecuteCommands(new LUD_Command(this)))
                                        {
                                            //  Implied responder commands
                                            if (ExecuteCommands(new CB_Command(this)) && SetLBLWaitTimeout(true))
                                            {
                                                //  GDT1 only supports a single frequency.
                                                if (ExecuteCommands(new SR_Command(this, GetCurrentSettings().UseLBLMode)))
                                                {
                                                    //  To determine the phase timing.
                                                    if (ExecuteCommands(new PV_Command(this)))
                                                    {
                                                        if (ExecuteCommands(new FV_Command(this)))
                                                        {
                                                            if (ExecuteCommands(new UM_Command(this, GetCurrentSettings().UseInternalMultifixMode)))
                                                            {
                                                                // Dont execute the attitude commands on initilisation. As they are checked in the health check

                                                                if (ExecuteCommands(new PL_Command(this, Telemetry_Power.Max)))
                                                                {
                                                                    if (ExecuteCommands(new PG_Command(this, 2)))
                                                                    {
                                                                        if (ExecuteCommands(new BRI_Command(this, 0, 0, 0, true)))
                                                                        {
                                                                            ClearCurrentComms();

                                                                            // Transceiver is up and communicating.
                                                                            bResult = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When not using the multiplexer, the only addressable devices (have to be initialised as such)
                                            // have to use ULD to make them and report Model: 1 and transmitID: 0 to not be.
                                            if (ExecuteCommands(new CB_Command(this)) && SetLBLWaitTimeout(true))
                                            {
                                                // Initialised GDT can ignore LB and IB commands, as they are Received only
                                                // GDT1 only suppports a single frequency.
                                                if (ExecuteCommands(new FV_Command(this)))
                                                {
                                                    // When LUD fails, this longer chain runs instead:
                                                    // after CB, forced LW, FV and UM it adds NAVD, ARND
                                                    // and AKEY, then SR and PV, then SUD before the same
                                                    // power, gain and BRI steps.
                                                    if (ExecuteCommands(new UM_Command(this, GetCurrentSettings().UseInternalMultifixMode)))
                                                    {
                                                        if (ExecuteCommands(new NAVD_Command(this, true)))
                                                        {
                                                            if (ExecuteCommands(new ARND_Command(this)))
                                                            {
                                                                if (ExecuteCommands(new AKEY_Command(this)))
                                                                {
                                                                    if (ExecuteCommands(new SR_Command(this, GetCurrentSettings().UseLBLMode)))
                                                                    {
                                                                        if (ExecuteCommands(new PV_Command(this)))
                                                                        {
                                                                            if (ExecuteCommands(new SUD_Command(this)))
                                                                            {
                                                                                // Dont execute the attitude commands on initilisation. As they are checked in the health check
                                                                                if (ExecuteCommands(new PL_Command(this, Telemetry_Power.Max)))
                                                                                {
                                                                                    if (ExecuteCommands(new PG_Command(this, 2)))
                                                                                    {
                                                                                        if (ExecuteCommands(new BRI_Command(this, 0, 0, 0, true)))
                                                                                        {
                                                                                            ClearCurrentComms();

                                                                                            // Transceiver is up and communicating.
                                                                                            bResult = true;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                if (!m_bSentNoConnectEvent)
                                {
                                    m_bSentNoConnectEvent = true;
                                    PublishEvent(DeviceEvents.ServerWithoutDongle);
                                }
                            }
                        }

                        // On success, the event, alarm state and ranging capability are published
                        // before IsInitialised is set. The setter's own broadcast is then followed
                        // by a second one carrying Initialised true.
                        if (bResult)
                        {
                            PublishEvent(DeviceEvents.TransceiverInitialisedEvent);
                            PublishAlarm(DeviceAlarms.TransceiverHealthCheckErrors, DeviceAlarmState.OutOfRange);
                            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                            
                            DevicePropertyUpdateEventArgs initialisedData = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), TransceiverProperties.Copy(GetCurrentSettings()));
                            ((TransceiverProperties)initialisedData.UpdatedDeviceProperties).Initialised = bResult;
                        
                            IsInitialised = true;
                            
                            if (initialisedData != null)
                            {
                                BroadcastDevicePropertyUpdate(initialisedData);
                            }
                        }
                        else
                        {
                            // On failure, ranging returns to Unknown. The UnInitialised alarm is
                            // raised only while the device is running with a valid dongle.
                            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Unknown);
                            if (m_bDeviceRunning && ProductSettings.IsDongleValid)
                            {
                                PublishAlarm(DeviceAlarms.TransceiverHealthCheckErrors, DeviceAlarmState.UnInitialised);
                            }
                        }
                    }
                }

                // IsInitialised ends equal to bResult for this branch. Waiters on
                // TransceiverInitialisedEvent are released whether or not initialisation
                // succeeded.
                IsInitialised = bResult;

                TransceiverInitialisedEvent.Set();
            }
            else
            {
                IsInitialised = true;
            }
            #endregion

            #region Finish
            // The reported outcome is read from IsInitialised, so the already-initialised path
            // reports Complete.
            if (IsInitialised)
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to initialise transceiver" , false, true);
            }

            // The device usage counter is incremented on every call that gets past the early
            // returns, whether or not it succeeded.
            UsageCounterManager.IncrementCounter(Category.Device, new List<NameValue> { new NameValue("Device", GetComputedDeviceDisplayName(), Ixmebex.UsageCounters.Type.String) });
            #endregion

            return bResult;
        }

        /// <summary>
        /// Set the LBL mode, i.e. Msg: SR <f1> < p1> <f2> <p2> [LB|SB]
        /// </summary>
        /// <param name="bEnableLBLMode">True to enable LBL Mode.</param>
        /// <returns>True to continue otherwise false.</returns>
        public override bool SetLBLModeUserPreference(bool bEnableLBLMode)
        {
            // Only the preference in current settings changes, with a broadcast when it differs.
            // No command is sent, and true is returned every time.
            bool bResult = true;

            if (GetCurrentSettings().UserRequestsLBLMode != bEnableLBLMode)
            {
                GetCurrentSettings().UserRequestsLBLMode = bEnableLBLMode;

                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), TransceiverProperties.Copy(GetCurrentSettings())));
            }

            return bResult;
        }

        /// <summary>
        /// Set the LBL transceiver setting if the new setting is different to the current setting.
        /// </summary>
        /// <param name="bEnableLBLMode">True to enable LBL mode else false.</param>
        /// <returns>True if the setting was changed.</returns>
        public override bool SetLBLModeTransceiverSetting(bool bEnableLBLMode)
        {
            // SR is sent only when the requested LBL mode differs from current UseLBLMode. This
            // method does not set UseLBLMode itself.
            bool bResult = true;

            if (GetCurrentSettings().UseLBLMode != bEnableLBLMode)
            {
                bResult = ExecuteCommands(new SR_Command(this, bEnableLBLMode));
            }

            return bResult;
        }

        /// <summary>
        /// Gets the LBL mode user preference.
        /// </summary>
        /// <returns>True if LBL mode is enabled else false if USBL mode</returns>
        public override Boolean GetLBLModeUserPreference()
        {
            return GetCurrentSettings().UserRequestsLBLMode;
        }

        /// <summary>
        /// Gets the LBL mode transceiver setting (reports if the transceiver is communicating in LBL or USBL mode).
        /// </summary>
        /// <returns>True if the transceiver is communicating in LBL mode otherwise false for USBL mode.</returns>
        public override Boolean GetLBLModeTransceiverSetting()
        {
            return GetCurrentSettings().UseLBLMode;
        }

        /// <summary>
        /// Set the transceiver's electrical baudrate (115200, 230400 etc)
        /// </summary>
        /// <param name="nBaudrate">Baudrate to set the transceiver to.</param>
        /// <returns>True is the baud rate change is successful otherwise false.</returns>
        public override Boolean SetTransceiverBaudRate(Int32 nBaudrate)
        {
            // When initialised, SI is sent and a failure publishes TransceiverBaudRateChangeError.
            // When not, only DataRate is stored and false is returned; Initialise later sends SI
            // with that rate.
            Boolean bResult = false;

            if (IsInitialised)
            {
                List<Command> lCommand = new List<Command>
                                         {
                                             new SI_Command(this,nBaudrate,GetCommunicationsInterface(PortAllocation.Primary))
                                         };

                if (ExecuteCommands(lCommand))
                {
                    bResult = true;
                }
                
                if (!bResult)
                {
                    PublishEvent(DeviceEvents.TransceiverBaudRateChangeError);
                }
            }
            else
            {
                if (GetCurrentSettings() != null)
                {
                    GetCurrentSettings().DataRate = nBaudrate;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Gets the current baud rate the GDT transceiver is set to exepect incoming data at. (The GDT transceiver
        /// does not allow us to query this value, we are just assuming physical layer baud rate and comm port baudrate
        /// is set at the same time)
        /// </summary>
        /// <returns>The current baud rate the transceiver should be operating at.</returns>
        public override Int32 GetTransceiverBaudRate()
        {
            // Returns Int32.MinValue on every call; no query is sent to the unit.
            return Int32.MinValue;
        }

        /// <summary>
        /// gCOM - Gets the serial number of the connected transceiver.
        /// </summary>
        public override string SerialNumber
        {
            get
            {
                return GetCurrentSettings().DeviceSerialNumber;
            }
            set
            {
                GetCurrentSettings().DeviceSerialNumber = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the address of the connected transceiver.
        /// </summary>
        public override Int32 Address
        {
            get
            {
                // Int32.MinValue in current settings means the address is not known yet. The
                // getter then sends AD and returns whatever address the settings hold afterwards,
                // or Int32.MinValue if AD fails, so reading this property can talk to the unit.
                Int32 nTransceiverAddress = Int32.MinValue;
                if (GetCurrentSettings().Address == Int32.MinValue)
                {
                    if (ExecuteCommands(new AD_Command(this)))
                    {
                        nTransceiverAddress= GetCurrentSettings().Address;
                    }
                }
                else
                {
                    nTransceiverAddress = GetCurrentSettings().Address;
                }

                return nTransceiverAddress;
            }
            set
            {
                // Setting the address changes only current settings; the shared address table is
                // not updated.
                GetCurrentSettings().Address = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the firmware version of the connected transceiver.
        /// </summary>
        public override string FirmwareVersion
        {
            get { return GetCurrentSettings().FirmwareVersion; }
            set
            {
                GetCurrentSettings().FirmwareVersion = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the protocol version of the connected transceiver.
        /// </summary>
        public override String ProtocolVersion
        {
            get
            {
                return GetCurrentSettings().ProtocolVersion;
            }
            set
            {
                GetCurrentSettings().ProtocolVersion = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the bootloader version of the connected transceiver.
        /// </summary>
        public override String BootloaderVersion
        {
            get
            {
                return GetCurrentSettings().BootloaderVersion;
            }
            set
            {
                GetCurrentSettings().BootloaderVersion = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the transceiver type e.g. (GDT, USBL, UD1).
        /// </summary>
        public override String TransceiverType
        {
            get
            {
                return GetCurrentSettings().TransceiverType;
            }
            set
            {
                GetCurrentSettings().TransceiverType = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the transceiver band e.g. LF, UHF
        /// </summary>
        public override Frequency_Band TransceiverBand
        {
            get
            {
                return GetCurrentSettings().FrequencyBand;
            }
            set
            {
                GetCurrentSettings().FrequencyBand = value;
            }
        }

        /// <summary>
        /// gCOM - Gets the phase calibration data for of the transceiver 
        /// </summary>
        public override Dictionary<Double, IPhaseCalibrationData> PhaseCalibrationData
        {
            get
            {
                // Returns the live table rather than a copy, so changes made by callers affect
                // Save, PhaseCalibrate and the phase lookups below.
                return m_PhaseCalibrationData;
            }
        }

        /// <summary>
        /// Phase calibrate transponder.
        /// </summary>
        /// <param name="nFrequencyHz">Frequecny to calibrate.</param>
        /// <param name="bUpdateTransceiver">Update the transceiver with the new data.</param>
        /// <param name="bManualCalibrate">Manually calibrate the gTranceiver.</param>
        /// <param name="txTime"></param>
        /// <returns></returns>
        public override Boolean PhaseCalibrate(Int32 nFrequencyHz, Boolean bUpdateTransceiver, Boolean bManualCalibrate, PCInstrumentTime txTime)
        {
            Boolean bResult = true;
            Boolean bSuccessfulTransmit = false;

            if (SystemManager.Redundancy.State == SystemManager.DualRedundantState.NotSlave)
            {
                // Dont perform any calibration on the slave unit.
                return true;
            }

            // A manual calibration empties the whole table first, even if CAL is then not sent
            // because the unit is not initialised.
            if (bManualCalibrate)
            {
                m_PhaseCalibrationData.Clear();
            }

            // When not initialised, nothing is sent and true is returned. Otherwise a failed CAL
            // publishes PhaseCalibrateError and returns false.
            if (IsInitialised)
            {
                if (ExecuteCommands(new CAL_Command(this, nFrequencyHz, bUpdateTransceiver, txTime)))
                {
                    bSuccessfulTransmit = true;
                }

                if (!bSuccessfulTransmit)
                {
                    PublishEvent(DeviceEvents.PhaseCalibrateError);
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// gCOM - Set the transceiver's correction offsets.
        /// </summary>
        /// <param name="dRoll">Static Factory Roll offset angle (degrees).</param>
        /// <param name="dPitch">Static Factory Pitch offset angle (degrees).</param>
        public override void SetTransceiverFactoryCorrections(double dPitch, double dRoll)
        {
            // Pitch comes first in the parameter list. Both values are held in memory only,
            // written out by Save and SaveDeviceTemplateData, and never sent to the unit.
            m_dTransceiverFactoryOffsetRoll = dRoll;
            m_dTransceiverFactoryOffsetPitch = dPitch;

            // The values are announced as a custom event through RaiseEvent.
            RaiseEvent("GDT transceiver Factory corrections set. Pitch = " + dPitch + " Roll= " + dRoll);
        }

        /// <summary>
        /// gCOM - Get the transceiver's correction offsets.
        /// </summary>
        /// <param name="dRoll">Static Factory Roll offset angle (degrees).</param>
        /// <param name="dPitch">Static Factory Pitch offset angle (degrees).</param>
        public override void GetTransceiverFactoryCorrections(out double dPitch, out double dRoll)
        {
            dRoll = m_dTransceiverFactoryOffsetRoll;
            dPitch = m_dTransceiverFactoryOffsetPitch;
        }

        /// <summary>
        /// Set the Telemetry scheme for the transceiver.
        /// </summary>
        /// <param name="telemetryScheme">The telemetry scheme to use.</param>
        /// <returns>True if the transceiver is set to use the new telemetry scheme.</returns>
        public override Boolean SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme)
        {
            // NotSpecified clears the current scheme without a command, as Initialise does before
            // its chain. Any other scheme is sent only if it differs from current, PollPacket with
            // PP and others with TLN, and current changes only when the result is true.
            Boolean bResult = true;

            if (telemetryScheme == Transmit_Telemetry.Unknown)
            {
                GetCurrentSettings().TransmitTelemetry = Transmit_Telemetry.Unknown;

                bResult = true;
            }
            else
            {
                if (telemetryScheme != GetCurrentSettings().TransmitTelemetry)
                {
                    if(telemetryScheme == Transmit_Telemetry.PollPacket)
                    {
                        bResult = ExecuteCommand(new PP_Command(this));
                    }
                    else
                    {
                        bResult = ExecuteCommand(new TLN_Command(this, telemetryScheme));
                    }
                }
            }

            if (bResult)
            {
                GetCurrentSettings().TransmitTelemetry = telemetryScheme;
            }

            return bResult;
        }

        /// <summary>
        /// Set the Telemetry scheme for the transceiver.
        /// </summary>
        /// <param name="telemetryScheme">The telemetry scheme to use.</param>
        /// <returns>True if the transceiver is set to use the new telemetry scheme.</returns>
        public override Boolean SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme)
        {
            // NotSpecified clears the current scheme without a command. Otherwise ChangeBaud is
            // sent only when the scheme differs, current changes only if it succeeds, and true is
            // returned either way.
            Boolean bResult = true;

            if (telemetryScheme == Receive_Telemetry.Unknown)
            {
                GetCurrentSettings().ReceiveTelemetry = Receive_Telemetry.Unknown;

                return bResult;
            }

            if (telemetryScheme != GetCurrentSettings().ReceiveTelemetry)
            {
                // Set the telemetry speed.
                if (ExecuteCommand(new ChangeBaud_Command(this, telemetryScheme)))
                {
                    GetCurrentSettings().ReceiveTelemetry = telemetryScheme;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Sets the transponders telemetry transmit power.
        /// </summary>
        /// <param name="transmitPower">Telemetry power to transmit at.</param>
        /// <returns>True if the telemetry power scheme is set to the new level in the transceiver.</returns>
        public override Boolean SetTransmitPowerLevel(Telemetry_Power transmitPower)
        {
            // PL is sent only when initialised and not in exclusive mode; otherwise false is
            // returned and nothing is sent. Current TelemetryPower is not updated by this method.
            Boolean bResult = false;

            if (IsInitialised && !InExclusiveMode())
            {
                bResult = ExecuteCommand(new PL_Command(this, transmitPower));
            }
            return bResult;
        }

        /// <summary>
        /// Executes the ATTitude commands to update the transceiver's roll and pitch offsets.
        /// </summary>
        protected override void ExecuteAttitudeCommands()
        {
            // Skipped when not initialised or in exclusive mode; a failed AT publishes
            // AttitudeCommandError.
            if (IsInitialised && !InExclusiveMode())
            {
                // Perform the AT (Attitude C) command.
                if (!ExecuteCommands(new AT_Command(this)))
                {
                    PublishEvent(DeviceEvents.AttitudeCommandError);
                }
            }
        }

        /// <summary>
        /// Executes the Noise measurement command to get the background noise.
        /// </summary>
        protected override void ExecuteNoiseCommands()
        {
            // Skipped when not initialised or in exclusive mode; a failed noise measurement
            // publishes DetectNoiseError.
            if (IsInitialised && !InExclusiveMode())
            {
                // Execute the detect noise command.
                if (!ExecuteCommands(new NoiseMeasurement_Command(this)))
                {
                    PublishEvent(DeviceEvents.DetectNoiseError);
                }
            }
        }


        /// <summary>
        /// Enables or disables the gTransceivers multifix/multitrack.
        /// </summary>
        /// <param name="bUseInternalMultifix">True if multifix is enabled otherwise false to disable.</param>
        /// <param name="bEnableDiagnosticOverride">Enabled so can be ran regardless of existing mode.</param>
        public override void UseInternalMultifix(Boolean bUseInternalMultifix, Boolean bEnableDiagnosticOverride)
        {
            // UM is sent only when the requested mode differs. Current settings change and are
            // broadcast only after UM succeeds.
            if (bUseInternalMultifix != GetCurrentSettings().UseInternalMultifixMode)
            {
                if (ExecuteCommands(new UM_Command(this, bUseInternalMultifix)))
                {
                    GetCurrentSettings().UseInternalMultifixMode = bUseInternalMultifix;
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }
        }


        /// <summary>
        /// Scans this unit's receive pulse configurations for the event and cycle and returns the
        /// latest AcousticWindowStopTime; e.g. stop times 0.2, 1.5 and 0.9 give 1.5. With no
        /// configurations, or none above zero, it returns 0.
        /// </summary>
        internal Double GetMaxReceiveWindow(Int32 nEventID, Int32 nCycleID)
        {
            Double max = 0;

            foreach (IReceivePulse rpc in RangingDisseminator.GetReceivePulseConfigurationForEvent(nEventID, nCycleID, GetDeviceInstanceUID()))
            {
                if (rpc.AcousticWindowStopTime > max)
                {
                    max = rpc.AcousticWindowStopTime;
                }
            }

            return max;
        }

        /// <summary>
        /// Gets the receive pulse configurations for this transceiver device.
        /// </summary>
        /// <param name="nEventID">Event ID to get the configurations for.</param>
        /// <param name="nCycleID">Turn around cycle ID.</param>
        public override List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID)
        {
            return RangingDisseminator.GetReceivePulseConfigurationForEvent(nEventID, nCycleID, GetDeviceInstanceUID());
        }

        /// <summary>
        /// Sends a manual command to the GDT transceiver
        /// WARNING - Sending commands to any device over serial comms CANNOT ensure any behaviour and is not supported.
        /// </summary>
        /// <param name="sCommand">The command to send.</param>
        /// <param name="oSendAtTime">The preferred send time for the manual command.</param>
        /// <param name="nTimeOut">The time in seconds to time out the command after.</param>
        public override void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeOut)
        {
            // The manual command is wrapped like any other command, carrying its send time and
            // timeout. ManualCommandSent is set before it runs, even if it then fails and
            // ManualCommandError is published.
            var lCommands = new List<Command>
                                {
                                    new Manual_Command(this, sCommand, oSendAtTime, nTimeOut, TimeProvider)
                                };

            ManualCommandSent = true;
            if (!ExecuteCommands(lCommands))
            {
                PublishEvent(DeviceEvents.ManualCommandError);
            }
        }

    #endregion

        #region GDT Specific Methods

        /// <summary>
        /// Receive - To wait for data to be received from a transceiver until a time out occurs.
        /// </summary>
        /// <param name="nTimeout">Reply timeout in miliseconds.</param>
        /// <param name="nRetries">Number of retries to perform if no reply is received within the timeout.</param>
        /// <param name="Reply">Reply from the transceiver.</param>
        /// <param name="bCheckAddress">Flag to determine if the address contained within the reply should be validated.</param>        
        /// <returns>True if the transceiver replied correctly within the specified timeout and checksum was valid otherwise false.</returns>
        public override bool Receive(Int32 nTimeout, Int32 nRetries, out DataBuffer Reply, Boolean bCheckAddress)
        {
            // Waits for a reply without transmitting, using the same timeout margin and reply
            // checks as TransmitReceive. The loop ends on an accepted reply or a timeout, and a
            // reply that fails a check breaks out with Reply still null.
            Reply = null;
            Boolean bResult = false;
            Boolean bExit = false;

            while (!bExit)
            {
                // Maximum amount of transmission time of the data packet that was send.
                TimeSpan tsCommandTransmitTime = new TimeSpan(0);

                // Take 20% of the transceiver's wait timeout.
                if (GetCurrentSettings().TransmitTelemetry == Transmit_Telemetry.PollPacket)
                {
                    // With PollPacket, a positive timeout gets the fixed 5000 ms extra; e.g. 1000
                    // becomes 6000. Zero and negative timeouts are left as they are.
                    if (nTimeout > 0)
                    {
                        nTimeout += _TRANSCEVIER_TIMEOUT;
                    }
                }
                else
                {
                    if (nTimeout != 0)
                    {
                        // Otherwise 20% is added using integer division: 1000 becomes 1200, but
                        // 150 becomes 170 because 150 / 100 is 1. Timeouts below 100 get no margin
                        // at all.
                        nTimeout += (nTimeout / 100) * 20;
                    }
                }

                // tsCommandTransmitTime is always zero here, so the wait is just the extended
                // timeout. A timeout of 0 only tests whether the event is already set, and -1
                // stays -1 through the margin, which WaitOne treats as an unlimited wait.
                if (m_ValidReplyEvent.WaitOne(nTimeout + (int)tsCommandTransmitTime.TotalMilliseconds, false))
                {
                    if (m_DataBuffer != null)
                    {
                        // DecodeReceiveStream writes m_DataBuffer, and the checks run on this new
                        // DataBuffer built from it. The reply text must pass ChecksumChecker.SUM
                        // with a pattern for four hex digits at the very end of the text.
                        DataBuffer dataBuffer = new DataBuffer(m_DataBuffer);

                        // Verify the checksum (only exits with regex when returned true).
                        // Doesn't appear to work without the Default Encoding also.
                        if (ChecksumChecker.SUM(Encoding.Default.GetString(dataBuffer.GetDataAsArray()), "[A-Fa-f0-9]{4}\\z"))
                        {
                            // With address checking, the text must contain ";A" followed by
                            // digits; e.g. "...;A3..." gives 3. An empty digit run fails TryParse
                            // and breaks out with no reply.
                            if (bCheckAddress)
                            {
                                // Compare address (if enabled).
                                if (AddressCheck.IsMatch(Encoding.Default.GetString(dataBuffer.GetDataAsArray())))
                                {
                                    Match maMatch = AddressCheck.Match(Encoding.Default.GetString(dataBuffer.GetDataAsArray()));
                                    if (maMatch != null)
                                    {
                                        Int32 nAddress = Int32.MinValue;

                                        if (Int32.TryParse(maMatch.Groups["Address"].Value, out nAddress))
                                        {
                                            // A reply from another address still ends the wait and
                                            // stops retries, but Reply stays null and ranging
                                            // status is not touched.
                                            if (GetCurrentSettings().Address == nAddress)
                                            {
                                                Reply = dataBuffer;
                                                SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                                            }

                                            bResult = true;
                                            bExit = true;
                                            // Setting m_nRetries to -1 also ends TransmitReceive's
                                            // retry loop, which uses the same field.
                                            m_nRetries = -1;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                                Reply = dataBuffer;
                                bResult = true;
                                bExit = true;
                                m_nRetries = -1;
                            }
                        }
                        else
                        {
                            if (dataBuffer != null)
                            {
                                // Invalid checksum, log.
                                PublishEvent(DeviceEvents.InvalidChecksum, Encoding.Default.GetString(dataBuffer.GetDataAsArray()));
                            }
                            else
                            {
                                // Invalid checksum, log.
                                PublishEvent(DeviceEvents.InvalidChecksum, "Empty reply string");
                            }

                            // A bad checksum ends the wait loop after publishing InvalidChecksum,
                            // with Reply left null.
                            break;
                        }
                    }
                    else
                    {
                        // If the event was signalled but no buffer is stored, the method pauses 1
                        // s and leaves with Reply null.
                        Thread.Sleep(1000);
                        break;
                    }
                }
                else
                {
                    // On timeout with retries still left, ranging drops to Unknown and the
                    // operational status goes back to Initialising.
                    if (m_nRetries > 0)
                    {
                        // We are about to timeout because of no reply.
                        SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Unknown);
            
                        PublishOperationalStatus(OperationalStatus.Initialising);
                    }
                    Reply = null;
                    bExit = true;
                    m_ValidReplyEvent.Reset();
                }
            }
            return bResult;
        }

        /// <summary>
        /// TransmitReceive - Transmits a given string at UTC time and to wait for data to be received from the transceiver
        /// until a time out occurs.
        /// </summary>
        /// <param name="sCommand">Data to send.</param>
        /// <param name="nTimeout">Reply timeout in miliseconds.</param>
        /// <param name="nRetries">Number of retries to perform if no reply is received within the timeout.</param>
        /// <param name="Reply">Reply from the transceiver.</param>
        /// <param name="nHoldoff">Time in miliseconds to sleep after the reply has been received</param>
        /// <param name="bCheckAddress">Flag to determine if the address contained within the reply should be validated.</param>        
        /// <param name="TXTime">The UTC time to send the data (if InstrumentTime.MinValue data is sent imediatly).</param>
        /// <param name="bIsGCommand"></param>
        /// <returns>True if the transceiver replied correctly within the specified timeout and checksum was valid otherwise false.</returns>
        public override Boolean TransmitReceive(String sCommand,
                                                Int32 nTimeout,
                                                Int32 nRetries,
                                                out DataBuffer Reply,
                                                Int32 nHoldoff,
                                                Boolean bCheckAddress,
                                                InstrumentTime TXTime,
                                                Boolean bIsGCommand = false)
        {
            Reply = null;

            // Without a valid dongle nothing is sent, the unit is marked uninitialised, and true
            // is returned.
            if (!ProductSettings.IsDongleValid)
            {
                IsInitialised = false;
                return true;
            }

            // When transmitting is not allowed, the call also returns true with Reply null.
            if (!TransmitAllowed())
            {
                return true;
            }

            // Store the original timeout.
            Int32 nOrigonalTimeOut = nTimeout;
            Boolean bResult = false;

            Reply = null;

            try
            {
                // m_nRetries is a field, so Receive, DecodeReceiveStream and this loop all change
                // it. The post-decrement runs the body nRetries + 1 times (e.g. 2 allows three
                // transmissions), and setting the field to -1 stops the loop after the current
                // pass.
                m_nRetries = nRetries;

                while (m_nRetries-- >= 0)
                {
                    // Before each attempt, retries included, current comms are cleared and the
                    // outgoing telegram is passed to RangingDisseminator with its send time.
                    // Ranging state therefore follows commands as they are sent, as well as the
                    // replies.
                    ClearCurrentComms();

                    // Pass the telegram into the plugin so we can handle state holding of ranging aspetcs
                    RangingDisseminator.ParseInformation(this,
                                                         sCommand,
                                                         TXTime,
                                                         false,
                                                         null);

                    // Transmit the data.
                    TransmitData(Encoding.Default.GetBytes(sCommand), TXTime, 130, InstrumentTime.MinValue);

                    bool bExit = false;
                    while (!bExit)
                    {
                        // Maximum amount of transmission time of the data packet that was sent.
                        TimeSpan tsCommandTransmitTime = new TimeSpan(0);
                        // A negative timeout is replaced by 10000 ms and logged. nTimeout keeps
                        // this value and its margin until it is restored after the attempt.
                        if (nTimeout < 0)
                        {
                            nTimeout = 10000;
                            WindowsEvent.Log(String.Format("GDT Transceiver sent command with negative timeout trying to send {0} command", sCommand));
                        }
                        
                        // For a scheduled send, the time left until TXTime is added to the wait;
                        // e.g. a send due in 300 ms with a 1000 ms timeout waits 1200 + 300 = 1500
                        // ms. A send time already past counts as zero, and a timeout of 0 adds
                        // nothing.
                        if (nTimeout != 0 && TXTime != InstrumentTime.MinValue)
                        {
                            if (nTimeout != 0)
                            {
                                tsCommandTransmitTime = TimeProvider.ConvertToPCInstrumentTime(TXTime) - PCInstrumentTime.Now;

                                // This negative is underlined by ReSharper, because it does not seem to take into account
                                // the syncronisation between PCInstrumentTime.Now and TimeProvider.ToPCInstrumentTime()
                                // (it does not account for the ms).
                                if (tsCommandTransmitTime.TotalMilliseconds < 0)
                                {
                                    tsCommandTransmitTime = TimeSpan.Zero;
                                }
                            }
                        }

                        //  Take 20% of the transceiver turnaround delay                
                        if (GetCurrentSettings().TransmitTelemetry == Transmit_Telemetry.PollPacket)
                        {
                            // This is the same margin as in Receive: PollPacket adds 5000 ms to a
                            // positive timeout, and every other scheme adds 20% by integer
                            // division.
                            if (nTimeout > 0)
                            {
                                nTimeout += _TRANSCEVIER_TIMEOUT;
                            }
                        }
                        else
                        {
                            if (nTimeout != 0)
                            {
                                nTimeout += (nTimeout / 100) * 20;
                            }
                        }

                        if (m_ValidReplyEvent.WaitOne(nTimeout + (int)tsCommandTransmitTime.TotalMilliseconds, false))
                        {
                            // The checksum and address checks match Receive. A reply from another
                            // address ends this attempt and all retries with Reply null, while a
                            // failed parse or checksum breaks back to the retry loop.
                            if (m_DataBuffer != null)
                            {
                                DataBuffer dataBuffer = new DataBuffer(m_DataBuffer);

                                // Verify the checksum (only exits with regex when returned true).
                                // Doesn't appear to work without the Default Encoding also.
                                if (ChecksumChecker.SUM(Encoding.Default.GetString(dataBuffer.GetDataAsArray()), "[A-Fa-f0-9]{4}\\z"))
                                {
                                    if (bCheckAddress)
                                    {
                                        // Compare address (if enabled).
                                        if (AddressCheck.IsMatch(Encoding.Default.GetString(dataBuffer.GetDataAsArray())))
                                        {
                                            Match maMatch = AddressCheck.Match(Encoding.Default.GetString(dataBuffer.GetDataAsArray()));
                                            if (maMatch != null)
                                            {
                                                Int32 nAddress = Int32.MinValue;

                                                if(Int32.TryParse(maMatch.Groups["Address"].Value, out nAddress))
                                                {
                                                    if (GetCurrentSettings().Address == nAddress)
                                                    {
                                                        Reply = dataBuffer;
                                                        SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                                                    }

                                                    bResult = true;
                                                    bExit = true;
                                                    m_nRetries = -1;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);
                                        Reply = dataBuffer;
                                        bResult = true;
                                        bExit = true;
                                        m_nRetries = -1;
                                    }
                                }
                                else
                                {
                                    if (dataBuffer != null)
                                    {
                                        // Invalid checksum, log.
                                        PublishEvent(DeviceEvents.InvalidChecksum, Encoding.Default.GetString(dataBuffer.GetDataAsArray()));
                                    }
                                    else
                                    {
                                        // Invalid checksum, log.
                                        PublishEvent(DeviceEvents.InvalidChecksum, "Empty reply string");
                                    }
                                    
                                    break;
                                }
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                break;
                            }
                        }
                        else
                        {
                            // On timeout, ranging goes to Unknown while retries remain. When a
                            // positive timeout was used, ReplyTimeoutEvent names the current
                            // command.
                            if (m_nRetries > 0)
                            {
                                // We are about to timeout because of no reply.
                                SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Unknown);
                                PublishOperationalStatus(OperationalStatus.Initialising);
                            }

                            if (nTimeout > 0 && m_CurrentCommand != null)
                            {
                                PublishEvent(DeviceEvents.ReplyTimeoutEvent, m_CurrentCommand.ToString());
                            }

                            // Once a retried command runs out of attempts, the unit is marked
                            // uninitialised unless the command text contains "<RR". The retry loop
                            // then ends.
                            if (nRetries > 0 && m_nRetries <= 0)
                            {
                                if (!sCommand.Contains("<RR"))
                                {
                                    // No reply from the device, so mark it as not initialised.
                                    IsInitialised = false;
                                }

                                m_nRetries = -1;
                                break;
                            }
                            // Otherwise this attempt ends, and the outer loop transmits again if
                            // attempts remain.
                            Reply = null;
                            bExit = true;
                            m_ValidReplyEvent.Reset();
                        }
                    }

                    // Restore the original timeout
                    nTimeout = nOrigonalTimeOut;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            // nTimeout holds the original value again here, so a call made with 0, which sends
            // without a meaningful wait, reports true.
            if (nTimeout == 0)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Converts the stored degree table for an exact frequency key to radians; e.g. 90 becomes
        /// about 1.5708 and 180 becomes π. An absent frequency returns null, and the stored table
        /// stays in degrees.
        /// </summary>
        internal Double[] GetPhaseCalibrationDataInRadians(Double dFrequency)
        {
            Double[] dBlob = null;

            if (m_PhaseCalibrationData != null)
            {
                if (m_PhaseCalibrationData.ContainsKey(dFrequency))
                {
                    dBlob = m_PhaseCalibrationData[dFrequency].GetPhaseCalibrationData();
                    Double[] dBlobRad = new Double[dBlob.Length];
                    for (int i = 0; i != dBlob.Length; i++)
                    {
                        dBlobRad[i] = (dBlob[i] * Math.PI) / 180.0;
                    }
                    return dBlobRad;
                }
            }
            return dBlob;
        }

        /// <summary>
        /// Looks up the table with the dictionary indexer, so the frequency must be present; an
        /// absent key throws KeyNotFoundException instead of returning null.
        /// </summary>
        internal Double[] GetPhaseCalibrationDataInDegrees(Double dFrequency)
        {
            Double[] dBlobDeg = m_PhaseCalibrationData[dFrequency].GetPhaseCalibrationData();
            return dBlobDeg;
        }

        /// <summary>
        /// DecodeReceiveStream - Service loop worker method. Decodes the data in the receive buffer of the GDT Transceiver.
        /// </summary>
        /// <param name="receivedData">Received data event to decode</param>
        /// <param name="bDecodedOk">Data decoded ok.</param>
        /// <param name="ePortAllocation">The port we received the data on (default to main).</param>
        protected override SortedList<InstrumentTime, String> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // Only main-port data is decoded; other ports return an empty list with bDecodedOk
            // false.
            bDecodedOk = false;
            SortedList<InstrumentTime, String> lRetVal = new SortedList<InstrumentTime, String>();
            try
            {
                if (ePortAllocation == PortAllocation.Primary)
                {
                    // Bytestuff the data we have received and to ensure we decode each telegram independently
                    DataByte[][] lByteStuffedArray = m_DataFormatter.UnByteStuffEx(receivedData.DataPkt.RawData.ToArray());

                    // UnByteStuffEx splits the raw bytes into telegrams. Each telegram is handled
                    // on its own and is timed by the timestamp of its first byte.
                    for (var j = 0; j < lByteStuffedArray.Length; j++)
                    {
                        //push the un-byte stuffed data into a string 
                        var dataStr = DataFormatters.GetStringFromDataByteArray(lByteStuffedArray[j]);

                        // If we have a valid string back, then allow it to be append to the data buffer
                        if (dataStr != null)
                        {
                            // Pass the telegram into the plugin so we can handle state holding of ranging aspetcs
                            RangingDisseminator.ParseInformation(this,
                                                                 dataStr,
                                                                 lByteStuffedArray[j][0].TimeStamp,
                                                                 false,
                                                                 null);

                            // Each telegram replaces m_DataBuffer, so if several arrive before a
                            // waiter wakes, Receive and TransmitReceive see only the last one.
                            m_DataBuffer = new DataBuffer(dataStr, lByteStuffedArray[j][0].TimeStamp, 0, 0);

                            // Indicate Reply
                            m_nRetries = 0;
                            // Setting the event wakes a waiting Receive or TransmitReceive, which
                            // then checks m_DataBuffer.
                            m_ValidReplyEvent.Set();

                            // Only the first telegram per timestamp goes into the returned list; a
                            // later one with the same timestamp is still signalled as a reply but
                            // is not returned. Returned telegrams are framed with DLE STX before
                            // and DLE ETX after.
                            if (!lRetVal.ContainsKey(lByteStuffedArray[j][0].TimeStamp))
                            {
                                // Add framing and store
                                lRetVal.Add(lByteStuffedArray[j][0].TimeStamp, $"{'\u0010'}{'\u0002'}{dataStr}{'\u0010'}{'\u0003'}");
                            }

                            // Cant see the point of the regex here, when we already have to do the SUM check
                            // to verify checksum when we request a reply
                            if (GDT_Command.IsValidGDTReply(dataStr))
                            {
                                // m_LastPingTime moves only for text that IsValidGDTReply accepts,
                                // while the telegram rate is updated for every telegram.
                                m_LastPingTime = PCInstrumentTime.Now;
                            }

                            UpdateTelegramRate(lByteStuffedArray[j][0].TimeStamp);

                            bDecodedOk = true;

                            // The remote-comms delegate, if set, fires under
                            // m_RemoteTcvrCommsPresentDelegateLock once for every decoded
                            // telegram.
                            using (var sLock = m_RemoteTcvrCommsPresentDelegateLock.EnterWrite(33000))
                            {
                                if (m_RemoteTcvrCommsPresentDelegate != null)
                                {
                                    m_RemoteTcvrCommsPresentDelegate.Fire(this, new EventArgs());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged, and telegrams decoded before the failure are still returned.
                WindowsEvent.Log(e);
            }

            return lRetVal;
        }

        #endregion

        #region Obselete features
        /// <summary>
        /// Sends an array of bytes over serial data link
        /// </summary>
        /// <param name="sCommand">The command to perform.</param>
        /// <param name="nDelay">The delay between each byte sent.</param>
        /// <returns>A reply received from the transceiver.</returns>
        public override String SendCommand(String sCommand, Int32 nDelay)
        {
            // Returns an empty string without sending anything.
            return String.Empty;
        }

        /// <summary>
        /// Send Telemetry Message - sends a message to a remote transponder.
        /// </summary>
        /// <param name="command">Instruction to perform.</param>
        /// <param name="nTimeout">Reply timeout in miliseconds.</param>
        /// <param name="nRetries">The number of retries to make if the transponder does not respond.</param>
        /// <returns>True if the transceiver replied with an expected telemetry reply within the specified timeout.</returns>
        public override String SendTelemetry(ref Command command, int nTimeout, int nRetries)
        {
            // The command goes through ExecuteCommands like any other, and a failure publishes
            // SendTelemetryMessageError. The call then waits 400 ms and returns an empty string in
            // every case.
            List<Command> lCommands = new List<Command>
                                          {
                                              command
                                          };
            if (!ExecuteCommands(lCommands))
            {
                PublishEvent(DeviceEvents.SendTelemetryMessageError);
            }
            Thread.Sleep(400);
            return "";
        }
        #endregion

        #region IDevice and ITransceiver methods

        /// <summary>
        /// Claims the lowest free slot from 1 to 9 in the shared table and returns it; e.g. with 1
        /// and 2 taken it returns 3. It returns -1 when all nine slots are taken.
        /// </summary>
        internal int GetNextAvailableAddress()
        {
            var nAddress = -1;

            for (int i = 1; i != m_bAvailableAddress.Length; i++)
            {
                if (!m_bAvailableAddress[i])
                {
                    m_bAvailableAddress[i] = true;
                    nAddress = i;
                    break;
                }
            }

            return nAddress;
        }

        /// <summary>
        /// Frees every slot from 1 upward; slot 0 is never used.
        /// </summary>
        internal void ResetAvailableAddresses()
        {
            for (int i = 1; i < m_bAvailableAddress.Length; i++)
            {
                m_bAvailableAddress[i] = false;
            }
            return;
        }

        /// <summary>
        /// Subscribes to the firmware download.
        /// </summary>
        /// <param name="DownloadStateHandler">The delegate for the firmware download state handler.</param>
        public override void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_iFirmwareDownload != null)
            {
                m_iFirmwareDownload.SubscribeTo_FirmwareDownloadUpdates(DownloadStateHandler);
            }
        }

        /// <summary>
        /// Un-subscribes to the firmware download.
        /// </summary>
        /// <param name="DownloadStateHandler">The delegate for the firmware download state handler.</param>
        public override void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_iFirmwareDownload != null)
            {
                m_iFirmwareDownload.UnSubscribeTo_FirmwareDownloadUpdates(DownloadStateHandler);
            }
        }

        /// <summary>
        /// Downloads the firmware contained within the specified SRecord file.
        /// </summary>
        /// <param name="sFilename">The file to download, which contains the S-Record.</param>
        /// <param name="nBaud">The baud rate to set the transceiver to during the download.</param>
        /// <returns>True if the firmware download successfully completed.</returns>
        public override bool FirmwareDownload(string sFilename,
                                              int nBaud)
        {
            // Starts the download only when none is running, and returns false in every case.
            bool bResult = false;

            if (!m_iFirmwareDownload.IsRunning())
            {
                m_iFirmwareDownload.Download(sFilename, nBaud);
            }

            return bResult;
        }

        /// <summary>
        /// Stops the GDT firmware updater from downloading the firmware.
        /// </summary>
        /// <returns>True if the firmware download was stopped.</returns>
        public override bool FirmwareDownloadAbort()
        {
            // Abort is requested only while a download runs; otherwise false is returned.
            var bResult = false;

            if (m_iFirmwareDownload.IsRunning())
            {
                bResult = m_iFirmwareDownload.Abort();
            }

            return bResult;
        }

        /// <summary>
        /// Performs an admittance test using the specified XML settings file
        /// </summary>
        /// <param name="sFilename">The XML settings file to use for the test</param>
        /// <returns>True if the test started.</returns>
        public override bool AdmittanceTestBegin(string sFilename)
        {
            // Starts the test only when none is running, and returns false either way.
            var bResult = false;

            if (!m_iAdmittanceTest.IsRunning())
            {
                m_iAdmittanceTest.StartTest(sFilename);
            }

            return bResult;
        }

        /// <summary>
        /// Stops the admittance test from running.
        /// </summary>
        /// <returns>True if the test was stopped.</returns>
        public override bool AdmittanceTestAbort()
        {
            // Abort is requested only while a test runs; otherwise false is returned.
            var bResult = false;

            if (m_iAdmittanceTest.IsRunning())
            {
                bResult = m_iAdmittanceTest.Abort();
            }

            return bResult;
        }

        /// <summary>
        /// Subscribes to the admittance test notification.
        /// </summary>
        /// <param name="AdmittanceTestStateHandler">The delegate for the state handler.</param>
        public override void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceTestStateHandler)
        {
            if (m_iAdmittanceTest != null)
            {
                m_iAdmittanceTest.SubscribeTo_AdmittanceTestUpdates(AdmittanceTestStateHandler);
            }
        }

        /// <summary>
        /// Un-subscribes to the admittance test notification.
        /// </summary>
        /// <param name="AdmittanceTestStateHandler">The delegate for the state handler.</param>
        public override void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceTestStateHandler)
        {
            if (m_iAdmittanceTest != null)
            {
                m_iAdmittanceTest.UnSubscribeTo_AdmittanceTestUpdates(AdmittanceTestStateHandler);
            }
        }

        /// <summary>
        /// Raises an event (to allow plugins to raise events)
        /// </summary>
        /// <param name="sEvent"></param>
        public override void RaiseEvent(string sEvent)
        {
            // Custom events carry the text exactly as given; SetTransceiverFactoryCorrections also
            // reports through this method.
            PublishEvent(DeviceEvents.Custom, sEvent);
        }

        /// <summary>
        /// Returns a string representation of the GDT USBL Transceiver object.
        /// </summary>
        /// <returns>A string representing this instance of a GDT USBL Transceiver.</returns>
        public override String ToString()
        {
            return string.Format("G.D.T USBL");
        }

        #endregion

        #region IRanging Methods

        /// <summary>
        /// Explicit IRanging member: calls made through IRanging do nothing and raise no error.
        /// </summary>
        void IRanging.PingBeacon(int nAddress, DeviceUID deviceUID, int nWaitTime)
        {
            // Not supported on this device.
        }
        #endregion

        #region Unsupported functions

        /// <summary>
        /// *** NOT SUPPORTED by this device ***
        /// </summary>
        public override bool SetTransceiverOffsets(PitchRollHeading offsets)
        {
            // Offsets are not accepted; false is returned without contacting the unit.
            return false;
        }
        #endregion

    }
