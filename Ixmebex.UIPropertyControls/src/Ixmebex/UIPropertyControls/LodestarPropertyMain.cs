/*
 * Shows and edits one inertial navigation unit, which it finds through the INSDeviceUID and reads
 * from the PropertyContainer along with that unit's reference frame. The UpdateUIAfter overrides
 * copy device and frame state into the controls and drive the status LEDs from property update
 * payloads. ApplyChangedUISettings writes back only the controls whose UserModified flag is set,
 * and logs each write under one command label. Those UserModified flags are the state the two
 * directions share. Refreshes leave a flagged control alone, so an unapplied operator edit is not
 * overwritten.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.INS.Interface;

using System.Windows.Forms.Integration;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Panel for one Lodestar inertial unit. Every control that can be edited is paired with a
    /// UserModified check, both when values are read in and when they are written out, so that
    /// check is what must be kept when a control is added.
    /// </summary>
    public class LodestarPropertyMain : PropertyBase
    {
        /// <summary>
        /// Owns the tooltip created in InitializeComponent, so Dispose releases it.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Reads no device here, so every control shows its designer default until the first frame
        /// or property update arrives. For example, the text fields show "Unknown" and the numeric
        /// boxes show NaN.
        /// </summary>
        public LodestarPropertyMain()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Must follow InitializeComponent, because m_Name is only created there.
            m_Name.AllowFilePathCharacters = false;

        }

        /// <summary>
        /// Attaches no handlers; the panel is refreshed only through the UpdateUIAfter overrides
        /// below.
        /// </summary>
        public override void Subscribe()
        {
        }

        /// <summary>
        /// Has nothing to detach, because Subscribe attaches nothing.
        /// </summary>
        public override void UnSubscribe()
        {
        }

        /// <summary>
        /// Fills the name, port, configuration and firmware fields. The correction boxes are
        /// refilled only when the change flags include RotationChanged. The frame is looked up here
        /// without a UID.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs args)
        {
            // The as cast gives null, rather than throwing, when the returned UID is not a
            // DeviceUID.
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            // A null lookup result stays null through this cast, and the check below then skips
            // every control.
            IINS lodestar = (IINS)PropertyContainer.LookupDevice(lodestarUID);
            Ixmebex.NReferenceFrame.IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();

            // Without a device the whole refresh is skipped, so the correction boxes keep their
            // old values even when the frame's orientation changed.
            if (lodestar != null)
            {

                // When the device does not implement IDevice, the null-conditional assigns null,
                // so the name box is given no text.
                m_Name.Text = (lodestar as Ixmebex.DeviceManager.Interface.IDevice)?.Name;

                // Fills the same combo that ApplyPortSettings reads back in
                // ApplyChangedUISettings, so the operator's selection travels between the two
                // through this control.
                PopulatePrimaryPortComboBoxAndSetSelection(lodestar as Ixmebex.DeviceManager.Interface.IDevice, m_LodestarPortCombo, true);

                // These read-only fields are refreshed here and again on every device property
                // update, so either event keeps them current.
                m_sActualOperationalMode.Text = lodestar.LodestarConfiguration;
                m_sLodestarFirmware.Text = lodestar.LodestarFirmwareVersion;

                // The flags are a bit set, so a change that also carries other bits still counts
                // as a rotation change. A box the operator has edited is left alone until it is
                // applied.
                if ((args.ModifiedField & Ixmebex.NReferenceFrame.ReferenceFramePropertyField.Orientation) != 0)
                {
                    // Update our rotations.
                    Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading linkPrh = refFrame.GetOrientation();
                    // The frame holds the inverse of the installation correction. Inverting here,
                    // and again in ApplyChangedUISettings, keeps the boxes in the operator's
                    // terms.
                    linkPrh = Ixmebex.TransformationHomogeneous.InvertOrientation(linkPrh);
                    // Pitch and roll share one control and one UserModified flag, so an edit to
                    // either value protects both from the refresh.
                    if (!m_PitchRollCorrectionsBox.UserModified)
                    {
                        m_PitchRollCorrectionsBox.Pitch = linkPrh.Pitch;
                        m_PitchRollCorrectionsBox.Roll = linkPrh.Roll;
                    }
                    // Heading has its own flag, so it can still refresh while a pitch or roll edit
                    // is pending, and the reverse also holds.
                    if (!m_HeadingCorrectionsBox.UserModified)
                    {
                        m_HeadingCorrectionsBox.Heading = linkPrh.Heading;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each device property update. It refreshes the read-only text, the attitude
        /// controls the operator has not touched, and the LEDs.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // The UID is resolved again on each call rather than cached, so a change of assigned
            // device is picked up on the next update.
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;

            // Only the UID is checked at this level, so a null UID skips the LED update as well as
            // the text.
            if (lodestarUID != null)
            {
                Ixmebex.DeviceManager.Interface.IDevice device = PropertyContainer.LookupDevice(lodestarUID);
                IAttitude lodestarAttitude = (IAttitude)device;
                // The as cast yields null for a device that is not an IINS. The text and attitude
                // refresh is then skipped, but the LEDs below still follow the payload.
                IINS lodestar = device as IINS;

                if (lodestar != null)
                {
                    m_sActualOperationalMode.Text = lodestar.LodestarConfiguration;
                    m_sLodestarFirmware.Text = lodestar.LodestarFirmwareVersion;

                    // IAttitude is tested separately from IINS, so the attitude controls refresh
                    // only when the device offers both.
                    IAttitude attitude = device as IAttitude;
                    if (attitude != null)
                    {
                        // Each editable control takes the device value only while UserModified is
                        // false, so a pending edit survives repeated updates until it is applied.
                        if (!m_UseHeadingCheckBox.UserModified)
                        {
                            // The designer starts this box ticked, so until the first update it
                            // shows true whatever the device holds.
                            m_UseHeadingCheckBox.Checked = attitude.UseHeading;
                        }

                        if (!m_HeadingStdDevBox.UserModified)
                        {
                            m_HeadingStdDevBox.Heading = attitude.HeadingSD;
                        }

                        if (!m_AttitudeStdDevBox.UserModified)
                        {
                            m_AttitudeStdDevBox.Heading = attitude.AttitudeSD;
                        }
                    }
                }

                // The LEDs follow the update payload, not the looked-up device. A payload of any
                // other type leaves them unchanged.
                LodestarProperties lsp = args.UpdatedDeviceProperties as LodestarProperties;
                if (lsp != null)
                {
                    // The payload is passed as received. Which LEDs change depends on the modified
                    // flags it carries.
                    UpdateStatusLed(lsp);
                }
            }
        }

        /// <summary>
        /// Maps a telegram status onto an LED. Unknown switches the LED off and keeps its colour.
        /// The other three set a colour and then switch it on. A status not listed here leaves the
        /// LED as it was.
        /// </summary>
        private void UpdateLed(Ixmebex.UIControls.Led statusLedToUpdate, Ixmebex.INS.Interface.TelegramStatus eTelegramStatus)
        {
            // Each case sets only the LED passed in, so the same mapping serves every status LED.
            switch (eTelegramStatus)
            {
                case TelegramStatus.Unknown:
                    {
                        statusLedToUpdate.On = false;
                        break;
                    }
                case TelegramStatus.Error:
                    {
                        // The colour is set before the LED is switched on, so it never lights up
                        // in the colour left by an earlier status.
                        statusLedToUpdate.ActiveColour = Color.Red;
                        statusLedToUpdate.On = true;
                        break;
                    }
                case TelegramStatus.Warning:
                    {
                        statusLedToUpdate.ActiveColour = Color.Orange;
                        statusLedToUpdate.On = true;
                        break;
                    }
                case TelegramStatus.Good:
                    {
                        statusLedToUpdate.ActiveColour = Color.LimeGreen;
                        statusLedToUpdate.On = true;
                        break;
                    }
            }
        }


        /// <summary>
        /// A field touches its LED only when this update flags it as modified, so each LED keeps
        /// its last state through updates that do not carry that field.
        /// </summary>
        private void UpdateStatusLed(LodestarProperties lsp)
        {
            // Repeats the caller's null check, so a null argument simply returns when this method
            // is called directly.
            if (lsp != null)
            {
                // Each field is tested independently, so a single update can change one LED, both
                // LEDs or neither.
                if (lsp.ArePropertiesModified(LodestarPropertyModified.TimeSynchronised))
                {
                    // TimeSynchronised is a TelegramStatus and goes through the shared mapping.
                    // For example, Warning turns the LED orange and on.
                    UpdateLed(m_TimeSyncLED, lsp.TimeSynchronised);
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.AHRSOk))
                {
                    // The AHRS LED uses the same mapping. Its label on the panel reads "AHRS
                    // Accepted".
                    UpdateLed(m_AHRSOKLED, lsp.AHRSOK);
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.AugmentedReplies))
                {
                    TelegramStatus augmentedFieldInfo = lsp.AugmentedReplies;
                }
            }

        }

        /// <summary>
        /// Device readiness changes nothing here. The panel waits for frame or property updates
        /// instead.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
        }

        /// <summary>
        /// Writes only when the frame is found, and returns true either way. Name and port go to
        /// the base helpers every time; every other field is written only when its control reports
        /// UserModified.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            // Unlike UpdateUIAfterReferenceFrameChanged, this lookup passes the device UID, so
            // writes go to the frame tied to this unit.
            Ixmebex.NReferenceFrame.IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame(lodestarUID);
            // A device that is not found gives null here. The frame writes below still run, and
            // only the attitude block is skipped.
            IINS lodestar = (IINS)PropertyContainer.LookupDevice(lodestarUID);

            // With no frame, nothing is written, not even the attitude settings that need only the
            // device.
            if (refFrame != null)
            {
                // The name edit is stored on the reference frame, not on the device. The frame's
                // name then becomes part of the log label below.
                ApplyName(m_Name, refFrame);
                // The port is written to the Primary allocation, the same allocation the combo was
                // filled from.
                ApplyPortSettings(lodestar as Ixmebex.DeviceManager.Interface.IDevice, m_LodestarPortCombo, Ixmebex.DeviceManager.Interface.PortAllocation.Primary);
                // Shared label for every log entry in this apply. For a frame named INS1 it reads
                // "Change Lodestar Device INS1".
                string strCommand = "Change Lodestar Device " + refFrame.GetName();
                // No update handler sets this checkbox. It therefore shows only the operator's
                // last tick, or its designer default of unticked.
                if (m_UseInTrackingCheckBox.UserModified)
                {
                    // Cloaking is the opposite of the checkbox: ticking "Use in Tracking" passes
                    // false.
                    refFrame.SetCloak(!m_UseInTrackingCheckBox.Checked);
                    // The boolean is logged as "True" or "False", so ticking Use in Tracking logs
                    // "True" even though SetCloak received false.
                    m_UserTransactionLog.LogUserTransaction(strCommand, "UseInTracking", m_UseInTrackingCheckBox.Checked.ToString());
                }
                // Editing either box resends all three angles as one orientation. For example,
                // changing only the heading to 2.5 also writes the current pitch and roll.
                if (m_PitchRollCorrectionsBox.UserModified || m_HeadingCorrectionsBox.UserModified)
                {
                    // The constructor takes pitch, roll and heading in that order, drawing pitch
                    // and roll from one control and heading from the other.
                    Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading linkPrh = new Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading(
                        m_PitchRollCorrectionsBox.Pitch, m_PitchRollCorrectionsBox.Roll, m_HeadingCorrectionsBox.Heading);
                    linkPrh = Ixmebex.TransformationHomogeneous.InvertOrientation(linkPrh);
                    refFrame.SetOrientation(linkPrh);
                    // The logged angles are the operator's values before inversion, formatted with
                    // the current culture, unlike the standard-deviation entries below.
                    string strRotation = "P=" + m_PitchRollCorrectionsBox.Pitch.ToString() + " R=" + m_PitchRollCorrectionsBox.Roll.ToString() + " H=" + m_HeadingCorrectionsBox.Heading.ToString();
                    m_UserTransactionLog.LogUserTransaction(strCommand, "AttitudeCorrection", strRotation);
                }

                // Assigning without a cast compiles only because IINS converts to IAttitude. The
                // null check covers a device that was not found.
                IAttitude attitude = lodestar;
                if (attitude != null)
                {
                    if (m_AttitudeStdDevBox.UserModified)
                    {
                        attitude.AttitudeSD = m_AttitudeStdDevBox.Heading;
                        // InvariantCulture keeps the log uniform. For example, 0.25 is written as
                        // "0.25" even under a culture that uses a decimal comma.
                        m_UserTransactionLog.LogUserTransaction(strCommand, "AttitudeStdDev", m_AttitudeStdDevBox.Heading.ToString(CultureInfo.InvariantCulture));
                    }

                    // Heading SD is written only when the device reports HasHeading. Otherwise the
                    // edit is neither applied nor logged.
                    if (m_HeadingStdDevBox.UserModified && attitude.HasHeading)
                    {
                        attitude.HeadingSD = m_HeadingStdDevBox.Heading;
                        m_UserTransactionLog.LogUserTransaction(strCommand, "HeadingStdDev", m_HeadingStdDevBox.Heading.ToString(CultureInfo.InvariantCulture));
                    }

                    if (m_UseHeadingCheckBox.UserModified)
                    {
                        // The tick is written whether or not the device reports HasHeading; only
                        // the heading standard deviation is gated on it.
                        attitude.UseHeading = m_UseHeadingCheckBox.Checked;
                        m_UserTransactionLog.LogUserTransaction(strCommand, "UseHeading", m_UseHeadingCheckBox.Checked.ToString());
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Releases the designer components before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the container is released here. When disposing is false, managed objects are
            // left untouched and only the base call runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs in every case, so the base class always gets its own cleanup.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The std-dev boxes accept 0.01 to 1 with two decimals. Heading
        /// correction accepts -180 to 359.9999999999 and pitch/roll -180 to 180, all with three
        /// decimals. Every numeric box starts at NaN and invalid until an update fills it. The port
        /// combo is a WPF control hosted in elementHost2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_CapabilityTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_sLodestarFirmware = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_TimeSyncLED = new Ixmebex.UIControls.Led();
            this.m_AHRSOKLED = new Ixmebex.UIControls.Led();
            this.standardLabel11 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_sActualOperationalMode = new Ixmebex.UIControls.StandardTextBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.standardTextBox1 = new Ixmebex.UIControls.StandardTextBox();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_LodestarPortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox4 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_AttitudeStdDevBox = new Ixmebex.UIControls.HeadingBox();
            this.m_HeadingStdDevBox = new Ixmebex.UIControls.HeadingBox();
            this.standardGroupBox5 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_HeadingCorrectionsBox = new Ixmebex.UIControls.HeadingBox();
            this.m_PitchRollCorrectionsBox = new Ixmebex.UIControls.PitchRollBox();
            this.m_UseHeadingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.standardGroupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CapabilityTooltip
            // 
            this.m_CapabilityTooltip.ToolTipTitle = "Shows the current capabilty of the Lodestar.";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.standardLabel8);
            this.standardGroupBox1.Controls.Add(this.m_sLodestarFirmware);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(4, 187);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(217, 71);
            this.standardGroupBox1.TabIndex = 82;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Lodestar Version ";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(9, 31);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(28, 15);
            this.standardLabel8.TabIndex = 3;
            this.standardLabel8.Text = "F/W";
            // 
            // m_sLodestarFirmware
            // 
            this.m_sLodestarFirmware.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_sLodestarFirmware.BackColor = System.Drawing.Color.Black;
            this.m_sLodestarFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_sLodestarFirmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_sLodestarFirmware.ForeColor = System.Drawing.Color.LightBlue;
            this.m_sLodestarFirmware.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_sLodestarFirmware.HighlightForeColor = System.Drawing.Color.Black;
            this.m_sLodestarFirmware.HighlightOnUserModify = true;
            this.m_sLodestarFirmware.Location = new System.Drawing.Point(46, 28);
            this.m_sLodestarFirmware.Margin = new System.Windows.Forms.Padding(5);
            this.m_sLodestarFirmware.MultilineSupportsEnter = false;
            this.m_sLodestarFirmware.Name = "m_sLodestarFirmware";
            this.m_sLodestarFirmware.ReadOnly = true;
            this.m_sLodestarFirmware.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_sLodestarFirmware.Size = new System.Drawing.Size(147, 23);
            this.m_sLodestarFirmware.TabIndex = 1;
            this.m_sLodestarFirmware.Text = "Unknown";
            this.m_sLodestarFirmware.UserModified = false;
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_TimeSyncLED);
            this.standardGroupBox3.Controls.Add(this.m_AHRSOKLED);
            this.standardGroupBox3.Controls.Add(this.standardLabel11);
            this.standardGroupBox3.Controls.Add(this.standardLabel10);
            this.standardGroupBox3.Controls.Add(this.standardLabel4);
            this.standardGroupBox3.Controls.Add(this.m_sActualOperationalMode);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(198, 108);
            this.standardGroupBox3.TabIndex = 10;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Navigation";
            // 
            // m_TimeSyncLED
            // 
            this.m_TimeSyncLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_TimeSyncLED.Flashing = false;
            this.m_TimeSyncLED.FlashInterval = 200;
            this.m_TimeSyncLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_TimeSyncLED.Location = new System.Drawing.Point(141, 53);
            this.m_TimeSyncLED.Name = "m_TimeSyncLED";
            this.m_TimeSyncLED.On = false;
            this.m_TimeSyncLED.Size = new System.Drawing.Size(24, 24);
            this.m_TimeSyncLED.TabIndex = 37;
            this.m_TimeSyncLED.Use3DBevel = true;
            // 
            // m_AHRSOKLED
            // 
            this.m_AHRSOKLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_AHRSOKLED.Flashing = false;
            this.m_AHRSOKLED.FlashInterval = 200;
            this.m_AHRSOKLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_AHRSOKLED.Location = new System.Drawing.Point(141, 75);
            this.m_AHRSOKLED.Name = "m_AHRSOKLED";
            this.m_AHRSOKLED.On = false;
            this.m_AHRSOKLED.Size = new System.Drawing.Size(24, 24);
            this.m_AHRSOKLED.TabIndex = 48;
            this.m_AHRSOKLED.Use3DBevel = true;
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(32, 80);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(93, 15);
            this.standardLabel11.TabIndex = 47;
            this.standardLabel11.Text = "AHRS Accepted";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(13, 58);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(112, 15);
            this.standardLabel10.TabIndex = 46;
            this.standardLabel10.Text = "Time Synchronised";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(6, 24);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(80, 15);
            this.standardLabel4.TabIndex = 8;
            this.standardLabel4.Text = "Configuration";
            // 
            // m_sActualOperationalMode
            // 
            this.m_sActualOperationalMode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_sActualOperationalMode.BackColor = System.Drawing.Color.Black;
            this.m_sActualOperationalMode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_sActualOperationalMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_sActualOperationalMode.ForeColor = System.Drawing.Color.LightBlue;
            this.m_sActualOperationalMode.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_sActualOperationalMode.HighlightForeColor = System.Drawing.Color.Black;
            this.m_sActualOperationalMode.HighlightOnUserModify = true;
            this.m_sActualOperationalMode.Location = new System.Drawing.Point(94, 18);
            this.m_sActualOperationalMode.Margin = new System.Windows.Forms.Padding(5);
            this.m_sActualOperationalMode.MultilineSupportsEnter = false;
            this.m_sActualOperationalMode.Name = "m_sActualOperationalMode";
            this.m_sActualOperationalMode.ReadOnly = true;
            this.m_sActualOperationalMode.Size = new System.Drawing.Size(94, 26);
            this.m_sActualOperationalMode.TabIndex = 3;
            this.m_sActualOperationalMode.Text = "Unknown";
            this.m_sActualOperationalMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_sActualOperationalMode.UserModified = false;
            // 
            // m_UseInTrackingCheckBox
            // 
            this.m_UseInTrackingCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_UseInTrackingCheckBox.AutoSize = true;
            this.m_UseInTrackingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseInTrackingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseInTrackingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseInTrackingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.HighlightOnUserModify = true;
            this.m_UseInTrackingCheckBox.Location = new System.Drawing.Point(3, 375);
            this.m_UseInTrackingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseInTrackingCheckBox.Name = "m_UseInTrackingCheckBox";
            this.m_UseInTrackingCheckBox.Size = new System.Drawing.Size(111, 20);
            this.m_UseInTrackingCheckBox.TabIndex = 4;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.standardTextBox1);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(4, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(217, 99);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // standardTextBox1
            // 
            this.standardTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.standardTextBox1.BackColor = System.Drawing.Color.Black;
            this.standardTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.standardTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardTextBox1.ForeColor = System.Drawing.Color.LightBlue;
            this.standardTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.standardTextBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.standardTextBox1.HighlightOnUserModify = true;
            this.standardTextBox1.Location = new System.Drawing.Point(55, 56);
            this.standardTextBox1.Margin = new System.Windows.Forms.Padding(5);
            this.standardTextBox1.Multiline = true;
            this.standardTextBox1.MultilineSupportsEnter = false;
            this.standardTextBox1.Name = "standardTextBox1";
            this.standardTextBox1.Size = new System.Drawing.Size(150, 28);
            this.standardTextBox1.TabIndex = 8;
            this.standardTextBox1.Text = "Lodestar";
            this.standardTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.standardTextBox1.UserModified = false;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(14, 62);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new System.Drawing.Size(33, 15);
            this.m_TypeLabel.TabIndex = 4;
            this.m_TypeLabel.Text = "Type";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(6, 24);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 3;
            this.m_NameLabel.Text = "Name";
            // 
            // m_Name
            // 
            this.m_Name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(55, 18);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.elementHost2);
            this.standardGroupBox2.Controls.Add(this.standardLabel9);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(4, 110);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(217, 71);
            this.standardGroupBox2.TabIndex = 83;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Comms";
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(89, 22);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(102, 26);
            this.elementHost2.TabIndex = 55;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_LodestarPortCombo;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(26, 26);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(55, 15);
            this.standardLabel9.TabIndex = 54;
            this.standardLabel9.Text = "Lodestar";
            // 
            // standardGroupBox4
            // 
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.m_AttitudeStdDevBox);
            this.standardGroupBox4.Controls.Add(this.m_HeadingStdDevBox);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox4.Location = new System.Drawing.Point(230, 264);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(197, 98);
            this.standardGroupBox4.TabIndex = 84;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Standard Deviations";
            // 
            // m_AttitudeStdDevBox
            // 
            this.m_AttitudeStdDevBox.AutoSize = true;
            this.m_AttitudeStdDevBox.BackColor = System.Drawing.Color.Black;
            this.m_AttitudeStdDevBox.DecimalPlaces = ((uint)(2u));
            this.m_AttitudeStdDevBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AttitudeStdDevBox.Heading = double.NaN;
            this.m_AttitudeStdDevBox.HeadingLabel = "Attitude";
            this.m_AttitudeStdDevBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AttitudeStdDevBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AttitudeStdDevBox.HighlightOnUserModify = true;
            this.m_AttitudeStdDevBox.Location = new System.Drawing.Point(2, 22);
            this.m_AttitudeStdDevBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_AttitudeStdDevBox.MaxValue = 1;
            this.m_AttitudeStdDevBox.MinValue = 0.01;
            this.m_AttitudeStdDevBox.Name = "m_AttitudeStdDevBox";
            this.m_AttitudeStdDevBox.ReadOnly = false;
            this.m_AttitudeStdDevBox.Size = new System.Drawing.Size(190, 26);
            this.m_AttitudeStdDevBox.TabIndex = 1;
            this.m_AttitudeStdDevBox.UserModified = false;
            this.m_AttitudeStdDevBox.Valid = false;
            // 
            // m_HeadingStdDevBox
            // 
            this.m_HeadingStdDevBox.AutoSize = true;
            this.m_HeadingStdDevBox.BackColor = System.Drawing.Color.Black;
            this.m_HeadingStdDevBox.DecimalPlaces = ((uint)(2u));
            this.m_HeadingStdDevBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HeadingStdDevBox.Heading = double.NaN;
            this.m_HeadingStdDevBox.HeadingLabel = "Heading";
            this.m_HeadingStdDevBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HeadingStdDevBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HeadingStdDevBox.HighlightOnUserModify = true;
            this.m_HeadingStdDevBox.Location = new System.Drawing.Point(2, 58);
            this.m_HeadingStdDevBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_HeadingStdDevBox.MaxValue = 1;
            this.m_HeadingStdDevBox.MinValue = 0.01;
            this.m_HeadingStdDevBox.Name = "m_HeadingStdDevBox";
            this.m_HeadingStdDevBox.ReadOnly = false;
            this.m_HeadingStdDevBox.Size = new System.Drawing.Size(190, 26);
            this.m_HeadingStdDevBox.TabIndex = 1;
            this.m_HeadingStdDevBox.UserModified = false;
            this.m_HeadingStdDevBox.Valid = false;
            // 
            // standardGroupBox5
            // 
            this.standardGroupBox5.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox5.Controls.Add(this.m_HeadingCorrectionsBox);
            this.standardGroupBox5.Controls.Add(this.m_PitchRollCorrectionsBox);
            this.standardGroupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox5.Location = new System.Drawing.Point(227, 120);
            this.standardGroupBox5.Name = "standardGroupBox5";
            this.standardGroupBox5.Size = new System.Drawing.Size(200, 138);
            this.standardGroupBox5.TabIndex = 85;
            this.standardGroupBox5.TabStop = false;
            this.standardGroupBox5.Text = "Installation Correction";
            // 
            // m_HeadingCorrectionsBox
            // 
            this.m_HeadingCorrectionsBox.AutoSize = true;
            this.m_HeadingCorrectionsBox.BackColor = System.Drawing.Color.Black;
            this.m_HeadingCorrectionsBox.DecimalPlaces = ((uint)(3u));
            this.m_HeadingCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HeadingCorrectionsBox.Heading = double.NaN;
            this.m_HeadingCorrectionsBox.HeadingLabel = "Heading";
            this.m_HeadingCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HeadingCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HeadingCorrectionsBox.HighlightOnUserModify = true;
            this.m_HeadingCorrectionsBox.Location = new System.Drawing.Point(2, 94);
            this.m_HeadingCorrectionsBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_HeadingCorrectionsBox.MaxValue = 359.9999999999;
            this.m_HeadingCorrectionsBox.MinValue = -180;
            this.m_HeadingCorrectionsBox.Name = "m_HeadingCorrectionsBox";
            this.m_HeadingCorrectionsBox.ReadOnly = false;
            this.m_HeadingCorrectionsBox.Size = new System.Drawing.Size(190, 26);
            this.m_HeadingCorrectionsBox.TabIndex = 1;
            this.m_HeadingCorrectionsBox.UserModified = false;
            this.m_HeadingCorrectionsBox.Valid = false;
            // 
            // m_PitchRollCorrectionsBox
            // 
            this.m_PitchRollCorrectionsBox.AutoSize = true;
            this.m_PitchRollCorrectionsBox.BackColor = System.Drawing.Color.Black;
            this.m_PitchRollCorrectionsBox.DecimalPlaces = ((uint)(3u));
            this.m_PitchRollCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PitchRollCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_PitchRollCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PitchRollCorrectionsBox.HighlightOnUserModify = true;
            this.m_PitchRollCorrectionsBox.Location = new System.Drawing.Point(2, 22);
            this.m_PitchRollCorrectionsBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PitchRollCorrectionsBox.MaxValue = 180;
            this.m_PitchRollCorrectionsBox.MinValue = -180;
            this.m_PitchRollCorrectionsBox.Name = "m_PitchRollCorrectionsBox";
            this.m_PitchRollCorrectionsBox.Pitch = double.NaN;
            this.m_PitchRollCorrectionsBox.PitchLabel = "Roll";
            this.m_PitchRollCorrectionsBox.PitchReadOnly = false;
            this.m_PitchRollCorrectionsBox.PitchValid = false;
            this.m_PitchRollCorrectionsBox.ReadOnly = false;
            this.m_PitchRollCorrectionsBox.Roll = double.NaN;
            this.m_PitchRollCorrectionsBox.RollLabel = "Pitch";
            this.m_PitchRollCorrectionsBox.RollReadOnly = false;
            this.m_PitchRollCorrectionsBox.RollValid = false;
            this.m_PitchRollCorrectionsBox.Size = new System.Drawing.Size(190, 62);
            this.m_PitchRollCorrectionsBox.TabIndex = 0;
            this.m_PitchRollCorrectionsBox.UserModified = false;
            this.m_PitchRollCorrectionsBox.Valid = false;
            // 
            // m_UseHeadingCheckBox
            // 
            this.m_UseHeadingCheckBox.AutoSize = true;
            this.m_UseHeadingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseHeadingCheckBox.Checked = true;
            this.m_UseHeadingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_UseHeadingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseHeadingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseHeadingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseHeadingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseHeadingCheckBox.HighlightOnUserModify = true;
            this.m_UseHeadingCheckBox.Location = new System.Drawing.Point(3, 345);
            this.m_UseHeadingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseHeadingCheckBox.Name = "m_UseHeadingCheckBox";
            this.m_UseHeadingCheckBox.Size = new System.Drawing.Size(95, 20);
            this.m_UseHeadingCheckBox.TabIndex = 86;
            this.m_UseHeadingCheckBox.Text = "Use heading";
            this.m_UseHeadingCheckBox.UserModified = false;
            this.m_UseHeadingCheckBox.UseVisualStyleBackColor = false;
            // 
            // LodestarPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UseHeadingCheckBox);
            this.Controls.Add(this.standardGroupBox4);
            this.Controls.Add(this.standardGroupBox5);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Name = "LodestarPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.standardGroupBox5.ResumeLayout(false);
            this.standardGroupBox5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The protected general-info controls are reachable from derived panels; the rest are
        /// private to this one.
        /// </summary>
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        /// <summary>
        /// Read only in ApplyChangedUISettings, where its inverse becomes the frame's cloak flag.
        /// </summary>
        private StandardCheckBox m_UseInTrackingCheckBox;
        /// <summary>
        /// Holds the fixed text "Lodestar" from the designer. No code here changes it.
        /// </summary>
        protected StandardTextBox standardTextBox1;
        private StandardGroupBox standardGroupBox3;
        protected StandardLabel standardLabel4;
        /// <summary>
        /// Read-only display of LodestarConfiguration, refreshed on frame changes and on property
        /// updates.
        /// </summary>
        private StandardTextBox m_sActualOperationalMode;
        private StandardGroupBox standardGroupBox1;
        private StandardLabel standardLabel8;
        /// <summary>
        /// Read-only display of LodestarFirmwareVersion. It starts as "Unknown" and is
        /// right-to-left so the end of a long version stays visible.
        /// </summary>
        private StandardTextBox m_sLodestarFirmware;
        /// <summary>
        /// Created with components as its owner, so Dispose releases it with the container.
        /// </summary>
        private ToolTip m_CapabilityTooltip;
        /// <summary>
        /// Starts off, with LimeGreen as its active colour and a dark green when inactive.
        /// UpdateLed replaces the active colour on each status except Unknown.
        /// </summary>
        private Led m_TimeSyncLED;
        /// <summary>
        /// Configured like m_TimeSyncLED and driven by the AHRSOk field of the payload.
        /// </summary>
        private Led m_AHRSOKLED;
        protected StandardLabel standardLabel11;
        protected StandardLabel standardLabel10;
        private StandardGroupBox standardGroupBox2;
        /// <summary>
        /// Hosts the WPF port combo inside this WinForms panel. The combo is its Child.
        /// </summary>
        private ElementHost elementHost2;
        /// <summary>
        /// Filled and read by the base port helpers, not directly by this class.
        /// </summary>
        private ProteusCombo m_LodestarPortCombo;
        protected StandardLabel standardLabel9;
        private StandardGroupBox standardGroupBox4;
        /// <summary>
        /// The standard deviations reuse HeadingBox, so they are read and written through its
        /// Heading property.
        /// </summary>
        private HeadingBox m_AttitudeStdDevBox;
        /// <summary>
        /// Written to the device only when the device reports HasHeading, even when the operator
        /// has edited it.
        /// </summary>
        private HeadingBox m_HeadingStdDevBox;
        private StandardGroupBox standardGroupBox5;
        /// <summary>
        /// Accepts -180 to 359.9999999999, so a correction can be typed either as a negative angle
        /// or as a full-circle bearing.
        /// </summary>
        private HeadingBox m_HeadingCorrectionsBox;
        /// <summary>
        /// One control holding two angles under a single UserModified flag. Editing either angle
        /// causes all three angles to be resent on apply.
        /// </summary>
        private PitchRollBox m_PitchRollCorrectionsBox;
        /// <summary>
        /// Starts ticked in the designer. Device updates overwrite it only while it is not
        /// user-modified.
        /// </summary>
        private StandardCheckBox m_UseHeadingCheckBox;
    }
}
