/*
 * Shows a borderless 48x48 window that draws a play or pause image and fades out by lowering its
 * opacity instead of hiding. Callers drive it through State, which sets the On and Flashing
 * properties. Flashing runs a 600 ms timer that toggles m_bActive, and Pulse runs a one-shot timer
 * that lights the window and then turns it off. The Paint handler reads m_State, m_bOn,
 * m_bFlashing and m_bActive to choose the image and the opacity. The mouse handlers track a left
 * press in screen coordinates and raise Click only for a press and release inside the window.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.UIControls
{
    public class PlayPauseButton : Form
    {
        private readonly Timer                           m_FlashTimer = new Timer();
        private readonly Timer                           m_PulseTimer = new Timer();
        private          ImageState                      m_State;
        /// <summary>
        /// Starts true. Each flash tick inverts it, and Paint reads it only while flashing.
        /// </summary>
        private          bool                            m_bActive = true;
        private          bool                            m_bOn;
        private          bool                            m_bFlashing;
        /// <summary>
        /// Only Pulse sets this. The pulse tick and the Flashing setter clear it, and once it is
        /// cleared a pulse tick does nothing.
        /// </summary>
        private          bool                            m_bPulse;
        /// <summary>
        /// True while a left press that began inside the window, or was dragged back into it, is
        /// still held. MouseUp raises Click only when it is set.
        /// </summary>
        private          bool                            m_LeftButtonDown;
        private          System.Drawing.Image            m_PlayButtonImage;
        private          System.Drawing.Image            m_PauseButtonImage;
        private          System.Drawing.SolidBrush       m_TransparencyKeyBrush;
        private          System.ComponentModel.IContainer components;

        public delegate void DelegateWithNoArgs();
        
        /// <summary>
        /// Raised from MouseUp after a left press and release that both fall inside the window.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Off fades the window, Pause shows the pause image steadily, and Play shows the play
        /// image flashing. The State setter applies this mapping.
        /// </summary>
        public enum ImageState
        {
            Off   = 0,
            Pause = 1,
            Play  = 2
        };

        public override object InitializeLifetimeService() { return base.InitializeLifetimeService(); }

        public PlayPauseButton()
        {
            InitializeComponent();

            DoubleBuffered       = true;

            // Using handlers instead of the OnXXXX methods so that we can
            // maintain the same source code for the Windows.Forms timer
            // (belong to Windows.Forms library) and the System.Threading
            // timer (belong to the .NET Framework).
            //
            m_FlashTimer.Tick += m_FlashTimer_Tick;
            m_PulseTimer.Tick += m_PulseTimer_Tick;
        }

        private void PlayPauseButton_Load(object sender, EventArgs e)
        {
            m_TransparencyKeyBrush = new System.Drawing.SolidBrush(TransparencyKey);
            // Both images are fetched once here and reused on every paint.
            m_PlayButtonImage      = ImageProvider.GetEventPlayImage();
            m_PauseButtonImage     = ImageProvider.GetEventPauseImage();
        }

        private void PlayPauseButton_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            System.Drawing.Rectangle bounds    = ClientRectangle;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

            // Only Pause selects the pause image. Play uses the play image, and so does Off,
            // although Off draws nothing and fades the window.
            System.Drawing.Image image = (State == ImageState.Pause) ? m_PauseButtonImage : m_PlayButtonImage;

            // The Opacity must be non-zero in order to receive mouse events,
            // and cannot be 100% if rendering using raster operations. To
            // produce the effect of turning off, set a low opacity.
            if (m_bOn)
            {
                // While flashing, m_bActive flips every 600 ms. The image shows at full opacity
                // for 600 ms, then the window sits at 5% for 600 ms, giving a 1.2 s cycle.
                if (m_bFlashing)
                {
                    if (m_bActive)
                    {
                        g.DrawImage(image, bounds);
                        Opacity = 1;
                    }
                    else
                    {
                        Opacity = .05;
                    }
                }
                else
                {
                    g.DrawImage(image, bounds);
                    Opacity = 1;
                }
            }
            else
            {
                Opacity  = .05;
            }
        }

        private void PlayPauseButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A top-level form's Bounds is in screen coordinates, so the client-relative mouse
                // point is converted before the test.
                System.Drawing.Point pt = this.PointToScreen(e.Location);
                if (Bounds.Contains(pt))
                {
                    m_LeftButtonDown = true;
                    Invalidate();
                }
            }
        }

        // When the mouse button remains depressed, and the mouse moves into the control, set
        // the condition to visually show depressed, and when the mouse moves out, clear the
        // depressed state.
        private void PlayPauseButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Drawing.Point pt = this.PointToScreen(e.Location);
                if (Bounds.Contains(pt))
                {
                    if (!m_LeftButtonDown)
                    {
                        m_LeftButtonDown = true;
                        Invalidate();
                    }
                }
                else
                {
                    if (m_LeftButtonDown)
                    {
                        m_LeftButtonDown = false;
                        Invalidate();
                    }
                }
            }
        }

        private void PlayPauseButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Drawing.Point pt = this.PointToScreen(e.Location);
                if (Bounds.Contains(pt))
                {
                    // This flag is set only if the button was pressed inside, or was dragged back
                    // in while held. A press that ended outside therefore never raises Click.
                    if (m_LeftButtonDown)
                    {
                        Click?.Invoke(this, EventArgs.Empty);
                        m_LeftButtonDown = false;
                        Invalidate();
                    }
                }
            }
        }
        
        public ImageState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
                // Off changes only On and leaves Flashing as it was. Paint checks m_bOn first, so
                // the window still shows faded.
                switch (m_State)
                {
                    case ImageState.Off:
                        On = false;
                        break;
                    case ImageState.Pause:
                        On       = true;
                        Flashing = false;
                        break;
                    case ImageState.Play:
                        On       = true;
                        Flashing = true;
                        break;
                }
            }
        }

        public bool On
        {
            get { return m_bOn; }
            set
            {
                m_bOn = value;
                Invalidate();
            }
        }

        public bool Flashing
        {
            get
            {
                return m_bFlashing;
            }        
            set
            {
                // We need to stop the pulse
                m_PulseTimer.Stop();
                // Clearing the flag as well turns any pulse tick still pending into a no-op.
                m_bPulse    = false;

                m_bFlashing = value;

                if (m_bFlashing)
                {
                    // Each tick is one half-cycle: one tick shows the image and the next fades it.
                    m_FlashTimer.Interval = 600;
                    m_FlashTimer.Enabled  = true;
                    m_FlashTimer.Start();
                }
                else
                {
                    m_FlashTimer.Stop();
                    m_FlashTimer.Enabled = false;
                }
                Invalidate();
            }
        }

        public void Pulse(int nMilliseconds)
        {
            // We need to stop the flashing
            m_FlashTimer.Stop();
            Flashing = false;

            // The Flashing setter above stops the pulse timer and clears m_bPulse. The flag must
            // therefore be set after that call, or it would be wiped.
            m_bPulse = true;
            On       = true;

            // For example, Pulse(300) shows the image at full opacity, and about 300 ms later the
            // tick sets On to false, fading the window to 5%. The Windows Forms Timer rejects an
            // interval below 1.
            m_PulseTimer.Interval = nMilliseconds;
            m_PulseTimer.Enabled  = true;
            m_PulseTimer.Start();
            Invalidate();
        }

        public void ThreadSafeClose()
        {
            // When FormHelper.InvokeRequired reports true, the method passes itself to
            // FormHelper.BeginInvoke instead of closing. Close runs only on a call where that
            // check reports false.
            if (FormHelper.InvokeRequired(this))
            {
                DelegateWithNoArgs  deleg = new DelegateWithNoArgs(ThreadSafeClose);
                FormHelper.BeginInvoke(this, deleg);
            }
            else
            {
                Close();
            }
        }

        private void m_PulseTimer_Tick(object sender, EventArgs e)
        {
            if (m_bPulse)
            {
                // The timer is stopped on its first tick, so a pulse lasts a single interval.
                m_PulseTimer.Stop();
                m_PulseTimer.Enabled = false;
                m_bPulse             = false;

                On                   = false;
                Invalidate();
            }
        }

        private void m_FlashTimer_Tick(object sender, EventArgs e)
        {
            // Inverts visibility on each tick. Invalidate(true) forces a repaint, and the repaint
            // reapplies both the image and the opacity.
            m_bActive = !m_bActive;
            Invalidate(true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                m_FlashTimer.Dispose();
                m_PulseTimer.Dispose();
                if (m_TransparencyKeyBrush != null)
                {
                    m_TransparencyKeyBrush.Dispose();
                    m_TransparencyKeyBrush = null;
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PlayPauseButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(48, 48);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlayPauseButton";
            this.ShowInTaskbar = false;
            this.Text = "PlayPauseButtonForm";
            this.TransparencyKey = System.Drawing.Color.Cyan;
            this.Load += new System.EventHandler(this.PlayPauseButton_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PlayPauseButton_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PlayPauseButton_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PlayPauseButton_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PlayPauseButton_MouseMove);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
