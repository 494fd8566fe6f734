/*
 * Asks how the main window is to be captured: saved as a PNG picture (Yes), printed (No), or
 * neither (Cancel, also the result of closing the window).
 */
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public class PrintOrPNGForm : BaseForm
    {
        public PrintOrPNGForm()
        {
            Text = "Print Screen";
            ClientSize = new Size(300, 100);
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, Padding = new Padding(10) };
            buttons.Controls.Add(NewButton("Save PNG", DialogResult.Yes));
            buttons.Controls.Add(NewButton("Print", DialogResult.No));
            buttons.Controls.Add(NewButton("Cancel", DialogResult.Cancel));
            Controls.Add(buttons);
            ApplicationColours.SetContainerControlColours(this);
        }

        private StandardButton NewButton(string sLabel, DialogResult result)
        {
            StandardButton button = new StandardButton { Label = sLabel, Size = new Size(80, 60) };
            button.Click += (s, e) => DialogResult = result;
            return button;
        }
    }
}
