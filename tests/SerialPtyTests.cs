/*
 * A PC serial port (StandardSerial over Serialport) on the slave end of a pseudo-terminal
 * pair, opened through the communication factory's primary controller as the device manager
 * asks for it by name; the test plays the device on the master end. Mono 6.8 (Debian's) cannot
 * open a pseudo-terminal as a serial port on Linux 5.13 and later (its DTR ioctl gets ENOTTY,
 * mono/mono#21203, fixed in Mono 6.12), so there the test is inconclusive.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Ixmebex.Communication;
    using Ixmebex.Helpers;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class SerialPtyTests
    {
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);

        [TestMethod]
        public void StandardSerialOnPseudoTerminalTimestampsReceivedBytesAndSends()
        {
            int nMaster = posix_openpt(0x2 | 0x100 | 0x800); // O_RDWR | O_NOCTTY | O_NONBLOCK
            Assert.IsTrue(nMaster >= 0 && grantpt(nMaster) == 0 && unlockpt(nMaster) == 0);
            string sSlave = Marshal.PtrToStringAnsi(ptsname(nMaster));
            CommunicationFactory factory = new CommunicationFactory(null, false);
            try
            {
                try
                {
                    using (SerialPort probe = new SerialPort(sSlave)) probe.Open();
                }
                catch (IOException e)
                {
                    Assert.Inconclusive("This Mono cannot open a pseudo-terminal as a serial port: " + e.Message);
                }
                Assert.IsTrue(factory.AddController(ControllerType.Primary, new Ixmebex.UID.DeviceUID()));
                ICommunicationDevice port = factory.GetDeviceAddRef(sSlave, false);
                Assert.IsInstanceOfType(port, typeof(StandardSerial));
                var received = new List<DataByte>();
                port.SubscribeForReception((s, e) => { lock (received) received.AddRange(e.DataPkt.RawData); });

                // 9600 baud 8N1 (the port's defaults): one character time is 10 bits, 10416 ticks.
                TimeSpan tsChar = new TimeSpan(10 * TimeSpan.TicksPerSecond / 9600);
                PCInstrumentTime before = PCInstrumentTime.Now;
                byte[] ping = Encoding.ASCII.GetBytes("$PING");
                Assert.AreEqual(ping.Length, write(nMaster, ping, (IntPtr)ping.Length));
                Assert.IsTrue(SpinWait.SpinUntil(() => { lock (received) return received.Count >= ping.Length; }, 5000));
                PCInstrumentTime after = PCInstrumentTime.Now;
                lock (received)
                {
                    CollectionAssert.AreEqual(ping, received.Select(b => b.Data).ToArray());
                    // Back-dated from arrival, one character time apart, never later than now.
                    Assert.IsTrue(received[0].TimeStamp >= before - new TimeSpan(tsChar.Ticks * ping.Length));
                    Assert.IsTrue(received.Last().TimeStamp <= after);
                    for (int i = 1; i < received.Count; i++)
                    {
                        Assert.IsTrue(received[i].TimeStamp - received[i - 1].TimeStamp >= tsChar);
                    }
                }

                Assert.IsTrue(port.Transmit(Encoding.ASCII.GetBytes("$PONG")));
                var sent = new StringBuilder();
                byte[] buf = new byte[64];
                Assert.IsTrue(SpinWait.SpinUntil(() =>
                {
                    int n = read(nMaster, buf, (IntPtr)buf.Length);
                    if (n > 0) sent.Append(Encoding.ASCII.GetString(buf, 0, n));
                    return sent.Length >= 5;
                }, 5000));
                Assert.AreEqual("$PONG", sent.ToString());
            }
            finally
            {
                factory.Close();
                close(nMaster);
            }
        }
    }
}
