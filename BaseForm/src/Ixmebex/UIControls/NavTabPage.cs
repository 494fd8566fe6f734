/*
 * One page of a NavTabControl: a panel holding the page's controls, whose Text is the caption on
 * its tab and whose ImageIndex picks the tab's picture from the control's image list (-1 for the
 * control's default picture). Changing either redraws the tabs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class NavTabPage : Panel
    {
        private int m_nImageIndex = -1;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                InvalidateTabs();
            }
        }

        public int ImageIndex
        {
            get { return m_nImageIndex; }
            set
            {
                m_nImageIndex = value;
                InvalidateTabs();
            }
        }

        private void InvalidateTabs()
        {
            NavTabControl owner = Parent as NavTabControl;
            if (owner != null)
            {
                owner.Invalidate();
            }
        }
    }
}
