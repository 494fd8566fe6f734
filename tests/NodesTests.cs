/*
 * Tests of the UDP node (a real loopback round trip: each datagram reaches the handler as its own
 * array of exactly the bytes sent) and of the histogram snapshot's JSON form.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;
using Nodes.Communication;
using Utility;

namespace Tests
{
    [TestClass]
    public class NodesTests
    {
        [TestMethod]
        public void UdpNode_LoopbackDeliversEachDatagramWithItsExactLength()
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }

            var node = new UdpNode();
            node.Settings.IpAddress = IPAddress.Loopback;
            node.Settings.TransmitPort = port;
            node.Settings.ReceivePort = port;
            node.Settings.Mode = UDPMode.Unicast;
            var received = new BlockingCollection<byte[]>();
            node.Read(received.Add);
            node.Open();
            try
            {
                node.Write(new byte[] { 1, 2, 3, 4, 5 });
                node.Write(new byte[] { 9, 8 });

                Assert.IsTrue(received.TryTake(out byte[] first, 5000), "first datagram not received");
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3, 4, 5 }, first);
                Assert.IsTrue(received.TryTake(out byte[] second, 5000), "second datagram not received");
                CollectionAssert.AreEqual(new byte[] { 9, 8 }, second);
            }
            finally
            {
                node.Close();
            }
        }

        [TestMethod]
        public void HistogramData_ToStringIsChartPointsJsonAndDropsSamplesBeforeLoggingStarts()
        {
            var histogram = new HistogramData(7, "Depth");
            histogram.AddData(2.5);

            JObject json = JObject.Parse(histogram.ToString());

            Assert.AreEqual(7L, (long)json["UID"]);
            Assert.AreEqual("Depth", (string)json["Name"]);
            Assert.AreEqual(0, ((JObject)json["Data"]).Count);
        }
    }
}
