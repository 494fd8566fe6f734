/*
 * Tests of the system manager core as the main window creates it (B1) and of the security key with
 * the key stand-in (B2): no key is attached, so the no-key alarm is raised and nothing is licensed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.SystemManager;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class SystemManagerCoreTests
    {
        private static SystemManagerCore s_Core;

        [ClassInitialize]
        public static void StartAsMainWindow(TestContext context)
        {
            // MainUIForm creates the core with the command line's "force new job" flag.
            s_Core = new SystemManagerCore(true);
        }

        [ClassCleanup]
        public static void ShutDown()
        {
            s_Core?.Shutdown();
        }

        [TestMethod]
        public void SystemManagerCore_StartsEveryComponentAndKeepsAJob()
        {
            ISystemManagerCore core = s_Core;
            Assert.IsNotNull(core.TrackerCore);
            Assert.IsNotNull(core.DeviceProviderCore);
            Assert.IsNotNull(core.SchedulerCore);
            Assert.IsNotNull(s_Core.LoggerCore);
            Assert.IsNotNull(s_Core.RemoteControlCore.RemoteControl);
            Assert.AreEqual(6, core.GetServers().Count, "system manager, tracker, device manager, scheduler, remote control, logger");

            JobFileManager jobs = (JobFileManager)core.GetJobFileManager();
            string name = "SmcTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            jobs.NewJob(name, "B1", false);
            Assert.AreEqual(JobState.Loaded, jobs.JobState);
            Assert.AreEqual(name, core.GetJobDetails().Name);
            Assert.IsTrue(jobs.SaveJob(false));
            using (Ixmebex.Debug.MainForm viewer = new Ixmebex.Debug.MainForm())
            {
                // The job lies in the public folder that the debug log viewer reads the suite's logs from.
                string publicFolder = (string)typeof(Ixmebex.Debug.MainForm).GetMethod("GetPublicFolderPath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewer, null);
                Assert.IsTrue(File.Exists(Path.Combine(publicFolder, "Ixmebex", ProductSettings.InstallName, "Jobs", name, name + ".djf")));
            }
            jobs.CloseJobOnShutDown();
            Assert.AreEqual(JobState.UnLoaded, jobs.JobState);
            Assert.IsTrue(jobs.LoadJob(name, false));
            Assert.AreEqual(name, core.GetJobDetails().Name, "the system manager reads its job details back");
            Assert.AreEqual("B1", core.GetJobDetails().Description);
            jobs.CloseJobOnShutDown();
            jobs.DeleteJobSynchronous(name);
        }

        [TestMethod]
        public void SecurityKey_NoKeyRaisesTheAlarmAndLicensesNothing()
        {
            s_Core.CheckAttachedSecurityKey();
            Assert.IsFalse(ProductSettings.IsDongleValid);
            Assert.AreEqual(0, s_Core.GetAttachedSecurityKeys().Length);
            Assert.IsTrue(s_Core.GetAlarmManagerUI().GetAlarms().Any(a => a.AlarmTypeID == (int)eLogEventIDs.LOG_DONGLE_NONE_ATTACHED && a.State == eState.Active),
                          "the no-key alarm is raised");
        }
    }
}
