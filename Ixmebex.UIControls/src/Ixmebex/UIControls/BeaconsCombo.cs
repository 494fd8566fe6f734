/*
 * Shows the beacon reference frames held by a reference frame manager in a WPF combo box that sits
 * inside a Windows Forms user control. Subscribe stores the manager, hooks its added, deleted and
 * changed notifications, and fills the list. Each handler moves to the UI thread and rebuilds the
 * list only when a beacon is involved. Every rebuild goes through UpdateTranspondersAvailable,
 * which reads the whole set from the manager again, sorts it by name and then restores or picks a
 * selection. Selection changes in the inner combo are passed on through two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIControls
{
	public class BeaconsCombo : UserControl
	{
        /// <summary>
        /// Returns -1 when nothing is selected.
        /// </summary>
        public int SelectedIndex	 { get { return cmbBeacons.SelectedIndex; } }

		/// <summary>
		/// Affects only later rebuilds that have no selection to keep. A rebuild whose kept beacon
		/// has vanished still falls back to index 0.
		/// </summary>
		public void DontSelectDefault()
        {
            m_bSelectDefault = false;
            cmbBeacons.SelectedIndex = -1;
        }

        IReferenceFrameManager m_ReferenceFrameManager = null;

        private IContainer components = null;
        private ElementHost elementHost1;
        private ProteusCombo cmbBeacons;

        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// When true, a rebuild with nothing to restore selects the first beacon.
        /// </summary>
        bool m_bSelectDefault = true;
		public BeaconsCombo()
		{
			InitializeComponent();
            cmbBeacons.HighlightOnUserModified = false;
            cmbBeacons.SelectionChangedEvent += CmbBeacons_SelectionChangedEvent;
		}


        public delegate void SelectedTransponderHandler(IReferenceFrame transponderRF);
        public event SelectedTransponderHandler SelectedTransponderChanged;
        /// <summary>
        /// Sends null to SelectedTransponderChanged when the selection is empty.
        /// SelectedIndexChanged receives the inner combo's sender and WPF event args unchanged.
        /// </summary>
        private void CmbBeacons_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (SelectedTransponderChanged != null)
            {
                if (cmbBeacons.SelectedItem == null)
                {
                    SelectedTransponderChanged(null);
                }
                else
                {
                    SelectedTransponderChanged(cmbBeacons.SelectedItem as IReferenceFrame);
                }
            }
            SelectedIndexChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns null both when nothing is selected and when the selected item is not an
        /// IDeviceReferenceFrame.
        /// </summary>
        public IDeviceReferenceFrame SelectedItem
        { 
            get { if (cmbBeacons.SelectedIndex > -1) return cmbBeacons.SelectedItem as IDeviceReferenceFrame; return null; } 
        }

        /// <summary>
        /// Needs m_ReferenceFrameManager, which Subscribe sets, because the list is always rebuilt
        /// from the manager rather than edited in place.
        /// </summary>
        private void UpdateTranspondersAvailable(bool maintainSelection)
        {
            // The old selection is read before the items are cleared, because clearing removes the
            // item it refers to.
            IReferenceFrame existingSelection = null;
            if (maintainSelection)
            {
                existingSelection = cmbBeacons.SelectedItem == null ? null : cmbBeacons.SelectedItem as IReferenceFrame;
            }


            cmbBeacons.Items.Clear();
            if (m_ReferenceFrameManager == null)
            {
                return;
            }
            var rfUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
            List<IReferenceFrame> rfs = new List<IReferenceFrame>();
            foreach (var rfUID in rfUIDs)
            {
                // Only UIDs whose runtime type is exactly BeaconDeviceUID are listed. The handlers
                // below test with is, which also accepts derived types.
                if (rfUID.GetType() == typeof(BeaconDeviceUID))
                {
                    var castedRFUID = rfUID as BeaconDeviceUID;
                    if (castedRFUID != null)
                    {
                        var rf = m_ReferenceFrameManager.GetReferenceFrame(castedRFUID);
                        if (rf != null)
                        {
                            rfs.Add(rf);
                        }
                    }
                }
            }

            // Orders the beacons by the value GetName returns, so renames can move an entry; that
            // is why the changed handler rebuilds on name changes.
            rfs.Sort((IReferenceFrame rf1, IReferenceFrame rf2) => { return rf1.GetName().CompareTo(rf2.GetName()); });
            foreach (var rf in rfs)
            {
                cmbBeacons.Items.Add(rf);
            }

            if (existingSelection != null)
            {
                cmbBeacons.SelectedItem = existingSelection;
                // If the old beacon is not among the new items, for example after it was deleted,
                // the selection stays null and the first entry is taken whatever m_bSelectDefault
                // says.
                if (cmbBeacons.SelectedItem == null && cmbBeacons.Items.Count > 0)
                {
                    cmbBeacons.SelectedIndex = 0;
                }
            }
            else
            {
                if (cmbBeacons.Items.Count > 0 && m_bSelectDefault) cmbBeacons.SelectedIndex = 0;
            }
        }



        public override Object InitializeLifetimeService()
        {
            // Ensure this class lives forever, or as a minimum as long as
            // any derived classes none null reference points still exist.
            return null;
        }

        public void ForcePopulateTransponders()
        {
            UpdateTranspondersAvailable(maintainSelection:false);
        }

        public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Notifications may arrive on another thread. The call is queued onto the
                // control's thread with the same arguments, and the queued call then runs the body
                // below.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                    return;
                }

                // Each matching entry triggers its own full rebuild, so a batch with three beacon
                // additions rebuilds three times.
                foreach (EventArgs ea in eaList)
                {
                    if ((ea as ReferenceFrameAddedEventArgs).UID is BeaconDeviceUID)
                    {
                        UpdateTranspondersAvailable(true);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged here instead of reaching the manager that raised the
                // notification.
                WindowsEvent.Log(e);
            }

        }

        public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameDeletedEventArgs concreteEa = ea as ReferenceFrameDeletedEventArgs;
                    ReferenceFrameDeletedAllEventArgs concreteEaAll = ea as ReferenceFrameDeletedAllEventArgs;
                    if (concreteEa != null)
                    {
                        // The break limits this to one rebuild per event args, however many
                        // beacons it names.
                        foreach (ReferenceFrameUID rfUID in concreteEa.UIDs)
                        {
                            if (rfUID is BeaconDeviceUID)
                            {
                                UpdateTranspondersAvailable(true);
                                break;
                            }
                        }
                    }
                    else if (concreteEaAll != null)
                    {
                        UpdateTranspondersAvailable(true);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameChangedEventArgs concreteEa = ea as ReferenceFrameChangedEventArgs;
                    // ModifiedField is a bit set. Only the Name bit matters, so a change whose
                    // field has the Name bit plus others set gives a non-zero AND and rebuilds,
                    // while a change without that bit is ignored.
                    if (concreteEa.UID is BeaconDeviceUID && (concreteEa.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                    {
                        UpdateTranspondersAvailable(true);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }

        /// <summary>
        /// Call once before relying on the list. Stores the manager, registers the three handlers
        /// and fills the list without keeping any earlier selection.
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
            UpdateTranspondersAvailable(maintainSelection:false);
        }


        /// <summary>
        /// Leaves the stored manager in place, so ForcePopulateTransponders can still rebuild from
        /// it afterwards.
        /// </summary>
        public void UnSubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }
        }

        private void elementHost1_ChildChanged(object sender, ChildChangedEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The WPF combo is the ElementHost's child, and the host is anchored on all four sides so
        /// it resizes with the user control.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new ElementHost();
            this.cmbBeacons = new ProteusCombo();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(255, 28);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.ChildChanged += new EventHandler<ChildChangedEventArgs>(this.elementHost1_ChildChanged);
            this.elementHost1.Child = this.cmbBeacons;
            // 
            // BeaconsCombo
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.elementHost1);
            this.Name = "BeaconsCombo";
            this.Size = new Size(258, 29);
            this.ResumeLayout(false);
        }
    }
}
