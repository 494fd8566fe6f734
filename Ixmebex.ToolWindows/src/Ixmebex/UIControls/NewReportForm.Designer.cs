using Ixmebex.UI;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Interfaces;

namespace Ixmebex.UIControls
{
    partial class NewReportForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewReportForm));
            this.m_TelegramTypeLabel = new StandardLabel();
            this.m_CloseButton = new StandardButton();
            this.m_OKButton = new StandardButton();
            this.m_ReportPropertiesCtrl = new ReportPropertiesCtrl();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_ReportTypeComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.SuspendLayout();
            // 
            // m_TelegramTypeLabel
            // 
            this.m_TelegramTypeLabel.AutoSize = true;
            this.m_TelegramTypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TelegramTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TelegramTypeLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_TelegramTypeLabel.Location = new System.Drawing.Point(8, 20);
            this.m_TelegramTypeLabel.Name = "m_TelegramTypeLabel";
            this.m_TelegramTypeLabel.Size = new System.Drawing.Size(60, 15);
            this.m_TelegramTypeLabel.TabIndex = 9;
            this.m_TelegramTypeLabel.Text = "Telegram";
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = false;
            this.m_CloseButton.HorizontalImageOverlapWithText = 1;
            this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Cancel";
            this.m_CloseButton.Location = new System.Drawing.Point(211, 448);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.OrangeLook = false;
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 1;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_OKButton.Checked = false;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = false;
            this.m_OKButton.HorizontalImageOverlapWithText = 1;
            this.m_OKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKButton.Image")));
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(129, 448);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.OrangeLook = false;
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // m_ReportPropertiesCtrl
            // 
            this.m_ReportPropertiesCtrl.AvailableSerialPorts = new string[0];
            this.m_ReportPropertiesCtrl.BackColor = System.Drawing.Color.Black;
            this.m_ReportPropertiesCtrl.Location = new System.Drawing.Point(0, 50);
            this.m_ReportPropertiesCtrl.Name = "m_ReportPropertiesCtrl";
            this.m_ReportPropertiesCtrl.Props = null;
            this.m_ReportPropertiesCtrl.ShowAdvancedFieldsUserModified = false;
            this.m_ReportPropertiesCtrl.ShowAllFieldsUserModified = false;
            this.m_ReportPropertiesCtrl.Size = new System.Drawing.Size(304, 388);
            this.m_ReportPropertiesCtrl.TabIndex = 10;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(75, 18);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(217, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_ReportTypeComboBox;
            // 
            // NewReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(301, 518);
            this.Controls.Add(this.m_ReportPropertiesCtrl);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_TelegramTypeLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewReportForm";
            this.Text = "Add New Telegram";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private StandardLabel m_TelegramTypeLabel;
        private StandardButton m_CloseButton;
        private StandardButton m_OKButton;
        private ReportPropertiesCtrl m_ReportPropertiesCtrl;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ReportTypeComboBox;
    }
}
