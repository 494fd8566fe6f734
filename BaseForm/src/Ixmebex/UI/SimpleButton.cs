/*
 * The chart's tool button: drawn and behaving like StandardButton (rounded outline, image and
 * label, pressed and checked outline colour, toggle), with its own click delegate as the chart
 * toolbars use it.
 */
using System;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public class SimpleButton : StandardButton
    {
        public delegate void SimpleButtonDelegate(object sender, EventArgs e);

        public new event SimpleButtonDelegate Click;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            SimpleButtonDelegate handler = Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
