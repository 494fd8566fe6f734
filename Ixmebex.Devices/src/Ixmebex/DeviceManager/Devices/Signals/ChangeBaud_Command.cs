/*
 * Builds the command that switches a transceiver's telemetry scheme. A two-letter code is chosen
 * from the scheme given at construction, prefixed with the transceiver's address, and
 * byte-stuffed. Any reply the base class passes in counts as success.
 */
using Ixmebex.DeviceManager.TransceiverInterface;
using System;

namespace Ixmebex.DeviceManager.Devices.Signals
{
	#region ChangeBaud_Command

    [Serializable]
    public class ChangeBaud_Command : GDT_Command, IDisposable
	{
        /// <summary>
        /// Set once in the constructor and read only when CreateCommand builds the frame.
        /// </summary>
        Receive_Telemetry m_TelemetryScheme;

        public ChangeBaud_Command(Transceiver_GDT GDTTransceiver, Receive_Telemetry telemetryScheme) : base(GDTTransceiver)
        {
            m_TelemetryScheme = telemetryScheme;
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        protected override void PublishCommandInformation()
        {
            
        }

        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            Transceiver_GDT GDTTransceiver = GetTransceiver();
            if (GDTTransceiver != null)
            {
                string telemetryCommand = string.Empty;

                // Fast, Slow, Normal and P31 map to BF, BS, BN and BP. Any other value leaves the
                // code empty, so the frame carries only the address.
                switch (m_TelemetryScheme)
                {
                    case Receive_Telemetry.Fast:
                        telemetryCommand = string.Format("BF");
                        break;

                    case Receive_Telemetry.Slow:
                        telemetryCommand = string.Format("BS");
                        break;

                    case Receive_Telemetry.Normal:
                        telemetryCommand = string.Format("BN");
                        break;

                    case Receive_Telemetry.P31:
                        telemetryCommand = string.Format("BP");
                        break;
                }

                // Example: address 2 with Slow gives <CC;A2BS>, which the formatter then
                // byte-stuffs.
                sCommand = m_DataFormatter.ByteStuff(string.Format("<CC;A{0}{1}>", GDTTransceiver.GetCurrentSettings().Address,telemetryCommand), true);
            }

            return sCommand;
        }

        /// <summary>
        /// Execute calls this only when a reply is expected, and every reply text is accepted.
        /// </summary>
        protected override bool DecodeReply(string sReply)
        {
            return true;
        }
	}

	#endregion
}
