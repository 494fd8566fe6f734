/*
 * Hosts an SSPReduction control in a modal window and passes the raw profile in and the reduced
 * profile out through that control, holding no profile state of its own. The visible OK and Cancel
 * buttons forward to the handlers of two plain buttons. Because those plain buttons are the form's
 * AcceptButton and CancelButton, Enter and Escape reach the same two exit paths.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.SSProfile;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Dialog for reducing Sound Speed Profile data to a set of joined line segments
    /// </summary>
    public class SSPReductionForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both profile properties read and write through this control. InitializeComponent creates
        /// it with a null raw profile.
        /// </summary>
        private SSPReduction m_SSPReduction;
        private StandardButton m_OKButton;
        private StandardButton m_CancelButton;
        private System.Windows.Forms.Button m_HiddenOKButton;
        private System.Windows.Forms.Button m_HiddenCancelButton;

        #region Helper Methods

        public SSPReductionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter passes the value straight to the control, and the getter returns the
        /// control's current value; the form stores nothing itself.
        /// </summary>
        public Ixmebex.SSProfile.ISoundSpeedProfile RawSoundSpeedProfile
        {
            get
            {
                return m_SSPReduction.RawSoundSpeedProfile;
            }

            set
            {
                m_SSPReduction.RawSoundSpeedProfile = value;
            }
        }

        /// <summary>
        /// This has no setter, so the reduced profile exists only in the control. After a modal
        /// showing, the form is not disposed here, so the caller can still read it.
        /// </summary>
        public Ixmebex.SSProfile.ISoundSpeedProfile ReducedSoundSpeedProfile
        {
            get
            {
                return m_SSPReduction.ReducedSoundSpeedProfile;
            }
        }

        #endregion
       

        /// <summary>
        /// Passes null sender and args, which the hidden-button handlers never read.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            this.m_HiddenOKButton_Click(null, null);
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            this.m_HiddenCancelButton_Click(null, null);
        }

        private void m_HiddenOKButton_Click(object sender, EventArgs e)
        {
            // m_HiddenOKButton has no DialogResult of its own, so this assignment is the only way
            // the form gets OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
            // Each exit path closes the form; a modal form is left for the caller to read and
            // dispose, so one instance serves a single showing.
            if (!this.Modal)
                this.Dispose();
        }

        private void m_HiddenCancelButton_Click(object sender, EventArgs e)
        {
            // m_HiddenCancelButton already carries DialogResult.Cancel, but m_CancelButton_Click
            // calls this handler directly rather than clicking that button, so the form's result
            // must be set here as well.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
            if (!this.Modal)
                this.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Nothing shown ever assigns components, so it can be null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each hidden button sits inside the visible button drawn over it: hidden OK spans x 1029
        /// to 1083 and y 890 to 924, within OK's 1018 to 1098 and 873 to 933. Because the hidden
        /// buttons are added to Controls last, they end up at the back of the z-order and stay
        /// covered.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SSPReductionForm));
            this.m_OKButton = new StandardButton();
            this.m_CancelButton = new StandardButton();
            this.m_HiddenOKButton = new System.Windows.Forms.Button();
            this.m_HiddenCancelButton = new System.Windows.Forms.Button();
            this.m_SSPReduction = new SSPReduction();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_OKButton.Checked = false;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = false;
            this.m_OKButton.HorizontalImageOverlapWithText = 1;
            this.m_OKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKButton.Image")));
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(1018, 873);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 1;
            this.m_CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CancelButton.Image")));
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(1100, 873);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_HiddenOKButton
            // 
            this.m_HiddenOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenOKButton.Location = new System.Drawing.Point(1029, 890);
            this.m_HiddenOKButton.Name = "m_HiddenOKButton";
            this.m_HiddenOKButton.Size = new System.Drawing.Size(54, 34);
            this.m_HiddenOKButton.TabIndex = 2;
            this.m_HiddenOKButton.Text = "hiddenOK";
            this.m_HiddenOKButton.UseVisualStyleBackColor = true;
            this.m_HiddenOKButton.Click += new System.EventHandler(this.m_HiddenOKButton_Click);
            // 
            // m_HiddenCancelButton
            // 
            this.m_HiddenCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_HiddenCancelButton.Location = new System.Drawing.Point(1115, 890);
            this.m_HiddenCancelButton.Name = "m_HiddenCancelButton";
            this.m_HiddenCancelButton.Size = new System.Drawing.Size(49, 35);
            this.m_HiddenCancelButton.TabIndex = 3;
            this.m_HiddenCancelButton.Text = "hiddenCancel";
            this.m_HiddenCancelButton.UseVisualStyleBackColor = true;
            this.m_HiddenCancelButton.Click += new System.EventHandler(this.m_HiddenCancelButton_Click);
            // 
            // m_SSPReduction
            // 
            this.m_SSPReduction.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SSPReduction.BackColor = System.Drawing.Color.Black;
            this.m_SSPReduction.Location = new System.Drawing.Point(0, 0);
            this.m_SSPReduction.Name = "m_SSPReduction";
            this.m_SSPReduction.RawSoundSpeedProfile = null;
            this.m_SSPReduction.Size = new System.Drawing.Size(1190, 869);
            this.m_SSPReduction.TabIndex = 0;
            // 
            // SSPReductionForm
            // 
            this.AcceptButton = this.m_HiddenOKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.m_HiddenCancelButton;
            this.ClientSize = new System.Drawing.Size(1190, 937);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_SSPReduction);
            this.Controls.Add(this.m_HiddenOKButton);
            this.Controls.Add(this.m_HiddenCancelButton);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(846, 770);
            this.Name = "SSPReductionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sound Speed Profile Reduction";
            this.ResumeLayout(false);
        }
    }
}
