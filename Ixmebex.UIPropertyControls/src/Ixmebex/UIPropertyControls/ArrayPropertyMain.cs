/*
 * Edits one reference frame, looked up afresh through the property container on every call: its
 * name, its tracking state and whether it is used in tracking. UpdateUIAfterReferenceFrameChanged
 * copies frame values into the controls for each field flagged as changed. ApplyChangedUISettings
 * writes back only the controls the operator modified, logging each state and tracking change
 * under the frame's name. The Use in Tracking box always shows the inverse of the frame's cloak
 * flag.
 */
using System;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Tracking;
using System.Collections.Generic;
using Ixmebex.UI.Controls.Simple;
using System.Linq;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// A property panel for one reference frame, derived from PropertyBase, with two directions of
    /// flow: frame to controls in UpdateUIAfterReferenceFrameChanged and controls to frame in
    /// ApplyChangedUISettings. Neither direction keeps a frame reference between calls. The
    /// UserModified flags on the controls decide what apply writes back. The Located group's depth
    /// and grid position boxes are read-only, start as NaN and invalid, and neither method shown
    /// here writes to them.
    /// </summary>
    public class ArrayPropertyMain : PropertyBase
    {
        #region Properties and Member Variables

        #endregion


        #region Methods

        #region Manual UI Update Methods.

        /// <summary>
        /// Each flag bit refreshes one group of controls, so args with only State set rebuild the
        /// combo and leave the name and checkbox as they are.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // The frame is looked up before args is checked, and a null in either one leaves every
            // control as it was.
            IReferenceFrame reference = PropertyContainer.LookupReferenceFrame();
            if (reference == null || args == null)
                return;

            // Each field is tested as a bit, so Name|Cloak refreshes the name box and the checkbox
            // but leaves the combo's items and selection alone.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                UpdateName(m_Name, reference);

            if ((args.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0)
            {
                // Clearing first keeps repeated State notifications from stacking duplicate
                // entries in the combo.
                m_TrackingStateCombo.Clear();
                List<string> temp = new List<string>(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Tracking.State)));

                // Drops the first description so that state is never offered in the combo; the
                // list must hold at least one entry for this call to succeed.
                temp.RemoveAt(0);

                // The combo takes objects, so the description strings are cast before they are
                // added.
                m_TrackingStateCombo.AddRange(temp.Cast<object>().ToArray());
                // The selection is matched by description text, the same text
                // ApplyChangedUISettings later converts back into a State value.
                m_TrackingStateCombo.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue((reference.GetState()));
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0)
                m_UseInTrackingCheckBox.Checked = !reference.GetCloak();
        }
        #endregion
        #region Apply Changed UI Settings

        /// <summary>
        /// Returns false only when no frame is found; otherwise it returns true, even when the
        /// operator modified nothing.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IReferenceFrame reference = PropertyContainer.LookupReferenceFrame();
            if (reference == null)
                return false;

            // Name handling runs first and stays separate from the state and cloak checks below,
            // which only act on controls the operator touched.
            ApplyName(m_Name, reference);

            if (m_TrackingStateCombo.UserModified)
            {
                // This reverses the description lookup used when the combo was filled, so the
                // selected text becomes a State value again.
                reference.SetState((State)EnumSupport.GetEnumFromDescriptionAttribute(typeof(State), m_TrackingStateCombo.SelectedItem.ToString()));
                // GetName runs after ApplyName, so a rename applied there already appears in this
                // log entry.
                m_UserTransactionLog.LogUserTransaction("Change Array " + reference.GetName(), "State", m_TrackingStateCombo.SelectedItem.ToString());
            }

            // This check is independent of the state check, so a single apply can set both and
            // write two log entries.
            if (m_UseInTrackingCheckBox.UserModified)
            {
                // Checked means used in tracking, so ticking the box sends SetCloak(false) and
                // logs True.
                reference.SetCloak(!m_UseInTrackingCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction("Change Array " + reference.GetName(), "UseInTracking", m_UseInTrackingCheckBox.Checked.ToString());
            }

            return true;
        }
        #endregion
        #endregion

        #region Constructors

        public ArrayPropertyMain()
        {
            // The controls exist only after InitializeComponent, so the colour refresh and the
            // m_Name setting must come after it.
            InitializeComponent();
            SettingDayTimeColorsChanged();
            // Together with the designer's MaxLength of 16, this limits what the operator can
            // enter as an array name.
            m_Name.AllowFilePathCharacters = false;
        }


        #endregion


        #region Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer code never assigns components, so in practice only the base disposal runs
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tracking combo is hosted in elementHost1 rather than added directly. The Use in
        /// Tracking checkbox sits outside every group box and is anchored bottom-left.
        /// </summary>
        private void InitializeComponent()
        {
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_LastKnownDepthBox = new Ixmebex.UIControls.DepthBox();
            this.m_LastKnownGridPositionBox = new Ixmebex.UIControls.GridPositionBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TrackingStateCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TrackingStateLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_LastKnownDepthBox);
            this.standardGroupBox1.Controls.Add(this.m_LastKnownGridPositionBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 138);
            this.standardGroupBox1.TabIndex = 2;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Located";
            // 
            // m_LastKnownDepthBox
            // 
            this.m_LastKnownDepthBox.AutoSize = true;
            this.m_LastKnownDepthBox.BackColor = System.Drawing.Color.Black;
            this.m_LastKnownDepthBox.DecimalPlaces = ((uint)(1u));
            this.m_LastKnownDepthBox.Depth = double.NaN;
            this.m_LastKnownDepthBox.DepthLabel = "Depth";
            this.m_LastKnownDepthBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LastKnownDepthBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastKnownDepthBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastKnownDepthBox.HighlightOnUserModify = true;
            this.m_LastKnownDepthBox.Location = new System.Drawing.Point(2, 96);
            this.m_LastKnownDepthBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastKnownDepthBox.Name = "m_LastKnownDepthBox";
            this.m_LastKnownDepthBox.ReadOnly = true;
            this.m_LastKnownDepthBox.Size = new System.Drawing.Size(196, 26);
            this.m_LastKnownDepthBox.TabIndex = 1;
            this.m_LastKnownDepthBox.UserModified = false;
            this.m_LastKnownDepthBox.Valid = false;
            // 
            // m_LastKnownGridPositionBox
            // 
            this.m_LastKnownGridPositionBox.AutoSize = true;
            this.m_LastKnownGridPositionBox.BackColor = System.Drawing.Color.Black;
            this.m_LastKnownGridPositionBox.DecimalPlaces = ((uint)(1u));
            this.m_LastKnownGridPositionBox.Eastings = double.NaN;
            this.m_LastKnownGridPositionBox.EastingsReadOnly = true;
            this.m_LastKnownGridPositionBox.EastingsValid = false;
            this.m_LastKnownGridPositionBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LastKnownGridPositionBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastKnownGridPositionBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastKnownGridPositionBox.HighlightOnUserModify = true;
            this.m_LastKnownGridPositionBox.Location = new System.Drawing.Point(2, 22);
            this.m_LastKnownGridPositionBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastKnownGridPositionBox.Name = "m_LastKnownGridPositionBox";
            this.m_LastKnownGridPositionBox.Northings = double.NaN;
            this.m_LastKnownGridPositionBox.NorthingsReadOnly = true;
            this.m_LastKnownGridPositionBox.NorthingsValid = false;
            this.m_LastKnownGridPositionBox.ReadOnly = true;
            this.m_LastKnownGridPositionBox.Size = new System.Drawing.Size(196, 62);
            this.m_LastKnownGridPositionBox.TabIndex = 0;
            this.m_LastKnownGridPositionBox.UserModified = false;
            this.m_LastKnownGridPositionBox.Valid = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.elementHost1);
            this.standardGroupBox2.Controls.Add(this.m_TrackingStateLabel);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 75);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(218, 66);
            this.standardGroupBox2.TabIndex = 1;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Tracking";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(58, 24);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TrackingStateCombo;
            // 
            // m_TrackingStateLabel
            // 
            this.m_TrackingStateLabel.AutoSize = true;
            this.m_TrackingStateLabel.BackColor = System.Drawing.Color.Black;
            this.m_TrackingStateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TrackingStateLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TrackingStateLabel.Location = new System.Drawing.Point(11, 26);
            this.m_TrackingStateLabel.Name = "m_TrackingStateLabel";
            this.m_TrackingStateLabel.Size = new System.Drawing.Size(41, 15);
            this.m_TrackingStateLabel.TabIndex = 3;
            this.m_TrackingStateLabel.Text = "Status";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 66);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(11, 28);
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
            this.m_Name.Location = new System.Drawing.Point(60, 22);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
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
            this.m_UseInTrackingCheckBox.TabIndex = 3;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            // 
            // ArrayPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "ArrayPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private StandardGroupBox standardGroupBox1;
        private DepthBox m_LastKnownDepthBox;
        private GridPositionBox m_LastKnownGridPositionBox;
        private StandardGroupBox standardGroupBox2;
        private StandardLabel m_TrackingStateLabel;
        /// <summary>
        /// These three fields are protected rather than private, so derived classes can reach the
        /// name controls.
        /// </summary>
        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel m_NameLabel;
        protected StandardTextBox m_Name;
        private StandardCheckBox m_UseInTrackingCheckBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ProteusCombo m_TrackingStateCombo;
        #endregion
    }
}
