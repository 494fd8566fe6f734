/*
 * Calibration progress dialog: the constructor sets up the border colour, wait animation and
 * description and starts a one-second count-up timer. Load centres the form over its owner and
 * starts the animation, and each tick rewrites the description with the elapsed seconds. Closing
 * stops both.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public partial class CancelCalibrationForm : Ixmebex.UIControls.BaseForm
    {
        /// <summary>
        /// Elapsed whole seconds, one per timer tick.
        /// </summary>
        int m_nSecondsGone = 0;

        public CancelCalibrationForm()
        {
            InitializeComponent();

            m_RoundPanel.BorderColour = Colours.ApplicationColours.Scheme.ButtonBorderSelectedColor;

            m_AnimatedWaitImage.ImageList = Ixmebex.UIControls.ImageProvider.GetWaitImageList();
            // Overrides the designer's 100 ms frame interval.
            m_AnimatedWaitImage.TimerInterval = 60;

            m_Description.Text = "Calibrating BOP and LFJ Beacons...";

            // Start the Count Up Timer
            m_CountUpTimer.Start();

            SettingDayTimeColorsChanged();
        }

        private void m_CancelButton_Click( object sender, EventArgs e )
        {
            // Set before Close so that ShowDialog returns Cancel to the caller.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void CancelCalibrationForm_Load( object sender, EventArgs e )
        {
            // Centre the form over its Owner form when there is one; otherwise the form's
            // start position centres it on the screen.
            if ( Owner != null )
            {
                Rectangle rect = Owner.Bounds;
                // With owner X=100, Width=800 and form width 396, x = 100 + 404/2 = 302; the same
                // rule gives y.
                Point location = new Point( rect.X + (rect.Width - Size.Width) / 2, rect.Y + (rect.Height - Size.Height) / 2 );

                Rectangle bounds = new Rectangle( location, Size );
                Bounds = bounds;
            }

            if ( !m_AnimatedWaitImage.Running )
            {
                m_AnimatedWaitImage.Start();
            }

            // Start the Count Up Timer
            m_CountUpTimer.Start();
        }

        private void CancelCalibrationForm_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Stopping both prevents further ticks from touching the label after closing.
            m_AnimatedWaitImage.Stop();

            // Stop the Count Up Timer
            m_CountUpTimer.Stop();
        }

        private void m_CountUpTimer_Tick( object sender, EventArgs e )
        {
            try
            {
                m_nSecondsGone += 1;

                // Rebuilt from the base text each tick, so after three ticks it ends "...3 sec"
                // rather than piling up suffixes.
                m_Description.Text = "Calibrating BOP and LFJ Beacons..." + m_nSecondsGone.ToString() + " sec";
            }

            catch ( System.Exception ex )
            {
                // Exceptions are logged rather than rethrown, so the timer keeps ticking.
                Ixmebex.Helpers.WindowsEvent.Log( ex );
            }
        }

    }
}
