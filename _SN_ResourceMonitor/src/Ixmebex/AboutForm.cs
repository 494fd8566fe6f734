/*
 * About dialog of the resource-monitor tray, opened from its About menu item and by double-clicking
 * the tray icon. It names the monitor and shows the version of the running assembly; OK closes it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Ixmebex
{
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Label label = new Label
            {
                Text = "Ixmebex Resource Monitor\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version,
                Location = new Point(12, 12),
                Size = new Size(260, 40)
            };
            Button okButton = new Button
            {
                Text = "OK",
                DialogResult = DialogResult.OK,
                Location = new Point(197, 60)
            };
            Controls.Add(label);
            Controls.Add(okButton);
            AcceptButton = okButton;
            Text = "About";
            ClientSize = new Size(284, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
