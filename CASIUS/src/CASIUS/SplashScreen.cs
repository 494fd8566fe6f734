/*
 * Start-up splash window of the calibration tool, also shown as its About box: the logo from the
 * tool's embedded resources, the program name and its version, centred on the screen. A click
 * closes it; otherwise the main form's timer does.
 */
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace CASIUS
{
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            ClientSize = new Size(400, 220);
            Text = "CASIUS";

            PictureBox logo = new PictureBox();
            logo.Image = new ResourceManager("CASIUSUI.CASIUS", Assembly.GetExecutingAssembly()).GetObject("ixmebex") as Bitmap;
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            logo.SetBounds(20, 20, 360, 100);

            Label title = new Label();
            title.Text = "CASIUS\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            title.Font = new Font("Arial", 14, FontStyle.Bold);
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.SetBounds(20, 130, 360, 70);

            Controls.Add(logo);
            Controls.Add(title);
            foreach (Control control in Controls)
            {
                control.Click += (sender, e) => Close();
            }
            Click += (sender, e) => Close();
        }
    }
}
