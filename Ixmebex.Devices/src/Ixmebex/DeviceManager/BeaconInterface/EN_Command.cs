/*
 * Sends the normal telemetry enable command and, on confirmation, marks the beacon enabled with
 * the TX_TO_PC_MODE_ONLY telemetry speed. The PGT legacy constructor sets m_bPGTCommand and stores
 * the PGT's command address, which CreateCommand then uses instead of GetAddress(). DecodeReply
 * handles three cases. On "NO REPLY" it rolls the desired speed back to the current speed. On
 * "ENABLED" it updates the current settings and broadcasts a property update. Any other reply
 * changes nothing and returns false.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// COMMAND TO ENABLE NORMAL TELEMETRY
    /// Use:
    /// EN (address)
    /// Response:
    /// ENABLED
    /// </summary>
    internal class EN_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public EN_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EN_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        //Legacy supported command constructor.
        public EN_Command(ITransceiver iTelemetryDevice, PGT iBeacon, Boolean bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {  
            //We know there isn't a PGT command for EN yet.
            m_bPGTCommand = true;
            // Stored so that CreateCommand addresses the PGT by its command address.
            m_CommandAddress = iBeacon.CommandAddress.Value;
        }

        /// <summary>
        /// Passes the legacy flag to the base but leaves m_bPGTCommand unset, so CreateCommand uses
        /// GetAddress().
        /// </summary>
        public EN_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, Boolean bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {
        }


        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();

            if (beacon != null)
            {
                var desiredSettings = beacon.GetDesiredSettings();
                if (desiredSettings != null)
                {
                    this.PublishCommandEvent(DeviceEvents.eNormalTelemetry, "");
                }
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;

            // True only after the PGT constructor, which is also the only place m_CommandAddress
            // is set.
            if (m_bPGTCommand)
            {
                //No PGT command for EN yet.
                strCmd = string.Format("EN{0}", m_CommandAddress);
            }
            else
            {
                strCmd = string.Format("EN{0}", GetAddress());
            }

            return strCmd;		// Note; string returned without <CR> part of the Command Character string
        }

        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        /// <param name="sReply">
        ///     command response message just received
        /// </param>
        internal override bool DecodeReply(string sReply)
        {
            bool bRet = false;
            if (sReply.Contains("NO REPLY"))
            {
                // Rolls the desired speed back to the current one; the Enabled flag is left alone.
                GetBeacon().DesiredSettings.ReceiveTelemetrySpeed = GetBeacon().CurrentSettings.ReceiveTelemetrySpeed;
            }
            else if (sReply.Contains("ENABLED"))
            {
                GetBeacon().CurrentSettings.Enabled = true;
                GetBeacon().CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.NB;
                // The broadcast comes after both current settings are updated, so the properties
                // copy reflects the enabled state and the new speed.
                GetBeacon().BroadcastDevicePropertyUpdate(new Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs(GetBeacon().GetDeviceInstanceUID(), GetBeacon().GetPropertiesCopy()));
                bRet = true;
            }
            return bRet;
        }

        public override string ToString()
        {
            return string.Format("enabling normal telemetry");
        }
    }
}
