/*
 * Hosts a Led control on a ToolStrip, dropping the host margin and giving the LED a 28 by 28
 * minimum size; the event overrides only pass through to the base.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ToolStripLed : ToolStripControlHost
    {
        public ToolStripLed()
            : base(new Led())
        {
            Margin = Padding.Empty;

            LedControl.MinimumSize = new Size(28, 28);
        }

        public Led LedControl
        {
            // The constructor always hosts a Led, so this cast does not yield null.
            get { return Control as Led; }
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
        }
    }
}
