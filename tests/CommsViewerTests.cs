/*
 * Tests of the comms viewer as far as it runs under Mono. Its window, tabs and FastCommsView
 * hold WPF combos in ElementHosts, which Mono cannot load, so the feed is tested instead: each tab
 * subscribes to its device's comms through the UI subscription hub, which registers once on
 * the device however many tabs watch it, routes each batch by the UID it carries and lets go of
 * the device only when the last tab leaves. Also the enum-description lookups that the view's
 * source and highlight combos are filled and read back through (Conversion).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class CommsViewerTests
    {
        [TestMethod]
        public void Hub_FeedsEachTabItsDevicesCommsThroughOneDeviceRegistration()
        {
            var uid = new HeadingDeviceUID(7);
            BaseSuperDelegate deviceSide = null;
            var device = new Mock<IDevice>();
            device.SetupGet(d => d.UID).Returns(uid);
            device.Setup(d => d.SubscribeTo_DeviceCommunications(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                  .Callback<BaseSuperDelegate, long>((del, rate) => deviceSide = del).Returns(true);

            var hub = new BaseUISubscriptionHub();
            var tab1 = new List<DataComms>();
            var tab2 = new List<DataComms>();
            var delivered = new CountdownEvent(2);
            BaseSuperDelegate handler1 = (s, l) => Collect(l, tab1, delivered);
            BaseSuperDelegate handler2 = (s, l) => Collect(l, tab2, delivered);
            hub.SubscribeTo_DeviceCommunications(device.Object, handler1, 0L);
            hub.SubscribeTo_DeviceCommunications(device.Object, handler2, 0L);
            device.Verify(d => d.SubscribeTo_DeviceCommunications(It.IsAny<BaseSuperDelegate>(), 0L), Times.Once());

            var line = new DataComms(PCInstrumentTime.Now, Encoding.ASCII.GetBytes("$HEHDT,123.4,T\r\n"), DataComms.CommsType.Raw, DataComms.DataCommsDirection.Inbound, 42);
            var other = new DataComms(PCInstrumentTime.Now, Encoding.ASCII.GetBytes("OTHER"), DataComms.CommsType.Raw, DataComms.DataCommsDirection.Inbound, 43);
            deviceSide(device.Object, new List<EventArgs>
            {
                new DeviceCommunicationEventArgs(new HeadingDeviceUID(8), new[] { other }, false),
                new DeviceCommunicationEventArgs(uid, new[] { line }, false),
            });

            Assert.IsTrue(delivered.Wait(5000));
            Thread.Sleep(200);
            CollectionAssert.AreEqual(new[] { line }, tab1);
            CollectionAssert.AreEqual(new[] { line }, tab2);
            Assert.AreEqual(42, tab1[0].Sequence);

            hub.UnSubscribeTo_DeviceCommunications(device.Object, handler1);
            device.Verify(d => d.UnSubscribeTo_DeviceCommunications(It.IsAny<BaseSuperDelegate>()), Times.Never());
            hub.UnSubscribeTo_DeviceCommunications(device.Object, handler2);
            device.Verify(d => d.UnSubscribeTo_DeviceCommunications(deviceSide), Times.Once());
        }

        static void Collect(IList<EventArgs> batch, List<DataComms> into, CountdownEvent delivered)
        {
            lock (into)
            {
                foreach (EventArgs ea in batch)
                {
                    into.AddRange(((DeviceCommunicationEventArgs)ea).GetDataPayload());
                }
            }
            delivered.Signal();
        }

        [TestMethod]
        public void Conversion_ListsComboItemsInDeclarationOrderAndMapsThemBack()
        {
            CollectionAssert.AreEqual(new[] { "Raw", "Decoded", "Observation" },
                Conversion.GetDescriptionAttributesFromEnumType(typeof(FastCommsView.SourceFormat)));
            Assert.AreEqual(FastTextCore.HighlightFormat.SearchText,
                Conversion.GetEnumFromDescriptionAttribute(typeof(FastTextCore.HighlightFormat), "User Text ►"));
            Assert.IsNull(Conversion.GetEnumFromDescriptionAttribute(typeof(FastCommsView.SourceFormat), ""));
            Assert.AreEqual("Decoded", Conversion.GetDescriptionAttributeFromEnumValue(FastCommsView.SourceFormat.Decoded));
        }
    }
}
