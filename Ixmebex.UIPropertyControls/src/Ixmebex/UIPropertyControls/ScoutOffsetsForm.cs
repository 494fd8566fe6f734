/*
 * Shows a dialog for editing how the Tcvr is mounted. It covers three position offsets and three
 * sets of pitch, roll and heading: Tcvr to vessel, vessel to AHRS, and the AHRS to Tcvr angles
 * derived from the other two. The caller fills the public double properties and shows the form.
 * OnLoad copies those values into the NumericBoxes through ResetAll, then subscribes to their
 * change events. Each parsed edit goes to UpdateFields, which picks the other angle set to
 * recompute through ReferenceFrameHelpers. OK copies every box back into the properties, so the
 * caller reads them only after DialogResult.OK.
 */
using System;
using Ixmebex.UIControls;
using System.Windows.Forms;
using Ixmebex.UIControls.Properties;
using Ixmebex.Helpers;
using System.Drawing;
using Ixmebex.Colours;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UIPropertyControls
{
    public partial class ScoutOffsetsForm : BaseForm
    {
        public ScoutOffsetsForm()
        {
            InitializeComponent();

            // Called after InitializeComponent so the fixed label colours are applied over the
            // designer colours before the form is first shown.
            SettingDayTimeColorsChanged();

            m_OKButton.Image = ImageProvider.GetTickImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_UndoAllChangesButton.Image = ImageProvider.GetUndo24x24();

            m_T1.Image = ImageProvider.GetTransform14x14();
            m_T2.Image = ImageProvider.GetTransform14x14();
            m_T3.Image = ImageProvider.GetTransform14x14();

            // On the variant picked by this settings check, the two orientation captions and the
            // diagram change. All the calculations stay the same.
            if( ProductSettings.IsRanger2MiniOrMicro()==true)
            {
                m_YellowLabel2.Text = "Compass to Tcvr" + "\r" + "(Calculated)";
                m_GreenLabel2.Text = "Ship to Compass" + "\r" + "(Attitude Calibration)";
                
                m_Graphic.Image = ImageProvider.GetHPT3000OffsetsGraphic();
            }
            else
            {
                m_Graphic.Image = ImageProvider.GetScout5GOffsetsGraphic();
            }
            
            // The form stays subscribed for its whole life. Dispose removes the handler so the
            // event no longer refers to this form afterwards.
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs whenever any unit type changes, so it filters on the starboard box's UnitType
        /// (Distance in the designer). All three XYZ boxes share that type, so their three labels
        /// are updated together. Any exception is logged and swallowed rather than passed back to
        /// whatever raised the event.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            try
            {
                if (m_TcvrFromVesselStarboard.UnitType == unitType)
                {
                    DisplayUnits.UpdateUnitTextLabel(m_StarboardUnitLabel, newUnits);
                    DisplayUnits.UpdateUnitTextLabel(m_ForwardUnitLabel, newUnits);
                    DisplayUnits.UpdateUnitTextLabel(m_DownUnitLabel, newUnits);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Sets the unit labels from the units in effect when the form is created. The change event
        /// above only covers later switches.
        /// </summary>
        protected override void OnCreateControl()
        {
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_StarboardUnitLabel, m_TcvrFromVesselStarboard.UnitType);
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_ForwardUnitLabel, m_TcvrFromVesselStarboard.UnitType);
            DisplayUnits.UpdateUnitTextLabelFromCurrentUnits(m_DownUnitLabel, m_TcvrFromVesselStarboard.UnitType);

            base.OnCreateControl();
        }

        /// <summary>
        /// The base class sets its own scheme first. The four caption labels are then forced back
        /// to their fixed colours, so the colour coding survives a day/night switch.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            m_GreenLabel2.ForeColor = Color.Lime;
            m_YellowLabel2.ForeColor = Color.Yellow;
            m_CyanLabel1.ForeColor = Color.Cyan;
            m_CyanLabel2.ForeColor = Color.Cyan;
        }

        /// <summary>
        /// Backing flags for the four lock groups. ResetAll always sets them again on load and on
        /// undo, and it leaves the XYZ group unlocked, so these initial values are never what the
        /// user first sees.
        /// </summary>
        private bool m_AHRSToTcvrOrientationLocked = true;
        private bool m_TcvrToVesselOrientationLocked = true;
        private bool m_TcvrFromVesselXYZLocked = true;
        private bool m_VesselToAHRSOrientationLocked = true;

        /// <summary>
        /// Locking makes the three AHRS to Tcvr boxes read-only and swaps the padlock image. It
        /// also clears their UserModified flags and turns off highlighting, so a locked box never
        /// shows as edited. Colours are reassigned last so the new ReadOnly state is reflected.
        /// </summary>
        public bool AHRSToTcvrOrientationLocked
        {
            get
            {
                return m_AHRSToTcvrOrientationLocked;
            }

            set
            {
                m_AHRSToTcvrOrientationLocked = value;
                m_AHRSToTcvrOrientationPictureBox.Image = m_AHRSToTcvrOrientationLocked ? ImageProvider.GetLocked24x24() : ImageProvider.GetUnlocked24x24();

                m_AHRSToTcvrPitch.ReadOnly = m_AHRSToTcvrOrientationLocked;
                m_AHRSToTcvrRoll.ReadOnly = m_AHRSToTcvrOrientationLocked;
                m_AHRSToTcvrHeading.ReadOnly = m_AHRSToTcvrOrientationLocked;

                m_AHRSToTcvrPitch.UserModified = false;
                m_AHRSToTcvrRoll.UserModified = false;
                m_AHRSToTcvrHeading.UserModified = false;

                m_AHRSToTcvrPitch.HighlightOnUserModify = !m_AHRSToTcvrOrientationLocked;
                m_AHRSToTcvrRoll.HighlightOnUserModify = !m_AHRSToTcvrOrientationLocked;
                m_AHRSToTcvrHeading.HighlightOnUserModify = !m_AHRSToTcvrOrientationLocked;

                ApplicationColours.AssignColoursToTextBox(m_AHRSToTcvrPitch);
                ApplicationColours.AssignColoursToTextBox(m_AHRSToTcvrRoll);
                ApplicationColours.AssignColoursToTextBox(m_AHRSToTcvrHeading);
            }
        }

        /// <summary>
        /// Same pattern as AHRSToTcvrOrientationLocked, applied to the three Tcvr to vessel boxes.
        /// </summary>
        public bool TcvrToVesselOrientationLocked
        {
            get
            {
                return m_TcvrToVesselOrientationLocked;
            }

            set
            {
                m_TcvrToVesselOrientationLocked = value;
                m_TcvrToVesselOrientationPictureBox.Image = m_TcvrToVesselOrientationLocked ? ImageProvider.GetLocked24x24() : ImageProvider.GetUnlocked24x24();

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
        /// Same pattern applied to the starboard, forward and down boxes. The picture box that
        /// toggles this lock is hidden in the designer, so only ResetAll changes it.
        /// </summary>
        public bool TcvrFromVesselXYZLocked
        {
            get
            {
                return m_TcvrFromVesselXYZLocked;
            }

            set
            {
                m_TcvrFromVesselXYZLocked = value;
                m_TcvrFromVesselXYZPictureBox.Image = m_TcvrFromVesselXYZLocked ? ImageProvider.GetLocked24x24() : ImageProvider.GetUnlocked24x24();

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
        /// Same pattern applied to the three vessel to AHRS boxes.
        /// </summary>
        public bool VesselToAHRSOrientationLocked
        {
            get
            {
                return m_VesselToAHRSOrientationLocked;
            }

            set
            {
                m_VesselToAHRSOrientationLocked = value;
                m_VesselToAHRSOrientationPictureBox.Image = m_VesselToAHRSOrientationLocked ? ImageProvider.GetLocked24x24() : ImageProvider.GetUnlocked24x24();

                m_VesselToAHRSPitch.ReadOnly = m_VesselToAHRSOrientationLocked;
                m_VesselToAHRSRoll.ReadOnly = m_VesselToAHRSOrientationLocked;
                m_VesselToAHRSHeading.ReadOnly = m_VesselToAHRSOrientationLocked;

                m_VesselToAHRSPitch.UserModified = false;
                m_VesselToAHRSRoll.UserModified = false;
                m_VesselToAHRSHeading.UserModified = false;

                m_VesselToAHRSPitch.HighlightOnUserModify = !m_VesselToAHRSOrientationLocked;
                m_VesselToAHRSRoll.HighlightOnUserModify = !m_VesselToAHRSOrientationLocked;
                m_VesselToAHRSHeading.HighlightOnUserModify = !m_VesselToAHRSOrientationLocked;

                ApplicationColours.AssignColoursToTextBox(m_VesselToAHRSPitch);
                ApplicationColours.AssignColoursToTextBox(m_VesselToAHRSRoll);
                ApplicationColours.AssignColoursToTextBox(m_VesselToAHRSHeading);
            }
        }

        /// <summary>
        /// ResetAll runs before the subscription, so loading the starting values never reaches
        /// UnitAwareControlChangeEventHandler, and OK and Undo stay disabled until the first real
        /// edit.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            ResetAll();
            Ixmebex.UIControls.Helpers.SubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Balances the subscription made in OnLoad.
            Ixmebex.UIControls.Helpers.UnSubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Fills the six input angle boxes and the three position boxes from the public properties.
        /// The vessel-to-Tcvr position values go into the boxes named TcvrFromVessel. Headings pass
        /// through NormalizeHeading180 for display, and the derived AHRS to Tcvr row is computed
        /// last from the loaded values.
        /// </summary>
        private void LoadOriginalValues()
        {
            m_TcvrToVesselPitch.Value = TcvrToVesselPitch;
            m_TcvrToVesselRoll.Value = TcvrToVesselRoll;
            m_TcvrToVesselHeading.Value = ReferenceFrameHelpers.NormalizeHeading180(TcvrToVesselHeading);

            m_VesselToAHRSPitch.Value = VesselToAHRSPitch;
            m_VesselToAHRSRoll.Value = VesselToAHRSRoll;
            m_VesselToAHRSHeading.Value = ReferenceFrameHelpers.NormalizeHeading180(VesselToAHRSHeading);

            m_TcvrFromVesselStarboard.Value = VesselToTcvrStarboard;
            m_TcvrFromVesselForward.Value = VesselToTcvrForward;
            m_TcvrFromVesselDown.Value = VesselToTcvrDown;

            UpdateUnknownFields();
        }

        /// <summary>
        /// Values supplied by the caller before showing the form and read back after OK. The
        /// calculation in CalculateTcvrToVesselOrientation only updates the three TcvrToVessel
        /// boxes.
        /// </summary>
        public double TcvrToVesselPitch { get; set; }
        public double TcvrToVesselRoll { get; set; }
        public double TcvrToVesselHeading { get; set; }

        public double VesselToAHRSPitch { get; set; }
        public double VesselToAHRSRoll { get; set; }
        public double VesselToAHRSHeading { get; set; }

        public double VesselToTcvrStarboard { get; set; }
        public double VesselToTcvrForward { get; set; }
        public double VesselToTcvrDown { get; set; }

        /// <summary>
        /// Only Update and LostFocus changes from NumericBox senders are acted on. Text that
        /// Double.TryParse rejects, for example an empty box, is ignored and leaves the buttons as
        /// they were. A successful parse recalculates the dependent fields and enables OK and Undo
        /// All.
        /// </summary>
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            NumericBox numericBox = sender as NumericBox;

            if (numericBox != null)
            {
                switch (args.ChangeType)
                {
                    case ChangeType.Update:
                    case ChangeType.LostFocus:
                        double val = 0;

                        if (Double.TryParse(args.ControlValue, out val))
                        {
                            UpdateFields(numericBox, val);
                            m_OKButton.Enabled = true;
                            m_UndoAllChangesButton.Enabled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Routes an edit to the calculation for the set that depends on it. Editing AHRS to Tcvr
        /// recomputes Tcvr to vessel, and editing Tcvr to vessel recomputes AHRS to Tcvr. Editing
        /// vessel to AHRS recomputes Tcvr to vessel while keeping the AHRS to Tcvr angles fixed.
        /// For example, typing 2.5 into the vessel to AHRS roll box calls
        /// CalculateTcvrToVesselOrientation with vesselToAHRSRoll = 2.5, and the other five inputs
        /// are read from their boxes.
        /// </summary>
        private void UpdateFields(NumericBox numericBoxThatChanged, double newValue)
        {
            if (m_AHRSToTcvrPitch == numericBoxThatChanged || m_AHRSToTcvrRoll == numericBoxThatChanged || m_AHRSToTcvrHeading == numericBoxThatChanged)
            {
                CalculateTcvrToVesselOrientation(numericBoxThatChanged, newValue);
            }
            else if (m_TcvrToVesselPitch == numericBoxThatChanged || m_TcvrToVesselRoll == numericBoxThatChanged || m_TcvrToVesselHeading == numericBoxThatChanged)
            {
                CalculateAHRSToTcvrOrientation(numericBoxThatChanged, newValue);
            }
            else if( m_TcvrFromVesselStarboard == numericBoxThatChanged ||m_TcvrFromVesselForward == numericBoxThatChanged || m_TcvrFromVesselDown == numericBoxThatChanged )
            {
                CalculateAHRSFromVesselXYZ(numericBoxThatChanged, newValue);
            }
            else if (m_VesselToAHRSPitch == numericBoxThatChanged || m_VesselToAHRSRoll == numericBoxThatChanged || m_VesselToAHRSHeading == numericBoxThatChanged)
            {
                CalculateTcvrToVesselOrientation(numericBoxThatChanged, newValue);
                CalculateAHRSFromVesselXYZ(numericBoxThatChanged, newValue);
            }
        }

        /// <summary>
        /// Reads all nine angle boxes as the starting state. It then replaces the one that raised
        /// the event with the parsed value, so the result uses exactly the text that triggered it.
        /// </summary>
        private void CalculateAHRSToTcvrOrientation( NumericBox numericBoxThatChanged, double newValue )
        {
            double vesselToAHRSPitch = m_VesselToAHRSPitch.Value;
            double vesselToAHRSRoll = m_VesselToAHRSRoll.Value;
            double vesselToAHRSHeading = m_VesselToAHRSHeading.Value;

            double ahrsToTcvrPitch = m_AHRSToTcvrPitch.Value;
            double ahrsToTcvrRoll = m_AHRSToTcvrRoll.Value;
            double ahrsToTcvrHeading = m_AHRSToTcvrHeading.Value;

            double tcvrToVesselPitch = m_TcvrToVesselPitch.Value;
            double tcvrToVesselRoll = m_TcvrToVesselRoll.Value;
            double tcvrToVesselHeading = m_TcvrToVesselHeading.Value;

            if (numericBoxThatChanged == m_TcvrToVesselPitch) tcvrToVesselPitch = newValue;
            else if (numericBoxThatChanged == m_TcvrToVesselRoll) tcvrToVesselRoll = newValue;
            else if (numericBoxThatChanged == m_TcvrToVesselHeading) tcvrToVesselHeading = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSPitch) vesselToAHRSPitch = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSRoll) vesselToAHRSRoll = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSHeading) vesselToAHRSHeading = newValue;

            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(
                tcvrToVesselPitch, tcvrToVesselRoll, tcvrToVesselHeading, // Vessel to Tcvr == Tcvr to Vessel "backwards"
                vesselToAHRSPitch, vesselToAHRSRoll, vesselToAHRSHeading,
                out ahrsToTcvrPitch, out ahrsToTcvrRoll, out ahrsToTcvrHeading);

            // SetValueAndForceUserModified marks the derived boxes as changed. Only the heading is
            // passed through NormalizeHeading180; pitch and roll are shown as returned.
            m_AHRSToTcvrPitch.SetValueAndForceUserModified( ahrsToTcvrPitch );
            m_AHRSToTcvrRoll.SetValueAndForceUserModified( ahrsToTcvrRoll );
            m_AHRSToTcvrHeading.SetValueAndForceUserModified( ReferenceFrameHelpers.NormalizeHeading180(ahrsToTcvrHeading) );
        }

        /// <summary>
        /// Mirror of CalculateAHRSToTcvrOrientation, solving for Tcvr to vessel from the vessel to
        /// AHRS and AHRS to Tcvr angles. It substitutes the edited value the same way before
        /// calling the helper.
        /// </summary>
        private void CalculateTcvrToVesselOrientation(NumericBox numericBoxThatChanged, double newValue)
        {
            double vesselToAHRSPitch = m_VesselToAHRSPitch.Value;
            double vesselToAHRSRoll = m_VesselToAHRSRoll.Value;
            double vesselToAHRSHeading = m_VesselToAHRSHeading.Value;

            double ahrsToTcvrPitch = m_AHRSToTcvrPitch.Value;
            double ahrsToTcvrRoll = m_AHRSToTcvrRoll.Value;
            double ahrsToTcvrHeading = m_AHRSToTcvrHeading.Value;

            if (numericBoxThatChanged == m_AHRSToTcvrPitch) ahrsToTcvrPitch = newValue;
            else if (numericBoxThatChanged == m_AHRSToTcvrRoll) ahrsToTcvrRoll = newValue;
            else if (numericBoxThatChanged == m_AHRSToTcvrHeading) ahrsToTcvrHeading = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSPitch) vesselToAHRSPitch = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSRoll) vesselToAHRSRoll = newValue;
            else if (numericBoxThatChanged == m_VesselToAHRSHeading) vesselToAHRSHeading = newValue;

            double tcvrToVesselPitch;
            double tcvrToVesselRoll;
            double tcvrToVesselHeading;

            ReferenceFrameHelpers.CalculateTcvrToVesselOrientation(
                vesselToAHRSPitch, vesselToAHRSRoll, vesselToAHRSHeading,
                ahrsToTcvrPitch, ahrsToTcvrRoll, ahrsToTcvrHeading, // Vessel to Tcvr == Tcvr to Vessel "backwards"
                out tcvrToVesselPitch, out tcvrToVesselRoll, out tcvrToVesselHeading);
            // The results are shown in the boxes only; OK copies them into the public properties.

            m_TcvrToVesselPitch.SetValueAndForceUserModified( tcvrToVesselPitch );
            m_TcvrToVesselRoll.SetValueAndForceUserModified( tcvrToVesselRoll );
            m_TcvrToVesselHeading.SetValueAndForceUserModified( ReferenceFrameHelpers.NormalizeHeading180(tcvrToVesselHeading) );
        }

        private void CalculateAHRSFromVesselXYZ(NumericBox numericBoxThatChanged, double newValue)
        {
        }

        /// <summary>
        /// Each padlock click flips its group through the property setter, so read-only state,
        /// highlighting and colours change together.
        /// </summary>
        private void m_AHRSToTcvrOrientationPictureBox_Click(object sender, EventArgs e)
        {
            AHRSToTcvrOrientationLocked = !AHRSToTcvrOrientationLocked;
        }

        private void m_VesselToAHRSOrientationPictureBox_Click(object sender, EventArgs e)
        {
            VesselToAHRSOrientationLocked = !VesselToAHRSOrientationLocked;
        }

        private void m_TcvrToVesselOrientationPictureBox_Click(object sender, EventArgs e)
        {
            TcvrToVesselOrientationLocked = !TcvrToVesselOrientationLocked;
        }

        private void m_TcvrFromVesselXYZPictureBox_Click(object sender, EventArgs e)
        {
            TcvrFromVesselXYZLocked = !TcvrFromVesselXYZLocked;
        }

        /// <summary>
        /// Copies what the boxes show, including derived values, back into the properties.
        /// DialogResult is set before Close so a modal caller sees OK.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            TcvrToVesselPitch = m_TcvrToVesselPitch.Value;
            TcvrToVesselRoll = m_TcvrToVesselRoll.Value;
            TcvrToVesselHeading = m_TcvrToVesselHeading.Value;

            VesselToAHRSPitch = m_VesselToAHRSPitch.Value;
            VesselToAHRSRoll = m_VesselToAHRSRoll.Value;
            VesselToAHRSHeading = m_VesselToAHRSHeading.Value;

            VesselToTcvrStarboard = m_TcvrFromVesselStarboard.Value;
            VesselToTcvrForward = m_TcvrFromVesselForward.Value;
            VesselToTcvrDown = m_TcvrFromVesselDown.Value;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Leaves the properties as they are and reports Cancel to the caller.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// ResetAll reloads from the properties and reapplies the lock settings. ClearUserModified
        /// then walks this.Controls so that no box is left highlighted as edited.
        /// </summary>
        private void m_UndoAllChangesButton_Click(object sender, EventArgs e)
        {
            ResetAll();
            Ixmebex.UIControls.Helpers.ClearUserModified(this.Controls);
        }

        /// <summary>
        /// Shared by OnLoad and Undo All. The buttons are disabled before reloading, and the lock
        /// setters run after the values are loaded. Because those setters clear UserModified, the
        /// reloaded boxes start unmarked.
        /// </summary>
        private void ResetAll()
        {
            m_OKButton.Enabled = false;
            m_UndoAllChangesButton.Enabled = false;

            LoadOriginalValues();

            // set our locks to defaults
            AHRSToTcvrOrientationLocked = true;
            VesselToAHRSOrientationLocked = true;
            TcvrToVesselOrientationLocked = true;
            // Unlike the three orientation groups, the position offsets start editable.
            TcvrFromVesselXYZLocked = false;
        }

        /// <summary>
        /// Computes the AHRS to Tcvr row from the loaded Tcvr to vessel and vessel to AHRS boxes.
        /// The ref outputs start at zero. SetValue is used instead of SetValueAndForceUserModified,
        /// so the initial derived values do not count as user edits.
        /// </summary>
        private void UpdateUnknownFields()
        {
            double vesselToAHRSPitch = m_VesselToAHRSPitch.Value;
            double vesselToAHRSRoll = m_VesselToAHRSRoll.Value;
            double vesselToAHRSHeading = m_VesselToAHRSHeading.Value;

            double tcvrToVesselPitch = m_TcvrToVesselPitch.Value;
            double tcvrToVesselRoll = m_TcvrToVesselRoll.Value;
            double tcvrToVesselHeading = m_TcvrToVesselHeading.Value;

            double ahrsToTcvrPitch = 0;
            double ahrsToTcvrRoll = 0;
            double ahrsToTcvrHeading = 0;

            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(
                tcvrToVesselPitch, tcvrToVesselRoll, tcvrToVesselHeading, // Vessel to Tcvr == Tcvr to Vessel "backwards"
                vesselToAHRSPitch, vesselToAHRSRoll, vesselToAHRSHeading,
                out ahrsToTcvrPitch, out ahrsToTcvrRoll, out ahrsToTcvrHeading );

            m_AHRSToTcvrPitch.SetValue( ahrsToTcvrPitch );
            m_AHRSToTcvrRoll.SetValue( ahrsToTcvrRoll );
            m_AHRSToTcvrHeading.SetValue( ReferenceFrameHelpers.NormalizeHeading180( ahrsToTcvrHeading ) );
        }

    }
}
