/*
 * A small "please wait" form with a running progress bar and a status line, shown while the
 * calling thread is busy. It runs on a thread of its own so that it keeps drawing while the
 * caller's thread is blocked; the static methods show it at a given place, change its status text,
 * tell whether it is showing and close it, from any thread. Only one is shown at a time.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class WaitForCompletionForm : Form
    {
        private static readonly Size s_Size = new Size(320, 90);
        private static readonly object s_Lock = new object();
        private static WaitForCompletionForm s_Form;
        private static Thread s_Thread;

        private readonly Label m_StatusLabel;

        private WaitForCompletionForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
            ClientSize = s_Size;

            m_StatusLabel = new Label();
            m_StatusLabel.Dock = DockStyle.Top;
            m_StatusLabel.Height = 40;
            m_StatusLabel.TextAlign = ContentAlignment.MiddleCenter;
            m_StatusLabel.Font = new Font("Verdana", 10F);

            ProgressBar progressBar = new ProgressBar();
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.SetBounds(20, 50, s_Size.Width - 40, 20);

            Controls.Add(progressBar);
            Controls.Add(m_StatusLabel);
        }

        /// <summary>
        /// The size of the form on screen, for callers that centre it over a window.
        /// </summary>
        public static Size GetSizeThreaded()
        {
            return SizeFromClientSizeOf(s_Size);
        }

        /// <summary>
        /// Shows the form on its own thread, at location when startPosition is Manual; does nothing
        /// while one is already showing. Returns once the form is on screen.
        /// </summary>
        public static void ShowWaitForCompletionFormThreaded(FormStartPosition startPosition, Point location)
        {
            lock (s_Lock)
            {
                if (s_Form != null)
                {
                    return;
                }

                using (ManualResetEvent shown = new ManualResetEvent(false))
                {
                    s_Thread = new Thread(() =>
                    {
                        WaitForCompletionForm form = new WaitForCompletionForm();
                        form.StartPosition = startPosition;
                        form.Location = location;
                        form.Shown += delegate { shown.Set(); };
                        s_Form = form;
                        Application.Run(form);
                    });
                    s_Thread.SetApartmentState(ApartmentState.STA);
                    s_Thread.IsBackground = true;
                    s_Thread.Start();
                    shown.WaitOne();
                }
            }
        }

        public static void UpdateStatusStringThreaded(string sStatus)
        {
            lock (s_Lock)
            {
                if (s_Form != null)
                {
                    s_Form.BeginInvoke(new MethodInvoker(() => s_Form.m_StatusLabel.Text = sStatus));
                }
            }
        }

        public static bool IsSplashScreenThreadedVisible()
        {
            lock (s_Lock)
            {
                return s_Form != null;
            }
        }

        /// <summary>
        /// Closes the form and waits for its thread to end; does nothing when none is showing.
        /// </summary>
        public static void CloseSplashScreenThreaded()
        {
            lock (s_Lock)
            {
                if (s_Form == null)
                {
                    return;
                }
                WaitForCompletionForm form = s_Form;
                s_Form = null;
                form.Invoke(new MethodInvoker(form.Close));
                s_Thread.Join();
                s_Thread = null;
            }
        }

        private static Size SizeFromClientSizeOf(Size clientSize)
        {
            return new Size(clientSize.Width + (2 * SystemInformation.FixedFrameBorderSize.Width),
                            clientSize.Height + (2 * SystemInformation.FixedFrameBorderSize.Height));
        }
    }
}
