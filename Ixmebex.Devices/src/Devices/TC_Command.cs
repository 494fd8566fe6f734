/*
 * Sends the TC request and treats any reply containing "TERMINATE CYCLE" as success. The PGT
 * constructor switches CreateCommand to the PGT's command address. Every other constructor
 * addresses the beacon through GetAddress.
 */
using System;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Devices
{
     class TC_Command : Compatt_Command
    {
        public TC_Command( Beacon_Base compatt):base( compatt)
        {
        }

		#region Constructor
		public TC_Command (Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon):base (iTelemetryDevice, iBeacon)
		{
		}

        public TC_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, PGT iBeacon, bool bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {
            // CreateCommand reads both fields, so a PGT beacon is addressed by its command
            // address; for example, command address 5 gives "TC5".
            this.m_bPGTCommand = true;
            this.m_CommandAddress = iBeacon.CommandAddress.Value;
        }

        public TC_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon, bool bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {
        }
		#endregion

        protected override void PublishCommandInformation()
        {
            Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = GetBeacon();
            if (beacon != null && beacon.GetDesiredSettings() != null)
            {
                PublishCommandEvent(Ixmebex.Communication.DeviceEvents.CommandCIFMode, "");
            }
        }


		#region CommandSequence
        internal override string CreateCommand()
		{
			string sCommandToSend = string.Empty;
            if (m_bPGTCommand)
            {
                sCommandToSend = string.Format("TC{0}", m_CommandAddress);
            }
            else
            {
                sCommandToSend = string.Format("TC{0}", GetAddress());
            }
			return sCommandToSend;
		}

        internal override bool DecodeReply(string sReply)
		{
			bool bSuccess = false;
			// string.Contains compares ordinally, so the text must appear in upper case; anything
			// else returns false.
			if (sReply.Contains("TERMINATE CYCLE"))
			{
				bSuccess = true;
			}

			return bSuccess;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return string.Format ("enabling pulse position depth");
		}
		#endregion

    }
}
