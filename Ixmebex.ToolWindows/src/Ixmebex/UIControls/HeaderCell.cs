/*
 * Shows one report's name, type and port in a fixed 350×60 black panel, with an edit button and a
 * close button on the right. The caller owns filling the labels and ReportUID and wiring the
 * buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{

    /// <summary>
    /// A fixed 350×60 black panel whose value labels sit at x=73, beside the caption labels at x=7
    /// or 8.
    /// </summary>
    public class HeaderCell : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// This class only sets it to null and never reads it, so callers must keep it matched to
        /// the text they put in the labels.
        /// </summary>
        public ReportDeviceUID ReportUID;

        private System.ComponentModel.IContainer components;
        public StandardLabel ReportNameLabel;
        public StandardLabel ComPortLabel;
        public StandardButton CloseReportButton;
        public StandardButton EditPropertiesButton;
        public StandardLabel ReportTypeLabel;
        public StandardLabel staticNameLabel;
        public StandardLabel staticTypeLabel;
        public StandardLabel staticPortLabel;

        public HeaderCell()
        {
            InitializeComponent();

            // Stays null until a caller assigns the report this header describes.
            ReportUID = null;

            // These run after InitializeComponent, so they replace the button images it loaded
            // from the resource file.
            CloseReportButton.Image            = ImageProvider.GetCloseImage();
            EditPropertiesButton.Image         = ImageProvider.GetEditProperties24x24();
        }

        /// <summary>
        /// Releases the designer container's components before the base control's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed resources are released, and only when called through Dispose() rather
            // than from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are built, then resumed and run once. Both
        /// buttons are anchored right, 48 wide, at x=251 and x=301, so the close button ends at
        /// x=349 inside the 350-wide panel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HeaderCell));
            this.ReportNameLabel = new StandardLabel();
            this.ComPortLabel = new StandardLabel();
            this.EditPropertiesButton = new StandardButton();
            this.CloseReportButton = new StandardButton();
            this.ReportTypeLabel = new StandardLabel();
            this.staticNameLabel = new StandardLabel();
            this.staticTypeLabel = new StandardLabel();
            this.staticPortLabel = new StandardLabel();
            this.SuspendLayout();
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ReportNameLabel.BackColor = Color.Black;
            this.ReportNameLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ReportNameLabel.ForeColor = Color.SteelBlue;
            this.ReportNameLabel.Location = new Point(73, 3);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new Size(175, 20);
            this.ReportNameLabel.TabIndex = 4;
            this.ReportNameLabel.Text = "XXXXXXXXX";
            this.ReportNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ComPortLabel
            // 
            this.ComPortLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ComPortLabel.AutoSize = true;
            this.ComPortLabel.BackColor = Color.Black;
            this.ComPortLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ComPortLabel.ForeColor = Color.SteelBlue;
            this.ComPortLabel.Location = new Point(73, 40);
            this.ComPortLabel.Name = "ComPortLabel";
            this.ComPortLabel.Size = new Size(51, 15);
            this.ComPortLabel.TabIndex = 4;
            this.ComPortLabel.Text = "COMXX";
            this.ComPortLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // EditPropertiesButton
            // 
            this.EditPropertiesButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.EditPropertiesButton.BackColor = Color.Transparent;
            this.EditPropertiesButton.BorderWidth = 2;
            this.EditPropertiesButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.EditPropertiesButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.EditPropertiesButton.Checked = false;
            this.EditPropertiesButton.DialogResult = DialogResult.None;
            this.EditPropertiesButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.EditPropertiesButton.ForeColor = Color.SteelBlue;
            this.EditPropertiesButton.HideImageWhenDisabled = false;
            this.EditPropertiesButton.HorizontalImageOverlapWithText = 1;
            this.EditPropertiesButton.Image = ((Image)(resources.GetObject("EditPropertiesButton.Image")));
            this.EditPropertiesButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.EditPropertiesButton.InsideBorderMargin = 2;
            this.EditPropertiesButton.Label = "";
            this.EditPropertiesButton.Location = new Point(251, 1);
            this.EditPropertiesButton.Margin = new Padding(1);
            this.EditPropertiesButton.Name = "EditPropertiesButton";
            this.EditPropertiesButton.PressShift = 2;
            this.EditPropertiesButton.Size = new Size(48, 36);
            this.EditPropertiesButton.TabIndex = 6;
            this.EditPropertiesButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.EditPropertiesButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.EditPropertiesButton.Toggle = false;
            this.EditPropertiesButton.UseButtonPressedBorderColour = true;
            this.EditPropertiesButton.VerticalTextShift = 0;
            // 
            // CloseReportButton
            // 
            this.CloseReportButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.CloseReportButton.BackColor = Color.Transparent;
            this.CloseReportButton.BorderWidth = 2;
            this.CloseReportButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.CloseReportButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.CloseReportButton.Checked = false;
            this.CloseReportButton.DialogResult = DialogResult.None;
            this.CloseReportButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.CloseReportButton.ForeColor = Color.SteelBlue;
            this.CloseReportButton.HideImageWhenDisabled = false;
            this.CloseReportButton.HorizontalImageOverlapWithText = 1;
            this.CloseReportButton.Image = ((Image)(resources.GetObject("CloseReportButton.Image")));
            this.CloseReportButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.CloseReportButton.InsideBorderMargin = 2;
            this.CloseReportButton.Label = "";
            this.CloseReportButton.Location = new Point(301, 1);
            this.CloseReportButton.Margin = new Padding(1);
            this.CloseReportButton.Name = "CloseReportButton";
            this.CloseReportButton.PressShift = 2;
            this.CloseReportButton.Size = new Size(48, 36);
            this.CloseReportButton.TabIndex = 6;
            this.CloseReportButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.CloseReportButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.CloseReportButton.Toggle = false;
            this.CloseReportButton.UseButtonPressedBorderColour = true;
            this.CloseReportButton.VerticalTextShift = 0;
            // 
            // ReportTypeLabel
            // 
            this.ReportTypeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ReportTypeLabel.AutoSize = true;
            this.ReportTypeLabel.BackColor = Color.Black;
            this.ReportTypeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ReportTypeLabel.ForeColor = Color.SteelBlue;
            this.ReportTypeLabel.Location = new Point(73, 24);
            this.ReportTypeLabel.MaximumSize = new Size(120, 15);
            this.ReportTypeLabel.Name = "ReportTypeLabel";
            this.ReportTypeLabel.Size = new Size(79, 15);
            this.ReportTypeLabel.TabIndex = 7;
            this.ReportTypeLabel.Text = "XXXXXXXXX";
            this.ReportTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // staticNameLabel
            // 
            this.staticNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.staticNameLabel.BackColor = Color.Black;
            this.staticNameLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.staticNameLabel.ForeColor = Color.SteelBlue;
            this.staticNameLabel.Location = new Point(7, 3);
            this.staticNameLabel.Name = "staticNameLabel";
            this.staticNameLabel.Size = new Size(70, 20);
            this.staticNameLabel.TabIndex = 8;
            this.staticNameLabel.Text = "Name:";
            this.staticNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // staticTypeLabel
            // 
            this.staticTypeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.staticTypeLabel.AutoSize = true;
            this.staticTypeLabel.BackColor = Color.Black;
            this.staticTypeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.staticTypeLabel.ForeColor = Color.SteelBlue;
            this.staticTypeLabel.Location = new Point(8, 23);
            this.staticTypeLabel.MaximumSize = new Size(120, 15);
            this.staticTypeLabel.Name = "staticTypeLabel";
            this.staticTypeLabel.Size = new Size(36, 15);
            this.staticTypeLabel.TabIndex = 9;
            this.staticTypeLabel.Text = "Type:";
            this.staticTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // staticPortLabel
            // 
            this.staticPortLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.staticPortLabel.AutoSize = true;
            this.staticPortLabel.BackColor = Color.Black;
            this.staticPortLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.staticPortLabel.ForeColor = Color.SteelBlue;
            this.staticPortLabel.Location = new Point(8, 40);
            this.staticPortLabel.MaximumSize = new Size(120, 15);
            this.staticPortLabel.Name = "staticPortLabel";
            this.staticPortLabel.Size = new Size(32, 15);
            this.staticPortLabel.TabIndex = 10;
            this.staticPortLabel.Text = "Port:";
            this.staticPortLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // HeaderCell
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.staticPortLabel);
            this.Controls.Add(this.staticTypeLabel);
            this.Controls.Add(this.staticNameLabel);
            this.Controls.Add(this.ReportTypeLabel);
            this.Controls.Add(this.EditPropertiesButton);
            this.Controls.Add(this.CloseReportButton);
            this.Controls.Add(this.ComPortLabel);
            this.Controls.Add(this.ReportNameLabel);
            this.Name = "HeaderCell";
            this.Size = new Size(350, 60);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
