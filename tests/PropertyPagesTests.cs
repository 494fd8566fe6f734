/*
 * Property pages on a real reference-frame manager and device manager: the container,
 * subscribed as the main window does, applies the device settings its pages queued through the
 * device manager, which sets them on the device, and saves the job (of two sets queued for one
 * device the first counts); its masker disables its controls and gives them back their states. (Every page's constructor sets the WPF combo colours, so under Mono no page opens:
 * the pages and UpdatePropertyViewToReflect's choice of pages are read through.)
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.UIPropertyControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Tests
{
    [TestClass]
    public class PropertyPagesTests
    {
        private const string Port = "UDP Tx Unicast 127.0.0.1:45011 Rx Unicast 127.0.0.1:45012";

        [TestMethod]
        public void PropertyContainer_Apply_FirstQueuedSettingReachesDeviceAndJobIsSaved()
        {
            // The property controller is one per process, bound to the first device manager made:
            // this test's manager gets its own, as the program's only manager would.
            typeof(Ixmebex.DeviceInterfaces.DevicePropertyController).GetField("_singletonInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID subject = rfm.GetAllReferenceFrames().First(uid => uid is VehicleReferenceFrameUID);
            DeviceManagerCore manager = new DeviceManagerCore(null, null);
            Mock<ISystemManagerCore> systemManager = new Mock<ISystemManagerCore> { DefaultValue = DefaultValue.Mock };
            Mock<IJobFileManager> jobFiles = new Mock<IJobFileManager>();
            systemManager.Setup(s => s.GetJobFileManager()).Returns(jobFiles.Object);
            try
            {
                IDevice device = Alr(manager);
                using (PropertyContainer container = Subscribed(rfm, manager, systemManager))
                {
                    container.UID = subject;
                    ALRProperties disable = (ALRProperties)device.GetPropertiesCopy();
                    disable.ALREnabled = false;
                    QueuingPage.Queue(disable);
                    QueuingPage.Queue((ALRProperties)device.GetPropertiesCopy());

                    typeof(PropertyContainer).GetMethod("m_ApplyButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(container, new object[] { container, EventArgs.Empty });

                    WaitUntil(() => !((ALRProperties)device.GetPropertiesCopy()).ALREnabled);
                    jobFiles.Verify(j => j.SaveJobAsync(), Times.Once());
                }
            }
            finally
            {
                manager.Shutdown();
            }
        }

        [TestMethod]
        public void PropertyContainer_Masker_DisablesControlsAndRestoresTheirStates()
        {
            using (PropertyContainer container = Subscribed(NewJob(), new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object, new Mock<ISystemManagerCore> { DefaultValue = DefaultValue.Mock }))
            {
                Control apply = Field<Control>(container, "m_ApplyButton");
                Control close = Field<Control>(container, "m_CloseButton");
                Assert.IsFalse(apply.Enabled);
                Assert.IsTrue(close.Enabled);

                container.EnableMasker(true);
                Assert.IsFalse(close.Enabled);

                container.EnableMasker(false);
                Assert.IsTrue(close.Enabled);
                Assert.IsFalse(apply.Enabled);
            }
        }

        private class QueuingPage : PropertyBase
        {
            public static void Queue(DeviceProperties properties)
            {
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties> { properties });
            }
        }

        private static ReferenceFrameManager NewJob()
        {
            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            return rfm;
        }

        private static IDevice Alr(IDeviceProvider provider)
        {
            DeviceUID uid = provider.CreateDevice(typeof(AlarmReportDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.NMEA_AlarmReport), Port, "", false), "ALR 1");
            IDevice device = provider.GetDevice(uid);
            Assert.IsTrue(((ALRProperties)device.GetPropertiesCopy()).ALREnabled);
            return device;
        }

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(20);
            }
            Assert.IsTrue(condition());
        }

        private static PropertyContainer Subscribed(ReferenceFrameManager rfm, IDeviceProvider provider, Mock<ISystemManagerCore> systemManager)
        {
            UISubscriptionHub hub = new UISubscriptionHub { SystemManager = systemManager.Object, ReferenceFrameManager = rfm, SubscriptionControl = new SubscriptionControlDictionary() };
            PropertyContainer container = new PropertyContainer();
            container.Subscribe(rfm, new Mock<IGeodesyManager>().Object, new Mock<Ixmebex.FilterMgr.IFilterManager>().Object, provider, systemManager.Object,
                new Mock<IScheduler> { DefaultValue = DefaultValue.Mock }.Object, hub, new Mock<IMainUIHost> { DefaultValue = DefaultValue.Mock }.Object,
                new Mock<IUserTransactionLog>().Object, new Mock<ITrackerCore> { DefaultValue = DefaultValue.Mock }.Object);
            return container;
        }

        private static T Field<T>(object owner, string sName)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(sName);
        }
    }
}
