/*
 * One lamp or buzzer command to a signal tower. Each output of the tower is a bit: red 0x01,
 * orange 0x02, green 0x04, buzzer 0x08; "All" means the three lamps. An ON command sends
 * "SET <mask>" and an OFF command "CLR <mask>" (mask as two hex digits, line ended by CR LF), so
 * only the named outputs change. Execute sends the line through the tower's TransmitReceive and
 * counts any reply as the tower's acknowledgement; no reply within the tower's wait fails it.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.Devices
{
    public class ST_Command : Command
    {
        private const int Red = 0x01;
        private const int Orange = 0x02;
        private const int Green = 0x04;
        private const int Buzzer = 0x08;

        private readonly ISignalTower m_iSignalTower;
        private readonly STCommandType m_eCommandType;

        public ST_Command(ISignalTower iSignalTower, STCommandType eCommandType)
        {
            m_iSignalTower = iSignalTower;
            m_eCommandType = eCommandType;
        }

        public override bool Execute()
        {
            if (m_bCancelled || m_iSignalTower == null)
            {
                return false;
            }

            string sCommand = CreateCommand();
            if (sCommand == null)
            {
                SetlastError("No signal tower command for " + m_eCommandType);
                return false;
            }

            DataBuffer reply;
            m_iSignalTower.TransmitReceive(sCommand, out reply);
            if (reply == null)
            {
                SetlastError("No reply from signal tower");
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format("signal tower {0}", m_eCommandType);
        }

        /// <summary>
        /// Null for None, which names no output.
        /// </summary>
        private string CreateCommand()
        {
            int nMask;
            bool bOn;
            switch (m_eCommandType)
            {
                case STCommandType.SignalAllON:          nMask = Red | Orange | Green; bOn = true;  break;
                case STCommandType.SignalAllOFF:         nMask = Red | Orange | Green; bOn = false; break;
                case STCommandType.SignalBuzzerON:       nMask = Buzzer;               bOn = true;  break;
                case STCommandType.SignalBuzzerOFF:      nMask = Buzzer;               bOn = false; break;
                case STCommandType.SignalGreenON:        nMask = Green;                bOn = true;  break;
                case STCommandType.SignalGreenOFF:       nMask = Green;                bOn = false; break;
                case STCommandType.SignalGreenOrangeON:  nMask = Green | Orange;       bOn = true;  break;
                case STCommandType.SignalGreenOrangeOFF: nMask = Green | Orange;       bOn = false; break;
                case STCommandType.SignalOrangeON:       nMask = Orange;               bOn = true;  break;
                case STCommandType.SignalOrangeOFF:      nMask = Orange;               bOn = false; break;
                case STCommandType.SignalRedON:          nMask = Red;                  bOn = true;  break;
                case STCommandType.SignalRedOFF:         nMask = Red;                  bOn = false; break;
                case STCommandType.SignalRedBuzzerON:    nMask = Red | Buzzer;         bOn = true;  break;
                case STCommandType.SignalRedBuzzerOFF:   nMask = Red | Buzzer;         bOn = false; break;
                case STCommandType.SignalRedGreenON:     nMask = Red | Green;          bOn = true;  break;
                case STCommandType.SignalRedGreenOFF:    nMask = Red | Green;          bOn = false; break;
                case STCommandType.SignalRedOrangeON:    nMask = Red | Orange;         bOn = true;  break;
                case STCommandType.SignalRedOrangeOFF:   nMask = Red | Orange;         bOn = false; break;
                default:
                    return null;
            }

            return string.Format("{0} {1:X2}\r\n", bOn ? "SET" : "CLR", nMask);
        }
    }
}
