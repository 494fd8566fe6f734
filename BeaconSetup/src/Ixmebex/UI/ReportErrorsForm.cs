/*
 * Shows a borderless, always-on-top black dialog with an error message and the error file's path
 * as a link, and closes with an OK result when its button is pressed. The constructor fills both
 * labels and then sizes the form, the rounded panel and the client area from the path label's
 * auto-sized width. On load, the dialog is centred over its owner. Clicking the path opens that
 * file in Notepad.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using Ixmebex.Colours;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public class ReportErrorsForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private RoundPanelControl m_RoundPanel;
        private StandardLabel m_ErrorMessageLabel;
        public StandardButton m_okButton;
        private PictureBox pictureBox1;
        private LinkLabel m_ErrorFilePathLinkLabel;

        #region Properties
        public IUserTransactionLog UserTransactionLog { get; set; }

        public string Message { get; set; }
        public string ErrorFilePath { get; set; }
        #endregion Properties

        #region Constructors
        public ReportErrorsForm(string sMessage, string sErrorFilePath)
        {
            this.InitializeComponent();

            m_ErrorMessageLabel.Text = sMessage;
            m_ErrorFilePathLinkLabel.Text = sErrorFilePath;

            // The form is as wide as the path label plus its left margin on both sides. With the
            // designer X of 100 and a 300-pixel label, the width is 300 + 200 = 500. The label is
            // AutoSize, so this reads the width for the text set just above.
            int x = m_ErrorFilePathLinkLabel.Size.Width + m_ErrorFilePathLinkLabel.Location.X * 2;

            Size = new Size(x, 180);
            ClientSize = new Size(x, 180);
            m_RoundPanel.Size = new Size(x, 180);

            // Replaces the designer's SteelBlue border with the colour scheme's selected-border
            // colour.
            m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;

            m_okButton.Image = Ixmebex.UIControls.ImageProvider.GetTickImage();

            SettingDayTimeColorsChanged();
        }
        #endregion Constructors

        #region Event Handlers

        private void CloseAppForm_Load(object sender, EventArgs e)
        {
            // Without an owner, the form keeps its default start position.
            if (Owner != null)
            {
                Rectangle ownerBounds = Owner.Bounds;

                // Owner at (100, 50), sized 1000x800, with a 500x180 form gives X = 100 + 500/2 =
                // 350 and Y = 50 + 620/2 = 360.
                Point position = new Point(ownerBounds.X + (ownerBounds.Width - Size.Width) / 2, ownerBounds.Y + (ownerBounds.Height - Size.Height) / 2);

                Rectangle bounds = new Rectangle(position, Size);

                Bounds = bounds;
            }
        } //CloseAppForm_Load()


        private void m_OkButton_Click(object sender, EventArgs e)
        {
            // Setting OK before closing lets a caller of ShowDialog read OK as the result.
            DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion Event Handlers

        private void m_ErrorFilePathLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!(string.IsNullOrEmpty(m_ErrorFilePathLinkLabel.Text)))
            { 
                // Open the error file in Notepad
                Process proc = new Process();
                proc.StartInfo.FileName = "Notepad";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Embedded quotes are removed and the whole path is wrapped in quotes, so a path
                // with spaces reaches Notepad as one argument.
                proc.StartInfo.Arguments = "\"" + m_ErrorFilePathLinkLabel.Text.Replace("\"", string.Empty) + "\"";
                proc.Start();
            }
        }

        #region Non-public methods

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
        #endregion Non-public methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportErrorsForm));
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.m_ErrorMessageLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_okButton = new Ixmebex.UIControls.StandardButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_ErrorFilePathLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
            this.m_RoundPanel.Size = new System.Drawing.Size(600, 180);
            this.m_RoundPanel.TabIndex = 0;
            // 
            // m_ErrorMessageLabel
            // 
            this.m_ErrorMessageLabel.AutoSize = true;
            this.m_ErrorMessageLabel.BackColor = System.Drawing.Color.Black;
            this.m_ErrorMessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ErrorMessageLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ErrorMessageLabel.Location = new System.Drawing.Point(92, 13);
            this.m_ErrorMessageLabel.Name = "m_ErrorMessageLabel";
            this.m_ErrorMessageLabel.Size = new System.Drawing.Size(368, 20);
            this.m_ErrorMessageLabel.TabIndex = 1;
            this.m_ErrorMessageLabel.Text = "Error details can be viewed by clicking the link below:";
            // 
            // m_okButton
            // 
            this.m_okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_okButton.BackColor = System.Drawing.Color.Transparent;
            this.m_okButton.BorderWidth = 2;
            this.m_okButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_okButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))),((int)(((byte)(170)))),((int)(((byte)(0)))));
            this.m_okButton.Checked = false;
            this.m_okButton.DialogResult = DialogResult.None;
            this.m_okButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_okButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_okButton.HideImageWhenDisabled = true;
            this.m_okButton.HorizontalImageOverlapWithText = 0;
            this.m_okButton.Image = null;
            this.m_okButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_okButton.InsideBorderMargin = 2;
            this.m_okButton.Label = "Ok";
            this.m_okButton.Location = new System.Drawing.Point(510, 111);
            this.m_okButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.OrangeLook = false;
            this.m_okButton.PressShift = 2;
            this.m_okButton.Size = new System.Drawing.Size(80, 60);
            this.m_okButton.TabIndex = 3;
            this.m_okButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_okButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_okButton.Toggle = false;
            this.m_okButton.UseButtonPressedBorderColour = true;
            this.m_okButton.VerticalTextShift = 0;
            this.m_okButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_OkButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(61, 58);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // m_ErrorFilePathLinkLabel
            // 
            this.m_ErrorFilePathLinkLabel.AutoSize = true;
            this.m_ErrorFilePathLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ErrorFilePathLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_ErrorFilePathLinkLabel.Location = new System.Drawing.Point(100, 69);
            this.m_ErrorFilePathLinkLabel.Name = "m_ErrorFilePathLinkLabel";
            this.m_ErrorFilePathLinkLabel.Size = new System.Drawing.Size(148, 18);
            this.m_ErrorFilePathLinkLabel.TabIndex = 6;
            this.m_ErrorFilePathLinkLabel.TabStop = true;
            this.m_ErrorFilePathLinkLabel.Text = "m_ErrorFileLinkLabel";
            this.m_ErrorFilePathLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_ErrorFilePathLinkLabel_LinkClicked);
            // 
            // ReportErrorsForm
            // 
            this.AcceptButton = this.m_okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(600, 180);
            this.Controls.Add(this.m_ErrorFilePathLinkLabel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_okButton);
            this.Controls.Add(this.m_ErrorMessageLabel);
            this.Controls.Add(this.m_RoundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ReportErrorsForm";
            this.Text = "Closing Down";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CloseAppForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code
    }
}
