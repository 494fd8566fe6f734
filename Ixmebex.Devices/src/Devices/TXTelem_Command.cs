/*
 * Sets a beacon's transmit telemetry mode locally without sending anything. CreateCommand returns
 * an empty string, DecodeReply accepts any reply, and Execute is overridden to assign the mode
 * directly to the beacon.
 */
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    class TXTelem_Command : Compatt_Command
    {
        #region Private
        private Transmit_Telemetry m_TransmitTelemetry = Transmit_Telemetry.Unknown;
        #endregion

        #region Constructor
        public TXTelem_Command( DPT compatt):base( compatt)
        {
        }

        public TXTelem_Command(ITransceiver iTelemetryDevice, DPT iBeacon, Transmit_Telemetry txTelemetry)
            : base(iTelemetryDevice, iBeacon)
        {
            m_TransmitTelemetry = txTelemetry;
        }
        #endregion

        #region Create Command
        internal override string CreateCommand()
        {
            return string.Empty;
        }
        #endregion


        #region Decode abstract method
        internal override bool DecodeReply(string sReply)
        {
            return true;
        }

        /// <summary>
        /// Returns false and leaves the beacon alone when there is no beacon or the mode is
        /// UNKNOWN. The single-argument constructor leaves the mode UNKNOWN, so commands built with
        /// it always fail here.
        /// </summary>
        public override bool Execute()
        {
            bool bSuccess = false;
            if (GetBeacon() != null && m_TransmitTelemetry != Transmit_Telemetry.Unknown)
            {
                bSuccess = true;
                GetBeacon().TransmitTelemetry = m_TransmitTelemetry;
            }

            return bSuccess;
        }
 
        #endregion

        #region ToString
        public override string ToString()
        {
            return string.Format("Set transmit telemetry");
        }
        #endregion
    }
}
