/*
 * Each diagnostic window lives in a field from creation until its FormClosed handler nulls it, so
 * a set field means that window is open. While a field is set, its button only brings the window
 * forward, and closing the launcher is refused. Managers stored by Subscribe reach a window only
 * through its constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.FilterMgr;

namespace Ixmebex.TrackerSpyHost
{
    public class TrackerSpyForm : BaseForm
    {
        private FilterMatricesSpyForm m_FilterMatricesSpyForm;
        private FilterStatesSpyForm m_FilterStatesSpyForm;
        private ReferenceFrameSpyForm m_ReferenceFramesSpyForm;
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IFilterManager m_FilterManager;

        public TrackerSpyForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Windows are built from these fields at click time, so a window opened before this call
        /// got the earlier values, and a later call does not reach it.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM, IFilterManager iFM)
        {
            m_ReferenceFrameManager = iRFM;
            m_FilterManager = iFM;
        }

        public override void UnSubscribe()
        {
            base.UnSubscribe();
        }

        /// <summary>
        /// Cancel is set before the base call so that FormClosing handlers raised there already see
        /// it; the close reason is not checked, so every close attempt is refused.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_FilterMatricesSpyForm != null ||
                m_FilterStatesSpyForm != null ||
                m_ReferenceFramesSpyForm != null)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        #region Button Events
        private void m_ReferenceFramesButton_Click(object sender, EventArgs e)
        {
            // Example: the first click builds and shows the window, a second click finds the field
            // set and brings it forward, and once the user closes it the next click builds a new
            // one.
            if (m_ReferenceFramesSpyForm == null)
            {
                m_ReferenceFramesSpyForm = new ReferenceFrameSpyForm(m_ReferenceFrameManager);
                m_ReferenceFramesSpyForm.Show();
                m_ReferenceFramesSpyForm.FormClosed += m_ReferenceFramesSpyForm_FormClosed;
            }
            else
                m_ReferenceFramesSpyForm.BringToFront();
        }

        private void m_ReferenceFramesSpyForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the field lets the next click build a fresh window and lets the launcher
            // close.
            m_ReferenceFramesSpyForm = null;
        }

        private void m_FilterStatesButton_Click(object sender, EventArgs e)
        {
            if (m_FilterStatesSpyForm == null)
            {
                m_FilterStatesSpyForm = new FilterStatesSpyForm(m_FilterManager);
                m_FilterStatesSpyForm.Show();
                m_FilterStatesSpyForm.FormClosed += m_FilterStatesSpyForm_FormClosed;
            }
            else
                m_FilterStatesSpyForm.BringToFront();
        }

        private void m_FilterStatesSpyForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_FilterStatesSpyForm = null;
        }

        private void m_MatricesButton_Click(object sender, EventArgs e)
        {
            if (m_FilterMatricesSpyForm == null)
            {
                m_FilterMatricesSpyForm = new FilterMatricesSpyForm(m_FilterManager);
                m_FilterMatricesSpyForm.Show();
                m_FilterMatricesSpyForm.FormClosed += m_FilterMatricesSpyForm_FormClosed;
            }
            else
                m_FilterMatricesSpyForm.BringToFront();
        }

        private void m_FilterMatricesSpyForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_FilterMatricesSpyForm = null;
        }
        #endregion

        #region Designer Code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in InitializeComponent, so the null-conditional
                // call keeps this from throwing.
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ReferenceFramesButton = new StandardButton();
            this.m_FilterStatesButton = new StandardButton();
            this.label1 = new Label();
            this.SuspendLayout();
            //
            // m_ReferenceFramesButton
            //
            this.m_ReferenceFramesButton.BackColor = Color.Transparent;
            this.m_ReferenceFramesButton.BorderWidth = 2;
            this.m_ReferenceFramesButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_ReferenceFramesButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.m_ReferenceFramesButton.Checked = false;
            this.m_ReferenceFramesButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ReferenceFramesButton.ForeColor = Color.SteelBlue;
            this.m_ReferenceFramesButton.HideImageWhenDisabled = false;
            this.m_ReferenceFramesButton.HorizontalImageOverlapWithText = 0;
            this.m_ReferenceFramesButton.Image = null;
            this.m_ReferenceFramesButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_ReferenceFramesButton.InsideBorderMargin = 2;
            this.m_ReferenceFramesButton.Label = "Reference Frames...";
            this.m_ReferenceFramesButton.Location = new Point(10, 50);
            this.m_ReferenceFramesButton.Margin = new Padding(1, 1, 1, 1);
            this.m_ReferenceFramesButton.Name = "m_ReferenceFramesButton";
            this.m_ReferenceFramesButton.PressShift = 2;
            this.m_ReferenceFramesButton.Size = new Size(141, 45);
            this.m_ReferenceFramesButton.TabIndex = 0;
            this.m_ReferenceFramesButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_ReferenceFramesButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_ReferenceFramesButton.Toggle = false;
            this.m_ReferenceFramesButton.UseButtonPressedBorderColour = true;
            this.m_ReferenceFramesButton.VerticalTextShift = 0;
            this.m_ReferenceFramesButton.Click += this.m_ReferenceFramesButton_Click;
            //
            // m_FilterStatesButton
            //
            this.m_FilterStatesButton.BackColor = Color.Transparent;
            this.m_FilterStatesButton.BorderWidth = 2;
            this.m_FilterStatesButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_FilterStatesButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.m_FilterStatesButton.Checked = false;
            this.m_FilterStatesButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_FilterStatesButton.ForeColor = Color.SteelBlue;
            this.m_FilterStatesButton.HideImageWhenDisabled = false;
            this.m_FilterStatesButton.HorizontalImageOverlapWithText = 0;
            this.m_FilterStatesButton.Image = null;
            this.m_FilterStatesButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_FilterStatesButton.InsideBorderMargin = 2;
            this.m_FilterStatesButton.Label = "Filter States...";
            this.m_FilterStatesButton.Location = new Point(153, 50);
            this.m_FilterStatesButton.Margin = new Padding(1, 1, 1, 1);
            this.m_FilterStatesButton.Name = "m_FilterStatesButton";
            this.m_FilterStatesButton.PressShift = 2;
            this.m_FilterStatesButton.Size = new Size(141, 45);
            this.m_FilterStatesButton.TabIndex = 0;
            this.m_FilterStatesButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_FilterStatesButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_FilterStatesButton.Toggle = false;
            this.m_FilterStatesButton.UseButtonPressedBorderColour = true;
            this.m_FilterStatesButton.VerticalTextShift = 0;
            this.m_FilterStatesButton.Click += this.m_FilterStatesButton_Click;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.LightSkyBlue;
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(220, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tracker Diagnostics Launcher";
            //
            // TrackerSpyForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(314, 113);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_FilterStatesButton);
            this.Controls.Add(this.m_ReferenceFramesButton);
            this.MaximizeBox = false;
            this.Name = "TrackerSpyForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Tracker Spy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Laid out at x 10 and 153 with width 141, the buttons span 10 to 151 and 153 to 294 of
        /// the 314-wide client area.
        /// </summary>
        private StandardButton m_ReferenceFramesButton;
        private StandardButton m_FilterStatesButton;
        private Label label1;
        #endregion
    }
}
