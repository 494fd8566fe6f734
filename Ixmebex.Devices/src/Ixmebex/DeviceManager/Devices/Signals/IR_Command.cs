/*
 * Sets up receive windows on the transceiver for one event. CreateCommand turns the receive
 * pulses, sorted first, into an IR frame. Each pulse contributes its enable time, channel
 * mnemonic, window close in seconds, sensitivity code, thresholds in decibels and receiver type.
 * An empty list sends a NONE frame instead. While building, the command keeps a maximum close
 * value that callers read through GetMaxReceiveWindow. GenerateAcousticsFromString works the other
 * way: it parses a reported IR description back into receive pulses, looking channels up from
 * their mnemonics.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Devices.Signals
{
    #region IR_Command

    [Serializable]
    public class IR_Command : GDT_Command, IDisposable
    {
        /// <summary>
        /// Each item has an optional E with enable milliseconds, a channel-type mnemonic, the
        /// channel digits, then an optional P and a signed decimal range gate in seconds. The
        /// longer mnemonics come first in the alternation, so CMCR is not read as CM followed by
        /// other text.
        /// </summary>
        public static Regex IRAcousticData = new Regex(@"(E(?<EnableTimeMilliseconds>\d+)?)?(?<ChannelType>CMCR|CMCI|CMII|CM|CB|VR)(?<Channel>\d+)(P?(?<RangeGateSeconds>[-+]?[0-9]*\.?[0-9]+)?)",
                                                                RegexOptions.IgnoreCase
                                                    | RegexOptions.Multiline
                                                    | RegexOptions.ExplicitCapture
                                                    | RegexOptions.Compiled
                                                    | RegexOptions.IgnorePatternWhitespace
                                                    | RegexOptions.CultureInvariant);

        /// <summary>
        /// Header lines must appear in this order, each ended by CR LF: IR;, then A address, Z
        /// event ID with any trailing text, S sensitivity code, D detection threshold and V
        /// validation threshold.
        /// </summary>
        public static Regex IREventDescription = new Regex("(?<Command>IR);\r\n" +
                                                           "A(?<TransceiverAddress>\\d+)\r\n" +
                                                           "Z(?<EventID>\\d+).*\r\n" +
                                                           "S(?<ReceiverSensitivity>\\d+)\r\n" +
                                                           "D(?<DetectionThreshold>[-+]?[0-9]*\\.?[0-9]+)\r\n" +
                                                           "V(?<ValidationThreshold>[-+]?[0-9]*\\.?[0-9]+)\r\n",
                                                            RegexOptions.IgnoreCase
                                                            | RegexOptions.Multiline
                                                            | RegexOptions.ExplicitCapture
                                                            | RegexOptions.Compiled
                                                            | RegexOptions.IgnorePatternWhitespace
                                                            | RegexOptions.CultureInvariant);


        #region Private Fields
        /// <summary>
        /// Holds the caller's list itself, so sorting in CreateCommand reorders the caller's list
        /// too.
        /// </summary>
        private List<IReceivePulse> m_ReceivePulses = null;
        private int m_nEventID;
        private int m_nThreadID;
        /// <summary>
        /// Stays 0 until CreateCommand sends at least one pulse.
        /// </summary>
        private double m_dMaxClose = 0.0f;
        #endregion

        public IR_Command(ITransceiver GDTTransceiver)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            // With no pulses and event ID -1, CreateCommand builds <IR;A{address}Z-1NONE>.
            m_nEventID = -1;
            m_ReceivePulses = null;
            // Shorter than the base default of 5000; all three constructors set it.
            m_nTimeout = 1000;
        }

        //----------------------------------------------------------
        public IR_Command(ITransceiver GDTTransceiver,
                           int nEventID,
                           List<IReceivePulse> ReceivePulses)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_nEventID = nEventID;
            m_ReceivePulses = ReceivePulses;
            m_nTimeout = 1000;
        }

        //----------------------------------------------------------
        public IR_Command(ITransceiver GDTTransceiver,
                    int nEventID,
                    int nThreadID,
                           List<IReceivePulse> ReceivePulses)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_nEventID = nEventID;
            // The thread ID is only stored for GetThreadID and never appears in the frame.
            m_nThreadID = nThreadID;
            m_ReceivePulses = ReceivePulses;
            m_nTimeout = 1000;
        }


        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        //----------------------------------------------------------
        public int GetEventID()
        {
            return m_nEventID;
        }

        //----------------------------------------------------------
        public int GetThreadID()
        {
            return m_nThreadID;
        }

        //----------------------------------------------------------
        public double GetMaxReceiveWindow()
        {
            // Value from the last CreateCommand call, or 0 if no pulse was sent.
            return m_dMaxClose;
        }

        //----------------------------------------------------------
        protected override void PublishCommandInformation()
        {

        }

        //----------------------------------------------------------
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            Transceiver_GDT transceiver = GetTransceiver();
            if (transceiver != null)
            {
                // A null or empty list sends NONE; for example, address 2 with event 7 gives
                // <IR;A2Z7NONE>. Otherwise the list is sorted in place before items are added.
                if (m_ReceivePulses == null || m_ReceivePulses.Count == 0)
                {
                    // Reset failure detect
                    sCommand = string.Format("<IR;A{0}Z{1}NONE>", transceiver.GetCurrentSettings().Address, m_nEventID);
                    sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));
                }
                else
                {
                    // Request detection of a signal from transponders
                    sCommand = string.Format("<IR;A{0}Z{1}", transceiver.GetCurrentSettings().Address, m_nEventID);

                    // Sort the receive pulses by time - the ET requires pulses to element to be specified in this way
                    m_ReceivePulses.Sort();

                    // Add channel items
                    foreach (IReceivePulse receivePulse in m_ReceivePulses)
                    {
                        // Negative start times are clamped to 0. The value is cut to whole
                        // milliseconds when formatted, so 120.7 becomes 120.
                        double dEnableTimesMS = (double)receivePulse.AcousticWindowStartTime;
                        if (dEnableTimesMS < 0)
                            dEnableTimesMS = 0;

                        int nReceiverType = 0;
                        // Receiver type is 1 for channel ID 88 or 99 or an SST reply channel, 2
                        // for an OBC reply channel, and 0 otherwise.
                        if ((receivePulse.Channel != null &&
                           (receivePulse.Channel.ChannelID == 88 || receivePulse.Channel.ChannelID == 99))
                           || receivePulse.Channel.ChannelType == typeof(SSTReplyChannel))
                        {
                            nReceiverType = 1;
                        }
                        else
                        {

                            if (receivePulse.Channel.ChannelType == typeof(OBCReplyChannel))
                            {
                                nReceiverType = 2;
                            }
                            else
                                nReceiverType = 0;		// OWT
                        }

                        // Only send commands if the channel is valid.
                        if (!(receivePulse.Channel.SignalType == SignalType.Wideband2 && receivePulse.Channel.ChannelID < 1800))
                        {

                            // UHP channels with an ID below 1800 are left out. Example: start
                            // 120.7, stop 2500, gain 30 and both thresholds at 50 percent give
                            // E120C{mnemonic}P2.500S1D16.2V16.2B0. After each sent pulse, the max
                            // close becomes the larger of that pulse's stop time and the
                            // configured maximum close, kept if an earlier pulse gave more.
                            sCommand += string.Format(CultureInfo.InvariantCulture, "E{0}C{1}P{2:F3}S{3}D{4:0.0}V{5:0.0}B{6}",
                                (int)dEnableTimesMS,
                                GetChannelMnemonic(receivePulse.Channel),
                                receivePulse.AcousticWindowStopTime / 1000.0,
                                ConvertThresholdToSensitivity(receivePulse.Gain),
                                DecibelsConverter.PercentageToDecibels(receivePulse.DetectionThreshold),
                                DecibelsConverter.PercentageToDecibels(receivePulse.ValidationThreshold),
                                nReceiverType);

                            // Set max close.
                            m_dMaxClose = Math.Max(m_dMaxClose, Math.Max(receivePulse.AcousticWindowStopTime, transceiver.GetCurrentSettings().MaximumClose));
                        }
                    }
                    // End of interrogation data
                    sCommand += string.Format(">");

                    // Add to buffer
                    sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));
                }
            }

            return sCommand;
        }

        //----------------------------------------------------------
        private static int ConvertThresholdToSensitivity(int nRxGain_dB)
        {
            // Gains of 20, 30, 40 and 50 map to codes 0 to 3. Any other gain gives 0, the same
            // code as 20.
            int sensitivity = 0;

            switch (nRxGain_dB)
            {
                case 20:
                    sensitivity = 0;
                    break;

                case 30:
                    sensitivity = 1;
                    break;

                case 40:
                    sensitivity = 2;
                    break;

                case 50:
                    sensitivity = 3;
                    break;
            }

            return sensitivity;
        }

        //----------------------------------------------------------
        private static int ConvertSensitivityToThreshold(int nSensitivity)
        {
            // Codes 3, 2, 1 and 0 map to 50, 40, 30 and 20, and any unknown code maps to 20. The result
            // is the gain argument of each parsed ReceivePulse.
            int nRxGain_dB = 0;

            switch (nSensitivity)
            {
                case 3:
                    nRxGain_dB = 50;
                    break;

                case 2:
                    nRxGain_dB = 40;
                    break;

                case 1:
                    nRxGain_dB = 30;
                    break;

                case 0:
                default:
                    nRxGain_dB = 20;
                    break;
            }

            return nRxGain_dB;
        }

        //----------------------------------------------------------
        protected override bool DecodeReply(string sReply)
        {
            bool bSuccess = false;

            // Any reply containing IR counts as success; nothing else in it is parsed here.
            if (sReply.Contains("IR"))
            {
                Transceiver_GDT transceiver = GetTransceiver();
                bSuccess = true;
            }

            return bSuccess;
        }

        //----------------------------------------------------------
        public static ReceiverAcousticInfo GenerateAcousticsFromString(DeviceUID tcvrUID, string sReply, Frequency_Band freqBand)
        {
            // Returns null unless the reply contains {IR and the header pattern matches. Any
            // exception during parsing also yields null.
            ReceiverAcousticInfo receiverInfo = null;
            try
            {
                if (sReply != string.Empty && sReply.Contains("{IR"))
                {
                    Match m = IREventDescription.Match(sReply);
                    if (m != null && IREventDescription.IsMatch(sReply) == true)
                    {
                        int nEventID = Convert.ToInt32(m.Groups["EventID"].Value);
                        int nAddress = Convert.ToInt32(m.Groups["TransceiverAddress"].Value);
                        int nSensitivity = Convert.ToInt32(m.Groups["ReceiverSensitivity"].Value);
                        double nDetection = Convert.ToDouble(m.Groups["DetectionThreshold"].Value, CultureInfo.InvariantCulture);
                        double nValidation = Convert.ToDouble(m.Groups["ValidationThreshold"].Value, CultureInfo.InvariantCulture);

                        List<IReceivePulse> receivePulse = new List<IReceivePulse>();

                        // Enable time and range gate carry over between items. An item without E
                        // or P reuses the earlier value, and items seen before either value
                        // appears are skipped.
                        int nStartTime = int.MinValue;
                        double dRangeGate = double.NaN;
                        MatchCollection matches = null;

                        // The item pattern is applied to the whole reply, header lines included.
                        matches = IRAcousticData.Matches(sReply);
                        foreach (Match m2 in matches)
                        {
                            if (!string.IsNullOrEmpty(m2.Groups["EnableTimeMilliseconds"].Value))
                                nStartTime = Convert.ToInt32(m2.Groups["EnableTimeMilliseconds"].Value);

                            if (!string.IsNullOrEmpty(m2.Groups["RangeGateSeconds"].Value))
                                dRangeGate = Convert.ToDouble(m2.Groups["RangeGateSeconds"].Value, CultureInfo.InvariantCulture);

                            // The channel object
                            IChannel channel = FrequencyChart.GetChannelFromTypeAndAddress(GetChannelTypeFromMnemonic(m2.Groups["ChannelType"].Value, ProductSettings.IsRanger2OBC5G()),
                                                                                           Convert.ToInt32(m2.Groups["Channel"].Value),
                                                                                           freqBand);

                            // ReceiverPulse object
                            if (nStartTime != int.MinValue || double.IsNaN(dRangeGate) == false)
                            {
                                // The range gate in seconds becomes milliseconds; for example,
                                // P2.5 gives 2500. Every pulse shares the header's sensitivity and
                                // its D and V values, which are passed as read.
                                receivePulse.Add(new ReceivePulse(channel, ConvertSensitivityToThreshold(nSensitivity), nDetection, nValidation, nStartTime, dRangeGate * 1000, 1, false, false));
                            }
                        }

                        // When the header matches but no item qualifies, an info object with an
                        // empty pulse list is still returned.
                        receiverInfo = new ReceiverAcousticInfo(tcvrUID, nEventID, receivePulse);
                    }
                }
            }
            catch (Exception)
            {
            }
            return receiverInfo;
        }

        //----------------------------------------------------------
        public List<IReceivePulse> GetReceivePulses()
        {
            // Returns the list given to the constructor, or null; once CreateCommand has run, it
            // is sorted.
            return m_ReceivePulses;
        }
    }

    #endregion
}
