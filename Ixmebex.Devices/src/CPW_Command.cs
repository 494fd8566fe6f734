/*
 * Wakes a beacon before another command is sent. For GDT transceivers it sends CPW with the
 * address and treats any valid reply as success. For other transceivers CreateCommand returns an
 * empty string, which the base Execute treats as success without transmitting.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

internal class CPW_Command : Compatt_Command
    {
        public CPW_Command(DPT compatt)
            : base(compatt)
        {

        }

        public CPW_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
            // Shorter than the 30000 set by the base constructor.
            m_nBlockingTime = 4000;
        }

        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            if (Compatt_Command.IsGDTTransceiver(GetTransceiver()))
            {
                sCommand = string.Format("CPW{0}", GetBeacon().Address.Value.ToString());
            }
            return sCommand;
        }

        internal override bool DecodeReply(string sReply)
        {
            return true;
        }

        public override string ToString()
        {
            string sDescription = string.Format("");
            return sDescription;
        }
    }
