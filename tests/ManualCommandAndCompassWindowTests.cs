/*
 * The manual command window and the compass calibration window (XSensUI over XSensMTComms' MTComms).
 * The manual command window holds the hosted WPF device combo (an ElementHost), which Mono cannot
 * load, so its test runs the INS path of its Send button on what it stands on: the device manager's
 * INS (a Lodestar on a UDP port on 127.0.0.1), reached as the window filters and reaches it. Its
 * transceiver path goes through the scheduler, which refuses without a key (see SchedulerTests).
 * Replies are not read: under Mono the public documents folder is empty, so the Lodestar makes no
 * raw-data logger and its receive path drops what arrives.
 * The compass calibration window is plain WinForms: it opens as the main window opens it, over an
 * MTComms link to a sensor played on a 127.0.0.1 TCP port.
 */
namespace Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ManualCommand;
    using Ixmebex.Helpers;
    using Ixmebex.UID;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using XSensMTComms;
    using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

    [TestClass]
    public class ManualCommandAndCompassWindowTests
    {
        // An INS listed by the window (manual command interface, a primary port, no beacon)
        // gets the typed command as the Send button sends it: an escape byte, then the text framed
        // as message 0.
        [TestMethod]
        public void ManualCommand_InsCommandReachesItsPort()
        {
            DeviceManagerCore manager = new DeviceManagerCore(null, null);
            IDeviceProvider provider = manager;
            using (UdpClient unit = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int nDevicePort;
                using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    nDevicePort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                }
                string port = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Unicast, "127.0.0.1", ((IPEndPoint)unit.Client.LocalEndPoint).Port,
                                                                UDPTransferMode.Unicast, "127.0.0.1", nDevicePort);
                try
                {
                    DeviceUID uid = provider.CreateDevice(typeof(INSDeviceUID), new CreateNewDeviceInformation(typeof(Lodestar), port, "", false, true), "INS 1");
                    IDevice device = provider.GetDevice(uid);
                    IManualCommand ins = device as IManualCommand;
                    Assert.IsNotNull(ins);
                    Assert.IsNotNull(device.GetCommsInterface(PortAllocation.Primary));

                    ins.SendCommand("sys ver", PCInstrumentTime.MinValue, 30000);

                    List<byte[]> seen = new List<byte[]>();
                    byte[] command = null;
                    unit.Client.ReceiveTimeout = 5000;
                    while (command == null)
                    {
                        IPEndPoint from = null;
                        byte[] datagram = unit.Receive(ref from);
                        seen.Add(datagram);
                        if (Encoding.ASCII.GetString(datagram).Contains("sys ver"))
                        {
                            command = datagram;
                        }
                    }
                    Assert.IsTrue(seen.Take(seen.Count - 1).Any(d => d.SequenceEqual(new byte[] { 27 })), "escape byte first");
                    List<byte> framed = new List<byte> { 0, 0 };
                    framed.AddRange(Encoding.ASCII.GetBytes("sys ver\r\n"));
                    CollectionAssert.AreEqual(new DataFormatters().ByteStuffNoCrLf(framed, true).ToArray(), command);
                }
                finally
                {
                    manager.GetArchive().Close();
                    manager.Shutdown();
                }
            }
        }

        // Opened as the main window opens it (created, handed an Ethernet MTComms, shown),
        // the window connects, finds the sensor in configuration mode, reads its report settings
        // and offers Start; closing tells the main window and returns the sensor to measurement.
        [TestMethod]
        public void MagFieldMapper_OpensOverEthernetSensorAndRestoresOnClose()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ConcurrentQueue<byte> requests = new ConcurrentQueue<byte>();
            Task sensor = Task.Run(() => PlaySensor(listener, requests));
            int nClosing = 0;
            XSensUI.MagFieldMapperForm form = new XSensUI.MagFieldMapperForm();
            try
            {
                form.MtComms = new MTComms { IPAddressString = "127.0.0.1", EthernetPort = ((IPEndPoint)listener.LocalEndpoint).Port, UsingEthernetConnection = true };
                form.OpenedByRanger2 = true;
                form.SubscribeTo_MFMFormClosing((sender, e) => nClosing++);
                form.ShowModeless();
                Application.DoEvents();

                StringAssert.StartsWith(FormDriver.Field<RichTextBox>(form, "m_CalibrationStatusRichTextBox").Text, "Device detected.");
                Assert.IsTrue(FormDriver.Field<Control>(form, "m_StartRecordingButton").Enabled);
                Assert.IsFalse(FormDriver.Field<Control>(form, "m_WriteDataToDeviceBtn").Enabled);
                Assert.IsTrue(FormDriver.Field<Control>(form, "m_ConnectionSettingsBtn").Visible);
                CollectionAssert.AreEqual(new byte[] { 0x30, 0x30, 0x8E }, requests.ToArray(), "config mode, then the report type request");

                form.Close();
                Assert.AreEqual(1, nClosing);
                Assert.AreEqual((byte)0x30, requests.ElementAt(3), "config mode again on closing");
                Assert.IsTrue(SpinWait.SpinUntil(() => requests.Contains((byte)0x10), 5000), "back to measurement mode");
            }
            finally
            {
                form.Dispose();
                listener.Stop();
                sensor.Wait(5000);
            }
        }

        /// <summary>
        /// The sensor's end of the link: records each request's message id and answers it, with
        /// report type 4 at 100 Hz to a report type request and an empty acknowledgement otherwise.
        /// </summary>
        private static void PlaySensor(TcpListener listener, ConcurrentQueue<byte> requests)
        {
            try
            {
                using (TcpClient link = listener.AcceptTcpClient())
                {
                    NetworkStream stream = link.GetStream();
                    byte[] header = new byte[4];
                    while (Read(stream, header))
                    {
                        byte[] rest = new byte[header[3] + 1];
                        if (!Read(stream, rest))
                        {
                            return;
                        }
                        requests.Enqueue(header[2]);
                        byte[] payload = header[2] == 0x8E && header[3] == 0 ? new byte[] { 0, 0, 0, 4, 0, 100 } : new byte[0];
                        byte[] reply = new byte[payload.Length + 5];
                        reply[0] = 0xFA;
                        reply[1] = 0xFF;
                        reply[2] = (byte)(header[2] + 1);
                        reply[3] = (byte)payload.Length;
                        payload.CopyTo(reply, 4);
                        reply[reply.Length - 1] = Mtimessages.CalcCheckSum(reply);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception)
            {
                // The link closed or the listener stopped.
            }
        }

        private static bool Read(NetworkStream stream, byte[] buffer)
        {
            int nRead = 0;
            while (nRead < buffer.Length)
            {
                int n = stream.Read(buffer, nRead, buffer.Length - nRead);
                if (n == 0)
                {
                    return false;
                }
                nRead += n;
            }
            return true;
        }

    }
}
