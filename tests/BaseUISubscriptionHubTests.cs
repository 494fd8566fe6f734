/*
 * UI subscription hub base (BaseUISubscriptionHub): a subscriber to device-instance-added gets the device manager's
 * event fanned out, with one upstream registration for many subscribers, and stops getting it once
 * unsubscribed; device observations are routed by their source device and the subscription-control
 * switch discards them. The test sender asks for synchronous delivery (IForceSynchronizeInvoke),
 * so each fan-out has run when Fire returns.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.UI;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class BaseUISubscriptionHubTests
    {
        private class SyncSender : IForceSynchronizeInvoke
        {
        }

        private static DeviceObservationEventArgs DepthFrom(DeviceUID source)
        {
            return new DeviceObservationEventArgs(new List<IDataItem> { new DepthObs(new DepthObsUID(), source, null, null, new InstrumentTime(1, 0), 12.5, true) });
        }

        [TestMethod]
        public void DeviceInstanceAdded_FannedOutToEachSubscriber_UnsubscribeStopsIt()
        {
            BaseSuperDelegate upstream = null;
            var manager = new Mock<IDeviceProvider>();
            manager.Setup(m => m.SubscribeTo_DeviceInstanceAdded(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => upstream = h).Returns(true);
            var hub = new BaseUISubscriptionHub { DeviceManager = manager.Object };

            var first = new List<EventArgs>();
            var second = new List<EventArgs>();
            BaseSuperDelegate firstHandler = (s, eas) => first.AddRange(eas);
            BaseSuperDelegate secondHandler = (s, eas) => second.AddRange(eas);
            hub.SubscribeTo_DeviceInstanceAdded(firstHandler, 0);
            hub.SubscribeTo_DeviceInstanceAdded(secondHandler, 0);
            manager.Verify(m => m.SubscribeTo_DeviceInstanceAdded(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()), Times.Once());

            var added = new DeviceInstanceAddedEventArgs(typeof(object), new DeviceUID(42), "SST 100", "SST", "COM1", "OK", null, null);
            upstream(new SyncSender(), new List<EventArgs> { added });
            Assert.AreSame(added, first[0]);
            Assert.AreSame(added, second[0]);

            hub.UnSubscribeTo_DeviceInstanceAdded(firstHandler);
            manager.Verify(m => m.UnSubscribeTo_DeviceInstanceAdded(It.IsAny<BaseSuperDelegate>()), Times.Never());
            upstream(new SyncSender(), new List<EventArgs> { added });
            Assert.AreEqual(1, first.Count, "an unsubscribed handler gets nothing more");
            Assert.AreEqual(2, second.Count);

            hub.UnSubscribeTo_DeviceInstanceAdded(secondHandler);
            manager.Verify(m => m.UnSubscribeTo_DeviceInstanceAdded(upstream), Times.Once());
            upstream(new SyncSender(), new List<EventArgs> { added });
            Assert.AreEqual(2, second.Count);
        }

        [TestMethod]
        public void DeviceObservations_RoutedBySourceDevice_SwitchDiscards_LastUnsubscribeLeavesDevice()
        {
            var uid = new DeviceUID(7);
            BaseSuperDelegate upstream = null;
            var device = new Mock<IDevice>();
            device.SetupGet(d => d.UID).Returns(uid);
            device.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => upstream = h).Returns(true);
            var hub = new BaseUISubscriptionHub();

            var got = new List<EventArgs>();
            BaseSuperDelegate handler = (s, eas) => got.AddRange(eas);
            hub.SubscribeTo_DeviceObservations(device.Object, handler, 0);

            DeviceObservationEventArgs own = DepthFrom(new DeviceUID(7));
            upstream(new SyncSender(), new List<EventArgs> { DepthFrom(new DeviceUID(8)), own });
            CollectionAssert.AreEqual(new List<EventArgs> { own }, got, "only the subscribed device's observations arrive");

            hub.SubscriptionControl = new SubscriptionControlDictionary { { "Allow_SpecificDeviceObservationsEventHandler", false } };
            upstream(new SyncSender(), new List<EventArgs> { own });
            Assert.AreEqual(1, got.Count, "a switch set to false discards the batch");
            hub.SubscriptionControl["Allow_SpecificDeviceObservationsEventHandler"] = true;
            upstream(new SyncSender(), new List<EventArgs> { own });
            Assert.AreEqual(2, got.Count);

            hub.UnSubscribeTo_DeviceObservations(device.Object, handler);
            device.Verify(d => d.UnSubscribeTo_DeviceObservations(upstream), Times.Once());
        }

        [TestMethod]
        public void UIHub_FrameDeletionNamingTwoFramesReachesEachSubscriberOnce()
        {
            BaseSuperDelegate upstream = null;
            var rfm = new Mock<IReferenceFrameManager>();
            rfm.Setup(r => r.SubscribeTo_ReferenceFrameDeleted(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => upstream = h);
            var hub = new UISubscriptionHub { ReferenceFrameManager = rfm.Object, SubscriptionControl = new SubscriptionControlDictionary() };

            var got = new List<EventArgs>();
            hub.SubscribeTo_ReferenceFrameDeleted((s, eas) => got.AddRange(eas), 0);
            var deleted = new ReferenceFrameDeletedEventArgs(new List<ReferenceFrameUID> { new BeaconDeviceUID(1), new BeaconDeviceUID(2) });
            upstream(new SyncSender(), new List<EventArgs> { deleted });
            CollectionAssert.AreEqual(new List<EventArgs> { deleted }, got);
        }

        [TestMethod]
        public void UIHub_SchedulerConfigSubscriberAfterTheSourceIsSetIsNotified()
        {
            var hub = new UISubscriptionHub { SubscriptionControl = new SubscriptionControlDictionary() };
            var early = new List<EventArgs>();
            // No scheduler config yet: the upstream hook fails and is only logged.
            hub.SubscribeTo_SchedulerConfigChanged((s, eas) => early.AddRange(eas), 0);

            BaseSuperDelegate upstream = null;
            var config = new Mock<ISchedulerConfig>();
            config.Setup(c => c.SubscribeTo_SchedulerConfigChanged(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => upstream = h);
            hub.SchedulerConfig = config.Object;
            var late = new List<EventArgs>();
            hub.SubscribeTo_SchedulerConfigChanged((s, eas) => late.AddRange(eas), 0);

            Assert.IsNotNull(upstream, "the first subscriber after the source is set hooks it");
            var changed = new EventArgs();
            upstream(new SyncSender(), new List<EventArgs> { changed });
            CollectionAssert.AreEqual(new List<EventArgs> { changed }, late);
        }

        [TestMethod]
        public void SubscriptionControlDictionary_OnlyAKeySetToFalseIsNotAllowed()
        {
            var control = new SubscriptionControlDictionary { { "Off", false }, { "On", true } };
            Assert.IsTrue(control.NotAllowed("Off"));
            Assert.IsFalse(control.NotAllowed("On"));
            Assert.IsFalse(control.NotAllowed("Missing"));
        }
    }
}
