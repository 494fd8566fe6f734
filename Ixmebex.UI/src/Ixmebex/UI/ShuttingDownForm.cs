/*
 * Builds a rounded panel filling the form, with a centred label inside it. The constructor first
 * creates these controls through InitializeComponent, then overwrites the designer's border colour
 * and label text. The Load handler, which InitializeComponent wires up, repositions the form once
 * it has an owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UI
{
    /// <summary>
    /// Implementation of a dialog that appears when the application has to wind down.
    /// </summary>
    public class ShuttingDownForm : Ixmebex.UIControls.BaseForm
    {
        IContainer components;
        public ShuttingDownForm()
        {
            InitializeComponent();
            // This must follow InitializeComponent: the panel is created there, and its designer
            // value of SteelBlue would otherwise replace the scheme colour.
            m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;
            m_Label.Text = "Exiting ...";
            SettingDayTimeColorsChanged();
        }
        /// <summary>
        /// Handles the LOAD event by locating the form in the middle of the owner.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseAppForm_Load(object sender, EventArgs e)
        {
            if(Owner != null)
            {
                Rectangle owner = this.Owner.Bounds;
                // Integer division centres each axis. For example, an owner at X=100 and 1000
                // wide, with this form 323 wide, gives 100 + 677/2 = 438. The offset turns
                // negative if the form is larger than the owner.
                Point pt = new Point(owner.X + (owner.Width - this.Size.Width) / 2, owner.Y + (owner.Height - this.Size.Height) / 2);
                Rectangle rect = new Rectangle(pt, this.Size);
                this.Bounds = rect;
            }
        }
        /// <summary>
        /// Implementation of a bespoke Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// IMPLEMENTATION OF SUPPORT METHOD INSERTED BY THE FORMS' DESIGNER
        /// </summary>
        private void InitializeComponent()
        {
            m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            m_Label = new System.Windows.Forms.Label();
            m_RoundPanel.SuspendLayout();
            SuspendLayout();
            m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            m_RoundPanel.BorderWidth = 2;
            m_RoundPanel.Controls.Add(m_Label);
            m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_RoundPanel.Location = new System.Drawing.Point(0, 0);
            m_RoundPanel.Name = "m_RoundPanel";
            m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            m_RoundPanel.Radius = 8;
            m_RoundPanel.Size = new System.Drawing.Size(323, 200);
            m_RoundPanel.TabIndex = 0;
            m_Label.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            m_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_Label.ForeColor = System.Drawing.Color.SteelBlue;
            m_Label.Location = new System.Drawing.Point(12, 12);
            m_Label.Name = "m_Label";
            m_Label.Size = new System.Drawing.Size(304, 179);
            m_Label.TabIndex = 83;
            m_Label.Text = "Closing";
            m_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Black;
            ClientSize = new System.Drawing.Size(323, 200);
            Controls.Add(m_RoundPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ShuttingDownForm";
            Text = "Closing Down";
            TopMost = true;
            Load += new System.EventHandler(this.CloseAppForm_Load);
            m_RoundPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
        private System.Windows.Forms.Label m_Label;
    }
}
