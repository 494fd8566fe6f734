/*
 * Shows a borderless, topmost prompt when the UI lock override has run out, offering another 1, 5,
 * 10 or 30 minutes with 5 preselected. Load centres it over the owner and starts a 30-second
 * timer. Yes, No and the timer each stop that timer, log, set DialogResult and close the form. Yes
 * only stores the chosen period in Minutes for the caller to read and starts no override timer
 * itself.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.UIControls;

#endregion

namespace Ixmebex.UI
{
    /// <summary>
    /// Provide a means of re-prompting the user to continue UI unlock when the unlock timer expires.
    /// </summary>
    public partial class TemporaryUIUnlockResumeForm : BaseForm
    {
        #region Instance declarations

        // new unlock period
        private int m_nMinutes;

        // Auto close the form after "X" seconds and do nothing
        private System.Windows.Forms.Timer m_AutoCloseTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Must be set before the form loads, because the timer tick and both buttons log through
        /// it without a check.
        /// </summary>
        public IUserTransactionLog UserTransactionLog { get; set; }

        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public TemporaryUIUnlockResumeForm()
        {
            InitializeComponent();

            m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;

            // Populate the unlock period combobox
            m_UnlockPeriodComboBox.Add(1);
            m_UnlockPeriodComboBox.Add(5);
            m_UnlockPeriodComboBox.Add(10);
            m_UnlockPeriodComboBox.Add(30);
            m_UnlockPeriodComboBox.SelectedIndex = 1;

            // Images for buttons
            m_YesButton.Image = ImageProvider.GetTickImage();
            m_NoButton.Image = ImageProvider.GetCancelImage();

            // Set "auto-cancel" time (milliseconds)
            m_AutoCloseTimer.Interval = 30000;
            // This is a Windows Forms timer, so Tick runs on the UI thread and may close the form
            // directly.
            m_AutoCloseTimer.Tick += new EventHandler(m_AutoCloseTimer_Tick);

            // Set DayTime Colors
            SettingDayTimeColorsChanged();
        }  

        #region Windows Event Handlers

        /// <summary>
        /// After form loads set its position
        /// </summary>
        private void CloseAppForm_Load(object sender, EventArgs e)
        {
            // Centres the form the same way as the first dialog. The 30-second countdown starts
            // after this, at Load, so time before the form is shown is not counted.
            if (Owner != null)
            {
                Rectangle rOwner = Owner.Bounds;
                Point pLocation = new Point(rOwner.X + (rOwner.Width - Size.Width) / 2, rOwner.Y + (rOwner.Height - Size.Height) / 2);
                Rectangle rect = new Rectangle(pLocation, Size);
                Bounds = rect;
            }

            // Set auto-close timer to close the form and cancel
            m_AutoCloseTimer.Start();
        }

        /// <summary>
        /// Stopping first keeps the tick from firing again. A timeout then writes two entries, this
        /// one and the No handler's, and leaves DialogResult.No.
        /// </summary>
        private void m_AutoCloseTimer_Tick(object sender, EventArgs e)
        {
            m_AutoCloseTimer.Stop();
            UserTransactionLog.LogUserTransaction("Override UI Lock dialog cancelled (forced No) due to 30 second timeout.");
            m_NoButton_Click(null, null);
        }

        #endregion

        #region Button Event Handlers

        private void m_YesButton_Click(object sender, EventArgs e)
        {
            // Stopping the timer keeps a later tick from logging a timeout and calling the No
            // handler after this choice.
            m_AutoCloseTimer.Stop();
            m_nMinutes = (int)m_UnlockPeriodComboBox.SelectedItem;
            UserTransactionLog.LogUserTransaction("Override UI Lock applied for " + m_nMinutes.ToString() + " minutes");
            DialogResult = DialogResult.Yes;
            Close();
        }

        /// <summary>
        /// Stays 0 unless Yes was clicked, so read it only after a Yes result.
        /// </summary>
        public int Minutes 
        { 
            get
            {
                return m_nMinutes;
            }
        }

        private void m_NoButton_Click(object sender, EventArgs e)
        {
            m_AutoCloseTimer.Stop();
            UserTransactionLog.LogUserTransaction("Override UI Lock dialog cancelled (No clicked)");
            DialogResult = DialogResult.No;
            Close();
        }

        #endregion
    }
}
