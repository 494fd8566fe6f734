/*
 * A Windows Forms control that hosts a WPF combo in an ElementHost and lists the manager's
 * pitch-roll and INS reference frames, sorted by name. Subscribe must be called first: it stores
 * the manager, registers the add, delete and change handlers, and fills the list, because
 * UpdateAttitudeDevicesAvailable reads the manager. Each handler moves itself onto the UI thread
 * and then rebuilds the list when an attitude-device frame is involved. Selection changes in the
 * combo are passed on through SelectedIndexChanged, and UnSubscribe removes the three handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Forms;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.UI.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UIControls
{
	/// <summary>
	/// A wrapper class that exposes a standard general user interface.
	/// </summary>
    public class AttitudeComboControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Set by Subscribe, and left as it is by UnSubscribe.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo cmbAttitude;

        /// <summary>
        /// -1 when no item is selected.
        /// </summary>
        public int SelectedIndex
        {
            get { return this.cmbAttitude.SelectedIndex; }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected item is not an
        /// IDeviceReferenceFrame.
        /// </summary>
        public IDeviceReferenceFrame SelectedItem
        {
            get
            {
                if (this.cmbAttitude.SelectedIndex > -1)
                {
                    return this.cmbAttitude.SelectedItem as IDeviceReferenceFrame;
                }

                return null;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public AttitudeComboControl()
        {
            InitializeComponent();

            this.cmbAttitude.HighlightOnUserModified = false;
            
            // The WPF selection event is passed on to SelectedIndexChanged.
            this.cmbAttitude.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(CmbAttitude_SelectionChangedEvent);
        }

        /// <summary>
        /// This will make the user interface persist for the lifetime of the application (creator dependant)
        /// The lifetime is that of the client process that created the instance, that is, 0 is returned on calls
        /// from other processes which causes the remoting infrastructure of .NET to look to the
        /// WellKnownServiceTypeEntry or ActivatedServiceTypeEntry of this object. At which time the
        /// .NET lifetime manager will be asked for a lease to control the object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        /// <summary>
        /// UpdateAttitudeDevicesAvailable
        /// </summary>
        private void UpdateAttitudeDevicesAvailable(bool maintainSelection)
        {
            IReferenceFrame rfToSelect = null;
            if (maintainSelection == true)
            {
                rfToSelect = (cmbAttitude.SelectedItem == null) ? null : cmbAttitude.SelectedItem as IReferenceFrame;
            }

            // Clearing removes the current selection, which is why it is captured first.
            this.cmbAttitude.Items.Clear();
            if (m_ReferenceFrameManager == null)
            {
                return;
            }

            List<ReferenceFrameUID> uids = m_ReferenceFrameManager.GetAllReferenceFrames();
            List<IReferenceFrame> referenceFrames = new List<IReferenceFrame>();
            // Counts the surface vessel frames seen so far, so that only the first one can supply
            // a candidate.
            int nSRRReferenceFrameIndex = 0;
            foreach (ReferenceFrameUID uid in uids)
            {
                // Only pitch-roll and INS frames are listed, and UIDs the manager cannot resolve
                // to a frame are skipped.
                if ((uid is PitchRollDeviceUID) || (uid is INSDeviceUID))
                {
                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (rf != null)
                    {
                        referenceFrames.Add(rf);
                    }
                }

                if (uid is SurfaceVesselReferenceFrameUID)
                {
                    nSRRReferenceFrameIndex++;
                    if ((rfToSelect == null) && (nSRRReferenceFrameIndex == 1))
                    {
                        // first or only surface vessel
                        IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
                        if (rf != null)
                        {
                            bool trx = false;
                            // The vessel's selected pitch-roll device becomes the candidate only
                            // when the vessel has a transceiver child frame.
                            foreach (ReferenceFrameUID childUID in rf.GetChildren())
                            {
                                if (childUID is TransceiverDeviceUID)
                                {
                                    trx = true;
                                    break;
                                }
                            }

                            if (trx)
                            {
                                DeviceUID pitchRollDeviceUID = rf.GetSelectedPitchRollDeviceUID();
                                if (pitchRollDeviceUID != null)
                                {
                                    rfToSelect = m_ReferenceFrameManager.GetReferenceFrame(pitchRollDeviceUID);
                                }
                            }
                        }
                    }
                    else
                    {
                        // clear selection as more than one surface reference frame
                        rfToSelect = null;
                    }
                }
            }

            // The list is sorted by GetName, so the display order is alphabetical and does not
            // depend on the order the manager returns.
            referenceFrames.Sort(delegate(IReferenceFrame rf1, IReferenceFrame rf2)
            {
                return rf1.GetName().CompareTo(rf2.GetName());
            });

            foreach (IReferenceFrame rf in referenceFrames)
            {
                this.cmbAttitude.Items.Add(rf);
            }

            // Fallback when there is no candidate: a single item is selected automatically,
            // several items leave the selection empty, and an empty list sets nothing.
            if (rfToSelect != null)
            {
                cmbAttitude.SelectedItem = rfToSelect;
            }
            else if (cmbAttitude.Items.Count == 1)
            {
                cmbAttitude.SelectedIndex = 0;
            }
            else if (cmbAttitude.Items.Count > 1)
            {
                cmbAttitude.SelectedIndex = -1;
            }
        }

        #region Event Handling

        /// <summary>
        /// Raised with the WPF combo as sender and the WPF selection arguments as e.
        /// </summary>
        public event EventHandler SelectedIndexChanged = null;

        private void CmbAttitude_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself asynchronously with the same arguments
        /// and returns. On the UI thread it rebuilds the list once for each pitch-roll or INS
        /// addition in the batch.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(this.ReferenceFrameAddedHandler), new Object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameAddedEventArgs rffa = ea as ReferenceFrameAddedEventArgs;
                        if ((rffa.UID is PitchRollDeviceUID) || (rffa.UID is INSDeviceUID))
                        {
                            UpdateAttitudeDevicesAvailable(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// For a normal delete, one rebuild is enough, so the loop stops at the first
        /// attitude-device UID. A delete-all always rebuilds, because any listed frame may be gone.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameDeletedHandler), new Object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        if (ea is ReferenceFrameDeletedEventArgs)
                        {
                            ReferenceFrameDeletedEventArgs rfda = ea as ReferenceFrameDeletedEventArgs;
                            foreach (ReferenceFrameUID uid in rfda.UIDs)
                            {
                                if ((uid is PitchRollDeviceUID) || (uid is INSDeviceUID))
                                {
                                    UpdateAttitudeDevicesAvailable(false);
                                    break;
                                }
                            }
                        }
                        else if (ea is ReferenceFrameDeletedAllEventArgs)
                        {
                            UpdateAttitudeDevicesAvailable(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Rebuilds only when the lowest bit of ModifiedField is set. For example, a value of 3
        /// gives 3 &amp; 1 = 1 and rebuilds, while 2 gives 0 and does not.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameChangedHandler), new Object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs rfca = ea as ReferenceFrameChangedEventArgs;
                        if ((rfca.UID is PitchRollDeviceUID) || (rfca.UID is INSDeviceUID))
                        {
                            long changedProperties = (long)rfca.ModifiedField;
                            if ((changedProperties & 1L) != 0)
                            {
                                UpdateAttitudeDevicesAvailable(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        private void elementHost1_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }

        /// <summary>
        /// Registers the three handlers with the manager and then fills the list, so later events
        /// only need to refresh it.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM)
        {
            m_ReferenceFrameManager = iRFM;

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(this.ReferenceFrameAddedHandler), 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(this.ReferenceFrameDeletedHandler), 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(this.ReferenceFrameChangedHandler), 0);
            }

            UpdateAttitudeDevicesAvailable(false);
        }

        /// <summary>
        /// The manager reference is kept after unsubscribing.
        /// </summary>
        public void UnSubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(this.ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(this.ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(this.ReferenceFrameChangedHandler);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// Designer setup: the ElementHost is anchored on all four sides and hosts the attitude
        /// combo as its child.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.cmbAttitude = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(193, 28);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.ChildChanged += new System.EventHandler<System.Windows.Forms.Integration.ChildChangedEventArgs>(this.elementHost1_ChildChanged);
            this.elementHost1.Child = this.cmbAttitude;
            // 
            // AttitudeComboControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.elementHost1);
            this.Name = "AttitudeComboControl";
            this.Size = new System.Drawing.Size(196, 30);
            this.ResumeLayout(false);
        }

        #endregion
	}
}
