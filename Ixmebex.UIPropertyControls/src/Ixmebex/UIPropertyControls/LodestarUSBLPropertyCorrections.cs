/*
 * Shows the transceiver's factory pitch and roll corrections and writes user edits back to the
 * device. It also opens a dialog that edits the installation offsets and orientations between
 * vessel, inertial unit and transceiver. The parent page calls UpdateUIAfterDevicePropertyChanged
 * to refresh the two boxes and ApplyChangedUISettings to push edits. The dialog button reads the
 * current frames, devices and properties, fills the form, and on OK writes every value back. Each
 * write is recorded in the user transaction log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.INS.Interface;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Property page whose device, frame and property lookups all go through PropertyContainer,
    /// keyed by the transceiver and INS UIDs that GetUIDFromType returns.
    /// </summary>
    public class LodestarUSBLPropertyCorrections : Ixmebex.UIPropertyControls.PropertyBase
    {
        /// <summary>
        /// Released in Dispose when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        /// <summary>
        /// Pitch box; starts at NaN and not user-modified until the device values are loaded or the
        /// user types.
        /// </summary>
        private Ixmebex.UIControls.NumericBox m_dFactoryCorrectionPitch;
        protected Ixmebex.UIControls.StandardLabel standardLabel2;
        private System.Windows.Forms.Label label1;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.NumericBox m_dFactoryCorrectionRoll;
        private System.Windows.Forms.Label m_UnitHeading;
        private Ixmebex.UIControls.StandardButton m_LodestarInstallationOffsetsButton;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LodestarUSBLPropertyCorrections()
        {
            InitializeComponent();

            // Set after InitializeComponent, so this image replaces the one loaded from resources
            // there.
            m_LodestarInstallationOffsetsButton.Image = UIControls.ImageProvider.GetViewINSToolImage();

            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Updates displayed values based on the updated Device properties. Called from the parent whenever either property pages 
        /// are updated.
        /// </summary>
        /// <param name="args">the property update arguments.</param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // Just do it for the transceiver at the moment...
            DeviceUID aDeviceUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            GetUIDFromType(typeof(INSDeviceUID));

            if (aDeviceUID != null)
            {
                // Nothing is shown if the UID or device lookup fails; the boxes keep their
                // previous values.
                ITransceiver aDevice = PropertyContainer.LookupDevice(aDeviceUID) as ITransceiver;

                if (aDevice != null)
                {
                    double roll, pitch;
                    // The device fills pitch first, then roll. Both boxes are overwritten without
                    // checking UserModified, so a refresh replaces any unapplied edit.
                    aDevice.GetTransceiverFactoryCorrections(out pitch, out roll);
                    m_dFactoryCorrectionPitch.Value = pitch;
                    m_dFactoryCorrectionRoll.Value = roll;
                }
            }
        }

        /// <summary>
        /// Validates that the all field values are valid [always true].
        /// If all fields are valid the device properties are updated (appropriately).
        /// Called from the parent, whenever either property pages are "applied".
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">prevents property to be applied on the DDM.</param>
        /// <returns>true if all fields are valid.</returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            DeviceUID aDeviceUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            GetUIDFromType(typeof(INSDeviceUID));

            // test for modified on all values and apply just those that are modified
            bool bSomethingToApplyDeviceOnly = false;
            // Nothing is sent unless at least one box was edited, so an unchanged page applies
            // nothing.
            if (m_dFactoryCorrectionPitch.UserModified || m_dFactoryCorrectionRoll.UserModified)
                bSomethingToApplyDeviceOnly = true;

            // Changes to Lodestar Device properties?
            if (bSomethingToApplyDeviceOnly)
            {
                ITransceiver aDevice = PropertyContainer.LookupDevice(aDeviceUID) as ITransceiver;

                IReferenceFrame aTcvrRefFrame = PropertyContainer.LookupReferenceFrame(aDeviceUID);

                if (aDevice != null)
                {
                    // Both values are sent together even when only one box changed, so the device
                    // always receives a matching pair.
                    aDevice.SetTransceiverFactoryCorrections(m_dFactoryCorrectionPitch.Value, m_dFactoryCorrectionRoll.Value);

                     {
                        // For pitch 2 and roll -1 the log entry is "P=2 R=-1".
                        string sChanges = "P=" + m_dFactoryCorrectionPitch.Value.ToString() + " R=" + m_dFactoryCorrectionRoll.Value.ToString();
                        m_UserTransactionLog.LogUserTransaction(null != aTcvrRefFrame ? aTcvrRefFrame.GetName() : string.Empty, "GyroUSBLFactoryCorrection", sChanges);
                    }
                }
            }

            // Always reports success; the boxes are not range-checked here.
            return true;
        }

        /// <summary>
        /// Reads the current installation data into the offsets form, shows it modally and, on OK,
        /// writes every value back and logs it. A missing INS frame, transceiver frame, INS device,
        /// INS properties or transceiver orientation sets the flag and stops the dialog from
        /// opening.
        /// </summary>
        private void m_LodestarInstallationOffsetsButton_Click(object sender, EventArgs e)
        {
            LodestarOffsetsForm frm = new LodestarOffsetsForm();

            DeviceUID insDeviceUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            DeviceUID tcvrDeviceUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;

            ITransceiver tcvr = PropertyContainer.LookupDevice(tcvrDeviceUID) as ITransceiver;
            IReferenceFrame insFrame = PropertyContainer.LookupReferenceFrame(insDeviceUID);
            IReferenceFrame tcvrFrame = PropertyContainer.LookupReferenceFrame(tcvrDeviceUID);
            IINS ins = PropertyContainer.LookupDevice(insDeviceUID) as IINS;
            LodestarProperties insProperties = PropertyContainer.LookupDeviceProperties(insDeviceUID) as LodestarProperties;
            IDevice insDevice = PropertyContainer.LookupDevice(insDeviceUID);
            bool isSufficientInfoForDialogBox = false;

            if (null == insFrame)
            {
                isSufficientInfoForDialogBox = true;
            }
            else
            {
                IPositionXYZ distance = insFrame.GetDistanceFromParent();
                frm.LodestarFromVesselStarboard = distance.X;
                frm.LodestarFromVesselForward = distance.Y;
                // The form shows distance down while the frame stores Z, so the sign is flipped: Z
                // = 1.5 appears as Down = -1.5.
                frm.LodestarFromVesselDown = -distance.Z;
            }

            if (null == tcvrFrame)
            {
                isSufficientInfoForDialogBox = true;
            }
            else
            {
                IPositionXYZ distance = tcvrFrame.GetDistanceFromParent();
                frm.TcvrFromLodestarStarboard = distance.X;
                frm.TcvrFromLodestarForward = distance.Y;
                frm.TcvrFromLodestarDown = -distance.Z;
                IDeviceReferenceFrame deviceFrame = tcvrFrame as IDeviceReferenceFrame;
                if (null != deviceFrame)
                {
                    // Only frames that also implement IDeviceReferenceFrame carry a transceiver
                    // variety; otherwise the form keeps its own default.
                    frm.TransceiverVariety = deviceFrame.TransceiverVariety;
                }
            }

            if ((null == ins) || (null == tcvrFrame))
            {
                isSufficientInfoForDialogBox = true;
            }
            else
            {
                if (null == insProperties)
                {
                    isSufficientInfoForDialogBox = true;
                }
                else
                {
                    // The vessel-to-INS orientation is read from the INS property set, not from a
                    // reference frame.
                    frm.VesselToLodestarPitch = insProperties.LodestarToShipPitchCorrection;
                    frm.VesselToLodestarRoll = insProperties.LodestarToShipRollCorrection;
                    frm.VesselToLodestarHeading = insProperties.LodestarToShipHeadingCorrection;
                }
                IPitchRollHeading tcvrToVesselPRH = tcvrFrame.GetOrientation();
                if (null == tcvrToVesselPRH)
                {
                    isSufficientInfoForDialogBox = true;
                }
                else
                {
                    frm.TcvrToVesselPitch = tcvrToVesselPRH.Pitch;
                    frm.TcvrToVesselRoll = tcvrToVesselPRH.Roll;
                    frm.TcvrToVesselHeading = tcvrToVesselPRH.Heading;
                }

            }

            // A set flag means some input was missing; the attempt is written to the event log and
            // no dialog appears.
            if (isSufficientInfoForDialogBox)
            {
                WindowsEvent.Log("Failed to open the Lodestar Offsets form");
                frm.Dispose();
                return;
            }

            // The title uses the transceiver frame's name; the check above guarantees that frame
            // exists here.
            frm.Text = tcvrFrame.GetName() + " Lodestar Offsets";

            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // vessel->tcvr
                if (null != tcvrFrame)
                {
                    // The orientation is stored on the frame and logged before anything else is
                    // written.
                    tcvrFrame.SetOrientation(frm.TcvrToVesselPitch, frm.TcvrToVesselRoll, frm.TcvrToVesselHeading);
                    {
                        string sChanges = "P=" + frm.TcvrToVesselPitch.ToString() + " R=" + frm.TcvrToVesselRoll.ToString() + " H=" + frm.TcvrToVesselHeading.ToString();
                        m_UserTransactionLog.LogUserTransaction(tcvrFrame.GetName(), "TransceiverToVessel Orientation Change", sChanges);
                    }
                    IDeviceReferenceFrame deviceFrame = tcvrFrame as IDeviceReferenceFrame;
                    if (null != deviceFrame)
                    {
                        deviceFrame.TransceiverVariety = frm.TransceiverVariety;
                    }
                }

                // lodestar->Vessel
                LodestarProperties newProperties = insDevice.GetDefaultProperties<LodestarProperties>();
                // The INS values are applied through the property controller as a fresh property
                // set, not written directly to the device.
                if (null != newProperties)
                {
                    newProperties.LodestarToShipPitchCorrection = frm.VesselToLodestarPitch;
                    newProperties.LodestarToShipRollCorrection = frm.VesselToLodestarRoll;
                    newProperties.LodestarToShipHeadingCorrection = frm.VesselToLodestarHeading;

                    {
                        string sChanges = "P=" + frm.VesselToLodestarPitch.ToString() + " R=" + frm.VesselToLodestarRoll.ToString() + " H=" + frm.VesselToLodestarHeading.ToString();
                        m_UserTransactionLog.LogUserTransaction(insDevice.Name, "LodestarToVessel Orientation Change", sChanges);
                    }

                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<LodestarProperties>() { newProperties });
                }

                // tcvr -> lodestar
                if (null != tcvr)
                {
                    double tcvrOffsetPitch = 0, tcvrOffsetRoll = 0, tcvrOffsetHeading = 0;
                    // Combines transceiver-to-vessel and vessel-to-INS angles into one
                    // INS-to-transceiver orientation. The outputs start at zero and are filled
                    // through ref.
                    ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(frm.TcvrToVesselPitch, frm.TcvrToVesselRoll, frm.TcvrToVesselHeading,
                        frm.VesselToLodestarPitch, frm.VesselToLodestarRoll, frm.VesselToLodestarHeading,
                        out tcvrOffsetPitch, out tcvrOffsetRoll, out tcvrOffsetHeading);

                    // If the device rejects the offsets, only a message is shown. The frame and
                    // property changes made above stay in place, and the distance updates below
                    // still run.
                    if (!tcvr.SetTransceiverOffsets(new PitchRollHeading(tcvrOffsetPitch, tcvrOffsetRoll, tcvrOffsetHeading)))
                    {
                        MessageForm.ShowDialog("Transceiver offset command failed.\r\n The new offset values have not been persisted in the transceiver");
                    }
                }

                // lodestar->Vessel
                if (null != insFrame)
                {
                    // The Down sign is flipped back for storage: Down 2.5 becomes Z = -2.5, and
                    // the log shows "Z=-2.5".
                    insFrame.SetDistanceFromParent(frm.LodestarFromVesselStarboard, frm.LodestarFromVesselForward, -frm.LodestarFromVesselDown);
                    string sChanges = "X=" + frm.LodestarFromVesselStarboard.ToString() + " Y=" + frm.LodestarFromVesselForward.ToString() + " Z=" + (-frm.LodestarFromVesselDown).ToString();
                    m_UserTransactionLog.LogUserTransaction(insFrame.GetName(), "LodestarFromVessel XYZ Change", sChanges);
                }

                // tcvr -> lodestar
                if (null != tcvrFrame)
                {
                    // Same sign rule as the INS distance: the transceiver's Down entry is stored
                    // as negative Z relative to its parent frame.
                    tcvrFrame.SetDistanceFromParent(frm.TcvrFromLodestarStarboard, frm.TcvrFromLodestarForward, -frm.TcvrFromLodestarDown);
                    string sChanges = "X=" + frm.TcvrFromLodestarStarboard.ToString() + " Y=" + frm.TcvrFromLodestarForward.ToString() + " Z=" + (-frm.TcvrFromLodestarDown).ToString();
                    m_UserTransactionLog.LogUserTransaction(tcvrFrame.GetName(), "LodestarFromTransceiver XYZ Change", sChanges);
                }
            }
            // Runs whether the dialog was accepted or cancelled; any exception from Dispose is
            // discarded.
            try
            {
                frm.Dispose();
            }
            catch
            { }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Release managed resources?</param>
        protected override void Dispose(bool disposing)
        {
            // Only the container's components are released here; the child controls are handled by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a group box holding the pitch and roll boxes with degree labels, and
        /// the offsets button wired to its click handler. Both boxes allow negatives, have no range
        /// limit, start at NaN and are marked as not user-modified.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LodestarUSBLPropertyCorrections));
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_dFactoryCorrectionRoll = new Ixmebex.UIControls.NumericBox();
            this.m_UnitHeading = new System.Windows.Forms.Label();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_dFactoryCorrectionPitch = new Ixmebex.UIControls.NumericBox();
            this.m_LodestarInstallationOffsetsButton = new Ixmebex.UIControls.StandardButton();
            this.standardGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.label1);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.m_dFactoryCorrectionRoll);
            this.standardGroupBox2.Controls.Add(this.m_UnitHeading);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.m_dFactoryCorrectionPitch);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 3);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(193, 134);
            this.standardGroupBox2.TabIndex = 4;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Transceiver Factory Correction";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Location = new System.Drawing.Point(151, 81);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 17);
            this.label1.TabIndex = 12;
            this.label1.Text = "°";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(22, 81);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(29, 15);
            this.standardLabel1.TabIndex = 11;
            this.standardLabel1.Text = "Roll";
            // 
            // m_dFactoryCorrectionRoll
            // 
            this.m_dFactoryCorrectionRoll.AllowNegative = true;
            this.m_dFactoryCorrectionRoll.BackColor = System.Drawing.Color.Black;
            this.m_dFactoryCorrectionRoll.DecimalPlaces = 0u;
            this.m_dFactoryCorrectionRoll.FireUACChangeEventOnUpdate = false;
            this.m_dFactoryCorrectionRoll.Font = new System.Drawing.Font("Arial", 12F);
            this.m_dFactoryCorrectionRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_dFactoryCorrectionRoll.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_dFactoryCorrectionRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_dFactoryCorrectionRoll.HighlightOnUserModify = true;
            this.m_dFactoryCorrectionRoll.Increment = 1D;
            this.m_dFactoryCorrectionRoll.InvalidValue = "";
            this.m_dFactoryCorrectionRoll.Location = new System.Drawing.Point(56, 76);
            this.m_dFactoryCorrectionRoll.Margin = new System.Windows.Forms.Padding(5);
            this.m_dFactoryCorrectionRoll.MaxValue = double.MaxValue;
            this.m_dFactoryCorrectionRoll.MinValue = double.MinValue;
            this.m_dFactoryCorrectionRoll.Name = "m_dFactoryCorrectionRoll";
            this.m_dFactoryCorrectionRoll.Size = new System.Drawing.Size(90, 26);
            this.m_dFactoryCorrectionRoll.TabIndex = 1;
            this.m_dFactoryCorrectionRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_dFactoryCorrectionRoll.UnitType = default(Ixmebex.UIControls.UnitType);
            this.m_dFactoryCorrectionRoll.UnitValue = default(Ixmebex.UIControls.UnitValue);
            this.m_dFactoryCorrectionRoll.UserModified = false;
            this.m_dFactoryCorrectionRoll.Valid = false;
            this.m_dFactoryCorrectionRoll.Value = double.NaN;
            this.m_dFactoryCorrectionRoll.WordWrap = false;
            // 
            // m_UnitHeading
            // 
            this.m_UnitHeading.AutoSize = true;
            this.m_UnitHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_UnitHeading.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UnitHeading.Location = new System.Drawing.Point(151, 45);
            this.m_UnitHeading.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_UnitHeading.Name = "m_UnitHeading";
            this.m_UnitHeading.Size = new System.Drawing.Size(14, 17);
            this.m_UnitHeading.TabIndex = 9;
            this.m_UnitHeading.Text = "°";
            this.m_UnitHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(16, 45);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(34, 15);
            this.standardLabel2.TabIndex = 8;
            this.standardLabel2.Text = "Pitch";
            // 
            // m_dFactoryCorrectionPitch
            // 
            this.m_dFactoryCorrectionPitch.AllowNegative = true;
            this.m_dFactoryCorrectionPitch.BackColor = System.Drawing.Color.Black;
            this.m_dFactoryCorrectionPitch.DecimalPlaces = 0u;
            this.m_dFactoryCorrectionPitch.FireUACChangeEventOnUpdate = false;
            this.m_dFactoryCorrectionPitch.Font = new System.Drawing.Font("Arial", 12F);
            this.m_dFactoryCorrectionPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_dFactoryCorrectionPitch.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_dFactoryCorrectionPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_dFactoryCorrectionPitch.HighlightOnUserModify = true;
            this.m_dFactoryCorrectionPitch.Increment = 1D;
            this.m_dFactoryCorrectionPitch.InvalidValue = "";
            this.m_dFactoryCorrectionPitch.Location = new System.Drawing.Point(56, 40);
            this.m_dFactoryCorrectionPitch.Margin = new System.Windows.Forms.Padding(5);
            this.m_dFactoryCorrectionPitch.MaxValue = double.MaxValue;
            this.m_dFactoryCorrectionPitch.MinValue = double.MinValue;
            this.m_dFactoryCorrectionPitch.Name = "m_dFactoryCorrectionPitch";
            this.m_dFactoryCorrectionPitch.Size = new System.Drawing.Size(90, 26);
            this.m_dFactoryCorrectionPitch.TabIndex = 0;
            this.m_dFactoryCorrectionPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_dFactoryCorrectionPitch.UnitType = default(Ixmebex.UIControls.UnitType);
            this.m_dFactoryCorrectionPitch.UnitValue = default(Ixmebex.UIControls.UnitValue);
            this.m_dFactoryCorrectionPitch.UserModified = false;
            this.m_dFactoryCorrectionPitch.Valid = false;
            this.m_dFactoryCorrectionPitch.Value = double.NaN;
            this.m_dFactoryCorrectionPitch.WordWrap = false;
            // 
            // m_LodestarInstallationOffsetsButton
            // 
            this.m_LodestarInstallationOffsetsButton.BackColor = System.Drawing.Color.Transparent;
            this.m_LodestarInstallationOffsetsButton.BorderWidth = 2;
            this.m_LodestarInstallationOffsetsButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_LodestarInstallationOffsetsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_LodestarInstallationOffsetsButton.Checked = false;
            this.m_LodestarInstallationOffsetsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_LodestarInstallationOffsetsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LodestarInstallationOffsetsButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LodestarInstallationOffsetsButton.HideImageWhenDisabled = false;
            this.m_LodestarInstallationOffsetsButton.HorizontalImageOverlapWithText = 0;
            this.m_LodestarInstallationOffsetsButton.Image = ((System.Drawing.Image)(resources.GetObject("m_LodestarInstallationOffsetsButton.Image")));
            this.m_LodestarInstallationOffsetsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_LodestarInstallationOffsetsButton.InsideBorderMargin = 2;
            this.m_LodestarInstallationOffsetsButton.Label = "Installation Offsets...";
            this.m_LodestarInstallationOffsetsButton.Location = new System.Drawing.Point(3, 160);
            this.m_LodestarInstallationOffsetsButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_LodestarInstallationOffsetsButton.Name = "m_LodestarInstallationOffsetsButton";
            this.m_LodestarInstallationOffsetsButton.PressShift = 2;
            this.m_LodestarInstallationOffsetsButton.Size = new System.Drawing.Size(193, 69);
            this.m_LodestarInstallationOffsetsButton.TabIndex = 5;
            this.m_LodestarInstallationOffsetsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_LodestarInstallationOffsetsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_LodestarInstallationOffsetsButton.Toggle = false;
            this.m_LodestarInstallationOffsetsButton.UseButtonPressedBorderColour = true;
            this.m_LodestarInstallationOffsetsButton.VerticalTextShift = 0;
            this.m_LodestarInstallationOffsetsButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_LodestarInstallationOffsetsButton_Click);
            // 
            // LodestarUSBLPropertyCorrections
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_LodestarInstallationOffsetsButton);
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "LodestarUSBLPropertyCorrections";
            this.Size = new System.Drawing.Size(430, 400);
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
