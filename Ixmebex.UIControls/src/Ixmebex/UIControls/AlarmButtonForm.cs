/*
 * Draws a borderless, always-on-top rounded alarm light and raises Click when it is pressed with
 * the left mouse button. Load pre-renders a lit and an unlit bitmap of the light, and Paint only
 * chooses which one to draw and then adds the caption, so Load must run before the first Paint.
 * The Flashing property and Pulse share the m_bPulse flag and two UI-thread timers, and each one
 * cancels the other. NotifyPropertyChange loads a sound file, and the VisibleChanged handler plays
 * it in a loop while the form is shown and stops it when the form is hidden.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;
using System.IO;
using System.Media;

using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// AlarmButton event arguments
    /// </summary>
    public class AlarmButtonPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AlarmButtonPressedEventArgs()
        {
        }
    }

	/// <summary>
	/// A wrapper class that exposes a standard general user interface.
	/// </summary>
	public class AlarmButtonForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// AlarmButton delegate prototype
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void AlarmButtonDelegate(object sender, AlarmButtonPressedEventArgs e);

        /// <summary>
        /// AlarmButton event
        /// </summary>
        public event AlarmButtonDelegate Click;

        /// <summary>
        /// Description
        /// </summary>
        public string Description;

        /// <summary>
        /// Designer component container; it stays null unless the designer adds components, and
        /// Dispose only disposes it when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Whether the light is lit; while it is false, Paint draws the unlit image whatever the
        /// flashing state.
        /// </summary>
        bool m_bOn = false;
        /// <summary>
        /// Whether the light alternates on each flash timer tick; it only has a visible effect
        /// while m_bOn is true.
        /// </summary>
        bool m_bFlashing = false;
        /// <summary>
        /// Set while a Pulse is pending, so that a pulse tick arriving after Flashing has cancelled
        /// the pulse changes nothing.
        /// </summary>
        bool m_bPulse = false;
        /// <summary>
        /// Current flash phase, toggled on every flash tick and read only when the light is on and
        /// flashing.
        /// </summary>
        bool m_bActive = false;

        /// <summary>
        /// Both timers are Windows Forms timers, so their Tick handlers run on the UI thread and
        /// can change form state and invalidate directly.
        /// </summary>
        System.Windows.Forms.Timer m_FlashTimer = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer m_PulseTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Both flags default to true and are replaced by every NotifyPropertyChange call.
        /// </summary>
        bool m_bAlarmAudioEnabled = true;
        bool m_bAlarmButtonVisible = true;

        /// <summary>
        /// The colours are baked into the two bitmaps and the text brushes in Load, so they must be
        /// set before the form loads to appear. The lit fill uses this colour and the unlit caption
        /// reuses it, which makes the text contrast with the fill.
        /// </summary>
        System.Drawing.Color m_AlarmLightActiveColour = Color.FromArgb(255, 255, 0, 0);
        /// <summary>
        /// AlarmLightActiveColour
        /// </summary>
        public System.Drawing.Color AlarmLightActiveColour
        {
            get { return m_AlarmLightActiveColour; }
            set
            {
                m_AlarmLightActiveColour = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Centre colour of the unlit image; it is also the caption colour while the light is lit.
        /// </summary>
        System.Drawing.Color m_AlarmLightInActiveColour = Color.FromArgb(255, 40, 0, 0);
        /// <summary>
        /// AlarmLightInActiveColour
        /// </summary>
        public System.Drawing.Color AlarmLightInActiveColour
        {
            get { return m_AlarmLightInActiveColour; }
            set
            {
                m_AlarmLightInActiveColour = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Edge colour of the radial gradient, shared by both images.
        /// </summary>
        System.Drawing.Color m_AlarmLightSurroundColour = Color.FromArgb(255, 10, 0, 0);
        /// <summary>
        /// AlarmLightSurroundColour
        /// </summary>
        public System.Drawing.Color AlarmLightSurroundColour
        {
            get { return m_AlarmLightSurroundColour; }
            set
            {
                m_AlarmLightSurroundColour = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Stays null while audio is disabled or before a sound file has been found, and in that
        /// case the VisibleChanged handler does nothing.
        /// </summary>
        System.Media.SoundPlayer m_SoundPlayer = null;

        /// <summary>
        /// On
        /// </summary>
        public bool On
        {
            get { return m_bOn; }
            set
            {
                m_bOn = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Flashing
        /// </summary>
        public bool Flashing
        {
            get { return m_bFlashing; }
            set
            {
                // Setting Flashing to either value cancels a pending Pulse, so the pulse timer can
                // no longer switch the light off later.
                m_PulseTimer.Stop();
                m_bPulse = false;

                m_bFlashing = value;
                if (m_bFlashing)
                {
                    // Each tick toggles the phase, so one full on-and-off cycle takes 1000 ms.
                    m_FlashTimer.Interval = 500;
                    m_FlashTimer.Enabled = true;

                    m_FlashTimer.Start();
                }
                else
                {
                    // m_bActive keeps its last phase when flashing stops, so a later flash may
                    // begin in either phase.
                    m_FlashTimer.Stop();
                    m_FlashTimer.Enabled = false;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pulse
        /// </summary>
        public void Pulse(int nMilliseconds)
        {
            // Turns the light on for nMilliseconds, after which m_PulseTimer_Tick turns it off.
            // Setting Flashing to false also clears m_bPulse, which is why m_bPulse is set only
            // after that assignment.
            m_FlashTimer.Stop();
            this.Flashing = false;

            m_bPulse = true;

            this.On = true;
            // A Windows Forms Timer rejects an Interval below 1 with ArgumentOutOfRangeException,
            // so nMilliseconds must be at least 1.
            m_PulseTimer.Interval = nMilliseconds;
            m_PulseTimer.Enabled = true;

            m_PulseTimer.Start();
            this.Invalidate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AlarmButtonForm()
        {
            InitializeComponent();

            // Painting goes through an off-screen buffer, so the key-colour fill followed by the
            // image does not show as two separate steps.
            this.DoubleBuffered = true;

            m_FlashTimer.Tick += new EventHandler(m_FlashTimer_Tick);
            m_PulseTimer.Tick += new EventHandler(m_PulseTimer_Tick);

            this.VisibleChanged += new EventHandler(AlarmButtonForm_VisibleChanged);
        }
        /// <notes>
        /// Called when alarm audio has been enabled or disabled.
        /// </notes>
        public void NotifyPropertyChange(bool bAlarmAudioEnabled, bool bAlarmButtonVisible)
        {
            // The flags are stored before the try block, so they are updated even if loading the
            // sound fails.
            this.m_bAlarmAudioEnabled = bAlarmAudioEnabled;
            this.m_bAlarmButtonVisible = bAlarmButtonVisible;

            try
            {
                if (m_bAlarmAudioEnabled)
                {
                    // The sound file is looked up in the folder of the executing assembly. If it
                    // is missing, any existing player is left unchanged.
                    string AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    AssemblyPath += @"\136.ALM";

                    if (File.Exists(AssemblyPath))
                    {
                        // The old player is stopped before it is replaced, because an abandoned
                        // looping player would otherwise keep sounding.
                        if (m_SoundPlayer != null)
                        {
                            m_SoundPlayer.Stop();
                        }

                        m_SoundPlayer = new System.Media.SoundPlayer(AssemblyPath);
                        // Load reads the file synchronously, so a read failure surfaces here and
                        // is logged by the catch block.
                        m_SoundPlayer.Load();
                    }
                }
                else if (m_SoundPlayer != null)
                {
                    m_SoundPlayer.Stop();
                    m_SoundPlayer = null;
                }

                // This only hides the form. Setting bAlarmButtonVisible to true never shows it
                // here.
                if ((this.Visible == true) && (m_bAlarmButtonVisible == false))
                {
                    this.Hide();
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // ensure any active alarms are sounded
            AlarmButtonForm_VisibleChanged(null, null);
        }

        /// <summary>
        /// Starts or stops the looping sound to match Visible. NotifyPropertyChange also calls it
        /// directly with null arguments, which it never reads.
        /// </summary>
        void AlarmButtonForm_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_SoundPlayer != null)
                {
                    if (this.Visible == true)
                    {
                        m_SoundPlayer.PlayLooping();
                    }
                    else
                    {
                        m_SoundPlayer.Stop();
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // Reached when the player cannot start or stop, for example when the loaded file
                // is not a playable WAV.
                MessageBox.Show("That sound is not supported");
            }
        }

        /// <summary>
        /// Fills the path with a radial gradient from the centre colour, chosen by bActive, out to
        /// the surround colour. FocusScales of 0.8 keeps the centre colour solid across the inner
        /// 80% of the path before it starts to blend.
        /// </summary>
        void FillPathGradientBrush(Graphics g, GraphicsPath path, bool bActive)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            PathGradientBrush pathBrush = new PathGradientBrush(path);
            pathBrush.SurroundColors = new System.Drawing.Color[] { this.m_AlarmLightSurroundColour };
            pathBrush.CenterColor = bActive ? m_AlarmLightActiveColour : m_AlarmLightInActiveColour;
            pathBrush.FocusScales = new System.Drawing.PointF(0.8f, 0.8f);

            g.FillPath(pathBrush, path);
            pathBrush.Dispose();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				m_FlashTimer.Dispose();
				m_PulseTimer.Dispose();
				if (m_SoundPlayer != null)
				{
					m_SoundPlayer.Stop();
					m_SoundPlayer.Dispose();
					m_SoundPlayer = null;
				}
				if (m_BigButtonImageOn != null) m_BigButtonImageOn.Dispose();
				if (m_BigButtonImageOff != null) m_BigButtonImageOff.Dispose();
				if (m_AlarmTextBrushOn != null) m_AlarmTextBrushOn.Dispose();
				if (m_AlarmTextBrushOff != null) m_AlarmTextBrushOff.Dispose();
				if (m_TransparencyKeyBrush != null) m_TransparencyKeyBrush.Dispose();
				m_AlarmFont.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Corner radius and inset, in pixels, used by Load when it builds the rounded paths.
        /// </summary>
        const float m_ButtonRadius = 20.0f;
        const float m_IndentAmount = 2.0f;

        /// <summary>
        /// Pixels painted in the TransparencyKey colour become see-through, so everything outside
        /// the rounded shape disappears and the form looks like a round button.
        /// </summary>
        SolidBrush m_TransparencyKeyBrush = null;

        Font m_AlarmFont = new Font("Microsoft Sans Serif", 9.0f, FontStyle.Bold, GraphicsUnit.Point);

        /// <summary>
        /// The text brushes are inverted against the fill: the lit image takes the unlit colour and
        /// the unlit image takes the lit colour.
        /// </summary>
        SolidBrush m_AlarmTextBrushOn = null;
        SolidBrush m_AlarmTextBrushOff = null;
        Image m_BigButtonImageOn = null;
        Image m_BigButtonImageOff = null;

        /// <summary>
        /// Builds both bitmaps at the client size the form has when it loads. With the designer's
        /// 110x110 client, the border path is inset 2 px to a 106x106 rectangle at (2,2), and the
        /// fill path is inset another 1 px to 104x104 at (3,3).
        /// </summary>
        private void AlarmButtonForm_Load(object sender, EventArgs e)
        {
            Rectangle clientRect = this.ClientRectangle;

            this.m_BigButtonImageOn = new Bitmap(clientRect.Width, clientRect.Height);
            this.m_BigButtonImageOff = new Bitmap(clientRect.Width, clientRect.Height);

            this.m_AlarmTextBrushOn = new SolidBrush(m_AlarmLightInActiveColour);
            this.m_AlarmTextBrushOff = new SolidBrush(m_AlarmLightActiveColour);

            this.m_TransparencyKeyBrush = new SolidBrush(this.TransparencyKey);

            // The 6 px pen is centred on the border path, so it covers about 3 px of the fill edge
            // and reaches about 3 px beyond it.
            Pen borderPen = new Pen(Color.Black, 6);

            RectangleF roundRect = clientRect;
            roundRect.Inflate(-m_IndentAmount, -m_IndentAmount);
            GraphicsPath borderPath = GraphicsSupport.CreateRoundedRectanglePath(roundRect, m_ButtonRadius);

            roundRect.Inflate(-1.0f, -1.0f);
            GraphicsPath path = GraphicsSupport.CreateRoundedRectanglePath(roundRect, m_ButtonRadius);

            try
            {
                Graphics g = Graphics.FromImage(this.m_BigButtonImageOn);
                g.SmoothingMode = SmoothingMode.Default;
                // The background is filled with the key colour first, so the corners outside the
                // path end up transparent.
                g.FillRectangle(m_TransparencyKeyBrush, clientRect);

                FillPathGradientBrush(g, path, true);

                // FillPathGradientBrush leaves antialiasing on, so it is turned off here.
                // Antialiased border edges would blend black with the key colour, and those pixels
                // would not match the key exactly and would stay visible.
                g.SmoothingMode = SmoothingMode.Default;
                g.DrawPath(borderPen, borderPath);
                g.Dispose();

                Graphics g2 = Graphics.FromImage(this.m_BigButtonImageOff);
                g2.SmoothingMode = SmoothingMode.Default;
                g2.FillRectangle(m_TransparencyKeyBrush, clientRect);

                FillPathGradientBrush(g2, path, false);

                g2.SmoothingMode = SmoothingMode.Default;
                g2.DrawPath(borderPen, borderPath);
                g2.Dispose();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The pen and paths are released whether or not drawing succeeded. The Graphics
                // objects are disposed inside the try block.
                borderPen.Dispose();
                borderPath.Dispose();
                path.Dispose();
            }
        }

        private void AlarmButtonForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle clientRect = this.ClientRectangle;

            g.SmoothingMode = SmoothingMode.Default;

            // Clears the whole client area to the key colour before the image is drawn, so the
            // area outside the shape stays transparent on every repaint.
            g.FillRectangle(m_TransparencyKeyBrush, this.ClientRectangle);

            bool bTextActive = false;
            // Image choice: when off, the unlit image; when on and not flashing, the lit image;
            // when on and flashing, the image follows the m_bActive phase. The caption colour
            // follows the same choice.
            if (m_bOn)
            {
                if (m_bFlashing)
                {
                    if (m_bActive)
                    {
                        g.DrawImage(m_BigButtonImageOn, clientRect);
                        bTextActive = true;
                    }
                    else
                    {
                        g.DrawImage(m_BigButtonImageOff, clientRect);
                    }
                }
                else
                {
                    g.DrawImage(m_BigButtonImageOn, clientRect);
                    bTextActive = true;
                }
            }
            else
            {
                g.DrawImage(m_BigButtonImageOff, clientRect);
            }

            string strText = "Show Alarms";

            StringFormat strFormat = new StringFormat();
            strFormat.LineAlignment = StringAlignment.Center;
            strFormat.Alignment = StringAlignment.Center;

            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            g.MeasureString(strText, m_AlarmFont, this.Size.Width, strFormat);

            // The StringFormat centres the text on this point. With a 110x110 form the point is
            // (55, 65), which is 10 px below the middle.
            Point ptText = new Point(this.Size.Width / 2, (this.Size.Height / 2) + 10);
            g.DrawString(strText, this.m_AlarmFont, bTextActive ? m_AlarmTextBrushOn : m_AlarmTextBrushOff, ptText, strFormat);
            strFormat.Dispose();
        }

        bool m_LeftButtonDown = false;
        /// <summary>
        /// e.Location is in client coordinates and Bounds is in screen coordinates for a top-level
        /// form, so the point is converted to screen coordinates before the test.
        /// </summary>
        private void AlarmButtonForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point hitPoint = this.PointToScreen(e.Location);

                if (Bounds.Contains(hitPoint))
                {
                    m_LeftButtonDown = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// While the left button is held, this keeps m_LeftButtonDown in line with whether the
        /// pointer is inside the form. Dragging out clears the flag, so a release outside does not
        /// raise Click.
        /// </summary>
        private void AlarmButtonForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point hitPoint = this.PointToScreen(e.Location);

                if (Bounds.Contains(hitPoint))
                {
                    if (m_LeftButtonDown == false)
                    {
                        m_LeftButtonDown = true;
                        this.Invalidate();
                    }
                }
                else
                {
                    if (m_LeftButtonDown == true)
                    {
                        m_LeftButtonDown = false;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Click is raised only when a tracked press is released inside the form, and the press
        /// state is then reset for the next press.
        /// </summary>
        private void AlarmButtonForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point hitPoint = this.PointToScreen(e.Location);

                if (Bounds.Contains(hitPoint))
                {
                    if (m_LeftButtonDown == true)
                    {
                        if (Click != null)
                        {
                            Click(this, new AlarmButtonPressedEventArgs());
                        }

                        m_LeftButtonDown = false;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per pulse. It stops its own timer and turns the light off, but only if the
        /// pulse was not cancelled by Flashing in the meantime.
        /// </summary>
        private void m_PulseTimer_Tick(object sender, EventArgs e)
        {
            if (m_bPulse == true)
            {
                m_PulseTimer.Stop();
                m_PulseTimer.Enabled = false;
                m_bPulse = false;

                this.On = false;
                this.Invalidate();
            }
        }

        private void m_FlashTimer_Tick(object sender, EventArgs e)
        {
            // Flips the phase, and Paint turns the new phase into the lit or unlit image.
            m_bActive = !m_bActive;
            this.Invalidate(true);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup for a 110x110 borderless, topmost form that is hidden from the taskbar
        /// and uses cyan as its transparency key. It also wires up the Load, Paint and mouse
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AlarmButtonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(110, 110);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlarmButtonForm";
            this.ShowInTaskbar = false;
            this.Text = "AlarmButtonForm";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Cyan;
            this.Load += new System.EventHandler(this.AlarmButtonForm_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AlarmButtonForm_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AlarmButtonForm_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AlarmButtonForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AlarmButtonForm_MouseMove);
            this.ResumeLayout(false);
        }

        #endregion
	}
}
