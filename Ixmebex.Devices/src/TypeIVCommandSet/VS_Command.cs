/*
 * Reads a unit's battery status reply and applies it to the beacon's current settings: battery
 * type, voltage, remaining charge, gyro state, wake-up tone, tilt flag and tilt override. For each
 * comma-separated element that holds battery data it also raises or clears the low-battery alarm.
 * It then adds a BatteryObs to the command results and broadcasts them. Tilt and override are
 * handled after the battery loop because the override clears the tilt alarm that the tilt pass may
 * have raised. The static PopulateBeaconProperties parses the same reply into a given properties
 * object without alarms, observations or timestamps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.AssetConversion;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace TypeIVCommandSet
{
    public class VS_Command : _TypeIV_Command
    {
        /// <summary>
        /// Supplies the common time recorded as the beacon's last battery check.
        /// </summary>
        private ITimeConverter m_TimeConverter;

        /// <summary>
        /// Example element "BT2;LI_ION;VLT14.8;IDC-900;CAP100/55" gives 2 batteries, type LI_ION,
        /// 14.8 V, current -900, capacity 100 and remaining 55. "BT" and "VLT" are literal and
        /// required, and the other parts are optional. LI_ION is listed before LI so it is not
        /// captured as LI.
        /// </summary>
        private static Regex s_ParseBatteryData = new Regex(
            @"BT(?<NumberOfBatteries>\d*);?(?<Type>LI_ION|LI|ALK|NIMH|UNKNOWN)?;?VLT(?<Voltage>[-+]?[0-9]*\.?[0-9]+)?;?(IDC(?<Current>[-+]?[0-9]*\.?[0-9]+);)?(CAP(?<Capacity>[-+]?[0-9]*\.?[0-9]+)(/(?<Remaining>[-+]?[0-9]*\.?[0-9]+)[;|,]?))?",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex s_ParseWakeupTone = new Regex(@"WKT(?<WakeupTone>\d+)");
        private static Regex s_ParseExternalPower = new Regex(@"(?<ExternalPower>EXT)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s_ParseTiltFlag = new Regex(@"(?<TiltFlag>TILT)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s_ParseOverrideFlag = new Regex(@"(?<OverrideFlag>OV)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s_ParseCasiusMode = new Regex(@"(?<CasiusMode>CAS)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Read once, when the type is initialised, from the DeviceManager GyroOnThreshold setting
        /// with a default of -800. The setting is converted as an integer and stored as a double.
        /// </summary>
        private static double s_dGyroOnThreshold = Convert.ToInt32(s__ApplicationSettings.GetSettingsData(@"DeviceManager", @"GyroOnThreshold", @"-800"));
        /// <summary>
        /// A remaining-charge value at or below 10 marks the battery low.
        /// </summary>
        private static int s_BatteryLowThreshold = 10;

        public VS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, ITimeConverter itc, CommandMode commandMode = CommandMode.Undefined)
            : base(iTransceiver, iBeacon, bIsLocal, commandMode, 0)
        {
            m_TimeConverter = itc;
        }

        protected override string GetCommandMnemonic()
        {
            return "<VS:";
        }

        public override string CreateCommand()
        {
            var sCommand = GetCommandMnemonic();
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            return sCommand;
        }

        protected override void PublishCommandInformation()
        {
            //Override base because a VS for a battery is not significant enough information for the user to hear in the telemetry string.
            PublishCommandEvent(DeviceEvents.BatteryStatus, "");
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // Null when the beacon is not a Beacon_Base; it is used for the battery check time and
            // the tilt alarms.
            var OriginatingBeacon = this.Beacon as Beacon_Base;

            var bSuccess = false;
            var replyElements = sReply.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var results = new List<IDataItem>();

            if (!base.DecodeReply(sReply, TimeStamp))
            {
                // An empty list replaces any results left from an earlier decode.
                CommandResultList = results;
                return bSuccess;
            }

            if (CheckReplyPayload(sReply) != PayloadContent.Ok)
            {
                CommandResultList = results;
                return bSuccess;
            }

            
            var properties = Beacon.GetCurrentSettings();

            foreach (var sReplyItem in replyElements)
            {
                if (s_ParseWakeupTone.IsMatch(sReplyItem))
                {
                    var replyMatch = s_ParseWakeupTone.Match(sReplyItem);
                    properties.WakeupTone = System.Convert.ToInt32(replyMatch.Groups["WakeupTone"].Value);
                }
                if (s_ParseBatteryData.IsMatch(sReplyItem))
                {
                    // Recorded for every battery element, even when the settings object is null.
                    if (OriginatingBeacon != null)
                    {
                        OriginatingBeacon.LastBatteryCheckTime = m_TimeConverter.GetApproximateCommonTime();
                    }
                    var replyMatch = s_ParseBatteryData.Match(sReplyItem);

                    if (properties != null)
                    {
                        properties.BatteryType = GetBatteryType(replyMatch.Groups["Type"].Value);
                        if (replyMatch.Groups["Voltage"].Value != String.Empty)
                        {
                            properties.BatteryVoltage = Convert.ToDouble(replyMatch.Groups["Voltage"].Value, CultureInfo.InvariantCulture);
                        }
                        // A reported remaining value is used as given; otherwise it is estimated
                        // from voltage or set to NaN.
                        if (replyMatch.Groups["Remaining"].Value != String.Empty)
                        {
                            properties.BatteryRemaining =
                                Convert.ToDouble(replyMatch.Groups["Remaining"].Value, CultureInfo.InvariantCulture);
                        }
                        //Calculate remaining if not available
                        else if (Beacon is WSM6Plus)
                        {
                            // For example 18.9 V gives 18.9 × 100 / 21 = 90, and 2.1 V gives 10,
                            // which counts as low.
                            properties.BatteryRemaining = properties.BatteryVoltage * 100 / 21; // Hardcoded nominal voltage of 21
                        }
                        else
                        {
                            // Because NaN <= 10 is false, a beacon without a remaining value is
                            // never flagged low, and its alarm is set to Normal.
                            properties.BatteryRemaining = double.NaN;
                        }
                        
                        if (replyMatch.Groups["Current"].Value != String.Empty)
                        {
                            // Current at or below the threshold means the gyro is on: -900 <= -800
                            // is true. Without an IDC field, GyroHRPEnabled keeps its previous
                            // value.
                            if (Convert.ToDouble(replyMatch.Groups["Current"].Value, CultureInfo.InvariantCulture) <= s_dGyroOnThreshold)
                            {
                                properties.GyroHRPEnabled = true;
                            }
                            else
                            {
                                properties.GyroHRPEnabled = false;
                            }
                        }

                        if (properties.BatteryRemaining <= s_BatteryLowThreshold)
                        {
                            properties.BatteryLow = true;
                            (this.Beacon as Beacon_Base)?.PublishAlarm(DeviceAlarms.BatteryLow, DeviceAlarmState.Active);
                        }
                        else
                        {
                            properties.BatteryLow = false;
                            (this.Beacon as Beacon_Base)?.PublishAlarm(DeviceAlarms.BatteryLow, DeviceAlarmState.Normal);
                        }

                        // Stamped with the PC's current time rather than the TimeStamp passed in
                        // with the reply.
                        var batteryObservation = new BatteryObs
                        {
                            Voltage = properties.BatteryVoltage,
                            VoltageValid = true,
                            TimeStamp = (InstrumentTime)PCInstrumentTime.Now,
                            SourceUID = properties.DeviceUID
                        };

                        results.Add(batteryObservation);

                        // The shared results list is broadcast after each battery element, so a
                        // second battery element rebroadcasts the first observation as well.
                        var batteryObservations = new DeviceObservationEventArgs(results);
                        Beacon.BroadcastObservations(batteryObservations);
                    }
                }

                // Set for every element, whether or not it matched, so any reply that passes the
                // checks and has at least one element returns true.
                bSuccess = true;
            }

            // The loop stops at the first TILT element. Each element before it sets the flag false
            // and publishes a Normal tilt alarm. If no element has TILT, the flag ends false.
            foreach (var sReplyItem in replyElements)
            {
                if (s_ParseTiltFlag.IsMatch(sReplyItem))
                {
                    Beacon.GetCurrentSettings().TiltFlag = true;
                    // Nano transponders get the tilt flag but never an active tilt alarm.
                    if (Beacon.GetCurrentSettings().IsNanoTransponder == false)
                    {
                        OriginatingBeacon?.PublishAlarm(DeviceAlarms.Tilt, DeviceAlarmState.Active);
                    }

                    break;
                }
                else
                {
                    Beacon.GetCurrentSettings().TiltFlag = false;
                    OriginatingBeacon?.PublishAlarm(DeviceAlarms.Tilt, DeviceAlarmState.Normal);
                }
            }

            // Tested on the whole reply. For a remote command an OV flag sets the override and
            // forces the tilt alarm back to Normal, even if it was raised just above; a local
            // command leaves the override unchanged.
            if (s_ParseOverrideFlag.IsMatch(sReply))
            {
                if (!IsLocalCommand)
                {
                    Beacon.GetCurrentSettings().BatteryTiltFlagOverride = true;
                    OriginatingBeacon?.PublishAlarm(DeviceAlarms.Tilt, DeviceAlarmState.Normal);
                }
            }
            else if (!IsLocalCommand)
            {
                Beacon.GetCurrentSettings().BatteryTiltFlagOverride = false;
            }

            CommandResultList = results;
            return bSuccess;
        }
        public override string ToString()
        {
            return String.Format("getting battery status");
        }

        /// <summary>
        /// Uses exact, case-sensitive comparison; an empty or unlisted value gives UNKNOWN.
        /// </summary>
        private static Battery_Type GetBatteryType(string sBatteryType)
        {
            var batteryType = Battery_Type.Unknown;
            if (string.Equals(sBatteryType, @"LI_ION"))
            {
                batteryType = Battery_Type.LithiumIon;
            }
            else if (string.Equals(sBatteryType, @"LI"))
            {
                batteryType = Battery_Type.Lithium;
            }
            else if (string.Equals(sBatteryType, @"ALK"))
            {
                batteryType = Battery_Type.Alkaline;
            }
            else if (string.Equals(sBatteryType, @"NIMH"))
            {
                batteryType = Battery_Type.NiMH;
            }
            return batteryType;
        }

        /// <summary>
        /// Clears the gyro and low flags first, so they stay false when the reply has no battery
        /// data. The regex runs on the whole reply, so only the first battery match is used. Unlike
        /// DecodeReply, the gyro test is strictly below the threshold, BatteryRemaining is left
        /// unchanged when absent, and no voltage-based estimate is made.
        /// </summary>
        private static void PopulateBatteryInformation(string sReply, ref LPTBeaconProperties properties)
        {
            properties.GyroHRPEnabled = false;
            properties.BatteryLow = false;

            if (s_ParseBatteryData.IsMatch(sReply))
            {
                properties.BatteryType =
                    GetBatteryType(s_ParseBatteryData.Match(sReply).Groups["Type"].Value);
                if (s_ParseBatteryData.Match(sReply).Groups["Voltage"].Value != String.Empty)
                {
                    properties.BatteryVoltage =
                        Convert.ToDouble(s_ParseBatteryData.Match(sReply).Groups["Voltage"].Value, CultureInfo.InvariantCulture);
                }
                if (s_ParseBatteryData.Match(sReply).Groups["Remaining"].Value != String.Empty)
                {
                    properties.BatteryRemaining =
                        Convert.ToDouble(s_ParseBatteryData.Match(sReply).Groups["Remaining"].Value, CultureInfo.InvariantCulture);
                }
                if (s_ParseBatteryData.Match(sReply).Groups["NumberOfBatteries"].Value != String.Empty)
                {
                    properties.NumberOfBatteries =
                        Convert.ToInt32(s_ParseBatteryData.Match(sReply).Groups["NumberOfBatteries"].Value);
                }

                if (s_ParseBatteryData.Match(sReply).Groups["Current"].Value != String.Empty)
                {
                    if (Convert.ToDouble(s_ParseBatteryData.Match(sReply).Groups["Current"].Value, CultureInfo.InvariantCulture) < s_dGyroOnThreshold)
                    {
                        properties.GyroHRPEnabled = true;
                    }
                }

                // BatteryLow is set only from a reported remaining value.
                if (s_ParseBatteryData.Match(sReply).Groups["Remaining"].Value != String.Empty)
                {
                    if (Convert.ToDouble(s_ParseBatteryData.Match(sReply).Groups["Remaining"].Value, CultureInfo.InvariantCulture) <=
                        s_BatteryLowThreshold)
                    {
                        properties.BatteryLow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets tilt and override before parsing, so a reply without those tokens leaves them
        /// false. Battery fields are filled by PopulateBatteryInformation; the wake-up tone is
        /// changed only when present.
        /// </summary>
        public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties)
        {
            properties.TiltFlag = false;
            properties.BatteryTiltFlagOverride = false;

            PopulateBatteryInformation(sReply, ref properties);

            if (s_ParseWakeupTone.IsMatch(sReply))
            {
                properties.WakeupTone = Convert.ToInt32(s_ParseWakeupTone.Match(sReply).Groups["WakeupTone"].Value);
            }

            var ExtPower = s_ParseExternalPower.IsMatch(sReply);

            if (s_ParseTiltFlag.IsMatch(sReply))
            {
                properties.TiltFlag = true;
            }

            if (s_ParseOverrideFlag.IsMatch(sReply))
            {
                properties.BatteryTiltFlagOverride = true;
            }

            var CasiusMode = s_ParseCasiusMode.IsMatch(sReply);
            return;
        }
    }

}
