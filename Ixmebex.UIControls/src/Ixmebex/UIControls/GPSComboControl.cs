/*
 * Hosts a WPF ProteusCombo inside a Windows Forms control and fills it with the reference frames
 * of position devices, taken from an IReferenceFrameManager. Subscribe stores the manager, hooks
 * its added, deleted and changed notifications, and builds the list once. After that, each
 * notification that concerns a position device rebuilds the whole list through
 * UpdateGPSDevicesAvailable on the UI thread. The rebuild sorts frames by name and picks a default
 * selection, and selection changes in the inner combo are passed on through SelectedIndexChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class GPSComboControl : UserControl
    {
        /// <summary>
        /// Set only by Subscribe, and UpdateGPSDevicesAvailable reads it without a check, so the
        /// list can be built only after Subscribe has run with a manager.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;

        private IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// WPF element hosted by elementHost1. Its Items hold IReferenceFrame objects rather than
        /// names.
        /// </summary>
        private ProteusCombo cmbGPS;

        #region Const

        #endregion

        #region Properties
        
        /// <summary>
        /// Mirrors the inner combo's index. -1 means nothing is selected, which the rebuild leaves
        /// whenever two or more devices are listed and no item is kept.
        /// </summary>
        public int SelectedIndex
        {
            get { return cmbGPS.SelectedIndex; }
        }

        /// <summary>
        /// Null when nothing is selected, and also when the selected frame does not implement
        /// IDeviceReferenceFrame, because the as cast yields null on a mismatch.
        /// </summary>
        public IDeviceReferenceFrame SelectedItem
        {
            get 
            {
                if (cmbGPS.SelectedIndex > -1)
                {
                    return cmbGPS.SelectedItem as IDeviceReferenceFrame;
                }
                
                return null;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised with the inner combo as sender and the WPF SelectionChangedEventArgs as
        /// arguments, not with this control as sender.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        #endregion

        public GPSComboControl()
        {
            // InitializeComponent creates cmbGPS, so it must run before the combo is configured
            // and its event is hooked.
            InitializeComponent();

            cmbGPS.HighlightOnUserModified = false;

            //Subscribe to events
            cmbGPS.SelectionChangedEvent += CmbGPS_SelectionChangedEvent;
        }

        /// <summary>
        /// By overriding this returning null means the control lives forever
        /// </summary>
        public override System.Object InitializeLifetimeService()
        {
            return null;
        }

        #region Helper functions
        /// <summary>
        /// Rebuilds the combo from scratch: it reads the current item if maintainSelection is true,
        /// clears Items, collects the frame of every position device the manager knows, sorts them
        /// by name and adds them back. A kept item is reselected, or the first entry is taken when
        /// the combo no longer holds it. Without a kept item, 1 device gives index 0, 3 devices
        /// give -1 so the operator has to choose, and 0 devices leave the cleared combo empty.
        /// </summary>
        private void UpdateGPSDevicesAvailable(bool maintainSelection)
        {
            IReferenceFrame selectedDeviceRef = null;

            if (maintainSelection)
            {
                selectedDeviceRef = this.cmbGPS.SelectedItem == null ? null : cmbGPS.SelectedItem as IReferenceFrame;
            }

            // Clearing drops the current selection, which is why the kept item is read before this
            // step.
            this.cmbGPS.Items.Clear();
            if (m_ReferenceFrameManager == null)
            {
                return;
            }

            //Get all available reference frames.  
            List<ReferenceFrameUID> allReferenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();

            List<IReferenceFrame> availableRFs = new List<IReferenceFrame>();

            foreach (var item in allReferenceFrames)
            {
                // Exact type comparison, so a subclass of PositionDeviceUID is not listed, unlike
                // the is checks in the heading control.
                if (item.GetType() == typeof(PositionDeviceUID))
                {
                    PositionDeviceUID uid = item as PositionDeviceUID;

                    if (uid != null)
                    {
                        IReferenceFrame rf = this.m_ReferenceFrameManager.GetReferenceFrame(uid);

                        // Frames the manager cannot resolve are skipped, so no null entries reach
                        // the combo.
                        if (rf != null)
                        {
                            availableRFs.Add(rf);
                        }

                    }
                }
            }

            // Order by the device name
            availableRFs.Sort((rf1, rf2) => rf1.GetName().CompareTo(rf2.GetName()));

            // Items are added after sorting, so the combo shows frames in the order given by
            // comparing their GetName values, e.g. Aft GPS before Bow GPS.
            foreach (IReferenceFrame rf in availableRFs)
            {
                this.cmbGPS.Items.Add(rf);
            }

            // The kept frame is looked up in the fresh list. If the combo does not hold it,
            // SelectedItem stays null and the first entry is selected instead.
            if (selectedDeviceRef != null)
            {
                cmbGPS.SelectedItem = selectedDeviceRef;

                if (cmbGPS.SelectedItem == null && cmbGPS.Items.Count > 0)
                {
                    cmbGPS.SelectedIndex = 0;
                }
            }
            else
            {
                if (cmbGPS.Items.Count == 1)
                {
                    cmbGPS.SelectedIndex = 0;
                }
                else if (cmbGPS.Items.Count > 0)
                {
                    cmbGPS.SelectedIndex = -1;
                }
            }
        }

        private void CmbGPS_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.SelectedIndexChanged?.Invoke(sender, e);
        }

        #endregion

        #region Event Handler Callback

        /// <summary>
        /// Off the UI thread this queues itself again through FormHelper.BeginInvoke and returns at
        /// once, so the rebuild always runs on the control's thread. Each added position device in
        /// the batch triggers a full rebuild, so a batch adding three devices rebuilds three times.
        /// Exceptions are logged and not passed back to the manager.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameAddedEventArgs rfAddEa = ea as ReferenceFrameAddedEventArgs;
                        
                        if (rfAddEa.UID is PositionDeviceUID)
                        {
                            UpdateGPSDevicesAvailable(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// A deletion event rebuilds once if any of its UIDs is a position device, and the break
        /// ends the scan of that event. A delete-all event always rebuilds, whatever it removed.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameDeletedEventArgs rfDelEa = ea as ReferenceFrameDeletedEventArgs;
                        ReferenceFrameDeletedAllEventArgs rfDelAllEa = ea as ReferenceFrameDeletedAllEventArgs;

                        if (rfDelEa != null)
                        {
                            foreach (ReferenceFrameUID uid in rfDelEa.UIDs)
                            {
                                if (uid is PositionDeviceUID)
                                {
                                    UpdateGPSDevicesAvailable(false);
                                    break;
                                }
                            }
                        }
                        else if (rfDelAllEa != null)
                        {
                            UpdateGPSDevicesAvailable(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only changes whose ModifiedField has the Observables bit set cause a rebuild. A change
        /// to any other field of a position device leaves the list as it is.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs rfChangeEa = ea as ReferenceFrameChangedEventArgs;

                        if (rfChangeEa.UID is PositionDeviceUID && (rfChangeEa.ModifiedField & ReferenceFramePropertyField.Observables) != 0)
                        {
                            UpdateGPSDevicesAvailable(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The manager is stored before the handlers are hooked and the list is built, because both
        /// the handlers and the rebuild read the field.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM)
        {
            m_ReferenceFrameManager = iRFM;

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            }

            UpdateGPSDevicesAvailable(false);
        }

        /// <summary>
        /// Detaches the same three handlers but leaves the field set and the combo contents as they
        /// are.
        /// </summary>
        public void UnSubscribe()
        {
            // Unsubscribe from all events
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }
        }

        #endregion

        private void elementHost1_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }

        /// <summary>
        /// The designer container is released only when called with disposing true, not from the
        /// finalizer path, and then the base class disposes the hosted controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Anchoring elementHost1 on all four sides makes the hosted combo stretch with this
        /// control. Layout is suspended while the parts are set up.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.cmbGPS = new ProteusCombo();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(193, 28);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.ChildChanged += new EventHandler<System.Windows.Forms.Integration.ChildChangedEventArgs>(this.elementHost1_ChildChanged);
            this.elementHost1.Child = this.cmbGPS;
            // 
            // GPSComboControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.elementHost1);
            this.Name = "GPSComboControl";
            this.Size = new System.Drawing.Size(196, 30);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
