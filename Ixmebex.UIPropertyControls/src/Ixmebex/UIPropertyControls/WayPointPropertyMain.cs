/*
 * Keeps a waypoint's name and position panel in step with the reference frame manager, and writes
 * the user's edits back to it. Frame and position events fill the compound position box with
 * eastings and northings relative to the current frame of reference. The Safe helpers then derive
 * the other coordinate form through the geodesy manager, but only when that frame is the world
 * frame. The Edit checkbox controls editing: while it is checked, incoming positions leave the box
 * alone, and applying settings, a change of frame of reference or DP REF tracking all clear it.
 * Initialize must run after construction and before any update call, because it wires the box's
 * change event and sets the first editable state.
 */
using System;
using System.Windows.Forms;
using Ixmebex.FilterMgr;
using Ixmebex.Geodesy;
using Ixmebex.NReferenceFrame;
using Ixmebex.Filters;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.Scheduler;
using Ixmebex.Environmental;
using Ixmebex.WpfControls;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// UI control to display properties for a waypoint reference frame.
    /// </summary>
    public class WayPointPropertyMain : PropertyBase
    {
                /// <summary>
        /// Records the Frame of reference when the checkbox was last clicked
        /// </summary>
        private ReferenceFrameUID m_LastFrameOfReference;

        #region Class constructor, destructor and initialisation
        /// <summary>
        /// Default constructor.
        /// </summary>
        public WayPointPropertyMain()
        {
            // This must come first, because it creates every control that the lines below touch.
            InitializeComponent();



            // The panel starts out not editing, so incoming positions are free to overwrite the
            // box until the user ticks Edit.
            m_PositionIsEditableCheckBox.Visible = true;
            m_PositionIsEditableCheckBox.Checked = false;

            // The user can't edit the object unless they want to
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Called immediately after instantiation (before first UI update call - see below).
        /// </summary>
        public override void Initialize(IReferenceFrameManager iRFM, IGeodesyManager iGM, IFilterManager iFM, IDeviceProvider iDP,
                                        IScheduler iSched, UISubscriptionHub hub, IUserTransactionLog log, ITimeProvider itp,
                                        IEnvironmentalManager em)
        {
            // The base call comes first because the steps below rely on members such as
            // m_ReferenceFrameManager and PropertyContainer, which this class never assigns
            // itself.
            base.Initialize(iRFM, iGM, iFM, iDP, iSched, hub, log, itp, em);

            // The minute the compound position box is made editable, it looks a bit odd to click on
            // the lat long box and not be able to edit it. Hence make it read only.
            m_CompoundPositionBox.ReadOnly = true;
            // The box flags user changes here; ApplyChangedUISettings later reads UserModified to
            // decide whether to write a position back.
            m_CompoundPositionBox.HighlightOnUserModify = true;

            // Do the same for the edit state of the controls
            SetEditableState();

            // We use this method to force the formatting of the string when the user presses return, the original
            // formatting physically appened unformatted string, leading to formatting problems.
            // See definiton of method later to see its definiton.
            this.m_CompoundPositionBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_CompoundPositionBox_UnitAwareControlChangeEvent);
        }

        /// <summary>
        /// Ensures latlong and UTm are maintained correctly when edits are made
        /// </summary>
        /// <param name="sender">The Compound Position Box used to edit the coords</param>
        /// <param name="args">What parameter was edited (NOT USED IN THIS CLASS)</param>
        private void m_CompoundPositionBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // The display format shows which form the user just typed. A UTM edit is the source
            // for a new lat/long, and any other format is the source for new eastings and
            // northings. Outside the world frame both helpers do nothing.
            if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == UnitValue.EastingsNorthings)
            {
                // If we are updating Eastings and Northings we need to update Latlong as well
                SafeUpdateLatLongFromEastingsNorthings();
            }
            else
            {
                // If we are updating Latlong we need to update Eastings and Northings as well
                SafeUpdateEastingsNorthingsFromLatLong();
            }
        }

        /// <summary>
        /// Handle frame of reference manager changes.
        /// </summary>
        /// <param name="args">The event args.</param>
        public override void UpdateUIAfterReferenceFrameManagerChanged(ReferenceFrameManagerChangedEventArgs args)
        {
            // Update the editable state if the [DP REF waypoint exists flag has changed]
            if ((ReferenceFrameManagerPropertyField.SystemTrackingAcousticallyChanged & args.ModifiedField) != 0)
                SetEditableState();

        }

        /// <summary>
        /// Update all appropriate UI fields after receiving it's reference frame data.
        /// </summary>
        /// <param name="args">The event args.</param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Check this applies
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();

            // With no frame to read from, or no event data, the UI is left exactly as it was.
            if ((null == referenceFrame) || (null == args))
                return;

            // Update the name
            if ((ReferenceFramePropertyField.Name & args.ModifiedField) != 0)
            {
                // Each field is refreshed only when its flag is set in ModifiedField, so a
                // position-only change never resets a name the user is typing.
                m_Name.Text = referenceFrame.GetName();
            }

            // Update the position (NaN values handled internally).
            if ((ReferenceFramePropertyField.DistanceFromParent & args.ModifiedField) != 0)
            {
                // The position is shown relative to the selected frame of reference. Without one
                // there is nothing to measure from, so both grid fields become NaN.
                if (null != PropertyContainer.CurrentFrameOfReference)
                {
                    // Try to get a suitable distance
                    IPositionXYZ pos = referenceFrame.GetDistanceFromGivenReferenceFrame(PropertyContainer.CurrentFrameOfReference);

                    // A null distance means the waypoint cannot be expressed in the current frame,
                    // so the box is blanked with NaN rather than left showing a stale value.
                    if (null != pos)
                    {
                        // Update the UI unless we are currently editting
                        if (!m_PositionIsEditableCheckBox.Checked)
                        {
                            // These lines are skipped while Edit is checked, so the user's unsaved
                            // coordinates are never replaced by the manager's copy.
                            m_CompoundPositionBox.Eastings = pos.X;
                            m_CompoundPositionBox.Northings = pos.Y;
                            // Lat/long is refreshed only in the world frame; in other frames the
                            // box keeps its previous lat/long.
                            SafeUpdateLatLongFromEastingsNorthings();
                        }
                    }
                    else
                    {
                        // We can't do that.
                        m_CompoundPositionBox.Eastings = Double.NaN;
                        // Both axes are set to NaN together, so the box never shows half a
                        // position.
                        m_CompoundPositionBox.Northings = Double.NaN;
                    }
                }
                else
                {
                    // This is the same blanking as above, here for the case where no frame of
                    // reference is selected at all.
                    m_CompoundPositionBox.Eastings = Double.NaN;
                    m_CompoundPositionBox.Northings = Double.NaN;
                }
            }
        }
        #endregion

        #region External event handlers - called from our main window.

        /// <summary>
        /// Handle frame of reference filter events and update the relevant UI fields if required
        /// </summary>
        /// <param name="args">The event args.</param>
        public override void UpdateUIAfterReferenceFramePositionChanged(ReferenceFramePositionChangedEventArgs args)
        {
            // Position events arrive for every frame. Only those whose ParentUID matches this
            // panel's UID are used, and a null event or null position is ignored.
            if (null != args)
            {
                // Grab the position
                IGridPositionObs pos = args.Position;

                // Validity check
                if (null != pos)
                {
                    // Check the position if for this vessel
                    if (pos.ParentUID == PropertyContainer.UID)
                    {
                        // See if the frame of reference has changed
                        if (args.RelativeTo != m_LastFrameOfReference)
                        {
                            // record the new frame of reference UID
                            m_LastFrameOfReference = args.RelativeTo;

                            // Make the position box not editable
                            this.m_PositionIsEditableCheckBox.Checked = false;
                            // Setting Checked in code does not raise Click, so the handler is
                            // called by hand to bring ReadOnly back in line.
                            // m_LastFrameOfReference starts unset, so the first event whose
                            // RelativeTo differs from it also cancels editing.
                            m_PositionIsEditableCheckBox_Click(null, null);
                        }

                        // Update the UI unless we are currently editting
                        if (!m_PositionIsEditableCheckBox.Checked)
                        {
                            // X and Y of the grid observation go straight into Eastings and
                            // Northings, relative to args.RelativeTo.
                            m_CompoundPositionBox.Eastings = pos.X;
                            m_CompoundPositionBox.Northings = pos.Y;
                            SafeUpdateLatLongFromEastingsNorthings();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the latlong control after the eastings and northings have changed, but ONLY if the active
        /// frame of reference is in world coordinates
        /// </summary>
        private void SafeUpdateLatLongFromEastingsNorthings()
        {
            // We can only do this operation if in Worldspace mode, as this is the ONLY frame of reference whereby
            // lat longs are allow and therefore needed
            if (PropertyContainer.CurrentFrameOfReference is WorldReferenceFrameUID)
            {
                // Delcare the Lat and Longs to be grabbed
                double Latitude = 0.0;
                // The zero start values exist only because ref arguments must be assigned first.
                // They never reach the box, since it is written only when the conversion returns
                // true; on failure the old lat/long stays.
                double Longitude = 0.0;

                // Ask the Geodesy manager for the convert lat and longs, on this condition that they have
                // been successful.
                if (m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(m_CompoundPositionBox.Northings, m_CompoundPositionBox.Eastings, out Latitude, out Longitude))
                {
                    // store the lat and longs which have been returned in their respecitive fields
                    m_CompoundPositionBox.DecimalLatitude = Latitude;
                    // The geodesy call takes northings before eastings and fills Latitude and
                    // Longitude in decimal degrees, which are copied as they are.
                    m_CompoundPositionBox.DecimalLongitude = Longitude;
                }
            }
        }

        /// <summary>
        /// Updates the eastings and northings after the latlong has changed, but ONLY if the active
        /// frame of reference is in world coordinates
        /// </summary>
        private void SafeUpdateEastingsNorthingsFromLatLong()
        {
            // We can only do this operation if in Worldspace mode, as this is the ONLY frame of reference whereby
            // lat longs are allow and therefore needed
            if (PropertyContainer.CurrentFrameOfReference is WorldReferenceFrameUID)
            {
                // Delcare the Lat and Longs to be grabbed
                double Easting = 0.0;
                // As in the reverse helper, these zeros only satisfy the ref rule, and a failed
                // conversion leaves the grid fields unchanged.
                double Northing = 0.0;

                // Ask the Geodesy manager for the convert lat and longs, on this condition that they have
                // been successful.
                if (m_GeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(m_CompoundPositionBox.DecimalLatitude, m_CompoundPositionBox.DecimalLongitude, out Easting, out Northing))
                {
                    // store the lat and longs which have been returned in their respecitive fields
                    m_CompoundPositionBox.Eastings = Northing;
                    m_CompoundPositionBox.Northings = Easting;
                }
            }
        }


        /// <summary>
        /// Update the appropriate UI fields after the frame of reference has changed externally
        /// to this frame.
        /// </summary>
        /// <remarks>
        /// Such as when a survey job is loaded.
        /// </remarks>
        public override void UpdateUIAfterFrameOfReferenceChanged()
        {
            // We don't need this here, it's used in positions.
        }
        #endregion External event handlers

        #region Control event handlers.

        /// <summary>
        /// Apply changed UI settings to the selected reference frame.
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">
        /// Set to true to update underlying settings but not actually apply them to devices (if appropriate for this reference frame view).
        /// </param>
        /// <returns>True on success else false.</returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Check this applies
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            // With no reference frame nothing is saved and false is returned. Every other path
            // returns true, including one where the position was rejected.
            if (null == referenceFrame)
                return false;

            // The action name is built before SetName, so the log carries the waypoint's old name
            // even when the user renamed it.
            String strActionName = "Change WatchCircle " + referenceFrame.GetName();

            // Save the UI settings to the vessel.
            referenceFrame.SetName(m_Name.Text);


            // Save its position if modified.
            if (m_CompoundPositionBox.UserModified)
            {
                // Check its being set against a suitable frame of reference in order to be valid.
                if (null == PropertyContainer.CurrentFrameOfReference)
                {
                    // Without a frame of reference a relative position has no meaning. The user is
                    // told, and the box's edit is undone, while the name set above stays saved.
                    MessageForm.ShowDialog("Can not set the Way Point position because no frame of reference has been selected\r\n\r\n" +
                        "This may be be because the system is not currently tracking.",
                        MessageBoxButtons.OK, false);
                    // UndoModification discards the typed coordinates; the panel still leaves edit
                    // mode below.
                    m_CompoundPositionBox.UndoModification();
                }
                else
                {
                    // Check the format of the UI data
                    if (UnitValue.EastingsNorthings != DisplayUnits.CurrentWorldFramePositionDisplayFormat)
                    {
                        // value in degs min sec, convert to UTM and update table
                        SafeUpdateEastingsNorthingsFromLatLong();
                    }

                    // Update the reference frame
                    referenceFrame.SetDistanceFromGivenReferenceFrame(PropertyContainer.CurrentFrameOfReference, m_CompoundPositionBox.Eastings, m_CompoundPositionBox.Northings, Double.NaN);

                    // Log for user evidence.
                    String strEvidenceValue = "Easting=" + m_CompoundPositionBox.Eastings.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                        " Northing=" + m_CompoundPositionBox.Northings.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // InvariantCulture keeps the decimal point fixed whatever the machine locale
                    // is, so 512345.6 is logged as "Easting=512345.6" and never "512345,6". Only
                    // the grid values are logged, after any lat/long conversion above, with the
                    // third axis passed as NaN.
                    m_UserTransactionLog.LogUserTransaction(strActionName, "Position Rel to current Frame of Ref", strEvidenceValue);
                }
                // Make the position box not editable
                this.m_PositionIsEditableCheckBox.Checked = false;
                // Leaving edit mode on both the success and the undo path lets later position
                // events refresh the box again.
                m_PositionIsEditableCheckBox_Click(null, null);
            }

            // The name is always saved when the frame exists; the position is written only if it
            // was modified and a frame of reference was set.
            return true;
        }

        /// <summary>
        /// Handle click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PositionIsEditableCheckBox_Click(object sender, EventArgs e)
        {
            // ReadOnly simply mirrors the checkbox. The handler is also called with null arguments
            // from code, so it must not use sender or e.
            if (m_PositionIsEditableCheckBox.Checked)
            {
                m_CompoundPositionBox.ReadOnly = false;
            }
            else
            {
                m_CompoundPositionBox.ReadOnly = true;
            }
            // This runs after each ReadOnly switch, just as the constructor runs it once at start.
            SettingDayTimeColorsChanged();
        }
        #endregion Control event handlers

        /// <summary>
        /// Change the editable state of the position box, if it's a DP REF point its not changeable
        /// </summary>
        private void SetEditableState()
        {
            // Check we are set up ADIPSIT and not tracking
            if ((PropertyContainer.UID is DPRefWayPointReferenceFrameUID) && m_ReferenceFrameManager.IsSystemTrackingAcoustically())
            {
                // Disable the edit box
                m_PositionIsEditableCheckBox.Enabled = false;
                // Checked is cleared in code, which raises no Click, so ReadOnly is forced on the
                // next line instead of going through the click handler.
                m_PositionIsEditableCheckBox.Checked = false;
                m_CompoundPositionBox.ReadOnly = true;

                // The warning label is shown only while a DP REF waypoint is locked during
                // acoustic tracking.
                m_DPREF_Warning.Visible = true;
            }
            else
            {
                // Normal functional enable the edit box
                m_PositionIsEditableCheckBox.Enabled = true;

                // Unlocking only enables the checkbox again; Checked and ReadOnly stay as they
                // were until the user clicks.
                m_DPREF_Warning.Visible = false;
            }
        }


        /// <summary>
        /// This holds designer components and is disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private StandardGroupBox standardGroupBox1;
        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel m_NameLabel;
        private StandardCheckBox m_PositionIsEditableCheckBox;
        /// <summary>
        /// This host lets the WPF position control, elementHost1's Child, sit inside this Windows
        /// Forms panel.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// This box holds both grid and lat/long forms of the position; the Safe helpers keep one
        /// form derived from the other.
        /// </summary>
        private UACCompoundPosition m_CompoundPositionBox;
        /// <summary>
        /// This host wraps the WPF name text box, m_Name.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private UACTextBox m_Name;
        /// <summary>
        /// Only SetEditableState shows or hides this label.
        /// </summary>
        private System.Windows.Forms.Label m_DPREF_Warning;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The base class disposes in every case, so its own cleanup runs whatever the value of
            // disposing.
            base.Dispose(disposing);
        }



        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.standardGroupBox1 = new StandardGroupBox();
            this.m_DPREF_Warning = new System.Windows.Forms.Label();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_CompoundPositionBox = new UIControls.UACCompoundPosition();
            this.m_PositionIsEditableCheckBox = new StandardCheckBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_Name = new WpfControls.UACTextBox();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_DPREF_Warning);
            this.standardGroupBox1.Controls.Add(this.elementHost1);
            this.standardGroupBox1.Controls.Add(this.m_PositionIsEditableCheckBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(3, 86);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(282, 170);
            this.standardGroupBox1.TabIndex = 2;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Location";
            // 
            // m_DPREF_Warning
            // 
            this.m_DPREF_Warning.AutoSize = true;
            this.m_DPREF_Warning.Font = new System.Drawing.Font("Verdana", 9F);
            this.m_DPREF_Warning.Location = new System.Drawing.Point(79, 126);
            this.m_DPREF_Warning.Name = "m_DPREF_Warning";
            this.m_DPREF_Warning.Size = new System.Drawing.Size(191, 28);
            this.m_DPREF_Warning.TabIndex = 7;
            this.m_DPREF_Warning.Text = "DP REF waypoints cannot be \r\nedited when tracking.";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(6, 20);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(265, 57);
            this.elementHost1.TabIndex = 3;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_CompoundPositionBox;
            // 
            // m_PositionIsEditableCheckBox
            // 
            this.m_PositionIsEditableCheckBox.AutoSize = true;
            this.m_PositionIsEditableCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionIsEditableCheckBox.Font = new System.Drawing.Font("Verdana", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_PositionIsEditableCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PositionIsEditableCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_PositionIsEditableCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionIsEditableCheckBox.HighlightOnUserModify = false;
            this.m_PositionIsEditableCheckBox.Location = new System.Drawing.Point(82, 91);
            this.m_PositionIsEditableCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionIsEditableCheckBox.Name = "m_PositionIsEditableCheckBox";
            this.m_PositionIsEditableCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_PositionIsEditableCheckBox.Size = new System.Drawing.Size(54, 20);
            this.m_PositionIsEditableCheckBox.TabIndex = 5;
            this.m_PositionIsEditableCheckBox.Text = "Edit";
            this.m_PositionIsEditableCheckBox.UserModified = false;
            this.m_PositionIsEditableCheckBox.UseVisualStyleBackColor = true;
            this.m_PositionIsEditableCheckBox.Click += new System.EventHandler(this.m_PositionIsEditableCheckBox_Click);
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.elementHost2);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(282, 77);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(83, 26);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(188, 26);
            this.elementHost2.TabIndex = 3;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.m_Name;
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Verdana", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(33, 30);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(47, 17);
            this.m_NameLabel.TabIndex = 3;
            this.m_NameLabel.Text = "Name";
            // 
            // WayPointPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "WayPointPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
