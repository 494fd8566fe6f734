/*
 * Shows a borderless, topmost prompt that lets the operator lift the UI lock for 1, 5, 10 or 30
 * minutes, with 5 preselected. The constructor fills the choices and styling, and Load centres the
 * form over its owner. Each button writes a log entry, sets DialogResult and closes the form. Yes
 * also passes the chosen minutes to UILockState.StartTemporaryLockOverrideTimer.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.SystemManager;
using Ixmebex.UIControls;

#endregion

namespace Ixmebex.UI
{
    /// <summary>
    /// Provide a means of prompting the user to temporarily override the UI lock.
    /// </summary>
    public partial class TemporaryUIUnlockForm : BaseForm
    {
        #region Instance declarations

        /// <summary>
        /// Must be assigned before either button is clicked, because both handlers call it without
        /// a null check.
        /// </summary>
        public IUserTransactionLog UserTransactionLog { get; set; }

        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public TemporaryUIUnlockForm()
        {
            InitializeComponent();

            m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;

            // Populate the unlock period combobox
            m_UnlockPeriodComboBox.Add(1);
            m_UnlockPeriodComboBox.Add(5);
            m_UnlockPeriodComboBox.Add(10);
            m_UnlockPeriodComboBox.Add(30);
            // Index 1 is the second item added, so the default period is 5 minutes.
            m_UnlockPeriodComboBox.SelectedIndex = 1;

            // Images for buttons
            m_YesButton.Image = ImageProvider.GetTickImage();
            m_NoButton.Image = ImageProvider.GetCancelImage();

            // Set DayTime Colors
            SettingDayTimeColorsChanged();
        }  

        #region Windows Event Handlers

        /// <summary>
        /// After form loads set its position
        /// </summary>
        private void CloseAppForm_Load(object sender, EventArgs e)
        {
            // Without an owner the form keeps its default position. Integer division centres it:
            // an owner at (0,0) sized 1280x1024 and this 500x200 form give (390, 412), and a
            // smaller owner gives negative offsets.
            if (Owner != null)
            {
                Rectangle rOwner = Owner.Bounds;
                Point pLocation = new Point(rOwner.X + (rOwner.Width - Size.Width) / 2, rOwner.Y + (rOwner.Height - Size.Height) / 2);
                Rectangle rect = new Rectangle(pLocation, Size);
                Bounds = rect;
            }
        }

        #endregion

        #region Button Event Handlers

        private void m_YesButton_Click(object sender, EventArgs e)
        {
            // The cast expects the int added in the constructor, and that same value goes to the
            // timer and into the log text.
            int nMinutes = (int)m_UnlockPeriodComboBox.SelectedItem;
            UILockState.StartTemporaryLockOverrideTimer(nMinutes);
            UserTransactionLog.LogUserTransaction("Override UI Lock applied for " + nMinutes.ToString() + " minutes");
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void m_NoButton_Click(object sender, EventArgs e)
        {
            UserTransactionLog.LogUserTransaction("Override UI Lock dialog cancelled (not applied)");
            DialogResult = DialogResult.No;
            Close();
        }

        #endregion
    }
}
