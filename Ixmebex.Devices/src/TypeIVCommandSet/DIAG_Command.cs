/*
 * Builds a DIAG request whose parameter list follows the diagnostic switches in the current
 * settings, and reads diagnostic values out of replies. CreateCommand reads the transceiver
 * settings for a local command or the beacon settings for a remote one. It appends one code for
 * each enabled switch after a fixed SNR. DecodeReply lets the base class and CheckReplyPayload
 * accept the reply first. UpdateDiagnostics then uses the static regexes to pull out the SNR, XC,
 * IFL and highest DBV figures and writes them into the transceiver settings. The static helpers
 * let other callers test for, extract or time-convert bracketed diagnostic data without an
 * instance.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.Observations;
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;

namespace TypeIVCommandSet
{
    public class DIAG_Command : _TypeIV_Command
    {
        #region Class Data & Properties

        protected override string GetCommandMnemonic()
        {
            return "<DIAG:";
        }

        #endregion Class Data & Properties

        #region Constructors

        public DIAG_Command() : base()
        {
        }

        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.TypeIV_FATHOM_Command_DIAGNOSTICS, "");
        }

        public DIAG_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver,
            Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal) : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {

        }
        #endregion Constructors

        #region Member Functions

        /// <summary>
        /// Coonstructs the command consisting of which diagnostic 
        /// information is reported.
        /// </summary>
        /// <returns>The calculated command.</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // Applied to the bare mnemonic before any parameter is appended, so whatever it adds
            // sits ahead of the parameter list.
            FormatLocalAndCheckForWakeup(ref sCommand);

            IExtendedDiagnostics diagnosticsSettings = null;

            List<string> sParams = new List<string>();

            // A local command takes its switches from the transceiver settings and a remote one
            // from the beacon settings; the hard cast on the local branch requires the transceiver
            // settings to implement IExtendedDiagnostics, otherwise it throws
            // InvalidCastException.
            if (IsLocalCommand)
            {
                diagnosticsSettings = (IExtendedDiagnostics)Transceiver.GetCurrentSettings();
            }
            else
            {
               diagnosticsSettings = Beacon.GetCurrentSettings();
            }

            // SNR is requested unconditionally and always comes first, so the list is never empty
            // and the codes that follow keep this fixed order.
            sParams.Add(string.Format("SNR"));

                       // With no settings object only SNR is requested.
                       if (diagnosticsSettings !=null)
                        {
                            if (diagnosticsSettings.CorrelationScore)
                            {
                                sParams.Add(string.Format("XC"));
                            }
                            if (diagnosticsSettings.ChannelPlotDetectionEstimate)
                            {
                                sParams.Add(string.Format("CHAN"));
                            }
                            if (diagnosticsSettings.ChirpDetectionDiagnostics)
                            {
                                sParams.Add(string.Format("CRP"));
                            }
                            if (diagnosticsSettings.DetectionElement)
                            {
                                sParams.Add(string.Format("E"));
                            }
                            // DOP is also requested when extended Doppler is on in the transceiver
                            // settings, whichever device the command targets.
                            if ((diagnosticsSettings.DopplerEstimate) || Transceiver.GetCurrentSettings().ExtendedDoppler)
                            {
                                sParams.Add(string.Format("DOP"));
                            }
                            if (diagnosticsSettings.SignalRelativeToFullScale)
                            {
                                sParams.Add(string.Format("DBV"));
                            }
                            if (diagnosticsSettings.TelemetryErrors)
                            {
                                sParams.Add(string.Format("FEC"));
                            }
                            if (diagnosticsSettings.TelemetryReceived)
                            {
                                sParams.Add(string.Format("TEL"));
                            }
                            if (diagnosticsSettings.MultiChannelDiagnostics)
                            {
                                sParams.Add(string.Format("MCHAN"));
                            }
                            if (diagnosticsSettings.InterferenceLevel)
                            {
                                sParams.Add(string.Format("IFL"));
                            }
                            if (diagnosticsSettings.SignalInBandNoise)
                            {
                                sParams.Add(string.Format("SINR"));
                            }
                            if (diagnosticsSettings.SignalLevel)
                            {
                                sParams.Add(string.Format("SL"));
                            }
                if (diagnosticsSettings.TrueTimeOfFlight)
                {
                    // TTF is only sent when ValidOptionForProtocolVersion accepts it for this
                    // transceiver.
                    if (ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.TTF, true))
                    {
                        sParams.Add(string.Format("TTF"));
                    }
                }
            }

                  


                // A remote command gets a comma between what FormatLocalAndCheckForWakeup produced
                // and the first code; a local one does not.
                if (!IsLocalCommand)
                {
                    sCommand += ",";
                }

                // Codes are joined with commas, so enabling XC and DBV appends SNR,XC,DBV to the
                // command.
                if (sParams.Count > 0)
                {
                    for (int i = 0; i < sParams.Count; i++)
                    {
                        if (i == 0)
                        {
                            sCommand += string.Format("{0}", sParams[i]);
                        }
                        else
                        {
                            sCommand += string.Format(",{0}", sParams[i]);
                        }
                    }
                }
                else
                {
                    sCommand += string.Format("NONE");
                }


            return sCommand;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bReturn = false;
            // Both checks must pass before any settings are touched; a rejected reply leaves the
            // stored diagnostics unchanged and returns false.
            if (base.DecodeReply(sReply, TimeStamp) && CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                UpdateDiagnostics(sReply);
                bReturn = true;
            }
            return bReturn;
        }

        static RegexOptions s__RegexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
        /// <summary>
        /// Captures the run of semicolon-separated signed integers after DBV, e.g. DBV-20;-15;-30
        /// gives -20;-15;-30 for GetSignalDBV to split.
        /// </summary>
        static Regex s__ParseDBVSData = new Regex(@"(?:DBV)(?<DBV>(-?\d+;?)*)",s__RegexOptions);
        /// <summary>
        /// Matches only a &gt; immediately followed by a bracketed block, running greedily to the
        /// last ] in the reply.
        /// </summary>
        static Regex ParsePureDiagnostic = new Regex(@"(?<Diagnostics>\>\[.*\])", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Lazy match, so it stops at the first ] and yields only the first bracketed block.
        /// </summary>
        static Regex ParseDiagnostic = new Regex(@"(?<Diagnostics>\[.+?\])", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Each of these parsers takes the first signed integer that directly follows its prefix.
        /// </summary>
        static Regex XCParser = new Regex("XC(?<CrossCorrelation>-?\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        static Regex SNRParser = new Regex("SNR(?<SignalToNoise>-?\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        static Regex DBVParser = new Regex("DBV(?<Amplitude>-?\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        static Regex IFLParser = new Regex("IFL(?<InterferenceLevel>-?\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        static Regex TTFParser = new Regex("TTF(?<TTF>-?\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        
        /// <summary>
        /// True when the reply holds a &gt; directly followed by [ ... ]; null or empty input gives
        /// false.
        /// </summary>
        public static bool IsOnlyDiagnostics(string sReply)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(sReply))
            {
                bReturn = ParsePureDiagnostic.IsMatch(sReply);
            }
            return bReturn;
        }

        /// <summary>
        /// True when the reply contains any non-empty bracketed block; null or empty input gives
        /// false.
        /// </summary>
        public static bool HasDiagnosticInformation(string sReply)
        {
            bool bReturn = false;
            if (!string.IsNullOrEmpty(sReply))
            {
                bReturn = ParseDiagnostic.IsMatch(sReply);
            }
            return bReturn;
        }

        /// <summary>
        /// Missing or unparsable fields stay 0 because TryParse writes 0 on failure, so a reply
        /// without IFL stores an interference level of 0 over any earlier value.
        /// </summary>
        public void UpdateDiagnostics(string sReply)
        {
            if (ParseDiagnostic.IsMatch(sReply))
            {
                int nXC = 0, nSNR = 0, nIFL = 0, nTTF = 0;

                // The as-cast yields null when the settings do not implement IDiagnostics, and in
                // that case the parsed values are discarded.
                var tcvr = Transceiver.GetCurrentSettings() as IDiagnostics;

                if (XCParser.Match(sReply) != null)
                {
                    int.TryParse(XCParser.Match(sReply).Groups["CrossCorrelation"].Value, out nXC);
                }

                if (SNRParser.Match(sReply) != null)
                {
                    int.TryParse(SNRParser.Match(sReply).Groups["SignalToNoise"].Value, out nSNR);
                }

                if (IFLParser.Match(sReply) != null)
                {
                    int.TryParse(IFLParser.Match(sReply).Groups["InterferenceLevel"].Value, out nIFL);
                }

                if (TTFParser.Match(sReply) != null)
                {
                    int.TryParse(TTFParser.Match(sReply).Groups["TTF"].Value, out nTTF);
                }

                if (tcvr != null)
                {
                    tcvr.InterferenceLevelValue = nIFL;
                    tcvr.SignalToNoiseValue = nSNR;
                    tcvr.CrossCorrelationValue = nXC;
                    // The amplitude is the highest value in the whole DBV list, not the single
                    // first DBV figure.
                    tcvr.AmplitudeValue = GetSignalDBV(sReply);
                }
            }
        }

       

        /// <summary>
        /// Returns TimeSpan.MinValue when no TTF field is present or it will not parse. A tick is
        /// 100 ns, so TTF * 10 ticks equals TTF microseconds: TTF1500 gives 15000 ticks, which is
        /// 1.5 ms.
        /// </summary>
        public static TimeSpan GetTrueTimeOfFlightMicroseconds(string sReply)
        {
            TimeSpan ttfSpan = TimeSpan.MinValue;

            int TTF = Int32.MaxValue;

            if (TTFParser.IsMatch(sReply) && int.TryParse(TTFParser.Match(sReply).Groups["TTF"].Value, out TTF))
            {
                ttfSpan = TimeSpan.FromTicks(TTF * 10);
            }

            return ttfSpan;
        }

        /// <summary>
        /// Returns the largest value in the DBV list, e.g. -20;-15;-30 gives -15. int.MinValue
        /// means null or empty input, no DBV field, or no parsable value. Empty pieces left by a
        /// trailing semicolon fail TryParse and are skipped.
        /// </summary>
        static int GetSignalDBV(string sReply)
        {
            int Amplitude = int.MinValue;

            if (!string.IsNullOrEmpty(sReply))
            {
                //Retrieve the highest amplitude from the DBV values.
                if (s__ParseDBVSData.IsMatch(sReply))
                {
                    Match match = s__ParseDBVSData.Match(sReply);

                    int SplitValues = 0;

                    foreach (string Split in Regex.Split(match.Groups["DBV"].Value,";"))
                    {
                        if (Int32.TryParse(Split, out SplitValues))
                        {
                            if (SplitValues > Amplitude)
                            {
                                Amplitude = SplitValues;
                            }
                        }
                    }
                }
            }
            return Amplitude;
        }


        /// <summary>
        /// Returns the first bracketed block including its brackets, e.g. [SNR12,XC80]. A failed
        /// match yields an empty group value, so the result is empty when the reply has no such
        /// block.
        /// </summary>
        public static string ExtractDiagnosticInformation(string sReply)
        {
            string sExtracted = string.Empty;
            if (!string.IsNullOrEmpty(sReply))
            {
                Match m = ParseDiagnostic.Match(sReply);
                if (m != null)
                {
                    sExtracted = m.Groups["Diagnostics"].Value;
                }
            }
            return sExtracted;
        }

        public override string ToString()
        {
            return string.Format("Diagnostics");
        }

        #endregion Member Functions
    }
}
