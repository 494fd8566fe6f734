/*
 * Reads or loads per-element phase calibration for one frequency. The update flag given to the
 * constructor decides both which frame CreateCommand builds and how DecodeReply judges the reply.
 * With the flag clear, a CAL request is sent, and five element values are parsed from the reply
 * and stored on the transceiver for that frequency. With the flag set, the transceiver's own
 * calibration in degrees is sent in a CALD frame, and any reply counts as success.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.Devices.Signals
{
	#region CAL_Command

    [Serializable]
    public class CAL_Command : GDT_Command, IDisposable
	{
        #region Private Variables
        
        /// <summary>
        /// Frequency used in both frames and as the key when storing parsed calibration.
        /// </summary>
        private int m_nFrequency = 0;
        private bool m_bUpdateTransceiver;
        PCInstrumentTime m_TXTime = PCInstrumentTime.MinValue;

        #endregion

        #region Constructors

        public CAL_Command(Transceiver_GDT GDTTransceiver,
                           int nFrequency,
                           bool bUpdateTransceiver,
                           PCInstrumentTime TXTime)
            : base(GDTTransceiver)
        {
            m_TXTime = TXTime;
            m_nFrequency = nFrequency;
            m_bUpdateTransceiver = bUpdateTransceiver;
        }
        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Multiplies by pi over 180; for example, 180 degrees gives pi.
        /// </summary>
        private double DegreesToRadians(double dAngleInDegrees)
        {
            return (dAngleInDegrees * Math.PI) / 180.0;
        }
        
        protected override void PublishCommandInformation()
        {
            
        }
        
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            Transceiver_GDT GDTTransceiver = GetTransceiver();
            if (GDTTransceiver != null)
            {
                if (m_bUpdateTransceiver == false)
                {
                    // calibration output can be yielded by sending <CAL;A2F750>
                    sCommand = m_DataFormatter.ByteStuff(string.Format("<CAL;A{0}B0F{1}>", GDTTransceiver.GetCurrentSettings().Address, m_nFrequency), true);
                }
                else
                {
                    // Indices 0 to 4 are read as the values for ZA to ZE, so the array needs at
                    // least five entries. ZF is always sent as 0.0.
                    double[] dCalibrationData = GDTTransceiver.GetPhaseCalibrationDataInDegrees(m_nFrequency);

                    // Each value is written with six decimals. Example: address 2, frequency 750
                    // and a first value of 12.5 begin the frame with <CALD;A2B0F750ZA12.500000,
                    // before byte stuffing.
                    sCommand = m_DataFormatter.ByteStuff(
                        string.Format(CultureInfo.InvariantCulture, "<CALD;A{0}B0F{1}ZA{2:F6}ZB{3:F6}ZC{4:F6}ZD{5:F6}ZE{6:F6}ZF0.0N1>",
                            GDTTransceiver.GetCurrentSettings().Address,
                                m_nFrequency,
                                    dCalibrationData[0],
                                    dCalibrationData[1],
                                    dCalibrationData[2],
                                    dCalibrationData[3],
                                    dCalibrationData[4]), true);
                }

            }
            
            return sCommand;
        }


        /// <summary>
        /// The frame opens with &lt; or { and is followed by four hex digits after its close.
        /// SlaveData takes the text between the address and ZA. Each element value allows an
        /// optional sign and an optional integer part before the digits.
        /// </summary>
        private static Regex CALReplyParser = new Regex(@"[<|{](?<Command>CAL;)A(?<Address>\d+)(?<SlaveData>.+)ZA(?<ElementA>[-+]?[0-9]*\.?[0-9]+)ZB(?<ElementB>[-+]?[0-9]*\.?[0-9]+)ZC(?<ElementC>[-+]?[0-9]*\.?[0-9]+)ZD(?<ElementD>[-+]?[0-9]*\.?[0-9]+)ZE(?<ElementE>[-+]?[0-9]*\.?[0-9]+)(?<Unknown>.*)[>|}](?<CheckSum>[A-Fa-f0-9]{4})",
RegexOptions.IgnoreCase
                        | RegexOptions.Multiline
                        | RegexOptions.Compiled
                        | RegexOptions.IgnorePatternWhitespace
                        | RegexOptions.CultureInvariant);

        protected override bool DecodeReply(string sReply)
        {
            bool bSuccess = false;

            Transceiver_GDT GDTTransceiver = GetTransceiver();

            // When loading calibration, the reply carries nothing to store, so its content is not
            // examined.
            if (m_bUpdateTransceiver == true)
            {
                bSuccess = true;
            }
            else
            {
                if (CALReplyParser.IsMatch(sReply))
                {
                    Match m = CALReplyParser.Match(sReply);
                    if (m != null)
                    {
                        if (GDTTransceiver != null)
                        {
                            // Only elements A to E are filled from the reply; any other slots stay
                            // zero.
                            double[] dCalibrationData = new double[TransceiverElements.MaxElements];

                            // Invariant culture keeps the dot as the decimal separator, whatever
                            // the PC's regional settings.
                            dCalibrationData[TransceiverElements.Element_A] = double.Parse(m.Groups["ElementA"].Value, CultureInfo.InvariantCulture);
                            dCalibrationData[TransceiverElements.Element_B] = double.Parse(m.Groups["ElementB"].Value, CultureInfo.InvariantCulture);
                            dCalibrationData[TransceiverElements.Element_C] = double.Parse(m.Groups["ElementC"].Value, CultureInfo.InvariantCulture);
                            dCalibrationData[TransceiverElements.Element_D] = double.Parse(m.Groups["ElementD"].Value, CultureInfo.InvariantCulture);
                            dCalibrationData[TransceiverElements.Element_E] = double.Parse(m.Groups["ElementE"].Value, CultureInfo.InvariantCulture);

                            // The final result depends on the transceiver accepting these values
                            // for m_nFrequency. A reply that does not match, or a missing
                            // transceiver, leaves the result false.
                            if (GDTTransceiver.AddPhaseCalibrationData(m_nFrequency, dCalibrationData) == true)
                            {
                                bSuccess = true;
                            }
                        }
                    }
                }
            }

            return bSuccess;
        }

        #endregion

        #region ToString

        /// <summary>
        /// Short label used wherever the command is shown as text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Phase Cal");
        }

        #endregion
    }

	#endregion
}
