/*
 * Lets the user view and edit the position (X Y Z) and orientation (pitch, roll, heading) offsets
 * linking the ship reference point, the Lodestar unit and the transceiver. The caller sets the
 * public value properties and TransceiverVariety before showing the form. OnLoad copies them into
 * the boxes through ResetAll and LoadOriginalValues, and UpdateUnknownFields derives the
 * transceiver-from-vessel position and the Lodestar-to-transceiver orientation, which have no
 * properties of their own. Each edit reaches UnitAwareControlChangeEventHandler, which passes the
 * parsed number to UpdateFields; UpdateFields picks the dependent set to recompute from the box
 * that changed and the mounting choice. OK copies the four stored sets and the mounting back into
 * the properties, while Cancel or closing leaves them unchanged.
 */
using System;
using System.Windows.Forms;

using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Used to edit offsets, in three frames used in Lodestar for USBL attitude calibration.
    /// </summary>
    public partial class LodestarOffsetsForm : BaseForm
    {
        #region Constructors

        /// <summary>
        /// Constructor for this form.
        /// </summary>
        public LodestarOffsetsForm()
        {
            // InitializeComponent must run first, because every later line in the constructor
            // touches controls it creates.
            InitializeComponent();

            // Called here as well as on colour-setting changes, so the fixed colours of the six
            // coloured headers apply from the start; those labels exist only after
            // InitializeComponent.
            SettingDayTimeColorsChanged();

            // Set button images
            m_OKButton.Image = ImageProvider.GetTickImage();
            // These images replace the designer's: OK and Cancel have none there, and Undo has a
            // resource image.
            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_UndoAllChangesButton.Image = ImageProvider.GetUndo24x24();
            // The three transform icons sit between the calculated Lodestar-to-transceiver
            // orientation column and the ship-to-Lodestar column.
            m_T1.Image = ImageProvider.GetTransform14x14();
            m_T2.Image = ImageProvider.GetTransform14x14();
            m_T3.Image = ImageProvider.GetTransform14x14();
            // m_Graphic has no designer image, so this is its only source.
            m_Graphic.Image = ImageProvider.GetLodestarOffsetsGraphic();

            // Kept for the form's lifetime and removed in Dispose; the handler keeps the three
            // length unit labels in step with the display-unit setting.
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Offset from Lodestar ACRP to acoustic transceiver in starboard direction in metres.
        /// </summary>
        public double TcvrFromLodestarStarboard { get; set; }

        /// <summary>
        /// Offset from Lodestar ACRP to acoustic transceiver in forward direction in metres.
        /// </summary>
        public double TcvrFromLodestarForward { get; set; }

        /// <summary>
        /// Offset from Lodestar ACRP to acoustic transceiver in downwards direction in metres.
        /// </summary>
        public double TcvrFromLodestarDown { get; set; }

        /// <summary>
        /// Pitch in degrees between acoustic transceiver frame and vessel frame.
        /// </summary>
        public double TcvrToVesselPitch { get; set; }

        /// <summary>
        /// Roll in degrees between acoustic transceiver frame and vessel frame.
        /// </summary>
        public double TcvrToVesselRoll { get; set; }

        /// <summary>
        /// Heading in degrees between acoustic transceiver frame and vessel frame.
        /// </summary>
        public double TcvrToVesselHeading { get; set; }

        /// <summary>
        /// Pitch in degrees between vessel frame and Lodestar frame.
        /// </summary>
        public double VesselToLodestarPitch { get; set; }

        /// <summary>
        /// Roll in degrees between vessel frame and Lodestar frame.
        /// </summary>
        public double VesselToLodestarRoll { get; set; }

        /// <summary>
        /// Heading in degrees between vessel frame and Lodestar frame.
        /// </summary>
        public double VesselToLodestarHeading { get; set; }

        /// <summary>
        /// Offset from ship CRP to Lodestar ACRP in starboard direction in metres.
        /// </summary>
        public double LodestarFromVesselStarboard { get; set; }

        /// <summary>
        /// Offset from ship CRP to Lodestar ACRP in forward direction in metres.
        /// </summary>
        public double LodestarFromVesselForward { get; set; }

        /// <summary>
        /// Offset from ship CRP to Lodestar ACRP in down direction in metres.
        /// </summary>
        public double LodestarFromVesselDown { get; set; }

        /// <summary>
        /// Transceiver Variety, one of GyroUSBL or Lodestar/USBL Separates.
        /// </summary>
        public TransceiverVarieties TransceiverVariety { get; set; }

        #endregion

        #region Lock Properties

        /// <summary>
        /// True when the orientation fields between the Lodestar frame and the acoustic transceiver frame are locked.
        /// </summary>
        public bool LodestarToTcvrOrientationLocked
        {
            get => m_LodestarToTcvrOrientationLocked;

            set
            {
                // The setter updates the stored flag, the icon, editability, modified state and
                // colours together, so setting this property is all that is needed to lock or
                // unlock the set.
                m_LodestarToTcvrOrientationLocked = value;

                m_LodestarToTcvrOrientationPictureBox.Image = m_LodestarToTcvrOrientationLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                // Locking only stops the user typing; the Calculate methods write to these boxes
                // without checking the lock, so a locked set can still change after edits
                // elsewhere.
                m_LodestarToTcvrPitch.ReadOnly = m_LodestarToTcvrOrientationLocked;
                m_LodestarToTcvrRoll.ReadOnly = m_LodestarToTcvrOrientationLocked;
                m_LodestarToTcvrHeading.ReadOnly = m_LodestarToTcvrOrientationLocked;

                // Each toggle clears the set's modified state, and HighlightOnUserModify is then
                // made to follow the unlocked state.
                m_LodestarToTcvrPitch.UserModified = false;
                m_LodestarToTcvrRoll.UserModified = false;
                m_LodestarToTcvrHeading.UserModified = false;

                m_LodestarToTcvrPitch.HighlightOnUserModify = !m_LodestarToTcvrOrientationLocked;
                m_LodestarToTcvrRoll.HighlightOnUserModify = !m_LodestarToTcvrOrientationLocked;
                m_LodestarToTcvrHeading.HighlightOnUserModify = !m_LodestarToTcvrOrientationLocked;

                // Recolouring comes after ReadOnly and the highlight flag are set, so it is
                // applied to each box in its new state.
                ApplicationColours.AssignColoursToTextBox(m_LodestarToTcvrPitch);
                ApplicationColours.AssignColoursToTextBox(m_LodestarToTcvrRoll);
                ApplicationColours.AssignColoursToTextBox(m_LodestarToTcvrHeading);
            }
        }

        /// <summary>
        /// True when the offset field between the Lodestar frame and the acoustic transceiver frame are locked.
        /// </summary>
        public bool TcvrFromLodestarXYZLocked
        {
            get => m_TcvrFromLodestarXYZLocked;

            set
            {
                // Same sequence for the lever-arm boxes in the left XYZ column; its icon is the
                // only XYZ lock icon the designer leaves visible.
                m_TcvrFromLodestarXYZLocked = value;

                m_TcvrFromLodestarXYZPictureBox.Image = m_TcvrFromLodestarXYZLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                m_TcvrFromLodestarStarboard.ReadOnly = m_TcvrFromLodestarXYZLocked;
                m_TcvrFromLodestarForward.ReadOnly = m_TcvrFromLodestarXYZLocked;
                m_TcvrFromLodestarDown.ReadOnly = m_TcvrFromLodestarXYZLocked;

                m_TcvrFromLodestarStarboard.UserModified = false;
                m_TcvrFromLodestarForward.UserModified = false;
                m_TcvrFromLodestarDown.UserModified = false;

                m_TcvrFromLodestarStarboard.HighlightOnUserModify = !m_TcvrFromLodestarXYZLocked;
                m_TcvrFromLodestarForward.HighlightOnUserModify = !m_TcvrFromLodestarXYZLocked;
                m_TcvrFromLodestarDown.HighlightOnUserModify = !m_TcvrFromLodestarXYZLocked;

                ApplicationColours.AssignColoursToTextBox(m_TcvrFromLodestarStarboard);
                ApplicationColours.AssignColoursToTextBox(m_TcvrFromLodestarForward);
                ApplicationColours.AssignColoursToTextBox(m_TcvrFromLodestarDown);
            }
        }

        /// <summary>
        /// True when the orientation fields between the acoustic transceiver frame and the vessel frame are locked.
        /// </summary>
        public bool TcvrToVesselOrientationLocked
        {
            get => m_TcvrToVesselOrientationLocked;

            set
            {
                // Same sequence for the transceiver-to-vessel orientation boxes, which
                // CalculateTcvrToVesselOrientation overwrites when either of the other orientation
                // sets is edited.
                m_TcvrToVesselOrientationLocked = value;

                m_TcvrToVesselOrientationPictureBox.Image = m_TcvrToVesselOrientationLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                m_TcvrToVesselPitch.ReadOnly = m_TcvrToVesselOrientationLocked;
                m_TcvrToVesselRoll.ReadOnly = m_TcvrToVesselOrientationLocked;
                m_TcvrToVesselHeading.ReadOnly = m_TcvrToVesselOrientationLocked;

                m_TcvrToVesselPitch.UserModified = false;
                m_TcvrToVesselRoll.UserModified = false;
                m_TcvrToVesselHeading.UserModified = false;

                m_TcvrToVesselPitch.HighlightOnUserModify = !m_TcvrToVesselOrientationLocked;
                m_TcvrToVesselRoll.HighlightOnUserModify = !m_TcvrToVesselOrientationLocked;
                m_TcvrToVesselHeading.HighlightOnUserModify = !m_TcvrToVesselOrientationLocked;

                ApplicationColours.AssignColoursToTextBox(m_TcvrToVesselPitch);
                ApplicationColours.AssignColoursToTextBox(m_TcvrToVesselRoll);
                ApplicationColours.AssignColoursToTextBox(m_TcvrToVesselHeading);
            }
        }

        /// <summary>
        /// True when the offset fields between the acoustic transceiver frame and the vessel frame are locked.
        /// </summary>
        public bool TcvrFromVesselXYZLocked
        {
            get => m_TcvrFromVesselXYZLocked;

            set
            {
                // Same sequence for the transceiver vessel-frame XYZ boxes. Their icon is hidden
                // in the designer and ResetAll sets this flag false, so these boxes stay editable
                // unless code sets the property.
                m_TcvrFromVesselXYZLocked = value;

                m_TcvrFromVesselXYZPictureBox.Image = m_TcvrFromVesselXYZLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                m_TcvrFromVesselStarboard.ReadOnly = m_TcvrFromVesselXYZLocked;
                m_TcvrFromVesselForward.ReadOnly = m_TcvrFromVesselXYZLocked;
                m_TcvrFromVesselDown.ReadOnly = m_TcvrFromVesselXYZLocked;

                m_TcvrFromVesselStarboard.UserModified = false;
                m_TcvrFromVesselForward.UserModified = false;
                m_TcvrFromVesselDown.UserModified = false;

                m_TcvrFromVesselStarboard.HighlightOnUserModify = !m_TcvrFromVesselXYZLocked;
                m_TcvrFromVesselForward.HighlightOnUserModify = !m_TcvrFromVesselXYZLocked;
                m_TcvrFromVesselDown.HighlightOnUserModify = !m_TcvrFromVesselXYZLocked;

                ApplicationColours.AssignColoursToTextBox(m_TcvrFromVesselStarboard);
                ApplicationColours.AssignColoursToTextBox(m_TcvrFromVesselForward);
                ApplicationColours.AssignColoursToTextBox(m_TcvrFromVesselDown);
            }
        }

        /// <summary>
        /// True when the orientation fields between the vessel frame and the Lodestar frame are locked.
        /// </summary>
        public bool VesselToLodestarOrientationLocked
        {
            get => m_VesselToLodestarOrientationLocked;

            set
            {
                // Same sequence for the ship-to-Lodestar orientation boxes; an edit to them leads
                // to two recalculations in UpdateFields.
                m_VesselToLodestarOrientationLocked = value;

                m_VesselToLodestarOrientationPictureBox.Image = m_VesselToLodestarOrientationLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                m_VesselToLodestarPitch.ReadOnly = m_VesselToLodestarOrientationLocked;
                m_VesselToLodestarRoll.ReadOnly = m_VesselToLodestarOrientationLocked;
                m_VesselToLodestarHeading.ReadOnly = m_VesselToLodestarOrientationLocked;

                m_VesselToLodestarPitch.UserModified = false;
                m_VesselToLodestarRoll.UserModified = false;
                m_VesselToLodestarHeading.UserModified = false;

                m_VesselToLodestarPitch.HighlightOnUserModify = !m_VesselToLodestarOrientationLocked;
                m_VesselToLodestarRoll.HighlightOnUserModify = !m_VesselToLodestarOrientationLocked;
                m_VesselToLodestarHeading.HighlightOnUserModify = !m_VesselToLodestarOrientationLocked;

                ApplicationColours.AssignColoursToTextBox(m_VesselToLodestarPitch);
                ApplicationColours.AssignColoursToTextBox(m_VesselToLodestarRoll);
                ApplicationColours.AssignColoursToTextBox(m_VesselToLodestarHeading);
            }
        }

        /// <summary>
        /// True when the offset fields between the vessel frame and the Lodestar frame are locked.
        /// </summary>
        public bool LodestarFromVesselXYZLocked
        {
            get => m_LodestarFromVesselXYZLocked;

            set
            {
                // This setter changes only the flag, icon, ReadOnly and colours; unlike the other
                // five, it leaves UserModified and HighlightOnUserModify of these boxes as they
                // are. Its icon is also hidden, and ResetAll leaves this set unlocked.
                m_LodestarFromVesselXYZLocked = value;

                m_LodestarFromVesselXYZPictureBox.Image = m_LodestarFromVesselXYZLocked
                    ? ImageProvider.GetLocked24x24()
                    : ImageProvider.GetUnlocked24x24();

                m_LodestarFromVesselStarboard.ReadOnly = m_LodestarFromVesselXYZLocked;
                m_LodestarFromVesselForward.ReadOnly = m_LodestarFromVesselXYZLocked;
                m_LodestarFromVesselDown.ReadOnly = m_LodestarFromVesselXYZLocked;

                ApplicationColours.AssignColoursToTextBox(m_LodestarFromVesselStarboard);
                ApplicationColours.AssignColoursToTextBox(m_LodestarFromVesselForward);
                ApplicationColours.AssignColoursToTextBox(m_LodestarFromVesselDown);
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Every set starts with its flag true, but field initialisers do not run the setters, so
        /// the boxes are not read-only until OnLoad's ResetAll assigns the working lock states
        /// through the properties.
        /// </summary>
        bool m_LodestarToTcvrOrientationLocked = true;
        bool m_TcvrFromLodestarXYZLocked = true;
        bool m_TcvrToVesselOrientationLocked = true;
        bool m_TcvrFromVesselXYZLocked = true;
        bool m_VesselToLodestarOrientationLocked = true;
        bool m_LodestarFromVesselXYZLocked = true;

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in the constructor before components are disposed, so
                // later unit changes no longer call into this form.
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Is triggered when the unit settings have changed.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            // Any failure while relabelling is logged and not rethrown, so whatever raised the
            // unit change is not interrupted by this form.
            try
            {
                // Update labels if displayed length changes
                if (m_TcvrFromVesselStarboard.UnitType == unitType)
                {
                    // All XYZ boxes share the Length unit type set in the designer, so one box
                    // decides for the three shared unit labels; angle unit changes fall through,
                    // and the degree labels never change.
                    DisplayUnits.UpdateUnitTextLabel(m_StarboardUnitLabel, newUnits);
                    DisplayUnits.UpdateUnitTextLabel(m_ForwardUnitLabel, newUnits);
                    DisplayUnits.UpdateUnitTextLabel(m_DownUnitLabel, newUnits);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Override this method so we can update the label to display the proper units.
        /// </summary>
        protected override void OnCreateControl()
        {
            // Update labels
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_StarboardUnitLabel, m_TcvrFromVesselStarboard.UnitType);
            // The starboard box's unit type stands for all three rows; the labels are filled
            // before base.OnCreateControl so they show the current units rather than the
            // designer's fixed text.
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_ForwardUnitLabel, m_TcvrFromVesselStarboard.UnitType);
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_DownUnitLabel, m_TcvrFromVesselStarboard.UnitType);

            base.OnCreateControl();

        }

        /// <summary>
        /// The ApplicationSetting SettingsColoursCollection dayMode or dayTimeColors property has been written and the 
        /// new colors are available.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            // Base runs first; the six coloured headers are then set back to their fixed colours,
            // replacing whatever the base call gave them, in both day and night modes.
            base.SettingDayTimeColorsChanged();

            m_GreenLabel1.ForeColor = System.Drawing.Color.Lime;
            m_GreenLabel2.ForeColor = System.Drawing.Color.Lime;

            m_YellowLabel1.ForeColor = System.Drawing.Color.Yellow;
            m_YellowLabel2.ForeColor = System.Drawing.Color.Yellow;

            m_CyanLabel1.ForeColor = System.Drawing.Color.Cyan;
            m_CyanLabel2.ForeColor = System.Drawing.Color.Cyan;
        }

        /// <summary>
        /// Init the form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // ResetAll loads values and lock states before the change subscription exists, so
            // filling the boxes cannot reach UnitAwareControlChangeEventHandler and start
            // recalculation; only later edits are picked up.
            ResetAll();
            UIControls.Helpers.SubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeEventHandler);
            base.OnLoad(e);
        }

        /// <summary>
        /// Close the form.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Mirrors the subscription in OnLoad, walking the same Controls collection.
            UIControls.Helpers.UnSubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeEventHandler);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Load the original values into the textboxes.
        /// </summary>
        private void LoadOriginalValues()
        {
            // Only the four stored sets are copied in here; the two derived sets are filled
            // afterwards by UpdateUnknownFields.
            m_TcvrFromLodestarStarboard.Value = TcvrFromLodestarStarboard;
            m_TcvrFromLodestarForward.Value = TcvrFromLodestarForward;
            m_TcvrFromLodestarDown.Value = TcvrFromLodestarDown;

            m_TcvrToVesselPitch.Value = TcvrToVesselPitch;
            m_TcvrToVesselRoll.Value = TcvrToVesselRoll;
            // Headings are shown in the form NormalizeHeading180 returns, and OK saves what is
            // shown, so an unchanged heading still comes back in normalised form.
            m_TcvrToVesselHeading.Value = ReferenceFrameHelpers.NormalizeHeading180(TcvrToVesselHeading);

            m_VesselToLodestarPitch.Value = VesselToLodestarPitch;
            m_VesselToLodestarRoll.Value = VesselToLodestarRoll;
            m_VesselToLodestarHeading.Value = ReferenceFrameHelpers.NormalizeHeading180(VesselToLodestarHeading);

            m_LodestarFromVesselStarboard.Value = LodestarFromVesselStarboard;
            m_LodestarFromVesselForward.Value = LodestarFromVesselForward;
            m_LodestarFromVesselDown.Value = LodestarFromVesselDown;

            // Any variety other than GyroUSBL selects the separate-housings button.
            if (TransceiverVariety == TransceiverVarieties.GyroUsbl)
            {
                // When setting Checked changes the state it raises CheckedChanged, which enables
                // OK and Undo; ResetAll disables them again after this method returns.
                m_radioButtonMountingGyroUSBL.Checked = true;
            }
            else
            {
                // default
                m_radioButtonMountingSeparates.Checked = true;
            }

            // Must stay last, because it reads the orientation and XYZ values written above.
            UpdateUnknownFields();
        }

        /// <summary>
        /// Trigered when unit aware control has changed.
        /// </summary>
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            // Only NumericBox senders are handled; any other subscribed control is ignored here.
            NumericBox nbx = sender as NumericBox;

            if (nbx != null)
                switch (args.ChangeType)
                {
                    case ChangeType.TextBoxTextChanged:
                    case ChangeType.UnitValueChanged:
                        double newValue = 0;
                        // Text that does not parse as a number under the current culture, such as
                        // an empty box or a lone minus sign while typing, leaves the other fields
                        // and the buttons untouched until a value that parses arrives.
                        if (double.TryParse(args.ControlValue, out newValue))
                        {
                            // The typed value is passed along because the Calculate methods put it
                            // in place of the changed box's own Value when they read their inputs.
                            UpdateFields(nbx, newValue);
                            // Any accepted edit enables OK and Undo, and they stay enabled until
                            // ResetAll runs.
                            m_OKButton.Enabled = true;
                            m_UndoAllChangesButton.Enabled = true;
                        }

                        break;
                }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update fields. Call when user changes any value.
        /// </summary>
        private void UpdateFields(NumericBox numericBoxThatChanged, double newValue)
        {
            // Each branch pairs an edited set with the set recomputed from it, and all other boxes
            // are left as they are; a box that matches none of the six sets changes nothing.
            if (m_LodestarToTcvrPitch == numericBoxThatChanged
                || m_LodestarToTcvrRoll == numericBoxThatChanged
                || m_LodestarToTcvrHeading == numericBoxThatChanged)
            {
                // Lodestar-to-transceiver orientation edited: the transceiver-to-vessel
                // orientation follows, and the ship-to-Lodestar orientation is held.
                CalculateTcvrToVesselOrientation(numericBoxThatChanged, newValue);
            }
            else if (m_TcvrFromLodestarStarboard == numericBoxThatChanged
                || m_TcvrFromLodestarForward == numericBoxThatChanged
                || m_TcvrFromLodestarDown == numericBoxThatChanged)
            {
                // Lever arm edited: the Lodestar vessel-frame position follows in either mounting,
                // and the transceiver vessel-frame position is held.
                CalculateLodestarFromVesselXYZ(numericBoxThatChanged, newValue);
            }
            else if (m_TcvrToVesselPitch == numericBoxThatChanged
                || m_TcvrToVesselRoll == numericBoxThatChanged
                || m_TcvrToVesselHeading == numericBoxThatChanged)
            {
                // Transceiver-to-vessel orientation edited: the Lodestar-to-transceiver
                // orientation is calculated back from it.
                CalculateLodestarToTcvrOrientation(numericBoxThatChanged, newValue);
            }
            else if (m_TcvrFromVesselStarboard == numericBoxThatChanged
                || m_TcvrFromVesselForward == numericBoxThatChanged
                || m_TcvrFromVesselDown == numericBoxThatChanged)
            {
                // Transceiver vessel-frame position edited. For a single housing the lever arm is
                // held and the Lodestar position moves; for separate units both vessel-frame
                // positions stand and the lever arm is recomputed.
                if (m_radioButtonMountingGyroUSBL.Checked)
                {
                    CalculateLodestarFromVesselXYZ(numericBoxThatChanged, newValue);
                }
                else
                {
                    CalculateTransceiverFromLodestarXYZ(numericBoxThatChanged, newValue);
                }
            }
            else if (m_VesselToLodestarPitch == numericBoxThatChanged
                || m_VesselToLodestarRoll == numericBoxThatChanged
                || m_VesselToLodestarHeading == numericBoxThatChanged)
            {
                // Ship-to-Lodestar orientation edited: the orientation chain is recomputed first
                // and then the positions, because the lever arm is given in the Lodestar frame and
                // its vessel-frame effect depends on these angles.
                CalculateTcvrToVesselOrientation(numericBoxThatChanged, newValue);

                // Same mounting rule as for a transceiver-position edit: a single housing keeps
                // the lever arm and moves the Lodestar position, while separate units keep both
                // positions and recompute the lever arm.
                if (m_radioButtonMountingGyroUSBL.Checked)
                {
                    CalculateLodestarFromVesselXYZ(numericBoxThatChanged, newValue);
                }
                else
                {
                    CalculateTransceiverFromLodestarXYZ(numericBoxThatChanged, newValue);
                }
            }
            else if (m_LodestarFromVesselStarboard == numericBoxThatChanged
                || m_LodestarFromVesselForward == numericBoxThatChanged
                || m_LodestarFromVesselDown == numericBoxThatChanged)
            {
                // Lodestar vessel-frame position edited. A single housing carries the transceiver
                // position along through the fixed lever arm; separate units keep the transceiver
                // position and recompute the lever arm.
                if (m_radioButtonMountingGyroUSBL.Checked)
                {
                    CalculateTcvrFromVesselXYZ(numericBoxThatChanged, newValue);
                }
                else
                {
                    CalculateTransceiverFromLodestarXYZ(numericBoxThatChanged, newValue);
                }
            }
        }

        /// <summary>
        /// Calculates the orientation of the Lodestar frame with respect to the acoustic transceiver frame
        /// from the orientation of the the vessel frame with respect to Lodestar and the orientation of the 
        /// acoustic transceiver frame with respect to the vessel.
        /// </summary>
        private void CalculateLodestarToTcvrOrientation(NumericBox numericBoxThatChanged, double newValue)
        {
            // All nine angles start from the boxes, and one is then replaced by newValue when the
            // edited box is among the six inputs checked below.
            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;

            // These values only seed the ref arguments of the helper, which returns its result
            // through them.
            double ltvp = m_LodestarToTcvrPitch.Value;
            double ltvr = m_LodestarToTcvrRoll.Value;
            double ltvh = m_LodestarToTcvrHeading.Value;

            double tvp = m_TcvrToVesselPitch.Value;
            double tvr = m_TcvrToVesselRoll.Value;
            double tvh = m_TcvrToVesselHeading.Value;

            // Example: typing 1.5 into transceiver-to-vessel pitch sets tvp to 1.5, while the
            // other five inputs keep their box values.
            if (numericBoxThatChanged == m_TcvrToVesselPitch)
            {
                tvp = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrToVesselRoll)
            {
                tvr = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrToVesselHeading)
            {
                tvh = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarPitch)
            {
                vtlp = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarRoll)
            {
                vtlr = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarHeading)
            {
                vtlh = newValue;
            }
            // Inputs are the transceiver-to-vessel angles followed by the ship-to-Lodestar angles,
            // each given as pitch, roll, heading.
            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(tvp, tvr, tvh, vtlp, vtlr, vtlh, out ltvp, out ltvr, out ltvh);

            // Results go through SetValueAndForceUserModified, the call used for every value
            // recalculated after an edit, and the heading is normalised as in LoadOriginalValues.
            m_LodestarToTcvrPitch.SetValueAndForceUserModified(ltvp);
            m_LodestarToTcvrRoll.SetValueAndForceUserModified(ltvr);
            m_LodestarToTcvrHeading.SetValueAndForceUserModified(ReferenceFrameHelpers.NormalizeHeading180(ltvh));
        }

        /// <summary>
        /// Calculates the transceiver offset from vessel, based on changed value.
        /// </summary>
        /// <param name="numericBoxThatChanged"></param>
        /// <param name="newValue"></param>
        private void CalculateTcvrFromVesselXYZ(NumericBox numericBoxThatChanged, double newValue)
        {
            // Gathers the Lodestar vessel-frame position, the lever arm and the ship-to-Lodestar
            // angles; the angles are needed because the lever arm is given in the Lodestar frame.
            double vtls = m_LodestarFromVesselStarboard.Value;
            double vtlf = m_LodestarFromVesselForward.Value;
            double vtld = m_LodestarFromVesselDown.Value;

            double ltvs = m_TcvrFromLodestarStarboard.Value;
            double ltvf = m_TcvrFromLodestarForward.Value;
            double ltvd = m_TcvrFromLodestarDown.Value;

            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;

            // Only the edited component is taken from newValue; UpdateFields calls this method
            // only for a Lodestar-position edit in single-housing mode.
            if (numericBoxThatChanged == m_LodestarFromVesselStarboard)
            {
                vtls = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarFromVesselForward)
            {
                vtlf = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarFromVesselDown)
            {
                vtld = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarStarboard)
            {
                ltvs = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarForward)
            {
                ltvf = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarDown)
            {
                ltvd = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarPitch)
            {
                vtlp = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarRoll)
            {
                vtlr = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarHeading)
            {
                vtlh = newValue;
            }
            // The out values are the transceiver position from the ship reference point, as
            // starboard, forward and down.
            ReferenceFrameHelpers.CalculateVesselToTransceiverOffset(vtls, vtlf, vtld, ltvs, ltvf, ltvd,
                vtlp, vtlr, vtlh, out double vts, out double vtf, out double vtd);

            m_TcvrFromVesselStarboard.SetValueAndForceUserModified(vts);
            m_TcvrFromVesselForward.SetValueAndForceUserModified(vtf);
            m_TcvrFromVesselDown.SetValueAndForceUserModified(vtd);
        }

        /// <summary>
        /// Calculates the orientation of the vessel frame with respect to the acoustic transceiver frame
        /// from the orientation the orientation of the the vessel frame with respect to Lodestar and the orientation of the 
        /// the orientation of the Lodestar frame with respect to the acoustic transceiver frame.
        /// </summary>
        private void CalculateTcvrToVesselOrientation(NumericBox numericBoxThatChanged, double newValue)
        {
            // The ship-to-Lodestar and Lodestar-to-transceiver angles are the helper's inputs; the
            // transceiver-to-vessel values read here are replaced by its out results.
            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;

            double ltvp = m_LodestarToTcvrPitch.Value;
            double ltvr = m_LodestarToTcvrRoll.Value;
            double ltvh = m_LodestarToTcvrHeading.Value;

            double tvp = m_TcvrToVesselPitch.Value;
            double tvr = m_TcvrToVesselRoll.Value;
            double tvh = m_TcvrToVesselHeading.Value;

            // Reached from an edit to either input set, and the one edited component comes from
            // newValue.
            if (numericBoxThatChanged == m_LodestarToTcvrPitch)
            {
                ltvp = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarToTcvrRoll)
            {
                ltvr = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarToTcvrHeading)
            {
                ltvh = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarPitch)
            {
                vtlp = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarRoll)
            {
                vtlr = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarHeading)
            {
                vtlh = newValue;
            }
            // Ship-to-Lodestar angles come first here, unlike CalculateLodestarToTcvrOrientation,
            // which passes the transceiver-to-vessel angles first and uses ref rather than out.
            ReferenceFrameHelpers.CalculateTcvrToVesselOrientation(vtlp, vtlr, vtlh, ltvp, ltvr, ltvh, out tvp, out tvr, out tvh);

            m_TcvrToVesselPitch.SetValueAndForceUserModified(tvp);
            m_TcvrToVesselRoll.SetValueAndForceUserModified(tvr);
            m_TcvrToVesselHeading.SetValueAndForceUserModified(ReferenceFrameHelpers.NormalizeHeading180(tvh));
        }

        /// <summary>
        /// Calculates the Lodestar offset from vessel, based on changed value.
        /// </summary>
        /// <param name="numericBoxThatChanged"></param>
        /// <param name="newValue"></param>
        private void CalculateLodestarFromVesselXYZ(NumericBox numericBoxThatChanged, double newValue)
        {
            // Inputs are the transceiver vessel-frame position, the lever arm and the
            // ship-to-Lodestar angles; the output is the Lodestar vessel-frame position.
            double tvs = m_TcvrFromVesselStarboard.Value;
            double tvf = m_TcvrFromVesselForward.Value;
            double tvd = m_TcvrFromVesselDown.Value;
            double ltvs = m_TcvrFromLodestarStarboard.Value;
            double ltvf = m_TcvrFromLodestarForward.Value;
            double ltvd = m_TcvrFromLodestarDown.Value;
            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;

            // Called for lever-arm edits in either mounting and, in single-housing mode, for
            // transceiver-position and ship-to-Lodestar angle edits; the matching component is
            // replaced by newValue.
            if (numericBoxThatChanged == m_TcvrFromVesselStarboard)
            {
                tvs = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromVesselForward)
            {
                tvf = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromVesselDown)
            {
                tvd = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarStarboard)
            {
                ltvs = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarForward)
            {
                ltvf = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromLodestarDown)
            {
                ltvd = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarPitch)
            {
                vtlp = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarRoll)
            {
                vtlr = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarHeading)
            {
                vtlh = newValue;
            }

            ReferenceFrameHelpers.CalculateVesselToLodestarOffset(tvs, tvf, tvd, ltvs, ltvf, ltvd, vtlp, vtlr, vtlh,
                out double vtls, out double vtlf, out double vtld);

            // These boxes are overwritten even when their set is locked, because the lock controls
            // only what the user can type.
            m_LodestarFromVesselStarboard.SetValueAndForceUserModified(vtls);
            m_LodestarFromVesselForward.SetValueAndForceUserModified(vtlf);
            m_LodestarFromVesselDown.SetValueAndForceUserModified(vtld);
        }

        /// <summary>
        /// Calculates the Transceiver offset from Lodestar, based on changed value.
        /// </summary>
        /// <param name="numericBoxThatChanged"></param>
        /// <param name="newValue"></param>
        private void CalculateTransceiverFromLodestarXYZ(NumericBox numericBoxThatChanged, double newValue)
        {
            // Inputs are both vessel-frame positions and the ship-to-Lodestar angles, and the
            // result is the lever arm in the Lodestar frame, so an edit to an angle alone still
            // changes the lever arm when both positions are held.
            double tvs = m_TcvrFromVesselStarboard.Value;
            double tvf = m_TcvrFromVesselForward.Value;
            double tvd = m_TcvrFromVesselDown.Value;
            double vtls = m_LodestarFromVesselStarboard.Value;
            double vtlf = m_LodestarFromVesselForward.Value;
            double vtld = m_LodestarFromVesselDown.Value;
            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;

            // Reached only in separate-housings mode, from edits to either vessel-frame position
            // or to the ship-to-Lodestar angles.
            if (numericBoxThatChanged == m_TcvrFromVesselStarboard)
            {
                tvs = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromVesselForward)
            {
                tvf = newValue;
            }
            else if (numericBoxThatChanged == m_TcvrFromVesselDown)
            {
                tvd = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarFromVesselStarboard)
            {
                vtls = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarFromVesselForward)
            {
                vtlf = newValue;
            }
            else if (numericBoxThatChanged == m_LodestarFromVesselDown)
            {
                vtld = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarPitch)
            {
                vtlp = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarRoll)
            {
                vtlr = newValue;
            }
            else if (numericBoxThatChanged == m_VesselToLodestarHeading)
            {
                vtlh = newValue;
            }
            ReferenceFrameHelpers.CalculateLodestarToTransceiverOffset(tvs, tvf, tvd, vtls, vtlf, vtld,
                vtlp, vtlr, vtlh, out double ltvs, out double ltvf, out double ltvd);

            m_TcvrFromLodestarStarboard.SetValueAndForceUserModified(ltvs);
            m_TcvrFromLodestarForward.SetValueAndForceUserModified(ltvf);
            m_TcvrFromLodestarDown.SetValueAndForceUserModified(ltvd);
        }
        #endregion

        #region Picture Click Events

        /// <summary>
        /// Each click toggles through the lock property, so the icon, ReadOnly, modified state and
        /// colours change together.
        /// </summary>
        private void m_LodestarToTcvrOrientationPictureBox_Click(object sender, EventArgs e)
        {
            LodestarToTcvrOrientationLocked = !LodestarToTcvrOrientationLocked;
        }

        private void m_TcvrFromLodestarXYZPictureBox_Click(object sender, EventArgs e)
        {
            TcvrFromLodestarXYZLocked = !TcvrFromLodestarXYZLocked;
        }

        private void m_VesselToLodestarOrientationPictureBox_Click(object sender, EventArgs e)
        {
            VesselToLodestarOrientationLocked = !VesselToLodestarOrientationLocked;
        }

        /// <summary>
        /// This handler and the TcvrFromVessel one belong to icons hidden in the designer, so no
        /// click reaches them while those icons stay hidden.
        /// </summary>
        private void m_LodestarFromVesselXYZPictureBox_Click(object sender, EventArgs e)
        {
            LodestarFromVesselXYZLocked = !LodestarFromVesselXYZLocked;
        }

        private void m_TcvrToVesselOrientationPictureBox_Click(object sender, EventArgs e)
        {
            TcvrToVesselOrientationLocked = !TcvrToVesselOrientationLocked;
        }

        private void m_TcvrFromVesselXYZPictureBox_Click(object sender, EventArgs e)
        {
            TcvrFromVesselXYZLocked = !TcvrFromVesselXYZLocked;
        }

        #endregion

        #region Button Click Events

        /// <summary>
        /// Only the four stored sets and the mounting are copied back; the transceiver vessel-frame
        /// position and the Lodestar-to-transceiver orientation are not saved and are rebuilt by
        /// UpdateUnknownFields whenever LoadOriginalValues runs.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            TcvrFromLodestarStarboard = m_TcvrFromLodestarStarboard.Value;
            TcvrFromLodestarForward = m_TcvrFromLodestarForward.Value;
            TcvrFromLodestarDown = m_TcvrFromLodestarDown.Value;

            LodestarFromVesselStarboard = m_LodestarFromVesselStarboard.Value;
            LodestarFromVesselForward = m_LodestarFromVesselForward.Value;
            LodestarFromVesselDown = m_LodestarFromVesselDown.Value;

            TcvrToVesselPitch = m_TcvrToVesselPitch.Value;
            TcvrToVesselRoll = m_TcvrToVesselRoll.Value;
            TcvrToVesselHeading = m_TcvrToVesselHeading.Value;

            VesselToLodestarPitch = m_VesselToLodestarPitch.Value;
            VesselToLodestarRoll = m_VesselToLodestarRoll.Value;
            VesselToLodestarHeading = m_VesselToLodestarHeading.Value;

            // The radio state, not TransceiverVariety, is the source here, so a mounting switch is
            // saved even when no number was edited.
            if (m_radioButtonMountingGyroUSBL.Checked)
            {
                TransceiverVariety = TransceiverVarieties.GyroUsbl;
            }
            else
            {
                TransceiverVariety = TransceiverVarieties.GyroWithSeparateUsbl;
            }

            // DialogResult is set before Close so a caller using ShowDialog receives OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // The properties are not touched, so the caller still holds the values the form was
            // opened with.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Undo

        /// <summary>
        /// Undo all changes.
        /// </summary>
        private void m_UndoAllChangesButton_Click(object sender, EventArgs e)
        {
            // ResetAll reloads from the properties, which only OK writes, so every box returns to
            // its value when the form was opened.
            ResetAll();
            // The modified flags of all controls are then cleared as well, including boxes whose
            // flag the lock setters leave alone, such as the Lodestar vessel-frame position.
            UIControls.Helpers.ClearUserModified(this.Controls);
        }

        /// <summary>
        /// Reset all changes.
        /// </summary>
        private void ResetAll()
        {
            // Values load first; loading checks a radio button whose CheckedChanged enables OK and
            // Undo, so disabling the buttons has to come after it.
            LoadOriginalValues();
            m_OKButton.Enabled = false;
            m_UndoAllChangesButton.Enabled = false;
            // Default layout: all orientation sets and the lever arm are locked and the two
            // vessel-frame positions are unlocked; those two have hidden icons, so they stay
            // editable.
            LodestarToTcvrOrientationLocked = true;
            TcvrFromLodestarXYZLocked = true;
            VesselToLodestarOrientationLocked = true;
            LodestarFromVesselXYZLocked = false;
            TcvrToVesselOrientationLocked = true;
            TcvrFromVesselXYZLocked = false;
        }

        #endregion

        /// <summary>
        /// Update mutually dependent offset fields.
        /// </summary>
        private void UpdateUnknownFields()
        {
            // Derives the two sets that have no backing property from the four stored sets now in
            // the boxes, so it must run after those are loaded.
            double vtlp = m_VesselToLodestarPitch.Value;
            double vtlr = m_VesselToLodestarRoll.Value;
            double vtlh = m_VesselToLodestarHeading.Value;
            double tvp = m_TcvrToVesselPitch.Value;
            double tvr = m_TcvrToVesselRoll.Value;
            double tvh = m_TcvrToVesselHeading.Value;
            // ref arguments must be definitely assigned before the call, hence the zero seeds; the
            // helper's results replace them.
            double ltvp = 0;
            double ltvr = 0;
            double ltvh = 0;

            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(tvp, tvr, tvh, vtlp, vtlr, vtlh, out ltvp, out ltvr, out ltvh);

            // SetValue is used here rather than the SetValueAndForceUserModified call made after
            // user edits, because this derivation is part of loading and not an edit.
            m_LodestarToTcvrPitch.SetValue(ltvp);
            m_LodestarToTcvrRoll.SetValue(ltvr);
            m_LodestarToTcvrHeading.SetValue(ReferenceFrameHelpers.NormalizeHeading180(ltvh));

            // Same helper and argument order as CalculateTcvrFromVesselXYZ, but with no edited
            // value put in place of a box's value.
            ReferenceFrameHelpers.CalculateVesselToTransceiverOffset(m_LodestarFromVesselStarboard.Value,
                m_LodestarFromVesselForward.Value, m_LodestarFromVesselDown.Value,
                m_TcvrFromLodestarStarboard.Value, m_TcvrFromLodestarForward.Value, m_TcvrFromLodestarDown.Value,
                vtlp, vtlr, vtlh, out double vts, out double vtf, out double vtd);

            m_TcvrFromVesselStarboard.SetValue(vts);
            m_TcvrFromVesselForward.SetValue(vtf);
            m_TcvrFromVesselDown.SetValue(vtd);
        }

        /// <summary>
        /// Both radio handlers share one action.
        /// </summary>
        private void m_radioButtonMountingSeparates_CheckedChanged(object sender, EventArgs e)
        {
            TransceiverMountingVarietyChanged();
        }

        private void m_radioButtonMountingGyroUSBL_CheckedChanged(object sender, EventArgs e)
        {
            TransceiverMountingVarietyChanged();
        }

        /// <summary>
        /// Switching mounting recalculates nothing; it only changes which set UpdateFields
        /// recomputes on later edits, and it enables OK and Undo so that the switch alone can be
        /// saved or reverted.
        /// </summary>
        private void TransceiverMountingVarietyChanged()
        {
            m_OKButton.Enabled = true;
            m_UndoAllChangesButton.Enabled = true;
        }
    }
}
