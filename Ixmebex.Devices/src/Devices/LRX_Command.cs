/*
 * The LRX form of the pinger tracking command an HPT transceiver is sent: the same three forms as
 * IRX (track a channel, send a tone of a frequency and duration, or clear all tracking) and the
 * same JX/JY angle replies, under the LRX mnemonic that starts the command and marks its reply.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using TypeIVCommandSet;

namespace Devices
{
    public class LRX_Command : IRX_Command
    {
        public LRX_Command(ITransceiver iTransceiver)
            : base(iTransceiver)
        {
        }

        public LRX_Command(ITransceiver iTransceiver, IChannel channelToTrack)
            : base(iTransceiver, channelToTrack)
        {
        }

        public LRX_Command(ITransceiver iTransceiver, int nFrequency, int nDuration)
            : base(iTransceiver, nFrequency, nDuration)
        {
        }

        protected override string GetCommandMnemonic()
        {
            return "<LRX:";
        }
    }
}
