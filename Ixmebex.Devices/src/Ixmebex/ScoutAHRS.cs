/*
 * Turns serial telegrams from an attitude sensor into pitch, roll and heading observations for the
 * host. DecodeReceiveStream splits the received bytes into lines, tests each line against the
 * SON2, TSS2 and PRDID parsers in that order, and passes the match to one decoder. The decoder
 * scales the values, adds the MagneticHeadingOffset from CurrentSettings to heading, sets
 * capability status and alarms, and returns the observation. The last TSS2 and SON2 status strings
 * are kept between telegrams, so events and alarms fire only on a change. Load and Save keep the
 * offset and UseHeading as XML attributes, and PingDevice reconnects Port1 when no data arrives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Devices.Attitude.Phins;
using Devices.Attitude.TSS;

namespace Ixmebex
{
    [Serializable]
    public class ScoutAHRS : Device_Communicable, IScoutAhrs
    {
        /// <summary>
        /// Guards PingDevice against starting a second reconnect while one is running; being
        /// NonSerialized, it comes back false after deserialization.
        /// </summary>
        [NonSerialized()]
        private bool m_bCommsBeingReset;

        /// <summary>
        /// While true, both the periodic data check and the reconnect in PingDevice are suspended.
        /// </summary>
        public bool Calibrating { get; set; }

        /// <summary>
        /// Starts empty so that the first SON2 state, whatever its letter, is always reported by
        /// UpdateState.
        /// </summary>
        private string m_sSon2CurrentStatus = string.Empty;
        /// <summary>
        /// Starts at "U", so a first TSS2 telegram that also carries "U" publishes no status event
        /// or alarm change.
        /// </summary>
        private string m_sTss2CurrentStatus = "U";

        /// <summary>
        /// Read and written directly by Load, bypassing the UseHeading setter and so its observable
        /// and broadcast side effects.
        /// </summary>
        protected bool m_bUseHeading = true;

        public ScoutAHRS(
            Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Default properties give a MagneticHeadingOffset until Load or SetProperties replaces
            // it.
            CurrentSettings = PropertyFactory.CreateDefaultProperties<ScoutAhrsProperties>(m_DeviceInstanceUID);

            // Mini or Micro products expect 5 Hz from the sensor and all others 10 Hz.
            if (ProductSettings.IsRanger2MiniOrMicro())
            {
                SetRequiredUpdateRateHz(5);
            }
            else
            {
                SetRequiredUpdateRateHz(10.0);
            }

            MaxNumberOfTelegramsInAveragingWindow = 10;

            // Both observation types are offered up front; DecodePRDIDStream or the UseHeading
            // setter may later withdraw the heading one.
            AddDeviceObservables(typeof(IPitchRollObs));
            AddDeviceObservables(typeof(IPitchRollHeadingObs));

            // Both capabilities stay at NoStatusAvailable until the first decoded telegram sets
            // them.
            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Unknown);
            SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Unknown);
        }

        protected override void m_DataCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skipping the base check during calibration keeps a pause in data from being treated
            // as a lost connection.
            if (!Calibrating)
            {
                base.m_DataCheckTimer_Elapsed(sender, e);
            }
        }

        /// <summary>
        /// Casts the shared base property bag; the cast yields null if something other than
        /// ScoutAhrsProperties was stored.
        /// </summary>
        private ScoutAhrsProperties CurrentSettings
        {
            get { return m_CurrentDeviceProperties as ScoutAhrsProperties; }
            set { m_CurrentDeviceProperties = value; }
        }

        #region Load/Save Settings

        public override bool Load(XmlElement SettingsElement)
        {
            bool bRetVal = false;
            try
            {
                // A missing attribute falls back to an offset of 0.0 and to UseHeading true; if
                // the second read throws, the offset already read is kept while false is returned.
                CurrentSettings.MagneticHeadingOffset = XMLHelper.LoadAttribute(SettingsElement, "MagneticHeadingOffset", 0.0);
                m_bUseHeading = XMLHelper.LoadAttribute(SettingsElement, "UseHeading", true);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes the same two attributes that Load reads; any exception is logged and reported as
        /// false.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bRetVal = false;
            try
            {
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "MagneticHeadingOffset", CurrentSettings.MagneticHeadingOffset);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "UseHeading", m_bUseHeading);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bRetVal = false;
            }

            return bRetVal;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template data is the same pair of attributes as the normal settings.
            return Save(doc, ref SettingsElement);
        }

        #endregion

        #region Setup

        public override void Ignore()
        {
            m_IgnoreRetryCancel.Ignore();
        }

        public override void Retry()
        {
            m_IgnoreRetryCancel.Retry();
        }

        /// <summary>
        /// Failing is passed on as a Cancel of the pending ignore/retry/cancel prompt.
        /// </summary>
        public override void Fail()
        {
            m_IgnoreRetryCancel.Cancel();
        }

        /// <summary>
        /// Publishes a copy of the current properties and always reports success.
        /// </summary>
        public override bool Apply()
        {
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            return true;
        }

        public override T GetDefaultProperties<T>()
        {
            // Always builds ScoutAhrsProperties whatever T is, so the "as T" cast returns null
            // when T is not compatible.
            return PropertyFactory.CreateDefaultProperties<ScoutAhrsProperties>(m_CurrentDeviceProperties.DeviceUID) as T;
        }

        /// <summary>
        /// Only MagneticHeadingOffset is taken over, and only when the incoming bag is
        /// ScoutAhrsProperties and flags that property as modified; every other change is ignored.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            ScoutAhrsProperties scoutProp = deviceProperties as ScoutAhrsProperties;

            if (scoutProp != null && deviceProperties.ArePropertiesModified(new DevicePropertyModified[] { ScoutAHRSPropertyModified.MagneticHeadingOffset }))
            {
                CurrentSettings.MagneticHeadingOffset = scoutProp.MagneticHeadingOffset;
            }
        }

        #endregion

        #region Aux enter port Rx Parsing

        /// <summary>
        /// bDecodedOk turns true if at least one line matched a parser, and the returned list maps
        /// packet timestamps to line text, matched or not.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            //decode what we have received
            SortedList<InstrumentTime, string> DecodedData = new SortedList<InstrumentTime, string>();
            // Received bytes are cut into packets at each CR LF pair, one telegram per packet.
            List<DataPacket> dataPkts = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });

            List<IDataItem> sensorData = new List<IDataItem>();

            for (int i = 0; i < dataPkts.Count; ++i)
            {
                DataPacket dataPacket = dataPkts[i];
                // Encoding.Default is the system ANSI code page on .NET Framework, so only
                // single-byte text matches the parsers as expected.
                string sString = Encoding.Default.GetString(dataPacket.GetBytes());

                Match match = TSS2.m_TSS2Parser.Match(sString);
                Match match2 = PRDID.m_PRDIDParser.Match(sString);
                Match match4 = SON2.m_SON2Parser.Match(sString);

                // SON2 is tested first, so a line that both parsers accept is decoded as SON2, not
                // TSS2.
                if (match4.Success)
                {
                    sensorData.AddRange(DecodeSON2Stream(match4, dataPacket));
                    bDecodedOk = true;
                }
                else if (match.Success)
                {
                    sensorData.AddRange(DecodeTSS2Stream(match, dataPacket));
                    bDecodedOk = true;
                }
                else if (match2.Success)
                {
                    sensorData.AddRange(DecodePRDIDStream(match2, dataPacket));
                    bDecodedOk = true;
                }
                // When two packets share a timestamp, the text of the first one is kept and later
                // ones are dropped.
                if (!DecodedData.ContainsKey(dataPacket.Timestamp))
                {
                    DecodedData.Add(dataPacket.Timestamp, sString);
                }
            }

            // Observations go to the host only if a decoder produced one.
            if (sensorData.Count > 0)
                AddDeviceObservation(sensorData);

            // pass back what has been decoded
            return DecodedData;
        }

        private List<IDataItem> DecodeSON2Stream(Match match, DataPacket dataPacket)
        {
            ScoutAhrsProperties scoutProp = CurrentSettings;

            List<IDataItem> sensorData = new List<IDataItem>();

            // SON2 values are sent in thousandths of a degree; text "12345" becomes 12.345. A
            // value double.Parse cannot read throws out of this method and DecodeReceiveStream.
            double dPitch = double.Parse(match.Groups["Pitch"].Value, CultureInfo.InvariantCulture) / 1000.0;
            double dRoll = double.Parse(match.Groups["Roll"].Value, CultureInfo.InvariantCulture) / 1000.0;
            double dHeading = double.Parse(match.Groups["Heading"].Value, CultureInfo.InvariantCulture) / 1000.0;

            // The state letter drives the aiding event and the bias-capture alarm before the
            // observation is built.
            UpdateState(match.Groups["State"].Value);

            PitchRollHeadingObs iobs = new PitchRollHeadingObs();
            iobs.AttitudeType = AttitudeType.Euler;
            ((IDataItem)iobs).SourceUID = GetDeviceInstanceUID();

            int.Parse(match.Groups["Hours"].Value);
            int.Parse(match.Groups["Minutes"].Value);
            int.Parse(match.Groups["Seconds"].Value);
            int.Parse(match.Groups["Milliseconds"].Value);

            ((IDataItem)iobs).TimeStamp = dataPacket.Timestamp;

            //We do definitely get heading and pitch and roll
            SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Good);

            // Each decoded telegram is counted towards the measured telegram rate.
            UpdateTelegramRate(dataPacket.Timestamp);

            iobs.Pitch = dPitch;
            iobs.Roll = dRoll;

            // The configured offset is added to the sensor heading; with 120.5 from the sensor and
            // an offset of 3.0, 123.5 is published.
            iobs.Heading = dHeading + scoutProp.MagneticHeadingOffset;
            iobs.HeadingType = HeadingType.DeadReckoned;
            iobs.HeadingSD = 0.5;
            // With UseHeading off, the heading is still filled in but marked invalid, and the
            // heading capability reports NotProducingObs.
            iobs.HeadingValid = UseHeading;
            sensorData.Add(iobs);

            if (UseHeading)
            {
                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
            }
            else
            {
                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
            }
            return sensorData;
        }

        private List<IDataItem> DecodeTSS2Stream(Match match, DataPacket dataPacket)
        {
            ScoutAhrsProperties scoutProp = CurrentSettings;

            List<IDataItem> sensorData = new List<IDataItem>();
            // TSS2 values are sent in hundredths of a degree; text "-250" becomes -2.5.
            double dRoll = double.Parse(match.Groups["Roll"].Value, CultureInfo.InvariantCulture) / 100.0;
            double dPitch = double.Parse(match.Groups["Pitch"].Value, CultureInfo.InvariantCulture) / 100.0;
            double dHeading = double.Parse(match.Groups["Heading"].Value, CultureInfo.InvariantCulture) / 100.0;
            string sStatus = match.Groups["StatusFlag"].Value;

            // Status handling runs only when the flag differs from the last TSS2 flag, so a steady
            // flag publishes once.
            if (m_sTss2CurrentStatus != sStatus)
            {
                m_sTss2CurrentStatus = sStatus;
                PublishEvent(DeviceEvents.AHRSStatus, sStatus);
                // Both case forms of "H" raise the bias-capture alarm; any other flag clears it.
                if (m_sTss2CurrentStatus == "H" || m_sTss2CurrentStatus == "h")
                    PublishAlarm(DeviceAlarms.AHRSBiasCaptureIncomplete, DeviceAlarmState.Raised);
                else
                    PublishAlarm(DeviceAlarms.AHRSBiasCaptureIncomplete, DeviceAlarmState.Cleared);

                // An empty flag still publishes the event and clears the bias alarm, but leaves
                // the aiding alarm as it was.
                if (sStatus.Length > 0)
                {
                    // A lower-case first letter raises the aiding-failure alarm, and an upper-case
                    // or non-letter first character clears it.
                    if (char.IsLower(sStatus[0]))
                    {
                        PublishAlarm(DeviceAlarms.AHRSAidingFailure, DeviceAlarmState.Raised);
                    }
                    else
                    {
                        PublishAlarm(DeviceAlarms.AHRSAidingFailure, DeviceAlarmState.Cleared);
                    }
                }
            }

            PitchRollHeadingObs iobs = new PitchRollHeadingObs();
            iobs.AttitudeType = AttitudeType.Euler;
            ((IDataItem)iobs).SourceUID = GetDeviceInstanceUID();
            ((IDataItem)iobs).TimeStamp = dataPacket.Timestamp;

            UpdateTelegramRate(dataPacket.Timestamp);

            iobs.Pitch = dPitch;
            iobs.Roll = dRoll;

            iobs.Heading = dHeading + scoutProp.MagneticHeadingOffset;
            iobs.HeadingType = HeadingType.DeadReckoned;
            iobs.HeadingSD = 0.5;
            iobs.HeadingValid = UseHeading;
            sensorData.Add(iobs);

            SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Good);
            if (UseHeading)
            {
                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
            }
            else
            {
                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
            }

            return sensorData;
        }

        /// <summary>
        /// PRDID has no fixed scale: fields are parsed with the invariant culture, and a pitch or
        /// roll that fails to parse becomes 0.0.
        /// </summary>
        private List<IDataItem> DecodePRDIDStream(Match match, DataPacket dataPacket)
        {
            ScoutAhrsProperties scoutProp = CurrentSettings;

            List<IDataItem> sensorData = new List<IDataItem>();

            double dPitch = 0.0;
            double.TryParse(match.Groups["Pitch"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dPitch);

            double dRoll = 0.0;
            double.TryParse(match.Groups["Roll"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dRoll);

            IDataItem iobs = null;

            double dHeading = 0.0;
            // A parsable heading yields a PitchRollHeadingObs with the same offset, type and SD as
            // the other formats.
            if (double.TryParse(match.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dHeading))
            {
                iobs = new PitchRollHeadingObs();
                (iobs as PitchRollHeadingObs).Heading = dHeading + scoutProp.MagneticHeadingOffset;
                (iobs as IHeadingObs).HeadingType = HeadingType.DeadReckoned;
                (iobs as IHeadingObs).HeadingSD = 0.5;
                (iobs as PitchRollHeadingObs).HeadingValid = UseHeading;

                if (UseHeading)
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                }
                else
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                }
            }
            else
            {
                // Without a readable heading, the heading capability and observable are withdrawn
                // and only pitch and roll are sent.
                RemoveDeviceCapability(DeviceCapability.Heading);
                RemoveDeviceObservables(typeof(IPitchRollHeadingObs));
                iobs = new PitchRollObs();
            }

            if (iobs != null)
            {
                (iobs as IPitchRollObs).AttitudeType = AttitudeType.Euler;
                (iobs as IPitchRollObs).Pitch = dPitch;
                (iobs as IPitchRollObs).Roll = dRoll;
                iobs.SourceUID = GetDeviceInstanceUID();
                iobs.TimeStamp = dataPacket.Timestamp;

                sensorData.Add(iobs);

                SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Good);

                UpdateTelegramRate(dataPacket.Timestamp);
            }

            return sensorData;
        }

        /// <summary>
        /// Maps the SON2 state letter to an aiding message and the bias-capture alarm, acting only
        /// when the letter changes.
        /// </summary>
        private void UpdateState(string sState)
        {
            // Subsea units always clear the alarm and keep no state, so no aiding event is
            // published.
            if (m_CurrentDeviceProperties.IsSubsea)
            {
                RaiseNoGPSAidingAlarm(false);
                return;
            }
            if (m_sSon2CurrentStatus != sState)
            {
                if (!m_CurrentDeviceProperties.IsSubsea)
                {
                    string sState2 = sState.ToUpper();
                    string sMessage = String.Empty;
                    // A letter equal to its upper-case form means settled gyros, any other means
                    // settling; a non-letter such as "1" also counts as settled.
                    if (string.Compare(sState2, sState) == 0)
                    {
                        // "V" and "U" raise the alarm while "A" and "G" clear it; an unknown
                        // letter leaves the alarm as it was.
                        switch (sState)
                        {
                            case "A":
                                {
                                    sMessage = String.Format("VTG and GGA");
                                    RaiseNoGPSAidingAlarm(false);
                                }
                                break;
                            case "V":
                                {
                                    sMessage = String.Format("VTG");
                                    RaiseNoGPSAidingAlarm(true);
                                }
                                break;
                            case "G":
                                {
                                    sMessage = String.Format("GGA");
                                    RaiseNoGPSAidingAlarm(false);
                                }
                                break;
                            case "U":
                                {
                                    sMessage = String.Format("unsettled");
                                    RaiseNoGPSAidingAlarm(true);
                                }
                                break;
                        }
                        // A letter outside the switch still gets this suffix, so the event text is
                        // only " - Gyros settled.".
                        sMessage += String.Format(" - Gyros settled.");
                    }
                    else
                    {
                        // Same mapping for lower case; "v", for example, publishes "VTG - Gyros
                        // currently settling." and raises the alarm.
                        switch (sState)
                        {
                            case "a":
                                {
                                    sMessage = String.Format("VTG and GGA");
                                    RaiseNoGPSAidingAlarm(false);
                                }
                                break;
                            case "v":
                                {
                                    sMessage = String.Format("VTG");
                                    RaiseNoGPSAidingAlarm(true);
                                }
                                break;
                            case "g":
                                {
                                    sMessage = String.Format("GGA");
                                    RaiseNoGPSAidingAlarm(false);
                                }
                                break;
                            case "u":
                                {
                                    sMessage = String.Format("unsettled");
                                    RaiseNoGPSAidingAlarm(true);
                                }
                                break;
                        }
                        sMessage += String.Format(" - Gyros currently settling.");
                    }
                    PublishEvent(DeviceEvents.AHRSAidingStatus, sMessage);
                    m_sSon2CurrentStatus = sState;
                }
            }
        }

        /// <summary>
        /// Shares the AHRSBiasCaptureIncomplete alarm with the TSS2 "H" flag, so SON2 and TSS2
        /// telegrams set the same alarm.
        /// </summary>
        private void RaiseNoGPSAidingAlarm(bool bRaise)
        {
            if (bRaise)
                PublishAlarm(DeviceAlarms.AHRSBiasCaptureIncomplete, DeviceAlarmState.Raised);
            else
                PublishAlarm(DeviceAlarms.AHRSBiasCaptureIncomplete, DeviceAlarmState.Cleared);
        }

        #endregion

        #region Ping sequence

        protected override bool PingDevice()
        {
            // A reconnect starts only when no data is arriving, no calibration is running and no
            // earlier reconnect is in progress.
            if (!ReceivingData && !Calibrating && !m_bCommsBeingReset)
            {
                m_bCommsBeingReset = true;
                ICommunicationDevice iComms = GetCommunicationsInterface(PortAllocation.Secondary);
                if (iComms != null)
                {
                    iComms.Reconnect();
                }
                // The flag is cleared once Reconnect returns; an exception from Reconnect would
                // leave it set.
                m_bCommsBeingReset = false;
            }

            // Always reports success, whether or not a reconnect took place.
            return true;
        }

        #endregion

        #region ICommunicationDevice

        /// <summary>
        /// Nothing is buffered here, so flushing does nothing.
        /// </summary>
        public void Flush()
        {
        }

        public string GetName()
        {
            return "Scout internal HPR";
        }

        public string GetPortType()
        {
            return "Scout internal HPR";
        }

        /// <summary>
        /// Break signalling is not supported; false is always returned.
        /// </summary>
        public bool SendBreak(int nBreakLengthMs)
        {
            return false;
        }

        #endregion ICommunicationDevice

        /// <summary>
        /// Changing the value switches the heading observable and broadcasts the properties; it is
        /// persisted only by the next Save.
        /// </summary>
        public virtual bool UseHeading
        {
            get
            {
                return m_bUseHeading;
            }
            set
            {
                // Setting the same value again does nothing, so no update is broadcast.
                if (m_bUseHeading != value)
                {
                    m_bUseHeading = value;
                    if (m_bUseHeading)
                    {
                        AddDeviceObservables(typeof(IPitchRollHeadingObs));
                    }
                    else
                    {
                        RemoveDeviceObservables(typeof(IPitchRollHeadingObs));
                    }

                    m_CurrentDeviceProperties.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.DeviceName });
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }
        }
    }
}
