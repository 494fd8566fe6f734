/*
 * A side panel that folds away to its grip bar and opens again when the bar is clicked. The panel
 * does not move itself: over AnimationFrames steps, RefreshInterval milliseconds apart, it raises
 * PanelAnimationFrame with the width it wants and how far its left edge should move, and the
 * window it sits in places it and lays out its neighbours. With the bar on the right the panel
 * folds towards its left edge; with the bar on the left it folds towards its right edge, so its
 * left edge moves right.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class AnimatedPanelControl : BaseUserControl
    {
        public enum eExpandBarSide
        {
            Left,
            Right
        }

        public delegate void PanelAnimationHandler(int requestedXOffset, int requestedWidth);

        protected ExpandCollapseBarControl expandCollapseBarControl;

        private readonly Timer m_AnimationTimer = new Timer();
        private eExpandBarSide m_ExpandBarSide = eExpandBarSide.Right;
        private int m_nAnimationFrames = 5;
        private bool m_bExpanded = true;
        private int m_nExpandedWidth;
        private int m_nFrame;
        private int m_nStartWidth;
        private int m_nTargetWidth;

        public AnimatedPanelControl()
        {
            expandCollapseBarControl = new ExpandCollapseBarControl();
            expandCollapseBarControl.RightAligned = true;
            expandCollapseBarControl.Click += ExpandCollapseBar_Click;
            Controls.Add(expandCollapseBarControl);
            PlaceBar();

            m_AnimationTimer.Interval = 50;
            m_AnimationTimer.Tick += AnimationTimer_Tick;
        }

        public event PanelAnimationHandler PanelAnimationFrame;

        public eExpandBarSide ExpandBarSide
        {
            get { return m_ExpandBarSide; }
            set
            {
                m_ExpandBarSide = value;
                expandCollapseBarControl.RightAligned = value == eExpandBarSide.Right;
                PlaceBar();
            }
        }

        /// <summary>
        /// How many steps opening or folding takes.
        /// </summary>
        public int AnimationFrames
        {
            get { return m_nAnimationFrames; }
            set { m_nAnimationFrames = Math.Max(1, value); }
        }

        /// <summary>
        /// Milliseconds between the steps of opening or folding.
        /// </summary>
        public int RefreshInterval
        {
            get { return m_AnimationTimer.Interval; }
            set { m_AnimationTimer.Interval = Math.Max(1, value); }
        }

        public bool IsExpanded()
        {
            return m_bExpanded;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_bExpanded && !m_AnimationTimer.Enabled)
            {
                m_nExpandedWidth = Width;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_AnimationTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void PlaceBar()
        {
            expandCollapseBarControl.Dock = (m_ExpandBarSide == eExpandBarSide.Right) ? DockStyle.Right : DockStyle.Left;
        }

        private void ExpandCollapseBar_Click(object sender, EventArgs e)
        {
            SetExpanded(!m_bExpanded);
        }

        /// <summary>
        /// Opens or folds the panel, animated, unless it is already so or moving.
        /// </summary>
        protected void SetExpanded(bool bExpand)
        {
            if (m_AnimationTimer.Enabled || bExpand == m_bExpanded)
            {
                return;
            }

            if (m_bExpanded)
            {
                m_nExpandedWidth = Width;
            }
            m_bExpanded = bExpand;
            expandCollapseBarControl.Expanded = m_bExpanded;

            m_nStartWidth = Width;
            m_nTargetWidth = m_bExpanded ? m_nExpandedWidth : expandCollapseBarControl.Width;
            m_nFrame = 0;
            m_AnimationTimer.Start();
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            m_nFrame++;
            int width = m_nStartWidth + (((m_nTargetWidth - m_nStartWidth) * m_nFrame) / m_nAnimationFrames);
            if (m_nFrame >= m_nAnimationFrames)
            {
                width = m_nTargetWidth;
                m_AnimationTimer.Stop();
            }

            int xOffset = (m_ExpandBarSide == eExpandBarSide.Left) ? Width - width : 0;
            PanelAnimationHandler handler = PanelAnimationFrame;
            if (handler != null)
            {
                handler(xOffset, width);
            }
            else
            {
                Left += xOffset;
                Width = width;
            }
        }
    }
}
