/*
 * Shows the pictures of an image list one after another, TimerInterval milliseconds apart (the
 * busy animation of the wait dialogs). Start begins the animation from the first picture, Stop
 * holds it, Looping makes it start again after the last picture, and Running tells whether it is
 * going.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class AnimatedImage : Control
    {
        private readonly Timer m_Timer = new Timer();
        private ImageList m_ImageList;
        private int m_nFrame;

        public AnimatedImage()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            m_Timer.Interval = 100;
            m_Timer.Tick += Timer_Tick;
        }

        public ImageList ImageList
        {
            get { return m_ImageList; }
            set { m_ImageList = value; m_nFrame = 0; Invalidate(); }
        }

        public bool Looping { get; set; }

        public int TimerInterval
        {
            get { return m_Timer.Interval; }
            set { m_Timer.Interval = Math.Max(1, value); }
        }

        public bool Running
        {
            get { return m_Timer.Enabled; }
        }

        public void Start()
        {
            m_nFrame = 0;
            m_Timer.Start();
            Invalidate();
        }

        public void Stop()
        {
            m_Timer.Stop();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_ImageList == null || m_ImageList.Images.Count == 0)
            {
                return;
            }

            Image frame = m_ImageList.Images[Math.Min(m_nFrame, m_ImageList.Images.Count - 1)];
            Rectangle area = DrawingHelper.Align(ClientRectangle, frame.Size, ContentAlignment.MiddleCenter);
            e.Graphics.DrawImage(frame, area);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            int count = (m_ImageList != null) ? m_ImageList.Images.Count : 0;
            if (count == 0)
            {
                return;
            }

            if (m_nFrame + 1 < count)
            {
                m_nFrame++;
            }
            else if (Looping)
            {
                m_nFrame = 0;
            }
            else
            {
                m_Timer.Stop();
            }
            Invalidate();
        }
    }
}
