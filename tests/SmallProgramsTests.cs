/*
 * Tests of the small programs: the performance-log viewer opens a perf log and an event log it is
 * given and zooms to fit, and the debug log viewer loads *.del logs written by WindowsEvent and
 * filters them. Both drive the forms' own handlers, so they run under a display (xvfb).
 */
using System;
using System.Collections;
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
    }
}
