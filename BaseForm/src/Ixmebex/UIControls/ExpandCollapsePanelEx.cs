/*
 * A side panel that folds away to its grip bar, like AnimatedPanelControl, with its Description
 * written down the bar while folded. The window it sits in places it on each step of the animation
 * through ExpandCollapsePanelEvent. ExpandPanel and CollapsePanel open and fold it from code, e.g.
 * to restore the state saved with a job.
 */
namespace Ixmebex.UIControls
{
    public class ExpandCollapsePanelEx : AnimatedPanelControl
    {
        public delegate void ExpandCollapsePanelDelegate(int requestedXOffset, int requestedWidth);

        public ExpandCollapsePanelEx()
        {
            PanelAnimationFrame += ExpandCollapsePanelEx_PanelAnimationFrame;
        }

        public event ExpandCollapsePanelDelegate ExpandCollapsePanelEvent;

        public string Description
        {
            get { return expandCollapseBarControl.Caption; }
            set { expandCollapseBarControl.Caption = value; }
        }

        public bool IsControlBarRightAligned
        {
            get { return ExpandBarSide == eExpandBarSide.Right; }
            set { ExpandBarSide = value ? eExpandBarSide.Right : eExpandBarSide.Left; }
        }

        public void ExpandPanel()
        {
            SetExpanded(true);
        }

        public void CollapsePanel()
        {
            SetExpanded(false);
        }

        private void ExpandCollapsePanelEx_PanelAnimationFrame(int requestedXOffset, int requestedWidth)
        {
            ExpandCollapsePanelDelegate handler = ExpandCollapsePanelEvent;
            if (handler != null)
            {
                handler(requestedXOffset, requestedWidth);
            }
            else
            {
                Left += requestedXOffset;
                Width = requestedWidth;
            }
        }
    }
}
