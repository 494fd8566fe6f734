/*
 * Tests of the small programs: the performance-log viewer opens a perf log and an event log it is
 * given and zooms to fit, and the debug log viewer, as started with no argument, lists what
 * WindowsEvent writes to the public folder, filters it and finds text in it; both drive the forms'
 * own handlers, so they run under a display (xvfb). The attitude-sensor driver asks a sensor
 * played on a 127.0.0.1 port for its id.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class SmallProgramsTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        [TestMethod]
        public void PerfLogViewer_OpensPerfLogAndEvents_ZoomsToFit()
        {
            string dir = Path.Combine(Path.GetTempPath(), "perflog_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string perfLog = Path.Combine(dir, "run.cspv");
            string events = Path.Combine(dir, "events.csv");
            DateTime t0 = new DateTime(2024, 1, 2, 10, 0, 0);
            using (StreamWriter w = new StreamWriter(perfLog))
            {
                w.WriteLine("Time,cpu0|Processor|% Time,cpu1|Processor|% Time,Handles");
                for (int i = 0; i < 10; i++)
                {
                    w.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss},{1},{2},{3}", t0.AddSeconds(i), i, 2 * i, 100 + i));
                }
            }
            using (StreamWriter w = new StreamWriter(events))
            {
                w.WriteLine("1,2,Device,3,Frame,4,0,{0:yyyy-MM-dd HH:mm:ss},SystemWarning,Link lost", t0.AddSeconds(3));
                w.WriteLine("1,2,Device,3,Frame,4,0,{0:yyyy-MM-dd HH:mm:ss},SystemAlarm,Battery low", t0.AddSeconds(6));
            }

            using (Ixmebex.UIControls.Form1 form = new Ixmebex.UIControls.Form1())
            {
                form.Show();
                typeof(Ixmebex.UIControls.Form1).GetMethod("OpenPerflogFiles", Private).Invoke(form, new object[] { new[] { perfLog } });
                IDictionary charts = (IDictionary)typeof(Ixmebex.UIControls.Form1).GetField("m_ChartNamesDict", Private).GetValue(form);
                Assert.AreEqual(2, charts.Count, "one tab per counter");

                Ixmebex.UIControls.Chart processor = (Ixmebex.UIControls.Chart)charts["Processor|% Time"];
                Assert.AreEqual(2, processor.DataViewPort.Channels.Count, "one line per instance");
                Assert.AreEqual(10, processor.DataViewPort.Channels[0].Count);

                typeof(Ixmebex.UIControls.Form1).GetMethod("OpenEventLogFiles", Private).Invoke(form, new object[] { new[] { events } });
                Assert.AreEqual(1, processor.EventsViewPort.Channels.Count);

                typeof(Ixmebex.UIControls.Form1).GetMethod("m_ZoomToFitButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.IsTrue(processor.DateTimeScale.StartUnits <= t0.ToUniversalTime());
                Assert.IsTrue(processor.DateTimeScale.StartUnits + processor.DateTimeScale.SpanUnits >= t0.AddSeconds(9).ToUniversalTime());
                Assert.IsTrue(processor.DataVerticalScale.StartUnits <= 0 && processor.DataVerticalScale.StartUnits + processor.DataVerticalScale.SpanUnits >= 18);
                form.Close();
            }
            Directory.Delete(dir, true);
        }

        [TestMethod]
        public void DebugLogViewer_ListsWindowsEventLogsOfThePublicFolder_FiltersAndFinds()
        {
            string tag = Guid.NewGuid().ToString("N");
            Exception thrown;
            try
            {
                throw new InvalidOperationException("socket closed");
            }
            catch (Exception ex)
            {
                thrown = ex;
            }
            Ixmebex.Helpers.WindowsEvent.Log("Started " + tag);
            System.Threading.Thread.Sleep(5);
            Ixmebex.Helpers.WindowsEvent.Log("Link lost " + tag, 5, EventLogEntryType.Warning);
            System.Threading.Thread.Sleep(5);
            Ixmebex.Helpers.WindowsEvent.Log(thrown, "Port failed " + tag, 7);

            Type formType = typeof(Ixmebex.Debug.MainForm);
            using (Ixmebex.Debug.MainForm form = new Ixmebex.Debug.MainForm())
            {
                ListView view = (ListView)formType.GetField("m_DELView", Private).GetValue(form);
                TextBox filter = (TextBox)formType.GetField("m_FilterTextBox", Private).GetValue(form);
                // As MainForm_Load does when started with no argument: the local log folder.
                string dir = (string)formType.GetMethod("GetLocalLoggingPath", Private).Invoke(form, null);
                formType.GetField("m_CurrentLogFilesDirectory", Private).SetValue(form, dir);
                formType.GetMethod("OpenLogFiles", Private).Invoke(form, new object[] { dir });

                // The public log holds other runs' lines too: the tag keeps this run's three.
                filter.Text = tag;
                ((CheckBox)formType.GetField("m_FilterSummaryCheckBox", Private).GetValue(form)).Checked = true;
                formType.GetMethod("m_ApplyFilterButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.AreEqual(3, view.Items.Count);
                Assert.AreEqual("Exception", view.Items[0].Text, "newest first; an error with exception text shows as an exception");
                Assert.AreEqual("Information", view.Items[2].Text);

                filter.Text = "link lost " + tag;
                formType.GetMethod("m_ApplyFilterButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.AreEqual(1, view.Items.Count);
                Assert.AreEqual("Link lost " + tag, ((Ixmebex.Debug.DE)view.Items[0].Tag).Summary);

                filter.Text = tag;
                formType.GetMethod("m_ApplyFilterButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.AreEqual(3, view.Items.Count);

                formType.GetField("m_SearchText", Private).SetValue(form, "socket closed");
                formType.GetField("m_bInSummaryOnly", Private).SetValue(form, false);
                formType.GetMethod("FindSearchText", Private).Invoke(form, null);
                int hit = (int)formType.GetField("m_LastFoundListViewItemIndex", Private).GetValue(form);
                Assert.IsTrue(view.Items[hit].Selected);
                Ixmebex.Debug.DE found = (Ixmebex.Debug.DE)view.Items[hit].Tag;
                Assert.AreEqual("Port failed " + tag, found.Summary);
                StringAssert.Contains(found.Exception, "InvalidOperationException");
                Assert.AreEqual("7", found.ID);
            }
        }

        [TestMethod]
        public void AttitudeSensorComms_RequestsDeviceIdOverTcp_DecodesReply()
        {
            string status;
            bool ok = RequestDeviceId((stream, frame) =>
            {
                CollectionAssert.AreEqual(new byte[] { 0xFA, 0xFF, 0x00, 0x00, 0x01 }, frame, "request id: preamble, address, id, length, checksum");
                Assert.AreEqual(0, (frame[1] + frame[2] + frame[3] + frame[4]) % 256, "address to checksum sum to zero");
                byte[] reply = DeviceIdReply();
                stream.Write(reply, 0, reply.Length);
            }, out status);
            Assert.IsTrue(ok);
            Assert.AreEqual("Device returned serial number: 037012AB", status);
        }

        // A reply with one byte changed on the line fails its checksum and is dropped, so the
        // request is answered by the intact reply that follows it.
        [TestMethod]
        public void AttitudeSensorComms_DropsCorruptedReply_DecodesNextReply()
        {
            string status;
            bool ok = RequestDeviceId((stream, frame) =>
            {
                byte[] reply = DeviceIdReply();
                byte[] corrupted = (byte[])reply.Clone();
                corrupted[7] = 0xAA;
                stream.Write(corrupted, 0, corrupted.Length);
                System.Threading.Thread.Sleep(300);
                stream.Write(reply, 0, reply.Length);
            }, out status);
            Assert.IsTrue(ok);
            Assert.AreEqual("Device returned serial number: 037012AB", status);
        }

        // The device-ID reply of serial 037012AB with its checksum.
        private static byte[] DeviceIdReply()
        {
            byte[] reply = { 0xFA, 0xFF, XSensMTComms.Mtimessages.DID_REPLY, 0x04, 0x03, 0x70, 0x12, 0xAB, 0x00 };
            reply[reply.Length - 1] = XSensMTComms.Mtimessages.CalcCheckSum(reply);
            return reply;
        }

        // Connects the attitude sensor comms to a sensor listening on a loopback port, asks for the
        // device ID, hands the request frame to the sensor side and returns the request's result.
        private static bool RequestDeviceId(System.Action<System.Net.Sockets.NetworkStream, byte[]> sensorSide, out string status)
        {
            System.Net.Sockets.TcpListener sensor = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            sensor.Start();
            int port = ((System.Net.IPEndPoint)sensor.LocalEndpoint).Port;
            XSensMTComms.MTComms comms = new XSensMTComms.MTComms();
            try
            {
                System.Threading.Tasks.Task<System.Net.Sockets.TcpClient> accepted = sensor.AcceptTcpClientAsync();
                Assert.IsTrue(comms.ConnectToEthernet("127.0.0.1", port));
                using (System.Net.Sockets.TcpClient link = accepted.Result)
                {
                    System.Net.Sockets.NetworkStream stream = link.GetStream();
                    string reported = null;
                    System.Threading.Tasks.Task<bool> request = System.Threading.Tasks.Task.Run(() => comms.ReqDID(out reported));

                    byte[] frame = new byte[5];
                    int read = 0;
                    while (read < frame.Length)
                    {
                        read += stream.Read(frame, read, frame.Length - read);
                    }
                    sensorSide(stream, frame);

                    bool result = request.Result;
                    status = reported;
                    return result;
                }
            }
            finally
            {
                comms.Uninitialise();
                sensor.Stop();
            }
        }
    }
}
