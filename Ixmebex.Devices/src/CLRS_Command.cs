/*
 * Requests a beacon's link status and copies the levels in its reply into the beacon's current
 * diagnostics settings. The base class sends the text from CreateCommand, retries, and passes each
 * acceptable reply to DecodeReply. DecodeReply looks for each tagged field on its own with a
 * separate regex, so any subset of fields may appear, in any order. Only the output, detection and
 * interference levels change settings. If every pass fails, NoReplyAction resets the four link
 * status values to None.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Observations;
using Ixmebex.UsageCounters;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.Devices.Signals;

public class CLRS_Command : Compatt_Command
    {
        /// <summary>
        /// Each pattern captures an optional sign and digits after a fixed tag. Because \d* may
        /// match nothing, a bare tag such as CLG still matches, and the integer parse then fails
        /// and leaves the default of 0. The threshold, detection-level and interference patterns
        /// need at least one digit and allow a decimal point, e.g. CDT-3.5.
        /// </summary>
        private static Regex LinearGainParse = new Regex(@"(CLG(?<LinearGain>[-+]?\d*))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex DetectionThresholdParse = new Regex(@"(CDT(?<DetectionThreshold>[-+]?\d*\.?\d+))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex OutputLevelParse = new Regex(@"(ADC(?<OutputLevel>[-+]?\d*))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex DetectionLevelParse = new Regex(@"(CDL(?<DetectionLevel>[-+]?\d*\.?\d+))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex SoundPressureLevelParse = new Regex(@"(SPL(?<SoundPressureLevel>[-+]?\d*))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex InterferenceLevelParse = new Regex(@"(IFL(?<InterferenceLevel>[-+]?\d*\.?\d+))", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public CLRS_Command(Beacon_Base compatt)
            : base(compatt)
        {

        }

        public CLRS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
            
        }

        /// <summary>
        /// Builds the tag followed by the beacon's address in decimal, e.g. address 12 gives
        /// CLRS12. The base class then adds transceiver framing or CPC translation.
        /// </summary>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;
            string sAddress = GetBeacon().Address.Value.ToString();

            sCommand = string.Format("CLRS{0}", sAddress);
            return sCommand;
        }

        /// <summary>
        /// Returns the beacon's current settings as diagnostics, or null when no beacon is set.
        /// Each field below fetches it again and skips the write when it is null.
        /// </summary>
        private IDiagnostics GetBeaconDiagnostsInterface()
        {
            Beacon_Base beacon = GetBeacon();
            IDiagnostics diagnosticsInterface = null;

            if (beacon != null)
            {
                diagnosticsInterface = beacon.GetCurrentSettings();
            }

            return diagnosticsInterface;
        }

        internal override bool DecodeReply(string sReply)
        {
            bool bResult = false;
            IDiagnostics diagnosticsInterface = null;

            if (GetBeacon() != null)
            {
                if (!string.IsNullOrEmpty(sReply))
                {
                    // The reply must echo the command tag and must not carry the no-reply marker.
                    // Once that holds the result is true even if no field parses, so a bare echo
                    // counts as success.
                    if (sReply.Contains("CLRS") && !sReply.Contains("NO REPLY"))
                    {
                        bResult = true;
                        if (LinearGainParse.IsMatch(sReply))
                        {
                            Match parsedMatch = LinearGainParse.Match(sReply);
                            int iLinearGain = 0;
                            int.TryParse(parsedMatch.Groups["LinearGain"].Value, out iLinearGain);
                        }

                        if (DetectionThresholdParse.IsMatch(sReply))
                        {
                            Match parsedMatch = DetectionThresholdParse.Match(sReply);
                            double dDetectionThreshold = 0.0;
                            double.TryParse(parsedMatch.Groups["DetectionThreshold"].Value, out dDetectionThreshold);
                        }

                        if (OutputLevelParse.IsMatch(sReply))
                        {
                            Match parsedMatch = OutputLevelParse.Match(sReply);
                            int iOutputLevel = 0;
                            // Only a successfully parsed value is written, so a tag with no digits
                            // leaves the previous amplitude in place.
                            if (int.TryParse(parsedMatch.Groups["OutputLevel"].Value, out iOutputLevel))
                            {
                                diagnosticsInterface = GetBeaconDiagnostsInterface();
                                if (diagnosticsInterface != null)
                                {
                                    diagnosticsInterface.AmplitudeValue = iOutputLevel;
                                }
                            }
                        }


                        if (DetectionLevelParse.IsMatch(sReply))
                        {
                            Match parsedMatch = DetectionLevelParse.Match(sReply);
                            double dDetectionLevel = 0;
                            if (double.TryParse(parsedMatch.Groups["DetectionLevel"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dDetectionLevel))
                            {
                                diagnosticsInterface = GetBeaconDiagnostsInterface();
                                if (diagnosticsInterface != null)
                                {
                                    // The cast truncates toward zero, e.g. CDL12.7 gives a
                                    // signal-to-noise value of 12. The same decibel value is
                                    // converted to a percentage for cross correlation.
                                    diagnosticsInterface.SignalToNoiseValue = (int)dDetectionLevel;
                                    diagnosticsInterface.CrossCorrelationValue = (int)DecibelsConverter.DecibelsToPercentage(dDetectionLevel);
                                }
                            }
                        }

                        if (SoundPressureLevelParse.IsMatch(sReply))
                        {
                            Match parsedMatch = SoundPressureLevelParse.Match(sReply);
                            int iSoundPressureLevel = 0;

                            int.TryParse(parsedMatch.Groups["SoundPressureLevel"].Value, out iSoundPressureLevel);
                        }

                        if (InterferenceLevelParse.IsMatch(sReply))
                        {
                            Match parsedMatch = InterferenceLevelParse.Match(sReply);
                            double dInterferenceLevel = 0.0;
                            if (double.TryParse(parsedMatch.Groups["InterferenceLevel"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dInterferenceLevel))
                            {
                                diagnosticsInterface = GetBeaconDiagnostsInterface();
                                if (diagnosticsInterface != null)
                                {
                                    // Interference is stored only as the percentage form of the
                                    // decibel value, and the cast truncates it.
                                    diagnosticsInterface.InterferenceLevelValue = (int)DecibelsConverter.DecibelsToPercentage(dInterferenceLevel);
                                    
                                }
                            }
                        }
                            
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Converts decibels to a linear ratio r, then returns 100·sqrt(r/(1+r)). For example, 0 dB
        /// gives r = 1 and about 70.7, and 10 dB gives r = 10 and about 95.3. Very negative values
        /// approach 0.
        /// </summary>
        public static double ConvertDetectionLevelToCrossCorrelation( double dDetectionLevelValue )
        {
            double dDetectionLevelLinear = Math.Pow(10, dDetectionLevelValue / 10);
            return 100.0 * Math.Sqrt(dDetectionLevelLinear / (1 + dDetectionLevelLinear));
        }

        /// <summary>
        /// The base Execute calls this after every pass has failed. It clears the four link
        /// statuses so stale values are not shown, and does so only when current settings exist.
        /// </summary>
        protected override void NoReplyAction()
        {
            BeaconProperties beaconProperties = GetBeacon().CurrentSettings;
            if (beaconProperties != null)
            {
                beaconProperties.AmplitudeStatus = AcousticLinkStatus.Unknown;
                beaconProperties.CrossCorrelationStatus = AcousticLinkStatus.Unknown;
                beaconProperties.InterferenceLevelStatus = AcousticLinkStatus.Unknown;
                beaconProperties.SignalToNoiseStatus = AcousticLinkStatus.Unknown;
            }
        }

        public override string ToString()
        {
            string sDescription = string.Format("Link Status");
            return sDescription;
        }

    }
