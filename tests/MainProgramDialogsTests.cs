/*
 * The main program's dialogs that its menus open and that hold no WPF fields, each driven under
 * xvfb as MainUIForm's handler drives it (MainUIForm itself cannot load under Mono): Save As
 * offers the last job's name with "-Copy", lists the stored jobs newest first and hands back the
 * name and summary the job file manager saves under; the support export takes the incident
 * time from the time provider and a file chosen through its Browse dialog, and the job file
 * manager writes the capture there; the resource load test (Ctrl+Shift+L) adds memory,
 * threads and CPU load from its buttons, and Reset and Close stops every thread it started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.IBase;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class MainProgramDialogsTests
    {
        private static T BaseField<T>(object owner, Type declaring, string name)
        {
            return (T)declaring.GetField(name, FormDriver.Any).GetValue(owner);
        }

        private static JobFileManager NewJobFileManager(JobDetails details)
        {
            Mock<ISystemManagerCore> sm = new Mock<ISystemManagerCore>();
            sm.Setup(s => s.GetServers()).Returns(new List<InterfaceBase>());
            sm.Setup(s => s.GetJobDetails()).Returns(details);
            return new JobFileManager(sm.Object, new TimeProvider());
        }

        [TestMethod]
        public void SaveAs_OffersTheLastJobCopy_ListsStoredJobsNewestFirst_SavesUnderTheNameAndSummaryGiven()
        {
            JobDetails details = new JobDetails();
            JobFileManager jfm = NewJobFileManager(details);
            string name = "SaveAs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            jfm.NewJob(name, "first", false);
            try
            {
                // As saveAsJobMenuItem_Click builds it.
                using (FileOpenSaveForm dialog = new FileOpenSaveForm())
                {
                    dialog.SaveMode = true;
                    dialog.NameText = jfm.LastJobName + "-Copy";
                    dialog.FileDetailsList = jfm.GetAvailableJobs().ConvertAll(j => new FileOpenSaveDetails(j.Name, j.LastModified, j.Description));
                    dialog.FileLargeImage = ImageProvider.GetFileIconALargeImage();
                    dialog.FileSmallImage = ImageProvider.GetFileIconASmallImage();

                    string offered = null;
                    List<string> listed = null;
                    bool summaryShown = false, browseShown = true;
                    DialogResult result = DialogResult.None;
                    FormDriver.Answering(f =>
                    {
                        if (f == dialog && offered == null)
                        {
                            offered = dialog.NameText;
                            listed = BaseField<ListView>(f, typeof(FileOpenBrowseForm), "m_FileList").Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                            summaryShown = FormDriver.Field<Panel>(f, "m_SummaryPanel").Visible;
                            browseShown = BaseField<StandardButton>(f, typeof(FileOpenBrowseForm), "m_BrowseButton").Visible;
                            dialog.NameText = "  " + name + "-B  ";
                            FormDriver.Field<StandardTextBox>(f, "m_SummaryBox").Text = "second survey";
                            BaseField<StandardButton>(f, typeof(FileOpenBrowseForm), "m_OKButton").PerformClick();
                        }
                        return DialogResult.None;
                    }, () => result = dialog.ShowDialog());

                    Assert.AreEqual(DialogResult.OK, result);
                    Assert.AreEqual(name + "-Copy", offered);
                    Assert.AreEqual("Save As", dialog.Text);
                    Assert.IsTrue(summaryShown && !browseShown, "summary box shown, Browse hidden");
                    List<IJobFileDetails> stored = jfm.GetAvailableJobs().OrderByDescending(j => j.LastModified).ToList();
                    CollectionAssert.Contains(listed, name);
                    Assert.AreEqual(stored.First().LastModified, stored.First(j => j.Name == listed[0]).LastModified, "newest first");

                    // The handler saves under the trimmed name with the summary.
                    jfm.SaveJobAsAsync(dialog.NameText.Trim(), dialog.SummaryText);
                }
                Assert.IsTrue(FormDriver.PumpUntil(() => jfm.GetAvailableJobs().Any(j => j.Name == name + "-B"), 10000));
                Assert.AreEqual(name + "-B", details.Name);
                Assert.AreEqual("second survey", details.Description);
            }
            finally
            {
                jfm.CloseJobOnShutDown();
                jfm.DeleteJobSynchronous(name);
                jfm.DeleteJobSynchronous(name + "-B");
            }
        }

        [TestMethod]
        public void SupportExport_TakesTheIncidentTimeAndTheBrowsedFile_TheCaptureIsWrittenThere()
        {
            string folder = Path.Combine(Path.GetTempPath(), "SupportExport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            JobFileManager jfm = NewJobFileManager(new JobDetails());
            List<ExportSysConfigCompleteEventArgs> completed = new List<ExportSysConfigCompleteEventArgs>();
            jfm.SubscribeTo_ExportSysConfigComplete((o, l) => { lock (completed) { completed.AddRange(l.OfType<ExportSysConfigCompleteEventArgs>()); } });
            TimeProvider time = new TimeProvider();
            try
            {
                // As configurationExportHelpMenuItem_Click builds it.
                using (ConfigExportForm form = new ConfigExportForm())
                {
                    form.Subscribe(time);
                    List<IJobFileDetails> captures = jfm.GetAvailableCfgExportFiles();
                    form.FileDetailsList = captures.ConvertAll(j => j as IFileDetails);
                    Assert.AreEqual(captures.Count, FormDriver.Field<ListView>(form, "m_FileList").Items.Count);
                    Assert.IsFalse(FormDriver.Field<StandardButton>(form, "m_OKButton").Enabled, "OK waits for a file");

                    bool browsing = false;
                    DialogResult result = DialogResult.None;
                    FormDriver.Answering(f =>
                    {
                        FileBrowseSaveForm browser = f as FileBrowseSaveForm;
                        if (browser != null)
                        {
                            // The operator moves to the folder and types the name.
                            typeof(FileBrowseSaveForm).GetMethod("ShowFolder", FormDriver.Any).Invoke(browser, new object[] { folder });
                            browser.SelectedFileName = "Capture.cfg";
                            FormDriver.AllControls(browser).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                        }
                        else if (f == form && FormDriver.Field<StandardButton>(form, "m_OKButton").Enabled)
                        {
                            FormDriver.Field<StandardButton>(form, "m_OKButton").PerformClick();
                        }
                        else if (f == form && !browsing)
                        {
                            browsing = true;
                            StandardButton browse = FormDriver.AllControls(form).OfType<StandardButton>().Single(b => b.Label == "Browse");
                            form.BeginInvoke(new Action(browse.PerformClick));
                        }
                        return DialogResult.None;
                    }, () => result = form.ShowDialog());

                    Assert.AreEqual(DialogResult.OK, result);
                    Assert.AreEqual(Path.Combine(folder, "Capture"), form.m_sExportFileName);
                    Assert.IsTrue(Math.Abs((form.ExportJobDateTime.DateTime - time.GetApproximateCommonTime().DateTime).TotalSeconds) < 60, "incident time starts at the common time");

                    // The handler starts the capture with what the form hands back.
                    jfm.ExportSysConfig(form.ExportJobDateTime, form.m_sExportFileName);
                    Assert.IsTrue(FormDriver.PumpUntil(() => { lock (completed) { return completed.Count == 1; } }, 10000));
                    string expected = Path.Combine(folder, "Capture_" + form.ExportJobDateTime.DateTime.ToString("yyyyMMdd_HHmmss") + ".cfg");
                    Assert.IsTrue(completed[0].Success);
                    Assert.AreEqual(expected, completed[0].UserExportFilePath);
                    CollectionAssert.AreEqual(File.ReadAllBytes(expected), completed[0].Content);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static HashSet<string> ThreadIds()
        {
            return new HashSet<string>(Directory.GetDirectories("/proc/self/task").Select(Path.GetFileName));
        }

        [TestMethod]
        public void ResourceLoadTest_ButtonsAddMemoryThreadsAndCpu_ResetAndCloseStopsEveryThreadItStarted()
        {
            Mock<IUserTransactionLog> log = new Mock<IUserTransactionLog>();
            HashSet<string> before = ThreadIds();
            int started = Environment.ProcessorCount + 7;
            // As Ctrl+Shift+L opens it: one CPU thread per processor at once.
            TestResourceMonitorForm form = new TestResourceMonitorForm(log.Object);
            try
            {
                form.Show();
                FormDriver.Field<Button>(form, "GrowThreadsButton").PerformClick();
                FormDriver.Field<Button>(form, "GrowCPUButton").PerformClick();
                FormDriver.Field<Button>(form, "GrowMemoryButton").PerformClick();

                Assert.AreEqual(200, FormDriver.Field<int>(form, "m_nCPUControl"), "the CPU loops pause half as often");
                Assert.AreEqual(1500, FormDriver.Field<List<List<ConsumingThing>>>(form, "m_Memory").Count);
                log.Verify(l => l.LogUserTransaction("FORCED TO GROW MEMORY"), Times.Once());
                HashSet<string> added = null;
                Assert.IsTrue(FormDriver.PumpUntil(() => (added = new HashSet<string>(ThreadIds().Except(before))).Count >= started, 10000), "threads started");

                FormDriver.Field<Button>(form, "CloseButton").PerformClick();
                Assert.IsTrue(form.IsDisposed);
                // Threads the run started meanwhile may live on; the form's own all end.
                Assert.IsTrue(FormDriver.PumpUntil(() => added.Count - ThreadIds().Count(added.Contains) >= started, 10000), "threads left: " + ThreadIds().Count(added.Contains));
            }
            finally
            {
                if (!form.IsDisposed)
                    form.Close();
            }
        }
    }
}
