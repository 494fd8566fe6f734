/*
 * Sets a beacon's receive telemetry mode locally without sending any message. CreateCommand
 * returns an empty string, DecodeReply accepts anything, and Execute is overridden to write the
 * mode straight onto the beacon.
 */
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    class RXTelem_Command : Compatt_Command
    {

        #region Private
        private Receive_Telemetry  m_ReceiveTelemetry = Receive_Telemetry.Unknown;
        #endregion

        #region Constructor
        public RXTelem_Command( DPT compatt):base( compatt)
        {
        }

        public RXTelem_Command(ITransceiver iTelemetryDevice, DPT iBeacon, Receive_Telemetry rxTelemetry)
            : base(iTelemetryDevice, iBeacon)
        {
            m_ReceiveTelemetry = rxTelemetry;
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
        /// Returns false and changes nothing when there is no beacon or the mode is UNKNOWN. The
        /// mode is always UNKNOWN after the single-argument constructor.
        /// </summary>
        public override bool Execute()
        {
            bool bSuccess = false;
            if (GetBeacon() != null && m_ReceiveTelemetry != Receive_Telemetry.Unknown)
            {
                bSuccess = true;
                GetBeacon().ReceiveTelemetry = m_ReceiveTelemetry;
            }

            return bSuccess;
        }

 
        #endregion

        #region ToString
        public override string ToString()
        {
            return string.Format("Set receive telemetry");
        }
        #endregion
    }
}
