/*
 * Shows a borderless, topmost dialog about the lost network link with a single close-and-restart
 * button. The constructor runs the designer setup and then repaints a few controls in its own
 * colours; on load the form centres itself over its owner; the button click sets the dialog
 * result, which ends a modal ShowDialog call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class CloseDisplayOnlyBecauseOfNetworkFailForm : BaseForm
    {
        #region Construction and Finalisation
        public CloseDisplayOnlyBecauseOfNetworkFailForm()
        {
            InitializeComponent();

            // These assignments must follow InitializeComponent, which creates the controls and
            // gives them SteelBlue borders that would otherwise remain.
            m_RoundPanel.BorderColour = Color.LightSkyBlue;
            m_Description.ForeColor = Color.LightSkyBlue;

            m_CloseThisDisplayButton.ForeColor = Color.Orange;
            m_CloseThisDisplayButton.ButtonNormalBorderColour = Color.LightSkyBlue;

            this.SettingDayTimeColorsChanged();
        }
        #endregion

        #region Event Handlers
        private void m_CloseThisDisplayButton_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a modally shown form closes it, and the caller's
            // ShowDialog returns OK.
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region Implementation



        private void CloseDisplayOnlyBecauseOfNetworkFailForm_Load(object sender, EventArgs e)
        {
            // Without an owner, the designer's CenterScreen start position decides where the form
            // appears.
            if (Owner != null)
            {
                // Align this form with its parent ...

                Rectangle rectParent = Owner.Bounds;
                // Example: owner at (100, 50) sized 1000x800 with this 750x350 form gives (100 +
                // 125, 50 + 225) = (225, 275); an owner smaller than the form gives negative
                // offsets.
                Point ptTopLeft = new Point(rectParent.X + (rectParent.Width - this.Size.Width) / 2, rectParent.Y + (rectParent.Height - this.Size.Height) / 2);
                Rectangle rectThis = new Rectangle(ptTopLeft, this.Size);
                this.Bounds = rectThis;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
