/*
 * Hosts a StatusScroller in a double-buffered user control, forwarding paint, resize, mouse and
 * context-menu events to it and repainting whenever the scroller calls
 * StatusScrollerRefreshRequired. AddGroupReplyEpoch and ClearStatusScroller check
 * FormHelper.InvokeRequired; when it is true they re-post themselves through
 * FormHelper.BeginInvoke, so the scroller is only changed on the other branch.
 */
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public sealed partial class StatusScrollerCanvas : UserControl
    {
        public delegate void AddGroupReplyEpochDelegate(Ixmebex.UIControls.GroupReplyEpoch gre);

        private Ixmebex.UIControls.StatusScroller m_statusScroller;
        public StatusScrollerCanvas()
        {
            m_statusScroller = new UIControls.StatusScroller(this);
            InitializeComponent();
            DoubleBuffered = true;
        }

        public void StatusScrollerRefreshRequired()
        {
            Invalidate();
        }

        public void AddGroupReplyEpoch(Ixmebex.UIControls.GroupReplyEpoch gre)
        {
            if (FormHelper.InvokeRequired(this))
            {
                AddGroupReplyEpochDelegate d = AddGroupReplyEpoch;
                FormHelper.BeginInvoke(this, d, new object[] { gre });
            }
            else
            {
                m_statusScroller.AddGroupReplyEpoch(gre);
            }
        }

        public void ClearStatusScroller()
        {
            if (FormHelper.InvokeRequired(this))
            {
                Action d = ClearStatusScroller;
                FormHelper.BeginInvoke(this, d, new object[] { });
            }
            else
            {
                m_statusScroller.Clear();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            m_statusScroller.StatusScroller_Paint(this, e);
            base.OnPaint(e);
        }

        private void Canvas_Load(object sender, EventArgs e)
        {
            // Runs the resize handler once so the scroller has its bounds before the first paint.
            Canvas_SizeChanged(null, null);
            if (ParentForm != null)
            {
                // Closing the parent form also closes any open legend window.
                ParentForm.Closing += ParentForm_Closing;
            }
        }

        private void Canvas_SizeChanged(object sender, EventArgs e)
        {
            // The scroller reads its column count and layout from these bounds, so every size
            // change repaints.
            m_statusScroller.Bounds = Bounds;
            Invalidate();
        }

        private void StatusScrollerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            m_statusScroller.MouseMove(e.X, e.Y);
        }

        private void StatusScrollerCanvas_MouseLeave(object sender, EventArgs e)
        {
            m_statusScroller.MouseLeave();
        }
        private void ParentForm_Closing(object sender, CancelEventArgs e)
        {
            m_statusScroller?.Legend?.Close();
        }

        private void showLegendToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_statusScroller.ShowLegend();
        }
    }
}
