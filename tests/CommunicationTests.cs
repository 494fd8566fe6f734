/*
 * Communication ports over loopback: UDP and SNTP on 127.0.0.1, TCP client and server streams,
 * and the RC data frame with its CRC. (The serial port over a pseudo-terminal is in SerialPtyTests.)
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Ixmebex.Communication;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class CommunicationTests
    {
        [TestMethod]
        public void RCDataFrameRoundTripsAndRejectsCorruption()
        {
            byte[] frame = RCDataFrame.CreateFrame("GET STATUS");
            CollectionAssert.AreEqual(new List<string> { "GET STATUS" }, new RCDataFrame().DecodeFrame(frame));

            frame[4] ^= 0x01;
            Assert.AreEqual(0, new RCDataFrame().DecodeFrame(frame).Count);
        }

        [TestMethod]
        public void TcpClientAndServerStreamsExchangeData()
        {
            int nPort = FreeTcpPort();
            NetServerConfig serverConfig = new NetServerConfig { IpAddress = IPAddress.Loopback, SocketId = (uint)nPort };
            NetClientConfig clientConfig = new NetClientConfig { IpAddress = IPAddress.Loopback, SocketId = (uint)nPort };
            ServerStream server = new ServerStream(serverConfig);
            ClientStream client = new ClientStream(clientConfig);
            var toServer = new Received();
            var toClient = new Received();
            server.AddListener(toServer.Add);
            client.AddListener(toClient.Add);
            try
            {
                server.Open();
                client.Open();
                Assert.IsTrue(SpinWait.SpinUntil(() => server.m_Connected == ConnectionStatus.Connected && client.m_Connected == ConnectionStatus.Connected, 5000));

                client.Write(Encoding.ASCII.GetBytes("ping"));
                Assert.AreEqual("ping", toServer.WaitFor(4));
                server.Write(Encoding.ASCII.GetBytes("pong"));
                Assert.AreEqual("pong", toClient.WaitFor(4));
            }
            finally
            {
                client.Close();
                server.Close();
            }
        }

        [TestMethod]
        public void UdpPortSendsAndReceivesOnLoopback()
        {
            int nPortA = FreeUdpPort();
            int nPortB = FreeUdpPort();
            UDPPort a = new UDPPort(UDPTransferMode.Unicast, "127.0.0.1", nPortB, UDPTransferMode.Unicast, "127.0.0.1", nPortA, null);
            UDPPort b = new UDPPort(UDPTransferMode.Unicast, "127.0.0.1", nPortA, UDPTransferMode.Unicast, "127.0.0.1", nPortB, null);
            var atB = new List<DataPacket>();
            var atA = new List<DataPacket>();
            b.SubscribeForReception((s, e) => { lock (atB) atB.Add(e.DataPkt); });
            a.SubscribeForReception((s, e) => { lock (atA) atA.Add(e.DataPkt); });
            try
            {
                Assert.IsTrue(a.Transmit(Encoding.ASCII.GetBytes("hello")));
                Assert.IsTrue(SpinWait.SpinUntil(() => { lock (atB) return atB.Count > 0; }, 5000));
                Assert.AreEqual("hello", Encoding.ASCII.GetString(atB[0].GetBytes()));

                Assert.IsTrue(b.Transmit(Encoding.ASCII.GetBytes("back")));
                Assert.IsTrue(SpinWait.SpinUntil(() => { lock (atA) return atA.Count > 0; }, 5000));
                Assert.AreEqual("back", Encoding.ASCII.GetString(atA[0].GetBytes()));
            }
            finally
            {
                a.Close();
                b.Close();
            }
        }

        [TestMethod]
        public void SntpPortSyncsAgainstLoopbackServer()
        {
            // The port always talks to port 123, so the test serves one SNTP answer there.
            DateTime serverTime = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)))
            {
                server.Client.ReceiveTimeout = 5000;
                Thread serverThread = new Thread(() =>
                {
                    IPEndPoint from = null;
                    byte[] request = server.Receive(ref from);
                    byte[] reply = new byte[48];
                    reply[0] = 0x24; // LI 0, version 4, mode 4 (server)
                    reply[1] = 1;
                    Array.Copy(request, 40, reply, 24, 8); // originate = client's transmit time
                    byte[] stamp = NtpTimestamp(serverTime);
                    stamp.CopyTo(reply, 32);
                    stamp.CopyTo(reply, 40);
                    server.Send(reply, reply.Length, from);
                });
                serverThread.Start();

                SNTPPort port = new SNTPPort("127.0.0.1", null);
                var replies = new List<DataPacket>();
                port.SubscribeForReception((s, e) => { lock (replies) replies.Add(e.DataPkt); });
                byte[] requestPacket = new byte[48];
                requestPacket[0] = 0x23; // version 4, mode 3 (client)
                try
                {
                    Assert.IsTrue(port.Transmit(requestPacket));
                    Assert.IsTrue(SpinWait.SpinUntil(() => { lock (replies) return replies.Count > 0; }, 5000));
                    byte[] reply = replies[0].GetBytes();
                    Assert.AreEqual(48, reply.Length);
                    Assert.AreEqual(4, reply[0] & 0x07);
                    Assert.AreEqual(serverTime, FromNtpTimestamp(reply, 40));
                }
                finally
                {
                    ((ICommunicationDevice)port).Close();
                    serverThread.Join(6000);
                }
            }
        }

        [TestMethod]
        public void SntpPortSendsAgainAfterCloseAndReconnect()
        {
            SNTPPort port = new SNTPPort("127.0.0.1", null);
            try
            {
                ((ICommunicationDevice)port).Close();
                port.Reconnect();
                Assert.IsTrue(port.Transmit(new byte[48]));
            }
            finally
            {
                ((ICommunicationDevice)port).Close();
            }
        }

        [TestMethod]
        public void DataFormattersFrameAcrossChunksAndCheckNmea()
        {
            List<byte> frame = new DataFormatters().ByteStuffNoCrLf(new List<byte> { 0x01, 0x10, 0x41 }, true);
            DataByte[] bytes = frame.ConvertAll(b => new DataByte(b, Ixmebex.Helpers.InstrumentTime.MinValue)).ToArray();
            DataFormatters receiver = new DataFormatters();
            Assert.AreEqual(0, receiver.UnByteStuffEx(bytes.Take(4).ToArray()).Length);
            DataByte[][] frames = receiver.UnByteStuffEx(bytes.Skip(4).ToArray());
            Assert.AreEqual(1, frames.Length);
            CollectionAssert.AreEqual(new byte[] { 0x01, 0x10, 0x41, 0x01 ^ 0x10 ^ 0x41 }, frames[0].Select(b => b.Data).ToArray());

            Assert.AreEqual("*47", DataFormatters.GetNMEAChecksumString("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"));
            Assert.IsTrue(DataFormatters.CheckNMEAChecksum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47", "47"));
            Assert.IsFalse(DataFormatters.CheckNMEAChecksum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47", "46"));
        }

        [TestMethod]
        public void DataPacketCutsMessagesAtTerminatorAndPopsInOrder()
        {
            Func<string, List<DataByte>> bytes = s => Encoding.ASCII.GetBytes(s).Select(b => new DataByte(b, Ixmebex.Helpers.InstrumentTime.MinValue)).ToList();
            DataPacket buffer = new DataPacket();
            Assert.AreEqual(0, buffer.GetDataPacketFromBytes(bytes("AB\r"), new byte[] { 13, 10 }).Count);
            List<DataPacket> lines = buffer.GetDataPacketFromBytes(bytes("\nCD\r\nE"), new byte[] { 13, 10 });
            CollectionAssert.AreEqual(new[] { "AB\r\n", "CD\r\n" }, lines.Select(p => Encoding.ASCII.GetString(p.GetBytes())).ToArray());
            Assert.AreEqual("E", Encoding.ASCII.GetString(buffer.GetBytes()));

            DataPacket two = new DataPacket(bytes("AB\r\nCD\r\n"));
            Assert.AreEqual(4, two.PopData(0, 4).Count);
            Assert.AreEqual("CD\r\n", Encoding.ASCII.GetString(two.PopData(4, 8).Select(b => b.Data).ToArray()));
            Assert.AreEqual(0, two.Count);
        }

        [TestMethod]
        public void FactoryOpensPortsThroughControllersAndCountsUsers()
        {
            CommunicationFactory factory = new CommunicationFactory(null, false);
            Assert.IsTrue(factory.AddController(ControllerType.Secondary, new Ixmebex.UID.DeviceUID()));
            string sName = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Unicast, "127.0.0.1", FreeUdpPort(),
                                                             UDPTransferMode.Unicast, "127.0.0.1", FreeUdpPort());
            Assert.IsNull(factory.GetDeviceAddRef("NET:127.0.0.1", false));
            ICommunicationDevice port = factory.GetDeviceAddRef(sName, false);
            Assert.IsInstanceOfType(port, typeof(UDPPort));
            Assert.AreSame(port, factory.GetDeviceAddRef(sName, false));
            Assert.IsTrue(factory.ReleaseDevice(sName));
            Assert.IsTrue(factory.ReleaseDevice(sName));
            Assert.IsFalse(factory.ReleaseDevice(sName));
            factory.Close();
            Assert.AreEqual(1, factory.GetControllers().Count, "the PC's UDP controller outlives a job");
        }

        private class Received
        {
            private readonly StringBuilder m_Text = new StringBuilder();

            public bool Add(ref byte[] data)
            {
                lock (m_Text)
                {
                    m_Text.Append(Encoding.ASCII.GetString(data));
                }
                return true;
            }

            public string WaitFor(int nChars)
            {
                SpinWait.SpinUntil(() => { lock (m_Text) return m_Text.Length >= nChars; }, 5000);
                lock (m_Text)
                {
                    return m_Text.ToString();
                }
            }
        }

        private static int FreeTcpPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int nPort = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return nPort;
        }

        private static int FreeUdpPort()
        {
            using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)u.Client.LocalEndPoint).Port;
            }
        }

        private static readonly DateTime s_NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static byte[] NtpTimestamp(DateTime t)
        {
            ulong seconds = (ulong)(t - s_NtpEpoch).TotalSeconds;
            byte[] b = BitConverter.GetBytes((seconds << 32));
            Array.Reverse(b);
            return b;
        }

        private static DateTime FromNtpTimestamp(byte[] data, int nOffset)
        {
            byte[] b = new byte[8];
            Array.Copy(data, nOffset, b, 0, 8);
            Array.Reverse(b);
            return s_NtpEpoch.AddSeconds(BitConverter.ToUInt64(b, 0) >> 32);
        }
    }
}
