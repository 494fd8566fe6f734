/*
 * A default serial setting (baud rate and character format) for an output report, and the
 * conversions between a DataParityStop value and its data bits, parity and stop bits. Formats that
 * are not a serial setting split to 8-N-1, and a combination with no matching value gives Invalid.
 */
namespace Ixmebex.Communication
{
    using System.IO.Ports;

    public partial class PortSettings
    {
        public PortSettings(int nBaudRate, DataParityStop eDataParityStop)
        {
            BaudRate = nBaudRate;
            DataParityStop = eDataParityStop;
        }

        public int BaudRate { get; set; }

        public DataParityStop DataParityStop { get; set; }

        public static void SplitDataParityStop(DataParityStop eSetting, out int nDataBits, out Parity eParity, out StopBits eStopBits)
        {
            nDataBits = 8;
            eParity = Parity.None;
            eStopBits = StopBits.One;
            switch (eSetting)
            {
                case DataParityStop.DB8PES1:
                    eParity = Parity.Even;
                    break;
                case DataParityStop.DB7PES1:
                    nDataBits = 7;
                    eParity = Parity.Even;
                    break;
                case DataParityStop.DB8PNS2:
                    eStopBits = StopBits.Two;
                    break;
            }
        }

        public static DataParityStop CombineDataParityStop(int nDataBits, Parity eParity, StopBits eStopBits)
        {
            foreach (DataParityStop eSetting in new[] { DataParityStop.DB8PNS1, DataParityStop.DB8PES1, DataParityStop.DB7PES1, DataParityStop.DB8PNS2 })
            {
                int nBits;
                Parity parity;
                StopBits stopBits;
                SplitDataParityStop(eSetting, out nBits, out parity, out stopBits);
                if (nBits == nDataBits && parity == eParity && stopBits == eStopBits)
                {
                    return eSetting;
                }
            }
            return DataParityStop.Invalid;
        }
    }
}
