/*
 * Exposes the main process's job, reference-frame, positioning-tree and device operations to the
 * editor's UI through one MarshalByRefObject, so a client in another process calls it through a
 * Remoting proxy. Query and command methods delegate to the injected managers, and most return an
 * empty string, null or false when the manager they need was not supplied. For change
 * notifications, a client's delegate is added to a local forwarding event and the proxy's own
 * handler is registered with the UISubscriptionHub. When the hub delivers a batch of event
 * arguments, the handler unpacks each one and raises the forwarding event, which carries the call
 * back to the client. Dialog methods create WPF windows owned by a Windows Forms form and show
 * them modally.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;

using System.Collections.Generic;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

using Ixmebex.UI;
using Ixmebex.SystemManager;

using Ixmebex.NReferenceFrame;
using Ixmebex.FilterMgr;

using Ixmebex.CommsPortUI;
using Ixmebex.DeviceManager.Interface;

using Ixmebex.Filters;

using Ixmebex.UID;

using global::DeviceManager.Interface;

namespace Ixmebex.UIControls
{
    // Implements the pub/sub pattern, since Remoting doesn't allow pub/sub to 
    // be used across process boundaries.
    //
    // Basically, the forwarding class dervied from MarshalByRefObject
    // contains all the same methods as the event publisher class. Then, when a client
    // attempts to subscribe to a publisher event, the forwarder is instantiated by
    // the client and it subscribes to its own local instance of the publisher.
    public class JobEditorSubscriptionProxy : MarshalByRefObject, IUISubscriptionProxy
    {
        /// <summary>
        /// Forwarding events hold the client delegates. They are raised with a null sender and a
        /// reduced payload (a loaded flag or a tree) in place of the hub's event arguments.
        /// </summary>
        public event JobStateChangedDelegate JobStateChangedForwardingEvent;
        public event JobUIDTreeChangedDelegate JobUIDTreeChangedForwardingEvent;
        public event PositioningTreeChangedDelegate PositioningTreeChangedForwardingEvent;
        
        /// <summary>
        /// Every Subscribe and UnSubscribe method uses the hub directly once its manager check
        /// passes, so the hub must be non-null whenever that manager is set.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub;
		private IReferenceFrameManager m_ReferenceFrameManager;
		private IFilterManager m_FilterManager;
        private IJobFileManager m_JobFileManager;

        private IDeviceProvider m_DeviceProvider;
        private IUserTransactionLog m_UserTransactionLog;
        private IMainUIHost m_MainUIHost;

        private Object m_Lock = new Object();

        /// <summary>
        /// Any manager may be null: most query methods then fall back to a default, and each
        /// subscription method does nothing. The device methods, GetReferenceFramesByType and the
        /// beacon wizard use their object directly, so those objects must be set before those
        /// methods are called.
        /// </summary>
        public JobEditorSubscriptionProxy(UISubscriptionHub hub, IMainUIHost imainui, IReferenceFrameManager iRFM, IFilterManager iFM, IJobFileManager iJFM, IDeviceProvider iDP, IUserTransactionLog log)
        {
            m_UISubscriptionHub = hub;
            m_MainUIHost = imainui;
            m_ReferenceFrameManager = iRFM;
            m_FilterManager = iFM;
            m_JobFileManager = iJFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = log;
        }

        /// <summary>
        /// Returning null gives the Remoting lease an infinite lifetime, so the remote client's
        /// reference does not expire while it sits idle.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public DataObjectUID GetJobUID()
        {
            if (m_JobFileManager != null)
            {
                return m_JobFileManager.GetJobUID();
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string, never null, for a null uid, a missing manager or an unknown
        /// frame.
        /// </summary>
        public string GetReferenceFrameName(ReferenceFrameUID uid)
        {
            string szName = string.Empty;

            if (uid == null)
            {
                return szName;
            }
            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (iRF != null)
                {
                    szName = iRF.GetName();
                }
            }
            return szName;
        }

        public List<ReferenceFrameUID> GetReferenceFramesByType(Type rfType)
        {
            return m_ReferenceFrameManager.GetReferenceFramesByType(rfType);
        }

        /// <summary>
        /// Resolves the frame, then its parent UID, then the parent frame. A break anywhere in that
        /// chain, for example GetParentUID returning null, yields an empty string.
        /// </summary>
        public string GetReferenceFrameParentName(ReferenceFrameUID uid)
        {
            string szParentName = string.Empty;

            if (uid == null)
            {
                return szParentName;
            }
            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (iRF != null)
                {
                    ReferenceFrameUID parentUID = iRF.GetParentUID();
                    if (parentUID != null)
                    {
                        IReferenceFrame iParentRF = m_ReferenceFrameManager.GetReferenceFrame(parentUID);
                        if (iParentRF != null)
                        {
                            szParentName = iParentRF.GetName();
                        }
                    }
                }
            }
            return szParentName;
        }

        public ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid)
        {
            ReferenceFrameUID uidParent = null;

            if (uid == null)
            {
                return uidParent;
            }
            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (iRF != null)
                {
                    uidParent = iRF.GetParentUID();
                }
            }
            return uidParent;
        }

        /// <summary>
        /// Returns only the filtered form of the filter manager's positioning tree, a list of UID
        /// lists, or null when no filter manager was supplied.
        /// </summary>
        public List<List<ReferenceFrameUID>> GetPositioningTree()
        {
            List<List<ReferenceFrameUID>> filteredTree = null;

            if (m_FilterManager != null)
            {
                filteredTree = m_FilterManager.GetPositioningTree().FilteredPositioningTree;
            }
            return filteredTree;
        }

        public BaseUIDTree GetJobUIDTree()
        {
            BaseUIDTree uidTree = null;

            if (m_ReferenceFrameManager != null)
            {
                uidTree = m_ReferenceFrameManager.JobUIDTree;
            }
            return uidTree;
        }

        /// <summary>
        /// True only when the job file manager exists and reports JobState.Loaded. Every other
        /// state, and a missing manager, reads as not loaded.
        /// </summary>
        public bool IsJobLoaded()
        {
            bool bJobLoaded = false;

            if (m_JobFileManager != null)
            {
                bJobLoaded = m_JobFileManager.JobState == JobState.Loaded;
            }
            return bJobLoaded;
        }

        /// <summary>
        /// This overload passes device creation details to the manager. It returns null without
        /// creating anything when no manager was supplied.
        /// </summary>
        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType, CreateNewDeviceInformation cndi)
        {
            ReferenceFrameUID newRefFrameUID = null;

            if (m_ReferenceFrameManager != null)
            {
                newRefFrameUID = m_ReferenceFrameManager.Create(parentUID, refFrameType, cndi);
            }
            return newRefFrameUID;
        }

        /// <summary>
        /// sError is passed by reference so the manager can fill in a reason. Without a manager the
        /// result is false and sError keeps whatever the caller put in it.
        /// </summary>
        public bool CanAddDeviceToVehicle(ReferenceFrameUID parentRefFrame, Type deviceType, ref string sError)
        {
            bool bResult = false;

            if (m_ReferenceFrameManager != null)
            {
                bResult = m_ReferenceFrameManager.CanAddDeviceToVehicle(parentRefFrame, deviceType, ref sError);
            }

            return bResult;
        }

        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType)
        {
            ReferenceFrameUID newRefFrameUID = null;

            if (m_ReferenceFrameManager != null)
            {
                newRefFrameUID = m_ReferenceFrameManager.Create(parentUID, refFrameType);
            }
            return newRefFrameUID;
        }

        public void DeleteReferenceFrame(ReferenceFrameUID uid)
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.DeleteRecursive(uid);
            }
        }

        /// <summary>
        /// Wraps the single uid in a one-element list because the manager's operation takes a
        /// batch.
        /// </summary>
        public void DisableAndDeleteBeacon(ReferenceFrameUID uid)
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.DisableAndDeleteBeacons(new List<ReferenceFrameUID> { uid });
            }
        }

        public void LogUserTransaction(string cmd, string target)
        {
            if (m_UserTransactionLog != null)
            {
                m_UserTransactionLog.LogUserTransaction(cmd, target);
            }
        }

        /// <summary>
        /// Each call adds del to the forwarding event and registers JobStateChangedHandler with the
        /// hub. UnSubscribe reverses both steps, so calls should be paired. Both do nothing when no
        /// job file manager exists.
        /// </summary>
        public void SubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            if (m_JobFileManager != null)
            {
                JobStateChangedForwardingEvent += del;
                m_UISubscriptionHub.SubscribeTo_JobStateChanged(JobStateChangedHandler);
            }
        }

        public void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            if (m_JobFileManager != null)
            {
                JobStateChangedForwardingEvent -= del;
                m_UISubscriptionHub.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
            }
        }

        /// <summary>
        /// Same add-and-register pairing as the job-state subscription, gated on the reference
        /// frame manager.
        /// </summary>
        public void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            if (m_ReferenceFrameManager != null)
            {
                JobUIDTreeChangedForwardingEvent += del;
                m_UISubscriptionHub.SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedHandler);
            }
        }

        public void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            if (m_ReferenceFrameManager != null)
            {
                JobUIDTreeChangedForwardingEvent -= del;
                m_UISubscriptionHub.UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedHandler);
            }
        }

        /// <summary>
        /// Same pairing again, gated on the filter manager and registering
        /// PositioningTreeChangesHandler with the hub.
        /// </summary>
        public void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            if (m_FilterManager != null)
            {
                PositioningTreeChangedForwardingEvent += del;
                m_UISubscriptionHub.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
        }

        public void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            if (m_FilterManager != null)
            {
                PositioningTreeChangedForwardingEvent -= del;
                m_UISubscriptionHub.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
        }

        /// <summary>
        /// Observation subscriptions are accepted and ignored: no delegate is stored and no
        /// observation data is ever forwarded through this proxy.
        /// </summary>
        public void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss, double dMaxDataRateHertz)
        {
        }

        public void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss)
        {
        }

        // Subscription methods
        public void JobStateChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            // The hub hands over a batch, and each item raises the forwarding event once: true
            // when the state is LOADED, false for any other state. An item that is not
            // JobStateChangedEventArgs casts to null and its State access throws; that exception
            // is logged, so the remaining items are still forwarded.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    JobStateChangedEventArgs e = ea as JobStateChangedEventArgs;
                    if (JobStateChangedForwardingEvent != null)
                    {
                        JobStateChangedForwardingEvent(null, (e.State == JobState.Loaded));
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        public void JobUIDTreeChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            // Forwards each batch item's BaseUIDTree. A failure in one item, including a remote
            // client delegate throwing, is logged and the loop continues.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    JobUIDTreeChangedEventArgs e = ea as JobUIDTreeChangedEventArgs;
                    if (JobUIDTreeChangedForwardingEvent != null)
                    {
                        JobUIDTreeChangedForwardingEvent(null, e.BaseUIDTree);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        public void PositioningTreeChangesHandler(Object sender, IList<EventArgs> eaList)
        {
            // Forwards each item's filtered positioning tree, with the same per-item logging as
            // the other handlers.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    PositioningTreeChangedEventArgs e = ea as PositioningTreeChangedEventArgs;
                    if (PositioningTreeChangedForwardingEvent != null)
                    {
                       PositioningTreeChangedForwardingEvent(null, e.FilteredPositioningTree);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Device queries forward directly to m_DeviceProvider and return its lists unchanged.
        /// </summary>
        public List<DeviceTypeInformation> GetAvailableDevices(Type deviceType)
        {
            return m_DeviceProvider.GetAvailableDeviceForType(deviceType);
        }

        public List<IDevice> GetDeviceList()
        {
            return m_DeviceProvider.GetDeviceList();
        }

        public List<IDevice> GetDevicesByType(Type deviceType)
        {
            return m_DeviceProvider.GetDevicesByType(deviceType);
        }

        /// <summary>
        /// bStricltySuperior is passed through as is; its meaning is decided by the device
        /// provider.
        /// </summary>
        public bool CheckMaxNbOfBeacons(bool bStricltySuperior)
        {
            return m_DeviceProvider.CheckMaxNbOfBeacons(bStricltySuperior);
        }

        public void InvokeBeaconTableWithAddBeaconWizard(ReferenceFrameUID suggestedParentUID)
        {
            m_MainUIHost.InvokeBeaconTableWithAddBeaconWizard(suggestedParentUID);
        }

        public IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid)
        {
            IReferenceFrame rf = null;

            if (uid != null && m_ReferenceFrameManager != null)
            {
                rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
            }
            return rf;
        }

        /// <summary>
        /// Makes the WinForms form the native owner of the WPF window through its handle, so the
        /// window stays above the form and is minimised with it.
        /// </summary>
        private void SetOwner(Form ownerForm, System.Windows.Window window)
        {
            WindowInteropHelper wih = new WindowInteropHelper(window);
            wih.Owner = ownerForm.Handle;
        }

        /// <summary>
        /// Sets the owner before ShowDialog so the modal window is tied to the form. It hands the
        /// dialog the shared device provider, frame manager and log, then blocks until the window
        /// closes.
        /// </summary>
        public void InvokeAddDeviceWindow(Form formOwner, ReferenceFrameUID parentUID, Type suggestedDeviceType)
        {
            AddDeviceWindow adw = new AddDeviceWindow();
            SetOwner(formOwner, adw);
            adw.Initialize(m_DeviceProvider, m_ReferenceFrameManager, m_UserTransactionLog, parentUID, suggestedDeviceType);
            adw.ShowDialog();
        }
    }
}
