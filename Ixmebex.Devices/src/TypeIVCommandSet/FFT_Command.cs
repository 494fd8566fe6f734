/*
 * Builds requests for a single noise spectrum or for starting and stopping a spectrum stream, and
 * turns a spectrum reply into a noise observation. The constructor flags choose which request
 * CreateCommand emits, and a stream start also depends on whether a gain is sent. DecodeReply
 * checks the reply through the base class, parses the sample count and values, and keys each
 * corrected value by frequency. It passes the set to CalculateTotalRMSNoise, which stores and
 * announces the total level before the observation is broadcast through the transceiver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;

namespace TypeIVCommandSet
{
    // Instructs the device to perform an FFT analysing the noise frequency spectrum.
    // Command syntax: <FFT:E0,A16,F0,N256,SN,GAINA>
    public class FFT_Command : _TypeIV_Command
    {
        #region Class Data & Properties

        protected override string GetCommandMnemonic()
        {
            return "<FFT:";
        }
        #endregion Class Data & Properties

        #region Constructors
        /// <summary>
        /// Affects only the stream start request: true adds GAIN50.
        /// </summary>
        private bool m_bSendGain = true;

        public FFT_Command() : base()
        {
        }

        /// <summary>
        /// The defaults give the single-shot request; bStart is read only when bStream is true.
        /// </summary>
        public FFT_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver,
            Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, bool bStream = false, bool bStart = false, bool bSendGain = true)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            m_bSendGain = bSendGain;
            m_bStreamFFT = bStream;
            m_bStartStream = bStart;
        }
        #endregion Constructors

        #region Member Functions

        /// <summary>
        /// Publishes an event with its parameters on the device
        /// </summary>
        /// <param name="iDeviceObject">Pointer to an object representing the device that the event is for.</param>
        /// <param name="eEvent">Complete version of the enum that represents this command.</param>
        /// <param name="sParams">Parameters published with the event.</param>
        private static void OutputDiagnostics(object iDeviceObject, DeviceEvents eEvent, List<string> sParams)
        {
            // Publishes only when the object is a Device_Base; otherwise the message is dropped
            // without notice.
            Device_Base theDevice = iDeviceObject as Device_Base;

            if (theDevice != null)
            {
                theDevice.PublishEvent(eEvent, sParams);
            }
        }
        /// <summary>
        /// Builds a single FFT command, or starts or stops the FFT stream
        /// </summary>
        /// <returns>command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // The information message goes out on every call, including a stream stop.
            OutputDiagnostics(Transceiver, DeviceEvents.Information_Message, new List<string> { "[Signal Diags] Performing noise measurement (FFT)" });
            // Single-shot asks for 256 samples, stream start asks for 64 with STM0, and stream
            // stop sends STOP.
            if (m_bStreamFFT == false)
            {
                sCommand += "E0,A16,F0,N256,SN,GAINA";
            }
            else if (m_bStreamFFT == true && m_bStartStream == true)
            {
                if (m_bSendGain)
                {
                    sCommand += "A128,F0,N64,SN,GAIN50,STM0";
                }
                else
                {
                    sCommand += "A128,F0,N64,SN,STM0";
                }
            }
            else if (m_bStreamFFT == true && m_bStartStream == false)
            {
                sCommand += "STOP";
            }
            // Called after the payload is appended, so it works on the full request rather than
            // the bare mnemonic.
            FormatLocalAndCheckForWakeup(ref sCommand);

            return sCommand;
        }
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bReturn = false;
            if (base.DecodeReply(sReply, TimeStamp) && CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                // The stop acknowledgement carries no spectrum and counts as decoded.
                if (sReply.Contains("FFT:STOP"))
                {
                    return true;
                }
                
                int bufferSize = Int32.MinValue;
                // All five fields must be present; otherwise false is returned and nothing is
                // published.
                if (FFTElement.IsMatch(sReply) && FFTFrequency.IsMatch(sReply) && FFTAverageCount.IsMatch(sReply) && FFTNumberofSamples.IsMatch(sReply) && FFTData.IsMatch(sReply))
                {
                    Convert.ToInt32(FFTElement.Match(sReply).Groups["Element"].Value);                  // These "array" values are not currently used
                    Convert.ToInt32(FFTFrequency.Match(sReply).Groups["Frequency"].Value);
                    Convert.ToInt32(FFTAverageCount.Match(sReply).Groups["AverageCount"].Value);
                    // E, F and A must parse as integers, but only N is kept; it sets how many
                    // values the spectrum must hold.
                    bufferSize = Convert.ToInt32(FFTNumberofSamples.Match(sReply).Groups["NumberOfSamples"].Value);

                    Match match = FFTData.Match(sReply);
                    List<double> valueList = new List<double>(bufferSize);
                    // The spectrum is used only when the value count equals N, so N64 needs
                    // exactly 64 values; any other count returns false.
                    if (bufferSize == match.Groups["FFTValues"].Captures.Count)
                    {
                        foreach (Capture capture in match.Groups["FFTValues"].Captures)
                        {
                            if (!string.IsNullOrEmpty(capture.Value))
                            {
                                valueList.Add(Convert.ToDouble(capture.Value, CultureInfo.InvariantCulture));
                            }
                        }

                        INoiseMeasurmentObs obsNoise = new NoiseMeasurmentObs();
                        Dictionary<double, double> fftDict = new Dictionary<double, double>();
                    
                        // Bins are evenly spaced: with N256 the step is 62.5 / 256 = 0.244140625,
                        // so bin 3 is keyed at 0.732421875.
                        double stepfrequency = 62.5 / bufferSize;
                    
                        for (int i = 0; i < bufferSize; i++)
                        {
                            double fValue = valueList[i];
                            // Each value is raised by 26 (2 * 10 + 6), e.g. -80 becomes -54.
                            double fFixedValue = valueList[i] + 2*10+6;
                            fftDict.Add(stepfrequency * i, fFixedValue);
                        }

                        // Runs before the observation is built, so the settings and the noise
                        // event are updated before the broadcast.
                        CalculateTotalRMSNoise(fftDict);

                        obsNoise.NarrowBandGaindB = 30;
                        obsNoise.NoiseMeasurementData = fftDict;

                        DeviceObservationEventArgs args = new DeviceObservationEventArgs(new List<IDataItem>() { obsNoise });

                        Transceiver.BroadcastObservations(args);
                        bReturn = true;
                    }
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Converts each dB value to power with 10^(v/10), sums the powers, converts back with 10 *
        /// log10, and truncates toward zero. Two bins at -54 sum to about 7.96e-6, which is -50.99
        /// dB and is stored as -50.
        /// </summary>
        private void CalculateTotalRMSNoise(Dictionary<double, double> noiseValues)
        {
            double totalSum = 0;
            try
            {
                if (noiseValues != null)
                {
                    List<double> fftValues = new List<double>();
                    foreach (KeyValuePair<double, double> pair in noiseValues)
                    {
                        fftValues.Add(pair.Value);
                        double decibel = pair.Value / 10;
                        double power = Math.Pow(10, decibel);
                        totalSum += power;
                    }

                    if (Transceiver != null)
                    {
                        int totalNoisedB = (int)(Math.Log10(totalSum) * 10);
                        // The total is written into the transceiver settings and also published as
                        // text.
                        Transceiver.GetCurrentSettings().MaxGainRefNoise = (int)totalNoisedB;
                        OutputDiagnostics(Transceiver, Ixmebex.Communication.DeviceEvents.Initialising_Noise_Observation, new List<string>() { totalNoisedB.ToString() });
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so DecodeReply still publishes the
                // observation.
                WindowsEvent.Log(ex.ToString());
            }
        }
        public override string ToString()
        {
            return string.Format("FFT");
        }

        #endregion Member Functions

        #region RegEx

        private static Regex FFTElement = new Regex(@"E(?<Element>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex FFTFrequency = new Regex(@"F(?<Frequency>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex FFTAverageCount = new Regex(@"A(?<AverageCount>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex FFTNumberofSamples = new Regex(@"N(?<NumberOfSamples>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Greedy .* runs to the last comma after FFT, so the captures are the values after that
        /// comma; ,-80;-82;-79 gives three captures.
        /// </summary>
        private static Regex FFTData = new Regex(@"FFT.*,((?<FFTValues>[-+]?[0-9]*\.?[0-9]+)(?:;?))*", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Readonly and set only in the full constructor; the parameterless one leaves both stream
        /// flags false, which gives the single-shot request.
        /// </summary>
        private readonly bool m_bStreamFFT;     //<! assume not streaming FFT by default
        private bool m_bStartStream;  //!< on start stream (false = stop stream)
        #endregion RegEx
    }
}
