/*
 * Holds fixed choice lists for serial settings: baud rates, data bits, parities and stop bits.
 * They are static object arrays, so every instance shares them, and any caller can replace them or
 * change their entries.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.IO.Ports;

    [Serializable()]
    public partial class PortSettings
	{
        static public object[] Baudrates = new Object[]{110, 300, 1200, 2400, 4800, 
                                                        9600, 19200, 38400, 57600, 
                                                        115200, 230400, 460800, 921600}; 
        static public object[] RestrictedBaudrates = new Object[]{4800, 9600, 19200, 38400, 57600, 115200};
        static public object[] Databits = new Object[]{ 5, 6, 7, 8};
        static public object[] Paritybits = new Object[]{Parity.Even, Parity.Mark, 
                                                         Parity.None, Parity.Odd, 
                                                         Parity.Space};
        static public object[] Stopbits = new Object[]{StopBits.One,
                                                       StopBits.OnePointFive, StopBits.Two};
        public PortSettings()
        {
        
        }
    }
}
