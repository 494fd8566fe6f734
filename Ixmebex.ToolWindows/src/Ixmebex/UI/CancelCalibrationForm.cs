/*
 * Shows a borderless, always-on-top dialog with a progress bar and a Cancel button, centred over
 * its owner when it loads. The caller pushes progress through UpdateProgress. A Cancel click
 * closes the form with DialogResult.Cancel, which is how the caller learns the user gave up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace Ixmebex.UI
{
    public class CancelCalibrationForm : Ixmebex.UIControls.BaseForm
    {
        private System.ComponentModel.IContainer components;
        private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
        protected Ixmebex.UIControls.StandardButton m_CancelButton;
        private System.Windows.Forms.Label m_Label;
        private Label m_Description;
        private Ixmebex.UIControls.ProgressIndicator m_Progress;

        public CancelCalibrationForm()
        {
            InitializeComponent();
            m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;
            SettingDayTimeColorsChanged();
            // Starts as None, so Cancel is reported only after the button sets it.
            DialogResult = DialogResult.None;
        }
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // Setting the result before Close lets a modal caller read Cancel from ShowDialog.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void CancelCalibrationForm_Load(object sender, EventArgs e)
        {
            // Centres on the owner's bounds using integer division. For example, an owner at
            // (100,50) sized 800x600 and this 396x179 form give (302,260). With no owner,
            // CenterScreen applies.
            if (Owner != null)
            {
                Rectangle r = Owner.Bounds;
                Point p = new Point(r.X + (r.Width - this.Size.Width) / 2,
                                    r.Y + (r.Height - this.Size.Height) / 2);
                Rectangle rect = new Rectangle(p, this.Size);
                Bounds = rect;
                m_Progress.Percent = 0;
            }
        }
        private void CancelCalibrationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        public void UpdateProgress(int nPercentDone)
        {
            // Refresh repaints the bar at once instead of waiting for the next paint message.
            m_Progress.Percent = nPercentDone;
            m_Progress.Refresh();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CancelCalibrationForm));
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.m_Description = new System.Windows.Forms.Label();
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.m_Label = new System.Windows.Forms.Label();
            this.m_Progress = new Ixmebex.UIControls.ProgressIndicator();
            this.SuspendLayout();
            // 
            // m_RoundPanel
            // 
            this.m_RoundPanel.BackColor = System.Drawing.Color.Black;
            this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            this.m_RoundPanel.BorderWidth = 2;
            this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
            this.m_RoundPanel.Name = "m_RoundPanel";
            this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            this.m_RoundPanel.Radius = 8;
            this.m_RoundPanel.Size = new System.Drawing.Size(396, 179);
            this.m_RoundPanel.TabIndex = 0;
            // 
            // m_Description
            // 
            this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Description.AutoSize = true;
            this.m_Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.m_Description.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Description.Location = new System.Drawing.Point(23, 21);
            this.m_Description.Name = "m_Description";
            this.m_Description.Size = new System.Drawing.Size(348, 20);
            this.m_Description.TabIndex = 84;
            this.m_Description.Text = "Calculating Pitch/Roll/Heading Corrections";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = ((short)(1));
            this.m_CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CancelButton.Image")));
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(306, 109);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = ((short)(2));
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = ((short)(0));
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_Label
            // 
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Label.Location = new System.Drawing.Point(19, 20);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(561, 44);
            this.m_Label.TabIndex = 83;
            this.m_Label.Text = "You can choose to completely shutdown <Ixmebex.ProductSettings.Name>, or just t" +
    "his display.";
            // 
            // m_Progress
            // 
            this.m_Progress.BackColor = System.Drawing.Color.Black;
            this.m_Progress.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_Progress.BorderEnabled = false;
            this.m_Progress.Critical = false;
            this.m_Progress.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Progress.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Progress.Location = new System.Drawing.Point(27, 67);
            this.m_Progress.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_Progress.Name = "m_Progress";
            this.m_Progress.Overriden = false;
            this.m_Progress.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
            this.m_Progress.Percent = 30;
            this.m_Progress.Size = new System.Drawing.Size(344, 25);
            this.m_Progress.TabIndex = 85;
            // 
            // CancelCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(396, 179);
            this.Controls.Add(this.m_Progress);
            this.Controls.Add(this.m_Description);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_RoundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CancelCalibrationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Closing Down";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CancelCalibrationForm_FormClosing);
            this.Load += new System.EventHandler(this.CancelCalibrationForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
