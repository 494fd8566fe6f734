/*
 * Builds and checks the command that arms a beacon's release or opens it. CreateCommand picks ARM,
 * OPEN or FOPEN from the release command and type. It fills in the beacon ID and release module
 * from the beacon's current settings and publishes an event naming what was sent. DecodeReply
 * accepts a reply only when its payload check and the base validation both succeed.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using System;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    public class REL_Command : _TypeIV_Command
    {
        public REL_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal,
                           ReleaseCommand eRelease, ReleaseType eReleaseType) : 
            base(iTransceiver, iBeacon, bIsLocal)
        {
            m_eReleaseCommand = eRelease;
            m_eReleaseType = eReleaseType;
        }

        protected override string GetCommandMnemonic()
        {
            return "<REL";
        }

        public override string CreateCommand()
        {
            string sCmd = "<REL:";

            // Do not force a null reply if the responder is local as it will be destined to give us something and we want to capture that
            FormatLocalAndCheckForWakeup(ref sCmd);

            // Events are published while the string is built, so each call to CreateCommand
            // publishes again; a command value other than Arm or Release appends nothing.
            switch (m_eReleaseCommand)
            {
                case ReleaseCommand.Arm:
                    PublishCommandEvent(DeviceEvents.ReleaseArmSent, "");
                    // The beacon ID is written as six hex digits, so ID 0x1A2B gives U001A2B, and
                    // the module enum is written as its integer value.
                    sCmd += String.Format(",U{0:X6},RL{1},{2}", Beacon.GetCurrentSettings().BeaconID, (int)Beacon.GetCurrentSettings().ReleaseModule, "ARM");
                    break;
                case ReleaseCommand.Release:
                    PublishCommandEvent(DeviceEvents.ReleaseSent, "");
                    // Each test asks whether every flag set in the type lies inside one group.
                    // Standard and screw types of either module send OPEN, and primary burn
                    // or contact-close types send FOPEN. A mix of both groups falls
                    // through to OPEN with a warning event.
                    if ((m_eReleaseType & (ReleaseType.Standard | ReleaseType.Screw | ReleaseType.Standard2 | ReleaseType.Screw2)) == m_eReleaseType)
                    {
                        sCmd += String.Format(",U{0:X6},RL{1},{2}", Beacon.GetCurrentSettings().BeaconID, (int)Beacon.GetCurrentSettings().ReleaseModule, "OPEN");
                    }
                    else if ((m_eReleaseType & (ReleaseType.Burn | ReleaseType.ContactClose)) == m_eReleaseType)
                    {
                        sCmd += String.Format(",U{0:X6},RL{1},{2}", Beacon.GetCurrentSettings().BeaconID, (int)Beacon.GetCurrentSettings().ReleaseModule, "FOPEN");
                    }
                    else
                    {
                        // Default back to original release command
                        sCmd += String.Format(",U{0:X6},RL{1},{2}", Beacon.GetCurrentSettings().BeaconID, (int)Beacon.GetCurrentSettings().ReleaseModule, "OPEN");
                        PublishCommandEvent(DeviceEvents.ReleaseTypeWarning, "");
                    }
                    break;                    
            }

            return sCmd;
        }

        public override bool DecodeReply(String sReply, InstrumentTime TimeStamp)
        {
            bool bResult = false;

            //Length ok?  If so, has valid command
            if (CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                // Make base class perform reply validation first
                bResult = base.DecodeReply(sReply, TimeStamp);
            }
            
            return bResult;
        }

        public override string ToString()
        {
            string sStr;            

            // Any command other than Arm is described as releasing.
            sStr = m_eReleaseCommand == ReleaseCommand.Arm ? "Arming the beacon" : "Releasing the beacon";


            return sStr;
        }

        private ReleaseCommand m_eReleaseCommand;
        private ReleaseType m_eReleaseType = ReleaseType.None;
    }   
}
