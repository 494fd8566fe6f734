/*
 * The subscription keys the main window puts on the job's INS: at job load it subscribes its
 * nav-text handler under INSRawOutput and INSCookedOutput, and when the INS frame goes it
 * unsubscribes under UpdateObservations and ParsedObservations. A Lodestar made by the device
 * manager's INS plug-in publishes its position (with the time since aiding) and its navigation
 * quality, which the nav text reads, on bits those keys cover, and the later unsubscribe releases
 * the load's subscription.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Devices;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class SubscriptionKeysTests
    {
        private static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end) System.Threading.Thread.Sleep(20);
            return condition();
        }

        private static void Decode(object driver, string sMethod, byte[] packet)
        {
            BitConverter.GetBytes(123456L).Take(6).ToArray().CopyTo(packet, 0);
            typeof(Lodestar).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(driver, new object[] { packet, new SortedList<InstrumentTime, string>() });
        }

        private static void Telegrams(object driver)
        {
            byte[] state = new byte[46];
            state[44] = 0x01;
            Decode(driver, "CheckAndDecodeNavigationState", state);
            Decode(driver, "CheckAndDecodeNavigationQuality", new byte[50]);
        }

        [TestMethod]
        public void MainWindowINSKeys_ReceiveLodestarPositionAndQualityAndUnsubscribeTheLoadsSubscription()
        {
            _INS plugin = new _INS();
            Device device = (Device)plugin.GetInterface(plugin.CreateInstance());
            device.TimeProvider = new TimeProvider();
            Assert.IsTrue(device.SetDeviceType(typeof(Lodestar)));
            object driver = device.GetType().GetField("m_INS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
            int nPositions = 0, nQualities = 0, nProbe = 0;
            BaseSuperDelegate handler = (s, eaList) =>
            {
                foreach (DeviceObservationEventArgs ea in eaList.OfType<DeviceObservationEventArgs>())
                {
                    if (ea.DeviceObservations.OfType<IINSLatLongObs>().Any()) nPositions++;
                    if (ea.DeviceObservations.OfType<INavigationQualityObs>().Any()) nQualities++;
                }
            };
            device.SubscribeTo_DeviceObservations(handler, 300, DeviceSubscriptionTypes.INSRawOutput);
            device.SubscribeTo_DeviceObservations(handler, 300, DeviceSubscriptionTypes.INSCookedOutput);

            Telegrams(driver);
            Assert.IsTrue(WaitFor(() => nPositions == 1 && nQualities == 1));

            device.UnSubscribeTo_DeviceObservations(handler, DeviceSubscriptionTypes.UpdateObservations);
            device.UnSubscribeTo_DeviceObservations(handler, DeviceSubscriptionTypes.ParsedObservations);
            device.SubscribeTo_DeviceObservations((s, eaList) => nProbe += eaList.Count, 0, DeviceSubscriptionTypes.All);
            Telegrams(driver);
            Assert.IsTrue(WaitFor(() => nProbe == 2));
            Assert.AreEqual(1, nPositions);
            Assert.AreEqual(1, nQualities);
        }
    }
}
