/*
 * Hosts a WPF ProteusCombo inside a Windows Forms control and lists the reference frames that can
 * supply heading, taken from an IReferenceFrameManager. Subscribe stores the manager, hooks its
 * added, deleted and changed notifications, and builds the list. Notifications about heading,
 * pitch-roll or INS devices then rebuild it on the UI thread through
 * UpdateHeadingDevicesAvailable. The rebuild also looks at surface vessel frames, so that when
 * exactly one vessel exists and it carries a transceiver, that vessel's chosen heading device is
 * preselected. Selection changes are passed on through SelectedIndexChanged, and UnSubscribe
 * detaches the handlers.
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
    public class HeadingComboControl : UserControl
    {
        /// <summary>
        /// Set only by Subscribe. The rebuild reads it without a check, so Subscribe must run with
        /// a manager first.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;

        private IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// WPF element hosted by elementHost1. Its Items hold IReferenceFrame objects.
        /// </summary>
        private ProteusCombo cmbHeading;

        #region Const

        #endregion

        #region Properties
        
        /// <summary>
        /// Mirrors the inner combo's index, where -1 means no device is chosen.
        /// </summary>
        public int SelectedIndex
        {
            get { return cmbHeading.SelectedIndex; }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected frame does not implement
        /// IDeviceReferenceFrame.
        /// </summary>
        public IDeviceReferenceFrame SelectedItem
        {
            get 
            {
                if (cmbHeading.SelectedIndex > -1)
                {
                    return cmbHeading.SelectedItem as IDeviceReferenceFrame;
                }
                
                return null;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised with the inner combo as sender and the WPF SelectionChangedEventArgs as
        /// arguments.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        #endregion

        public HeadingComboControl()
        {
            // InitializeComponent creates cmbHeading, so it must run before the combo is
            // configured and hooked.
            InitializeComponent();

            cmbHeading.HighlightOnUserModified = false;

            //Subscribe to events
            cmbHeading.SelectionChangedEvent += CmbHeading_SelectionChangedEvent;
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
        /// Rebuilds the combo from scratch. Heading devices are always listed, while pitch-roll and
        /// INS devices are listed only when their device reports IPitchRollHeadingObs or
        /// IHeadingObs. In the same pass, surface vessel frames are examined to choose a default
        /// device. The frames are then sorted by name, added, and the selection is applied.
        /// </summary>
        private void UpdateHeadingDevicesAvailable(bool maintainSelection)
        {
            IReferenceFrame selectedDeviceRef = null;

            if (maintainSelection)
            {
                selectedDeviceRef = this.cmbHeading.SelectedItem == null ? null : cmbHeading.SelectedItem as IReferenceFrame;
            }

            // Clearing drops the current selection, so the kept item is read before this step.
            this.cmbHeading.Items.Clear();
            if (m_ReferenceFrameManager == null)
            {
                return;
            }

            //Get all available reference frames.  
            List<ReferenceFrameUID> allReferenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();

            List<IReferenceFrame> availableRFs = new List<IReferenceFrame>();

            // Counts surface vessel frames seen so far. A preselection is taken only from the
            // first vessel, and any further vessel cancels it.
            int vesselCount = 0;

            foreach (var item in allReferenceFrames)
            {
                // Uses is, so subclasses of HeadingDeviceUID are listed too, and the checks below
                // run for every item rather than stopping at the first match.
                if (item is HeadingDeviceUID)
                {
                    HeadingDeviceUID uid = item as HeadingDeviceUID;

                    if (uid != null)
                    {
                        IReferenceFrame rf = this.m_ReferenceFrameManager.GetReferenceFrame(uid);
                        if (rf != null)
                        {
                            availableRFs.Add(rf);
                        }
                    }
                }

                if (item is PitchRollDeviceUID)
                {
                    PitchRollDeviceUID uid = item as PitchRollDeviceUID;

                    if (uid != null)
                    {
                        IReferenceFrame rf = this.m_ReferenceFrameManager.GetReferenceFrame(uid);
                        // The device is fetched only for its observable types. A pitch-roll unit
                        // that reports attitude without a heading observable is left out of the
                        // list.
                        HashSet<System.Type> availableObs = m_ReferenceFrameManager.GetDevice(uid).GetDeviceObservables();

                        if (rf != null)
                        {
                            if (availableObs.Contains(typeof(Observations.IPitchRollHeadingObs)) || availableObs.Contains(typeof(Observations.IHeadingObs)))
                            {
                                availableRFs.Add(rf);
                            }
                        }
                    }
                }

                // Same observable test as for pitch-roll devices.
                if (item is INSDeviceUID)
                {
                    INSDeviceUID uid = item as INSDeviceUID;

                    if (uid != null)
                    {
                        IReferenceFrame rf = this.m_ReferenceFrameManager.GetReferenceFrame(uid);
                        HashSet<System.Type> availableObs = m_ReferenceFrameManager.GetDevice(uid).GetDeviceObservables();

                        if (rf != null)
                        {
                            if (availableObs.Contains(typeof(Observations.IPitchRollHeadingObs)) || availableObs.Contains(typeof(Observations.IHeadingObs)))
                            {
                                availableRFs.Add(rf);
                            }
                        }
                    }
                }

                // One vessel with a transceiver child preselects the heading device that the
                // vessel frame names. For example, one vessel with a beacon whose heading device
                // is Gyro B selects Gyro B even though Gyro A sorts first. The else branch runs
                // for a second or later vessel, or for a vessel met while a device is already
                // held, and drops that device, so with two vessels nothing is preselected.
                if (item is SurfaceVesselReferenceFrameUID)
                {
                    vesselCount++;

                    if (selectedDeviceRef == null && vesselCount == 1)
                    {
                        // Only have one SV RF defined. Maybe preselect heading device
                        // ONLY if this vessel has a beacon
                        IReferenceFrame svRF = this.m_ReferenceFrameManager.GetReferenceFrame(item);

                        if (svRF != null)
                        {
                            bool bHasTxChild = false;

                            // Any TransceiverDeviceUID among the vessel's direct children counts,
                            // and the scan stops at the first one.
                            foreach (ReferenceFrameUID childUID in svRF.GetChildren())
                            {
                                if (childUID is TransceiverDeviceUID)
                                {
                                    bHasTxChild = true;
                                    break;
                                }
                            }

                            if (bHasTxChild)
                            {
                                // OK - this is a SVRF with a beacon
                                ReferenceFrameUID headingUID = svRF.GetSelectedHeadingDeviceUID();

                                // A vessel with no chosen heading device leaves nothing
                                // preselected.
                                if (headingUID != null)
                                {
                                    selectedDeviceRef = this.m_ReferenceFrameManager.GetReferenceFrame(headingUID);
                                }
                            }
                        }
                    }
                    else
                    {
                        selectedDeviceRef = null;
                    }
                }
            }

            // Order by the device name
            availableRFs.Sort((rf1, rf2) => rf1.GetName().CompareTo(rf2.GetName()));

            // Items are added after sorting, so the combo shows devices in the order given by
            // comparing their GetName values.
            foreach (IReferenceFrame rf in availableRFs)
            {
                this.cmbHeading.Items.Add(rf);
            }

            // If the held frame is not among the listed items, for example a pitch-roll unit
            // without a heading observable, SelectedItem stays null and the first entry is
            // selected instead.
            if (selectedDeviceRef != null)
            {
                cmbHeading.SelectedItem = selectedDeviceRef;

                if (cmbHeading.SelectedItem == null && cmbHeading.Items.Count > 0)
                {
                    cmbHeading.SelectedIndex = 0;
                }
            }
            else
            {
                // With no held device, one entry is selected automatically, two or more leave
                // index -1, and an empty list stays empty.
                if (cmbHeading.Items.Count == 1)
                {
                    cmbHeading.SelectedIndex = 0;
                }
                else if (cmbHeading.Items.Count > 1)
                {
                    cmbHeading.SelectedIndex = -1;
                }
            }
        }

        private void CmbHeading_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.SelectedIndexChanged?.Invoke(sender, e);
        }

        #endregion

        #region Event Handler Callback

        /// <summary>
        /// Off the UI thread this queues itself again through FormHelper.BeginInvoke and returns,
        /// so the rebuild always runs on the control's thread. Every added heading, pitch-roll or
        /// INS device in the batch triggers its own full rebuild. Exceptions are logged and not
        /// passed back to the manager.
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
                        
                        if (rfAddEa.UID is HeadingDeviceUID || rfAddEa.UID is PitchRollDeviceUID || rfAddEa.UID is INSDeviceUID)
                        {
                            UpdateHeadingDevicesAvailable(false);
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
        /// A deletion event rebuilds once if any of its UIDs is a heading, pitch-roll or INS
        /// device, with the break ending that event's scan. A delete-all event always rebuilds.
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
                                if (uid is HeadingDeviceUID || uid is PitchRollDeviceUID || uid is INSDeviceUID)
                                {
                                    UpdateHeadingDevicesAvailable(false);
                                    break;
                                }
                            }
                        }
                        else if (rfDelAllEa != null)
                        {
                            UpdateHeadingDevicesAvailable(false);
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
        /// The Observables bit matters because whether a pitch-roll or INS device is listed depends
        /// on its observables. A change to any other field leaves the list untouched.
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
                        if (rfChangeEa.UID is HeadingDeviceUID || rfChangeEa.UID is PitchRollDeviceUID || rfChangeEa.UID is INSDeviceUID)
                        {
                            // Only if field has changed
                            if ((rfChangeEa.ModifiedField & ReferenceFramePropertyField.Observables) != 0)
                            {
                                UpdateHeadingDevicesAvailable(false);
                            }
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
        /// read the field.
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

            UpdateHeadingDevicesAvailable(false);
        }

        /// <summary>
        /// Detaches the three handlers but keeps the field and leaves the list as it is.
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
        /// The designer container is released only when disposing is true, and then the base class
        /// disposes the hosted controls.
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
        /// control while layout is suspended during setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.cmbHeading = new ProteusCombo();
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
            this.elementHost1.Child = this.cmbHeading;
            // 
            // HeadingComboControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.elementHost1);
            this.Name = "HeadingComboControl";
            this.Size = new System.Drawing.Size(196, 30);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
