/*
 * The suite's message box: a dark dialog showing a message and the buttons that MessageBoxButtons
 * asks for, returning the button pressed. The static ShowDialog overloads choose whether it stays
 * on top of every window, where it opens (with a location and size when given, otherwise sized to
 * the message), and ShowDialogWithTimeout closes it by itself after a time with a given result.
 * Show shows a message with an OK button over an owner window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class MessageForm : BaseForm
    {
        private readonly Label m_MessageLabel = new Label();
        private readonly FlowLayoutPanel m_ButtonPanel = new FlowLayoutPanel();
        private Timer m_TimeoutTimer;
        private DialogResult m_TimeoutResult;

        private MessageForm(string message, MessageBoxButtons buttons)
        {
            SchemeColours scheme = ApplicationColours.Scheme;
            Text = GlobalName ?? String.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            BackColor = scheme.MainBackColor;
            ForeColor = scheme.ForeColor;
            Font = new Font("Microsoft Sans Serif", 12F);
            Padding = new Padding(16);

            m_MessageLabel.AutoSize = true;
            m_MessageLabel.MaximumSize = new Size(600, 0);
            m_MessageLabel.Text = message ?? String.Empty;
            m_MessageLabel.Dock = DockStyle.Fill;
            m_MessageLabel.ForeColor = scheme.ForeColor;

            m_ButtonPanel.Dock = DockStyle.Bottom;
            m_ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            m_ButtonPanel.AutoSize = true;
            m_ButtonPanel.Padding = new Padding(0, 12, 0, 0);

            foreach (DialogResult result in ButtonsFor(buttons))
            {
                StandardButton button = new StandardButton();
                button.Label = result.ToString();
                button.DialogResult = result;
                button.Size = new Size(90, 45);
                button.Font = Font;
                button.ForeColor = scheme.ForeColor;
                button.ButtonNormalBorderColour = scheme.BorderColor;
                button.ButtonPressedBorderColour = scheme.ButtonBorderSelectedColor;
                m_ButtonPanel.Controls.Add(button);
            }

            Controls.Add(m_MessageLabel);
            Controls.Add(m_ButtonPanel);

            DialogResult[] results = ButtonsFor(buttons);
            AcceptButton = (IButtonControl)m_ButtonPanel.Controls[0];
            CancelButton = (IButtonControl)m_ButtonPanel.Controls[results.Length - 1];

            Size text = TextRenderer.MeasureText(m_MessageLabel.Text, Font, new Size(600, 0), TextFormatFlags.WordBreak);
            int buttonsWidth = results.Length * 96;
            ClientSize = new Size(Math.Max(text.Width, buttonsWidth) + 40, text.Height + 45 + 12 + 40);
        }

        public static DialogResult ShowDialog(string message)
        {
            return ShowDialog(message, MessageBoxButtons.OK);
        }

        public static DialogResult ShowDialog(string message, MessageBoxButtons buttons)
        {
            return ShowDialog(message, buttons, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty);
        }

        public static DialogResult ShowDialog(string message, MessageBoxButtons buttons, bool bTopMost)
        {
            return ShowDialog(message, buttons, bTopMost, FormStartPosition.CenterScreen, Point.Empty, Size.Empty);
        }

        public static DialogResult ShowDialog(string message, MessageBoxButtons buttons, bool bTopMost, FormStartPosition startPosition)
        {
            return ShowDialog(message, buttons, bTopMost, startPosition, Point.Empty, Size.Empty);
        }

        /// <summary>
        /// A non-empty location is used with a manual start position, and a non-empty size
        /// replaces the size fitted to the message.
        /// </summary>
        public static DialogResult ShowDialog(string message, MessageBoxButtons buttons, bool bTopMost, FormStartPosition startPosition, Point location, Size size)
        {
            using (MessageForm form = new MessageForm(message, buttons))
            {
                form.TopMost = bTopMost;
                form.StartPosition = startPosition;
                if (startPosition == FormStartPosition.Manual)
                {
                    form.Location = location;
                }
                if (!size.IsEmpty)
                {
                    form.Size = size;
                }
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the message; if nobody answers within the timeout the dialog closes by itself and
        /// returns the timeout result.
        /// </summary>
        public static DialogResult ShowDialogWithTimeout(string message, MessageBoxButtons buttons, int timeoutMilliseconds, DialogResult timeoutResult)
        {
            using (MessageForm form = new MessageForm(message, buttons))
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                form.m_TimeoutResult = timeoutResult;
                form.m_TimeoutTimer = new Timer();
                form.m_TimeoutTimer.Interval = Math.Max(1, timeoutMilliseconds);
                form.m_TimeoutTimer.Tick += form.TimeoutTimer_Tick;
                form.m_TimeoutTimer.Start();
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the message with an OK button, centred over the owner window.
        /// </summary>
        public static DialogResult Show(string message, IWin32Window owner)
        {
            using (MessageForm form = new MessageForm(message, MessageBoxButtons.OK))
            {
                form.StartPosition = (owner != null) ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                return form.ShowDialog(owner);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_TimeoutTimer != null)
            {
                m_TimeoutTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void TimeoutTimer_Tick(object sender, EventArgs e)
        {
            m_TimeoutTimer.Stop();
            DialogResult = m_TimeoutResult;
        }

        private static DialogResult[] ButtonsFor(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }
    }
}
