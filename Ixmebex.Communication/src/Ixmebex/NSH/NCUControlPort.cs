/*
 * The text command channel of one hub port. Commands are ASCII lines ending CR LF sent over TCP to
 * the port's control socket; NCUPort and UDPPort send the line settings, power, break and flash
 * commands through Transmit, and this class adds the trigger and port-function commands and the
 * time sync request.
 */
namespace Ixmebex.NSH
{
    using System;
    using System.Net;
    using System.Text;
    using Ixmebex.Communication;
    using Ixmebex.Time;

    public class NCUControlPort : AsynchronousNetworkClient
    {
        public NCUControlPort()
        {
        }

        public NCUControlPort(IPAddress ipAddress, int nPort, ITimeProvider itp)
            : base(ipAddress, nPort, itp)
        {
        }

        private bool SendCommand(string sCommand)
        {
            return Transmit(Encoding.ASCII.GetBytes(sCommand + "\r\n"));
        }

        public override void SyncToTimeMessageNow()
        {
            SendCommand("sync");
        }

        /// <summary>
        /// Rising-edge triggers with no forced length and no association, the hub's power-on state.
        /// </summary>
        public void SetTriggerDefaults()
        {
            SetTriggerType(true);
            SetTriggerLength(0);
        }

        public override bool SetTriggerType(bool bPositive)
        {
            return SendCommand(bPositive ? "trigger rising" : "trigger falling");
        }

        public override bool SetTriggerLength(int nLengthMicroseconds)
        {
            return SendCommand(String.Format("trigger length {0}", nLengthMicroseconds));
        }

        /// <summary>
        /// Associates this port's trigger with the hub port named like "NSH\4"; false for a name
        /// without a slot number.
        /// </summary>
        public override bool SetTriggerPortAssociation(string sName)
        {
            int nSlot;
            if (sName == null || !NCUPort.m_SlotParser.IsMatch(sName) ||
                !Int32.TryParse(NCUPort.m_SlotParser.Match(sName).Groups["SlotNumber"].Value, out nSlot))
            {
                return false;
            }
            return SendCommand(String.Format("trigger assoc {0}", nSlot));
        }

        public override void SetPortFunction(PortFunction ePortFunction)
        {
            SendCommand("function " + ePortFunction.ToString().ToLowerInvariant());
        }
    }
}
