/*
 * Shows both halves of a transceiver-to-ship attitude calibration: a ship side fed by an attitude
 * device chosen in a hosted WPF combo, and a transceiver side with raw pitch, roll, spread and
 * observation counts. Subscribe must run first, because it stores the reference frame manager that
 * PopulateVRUs reads, registers the add, delete and change handlers, and builds the first device
 * list. Choosing a transceiver re-runs PopulateVRUs for that transceiver's frame, keeping only
 * attitude devices whose parent is the transceiver's parent or grandparent. The calibration calls
 * lock and unlock both combos, and the data-received methods write values formatted to three
 * decimals.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UI
{
    public partial class TransceiverToShipCtrl : BaseUserControl
    {
        /// <summary>
        /// Set only by Subscribe; every call to PopulateVRUs reads it, and if it is null the call
        /// fails inside the outer try, which logs the error and leaves the device list empty.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// The transceiver frame that the device list is filtered against; it is kept between calls
        /// so that PopulateVRUs(null) reuses the last transceiver given.
        /// </summary>
        ReferenceFrameUID m_TransceiverRefFrameUID;
        public event EventHandler VRUSelectionChanged;
        public event EventHandler TransceiverSelectionChanged;
        public IDeviceReferenceFrame SelectedTransceiverRF { get { return cmbTransceivers.SelectedItem; } }
        /// <summary>
        /// Returns null when nothing is selected or when the selected item is not an
        /// IDeviceReferenceFrame, because the as cast yields null.
        /// </summary>
        public IDeviceReferenceFrame SelectedVruRF 
        {
            get
            {
                IDeviceReferenceFrame retVal = null;
                if (cmbVRUs.SelectedItem != null)
                {
                    retVal = cmbVRUs.SelectedItem as IDeviceReferenceFrame;
                }
                return retVal;
            }
        }

        public TransceiverToShipCtrl()
        {
            InitializeComponent();
            //Proteus combo override
            this.cmbVRUs.HighlightOnUserModified = false;
            // The WPF combo raises its own selection event rather than a WinForms
            // SelectedIndexChanged, so it is wired by hand here and forwarded as
            // VRUSelectionChanged.
            this.cmbVRUs.SelectionChangedEvent += CmbVRUs_SelectionChangedEvent;
            // Applies the current colour scheme once at construction so the hosted combo matches
            // the panel before any scheme change arrives.
            this.SettingDayTimeColorsChanged();
        }
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            // Runs after the base override so the Proteus combos found under this control's
            // Controls receive the scheme colours.
            UACHelper.SetProteusComboColours(this.Controls, UIControls.Properties.Settings.Default.ColourScheme);
        }

        /// <summary>
        /// A null argument keeps the previous transceiver UID. A frame is offered only when its UID
        /// type is exactly one of the three device types, so subclasses are excluded. Example: a
        /// transceiver under a pole frame under the vessel frame offers a device attached to the
        /// pole or the vessel, but not one attached to another pole.
        /// </summary>
        public void PopulateVRUs(ReferenceFrameUID refFrameUID)
        {
            if (refFrameUID != null)
            {
                m_TransceiverRefFrameUID = refFrameUID;
            }
            IReferenceFrame refFrameSelected = null;
            // The current choice is saved before Clear so it can be restored after the rebuild.
            if (cmbVRUs.SelectedItem != null)
            {
                refFrameSelected = cmbVRUs.SelectedItem as IReferenceFrame;
            }

            cmbVRUs.Items.Clear();
            try
            {
                // Any exception outside the per-device try ends the whole scan; it is logged and
                // the list keeps whatever was added so far.
                IReferenceFrame xcvrRF = m_ReferenceFrameManager.GetReferenceFrame(m_TransceiverRefFrameUID);
                IList<ReferenceFrameUID> referenceFramesUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
                foreach (ReferenceFrameUID refFrameUid in referenceFramesUIDs)
                {
                    Type objectType = refFrameUid.GetType();
                    if ((objectType == typeof(PitchRollDeviceUID)) || (objectType == typeof(INSDeviceUID))||(objectType== typeof(ScoutAHRSDeviceUID)))
                    {
                        DeviceUID deviceUID = refFrameUid as DeviceUID;
                        if (deviceUID != null)
                        {
                            // A device whose frames fail to resolve is logged and skipped, so the
                            // scan goes on with the remaining UIDs.
                            try
                            {
                                IReferenceFrame deviceRF = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
                                if (deviceRF != null)
                                {
                                    IReferenceFrame dvceParentRF = m_ReferenceFrameManager.GetReferenceFrame(deviceRF.GetParentUID());
                                    IReferenceFrame xcvrParentRF = m_ReferenceFrameManager.GetReferenceFrame(xcvrRF.GetParentUID());
                                    IReferenceFrame xcvrParentParentRF = m_ReferenceFrameManager.GetReferenceFrame(xcvrParentRF.GetParentUID());
                                    String deviceRFName = deviceRF.GetName();
                                    String dvceParentRFName = dvceParentRF.GetName();
                                    String xcvrRFName = xcvrRF.GetName();
                                    String xcvrParentRFName = xcvrParentRF.GetName();
                                    ReferenceFrameUID dvceParentRFUID = deviceRF.GetParentUID();
                                    ReferenceFrameUID xcvrParentUID = xcvrParentRF.GetUID();

                                    // Stays the comparison value when the transceiver's parent has
                                    // no parent of its own.
                                    ReferenceFrameUID topLvlAncestorRFUID = new ReferenceFrameUID(-1);
                                    String topLvlAncestorName = String.Empty;
                                    if (xcvrParentParentRF != null)
                                    {
                                        topLvlAncestorRFUID = xcvrParentParentRF.GetUID();
                                        String topAcestorName = xcvrParentParentRF.GetName();
                                    }

                                    // A device qualifies when it shares the transceiver's parent,
                                    // or when it hangs from the transceiver's grandparent.
                                    if ((dvceParentRFUID == xcvrParentUID) || (dvceParentRFUID == topLvlAncestorRFUID))
                                    {
                                        this.cmbVRUs.Items.Add(deviceRF);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // If assigning the saved item leaves SelectedItem null, the first entry is selected
            // instead; an empty list leaves no selection.
            if (refFrameSelected != null)
            {
                this.cmbVRUs.SelectedItem = refFrameSelected;
                if (this.cmbVRUs.SelectedItem == null)
                {
                    if (this.cmbVRUs.Items.Count > 0)
                    {
                        this.cmbVRUs.SelectedIndex = 0;
                    }
                }
            }
            else if (cmbVRUs.Items.Count > 0)
            {
                this.cmbVRUs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This makes sure the control doesn't expire
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease tells .NET remoting that this object's lifetime never expires.
            return null;
        }

        /// <summary>
        /// Only the transceiver combo is repopulated here; the device list is rebuilt only if that
        /// raises cmbTransceivers_SelectedIndexChanged.
        /// </summary>
        public void PopulateTransceiversAndVRUs()
        {
            this.cmbTransceivers.ForcePopulate();
        }

        /// <summary>
        /// clr1 colours the ship swatch and clr2 the transceiver swatch.
        /// </summary>
        public void InitialiseColours(Color clr1, Color clr2)
        {
            this.pnlVesselColour.BackColor = clr1;
            this.pnlTcvrColour.BackColor = clr2;
        }

        /// <summary>
        /// Zeroes every displayed value together with the two count labels' Tag values; nothing in
        /// this class reads those tags.
        /// </summary>
        public void Reset()
        {
            txtCurrentPitch.Text = "0";
            txtCurrentRoll.Text = "0";

            txtRawPitch.Text = "0";
            txtRawRoll.Text = "0";

            txtSDPitch.Text = "0";
            txtSDRoll.Text = "0";

            lblVesselObservationsCount.Text = "0";
            lblVesselObservationsCount.Tag = 0;

            lblTransceiverObservationsCount.Text = "0";
            lblTransceiverObservationsCount.Tag = 0;
        }

        /// <summary>
        /// Clears the displays before locking both selections, so a run starts from zero counts;
        /// CalibrationEnded unlocks them and leaves the last values shown.
        /// </summary>
        public void CalibrationStarted()
        {
            Reset();

            cmbTransceivers.Enabled = false;
            // A WPF control, so IsEnabled is set instead of the WinForms Enabled property.
            cmbVRUs.IsEnabled = false;
        }

        public void CalibrationEnded()
        {
            cmbTransceivers.Enabled = true;
            cmbVRUs.IsEnabled = true;
        }

        /// <summary>
        /// Updates only the ship side with three decimals, so 1.23456 shows as 1.235.
        /// </summary>
        public void ShipCalibrationDataRx(VruCalibrationDataEventArgs ea)
        {
            txtCurrentPitch.Text = String.Format("{0:F3}", ea.RawPitch);
            txtCurrentRoll.Text = String.Format("{0:F3}", ea.RawRoll);

            lblVesselObservationsCount.Text = ea.NumberObservations.ToString();
        }

        /// <summary>
        /// Updates only the transceiver side, using the same boxes and format as CalibrationDataRx.
        /// </summary>
        public void TransceiverCalibrationDataRx(TransceiverCalibrationDataEventArgs ea)
        {
            txtRawPitch.Text = String.Format("{0:F3}", ea.TransceiverRawPitch);
            txtRawRoll.Text = String.Format("{0:F3}", ea.TransceiverRawRoll);

            txtSDPitch.Text = String.Format("{0:F3}", ea.TransceiverSDPitch);
            txtSDRoll.Text = String.Format("{0:F3}", ea.TransceiverSDRoll);

            lblTransceiverObservationsCount.Text = ea.NumberTransceiverObservations.ToString();
        }

        /// <summary>
        /// One composite sample fills both sides at once, in the same boxes that the two
        /// single-side methods write.
        /// </summary>
        public void CalibrationDataRx(CompositeTcvrToShipDataSampleEventArgs ea)
        {
            txtCurrentPitch.Text = String.Format("{0:F3}", ea.ShipPitch);
            txtCurrentRoll.Text = String.Format("{0:F3}", ea.ShipRoll);
            lblVesselObservationsCount.Text = ea.NumberShipObservations.ToString();

            txtRawPitch.Text = String.Format("{0:F3}", ea.TransceiverPitch);
            txtRawRoll.Text = String.Format("{0:F3}", ea.TransceiverRoll);

            txtSDPitch.Text = String.Format("{0:F3}", ea.TransceiverPitchSD);
            txtSDRoll.Text = String.Format("{0:F3}", ea.TransceiverRollSD);

            lblTransceiverObservationsCount.Text = ea.NumberTranceiverObservations.ToString();
        }

        /// <summary>
        /// The event fires before the device list is rebuilt, so a subscriber that reads
        /// SelectedVruRF at that moment sees the previous list's selection. An index of -1 empties
        /// the device list and disables both groups.
        /// </summary>
        private void cmbTransceivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTransceivers.SelectedIndex > -1)
            {
                if (TransceiverSelectionChanged != null)
                    TransceiverSelectionChanged(sender, e);

                IDeviceReferenceFrame deviceRefFrame = this.cmbTransceivers.SelectedItem;
                if (deviceRefFrame != null)
                {
                    this.grpVessel.Enabled = true;
                    this.grpTransceiver.Enabled = true;
                    // Passing the new UID stores it as the transceiver the filter uses from now
                    // on.
                    PopulateVRUs(deviceRefFrame.GetUID());
                }
            }
            else
            {
                cmbVRUs.Items.Clear();
                this.grpVessel.Enabled = false;
                this.grpTransceiver.Enabled = false;
            }
        }



        /// <summary>
        /// Subscribers receive the WPF SelectionChangedEventArgs typed as plain EventArgs.
        /// </summary>
        private void CmbVRUs_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {         
            this.VRUSelectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Off the UI thread the handler queues itself on the UI thread with the same arguments and
        /// returns. Any addition triggers a full rebuild, whatever frame was added.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this,
                        new BaseSuperDelegate(ReferenceFrameAddedHandler),
                        new object[] { sender, eaList });
                }
                else
                {
                    //Really simple update all
                    PopulateVRUs(null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            // One rebuild runs per entry in eaList, so an empty list does nothing; off the UI
            // thread each entry queues the whole list back onto the UI thread.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (FormHelper.InvokeRequired(this))
                    {
                        FormHelper.BeginInvoke(this,
                            new BaseSuperDelegate(ReferenceFrameDeletedHandler),
                            new object[] { sender, eaList });
                    }
                    else
                    {
                        //Really simple update all
                        PopulateVRUs(null);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Only entries that are ReferenceFrameChangedEventArgs with the FieldName flag set cause a
        /// rebuild, so renamed frames show their new names; other changes are ignored.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this,
                        new BaseSuperDelegate(ReferenceFrameChangedHandler),
                        new object[] { sender, eaList });
                }
                else
                {
                    //Really simple update all
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs rfCtrlEA = ea as ReferenceFrameChangedEventArgs;
                        if (rfCtrlEA != null)
                        {
                            //Deal with name changes in particular
                            if ((rfCtrlEA.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                            {
                                PopulateVRUs(null);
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

        /// <summary>
        /// With a null RFM the three registrations are skipped, but the transceiver combo still
        /// subscribes and PopulateVRUs still runs, logging its failure.
        /// </summary>
        public void Subscribe(IReferenceFrameManager RFM)
        {
            m_ReferenceFrameManager = RFM;

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            }
            cmbTransceivers.Subscribe(m_ReferenceFrameManager);
            // Builds the first device list, using whatever transceiver UID has been stored so far.
            PopulateVRUs(null);
        }

        /// <summary>
        /// Removes the same three handlers that Subscribe added, then unsubscribes the transceiver
        /// combo, then runs the base cleanup; the stored manager reference is kept.
        /// </summary>
        public override void UnSubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            cmbTransceivers.UnSubscribe();
            base.UnSubscribe();
        }

        private void elementHost1_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }
    }
}
