/*
 * Dual redundancy on one PC: two Hagglers, pointed by the DualRedundancy section of
 * the application settings at a multicast group on the loopback adapter, find each other on
 * 127.0.0.1 and, starting from the same value, haggle distinct values. The fixed group is never used.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class DualRedundancyRunTests
    {
        static void WaitUntil(Func<bool> condition, string message)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(20); !condition(); Thread.Sleep(50))
                Assert.IsTrue(DateTime.UtcNow < end, message);
        }

        static InstanceInfo Seen(Haggler haggler, long hagglerID)
        {
            return haggler.RemoteInstances.FirstOrDefault(i => i.HagglerID == hagglerID);
        }

        [TestMethod]
        public void Haggler_TwoInstancesOnLoopbackGroup_FindEachOtherAndHaggleDistinctValues()
        {
            string settingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            byte[] savedSettings = File.Exists(settingsFile) ? File.ReadAllBytes(settingsFile) : null;
            Random random = new Random();
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            settings.SaveSettingsData("DualRedundancy", "HagglerMulticastAddress", "239.255." + random.Next(256) + "." + random.Next(1, 255));
            settings.SaveSettingsData("DualRedundancy", "HagglerMulticastOnLocalHost", "true");

            // Two IDs whose first haggle values collide, so one of them must move on.
            Haggler first = new Haggler(), second = new Haggler();
            MethodInfo initialValue = typeof(Haggler).GetMethod("GetInitialHaggleValue", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<long, long> valueOf = id => (long)initialValue.Invoke(first, new object[] { id, 6000L, 20000L, 10 });
            long firstID = 1, secondID = 2;
            while (valueOf(secondID) != valueOf(firstID))
                secondID++;
            try
            {
                first.Start("first", "test", firstID, 6000, 20000, 10);
                second.Start("second", "test", secondID, 6000, 20000, 10);

                WaitUntil(() => Seen(first, secondID) != null && Seen(second, firstID) != null, "the instances did not find each other");
                Assert.AreEqual(IPAddress.Loopback, Seen(first, secondID).HagglerEndPoint.Address);
                Assert.AreEqual(IPAddress.Loopback, Seen(second, firstID).HagglerEndPoint.Address);

                WaitUntil(() => Seen(first, secondID).State == InstanceState.Assigned && Seen(second, firstID).State == InstanceState.Assigned,
                    "the instances were not both assigned");
                long firstValue = first.MyInstance.HaggledValue, secondValue = second.MyInstance.HaggledValue;
                Assert.AreNotEqual(firstValue, secondValue);
                CollectionAssert.Contains(new[] { firstValue, secondValue }, valueOf(firstID));
                Assert.AreEqual(secondValue, Seen(first, secondID).HaggledValue);
            }
            finally
            {
                first.Stop();
                second.Stop();
                if (savedSettings != null)
                    File.WriteAllBytes(settingsFile, savedSettings);
                else if (File.Exists(settingsFile))
                    File.Delete(settingsFile);
            }
        }

        [TestMethod]
        public void Haggler_StartedAgainAfterStop_IsAssignedAgain()
        {
            string settingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            byte[] savedSettings = File.Exists(settingsFile) ? File.ReadAllBytes(settingsFile) : null;
            Random random = new Random();
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            settings.SaveSettingsData("DualRedundancy", "HagglerMulticastAddress", "239.255." + random.Next(256) + "." + random.Next(1, 255));
            settings.SaveSettingsData("DualRedundancy", "HagglerMulticastOnLocalHost", "true");

            Haggler haggler = new Haggler();
            try
            {
                haggler.Start("only", "test", 1, 6000, 20000, 10);
                WaitUntil(() => haggler.MyInstance.State == InstanceState.Assigned, "the instance was not assigned");
                haggler.Stop();

                haggler.Start("only", "test", 1, 6000, 20000, 10);
                Assert.AreEqual(InstanceState.Unassigned, haggler.MyInstance.State);
                WaitUntil(() => haggler.MyInstance.State == InstanceState.Assigned, "the instance was not assigned after a restart");
            }
            finally
            {
                haggler.Stop();
                if (savedSettings != null)
                    File.WriteAllBytes(settingsFile, savedSettings);
                else if (File.Exists(settingsFile))
                    File.Delete(settingsFile);
            }
        }
    }
}
