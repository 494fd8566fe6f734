/*
 * The main window's pieces that no other part holds: its two self-addressed window messages (the
 * delegated screen grab, and the key-presence check that a device arrival or removal starts),
 * the snapshot of a window saved as a PNG picture (Print Screen > Save PNG), and Guided Help,
 * which opens the guide window (or brings the open one forward) with the set-up steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class MainUIForm
    {
        private const int NATIVE_GRAB_SCREEN = 0x0400 + 1;

        /// <summary>
        /// Windows broadcasts the device change message when a USB key is plugged in or pulled
        /// out; the handler throttles the key count check to one each three seconds.
        /// </summary>
        private const int WM_USER_INDICATE_DK2_ADDED_REMOVED = WM_DEVICECHANGE;

        private static Bitmap TakeSnapshotOfForm(Form form)
        {
            Bitmap bitmap = new Bitmap(form.Width, form.Height);
            form.DrawToBitmap(bitmap, new Rectangle(0, 0, form.Width, form.Height));
            return bitmap;
        }

        /// <summary>
        /// The operator picks where to save; the name offered is the window's title and the time.
        /// </summary>
        private void SaveBitmapAsPNG(Form owner, Bitmap bitmap)
        {
            using (FileBrowseSaveForm browser = new FileBrowseSaveForm())
            {
                browser.ExtensionsOfInterest = new List<string> { "png" };
                browser.SelectedFileName = owner.Text + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + ".png";
                if (browser.ShowDialog(owner) == DialogResult.OK && browser.SelectedFileName.Length > 0)
                {
                    string sPath = Path.Combine(browser.SelectedPath, Path.ChangeExtension(browser.SelectedFileName, ".png"));
                    bitmap.Save(sPath, ImageFormat.Png);
                    LogUserTransaction("Print Screen saved", sPath);
                }
            }
        }

        private void guidedHelpMenuItem_Click(object sender, EventArgs e)
        {
            BeaconSetup.GuideWindow wnd = GetGuideWindow();
            if (wnd != null)
            {
                wnd.Activate();
                return;
            }
            LogUserTransaction("Guided Help Opened");
            wnd = (BeaconSetup.GuideWindow)CreateChildWpfWindow(typeof(BeaconSetup.GuideWindow));
            wnd.Initialize("Set up the system step by step.",
                           new[] { GuidedCommand.AddTransceiver, GuidedCommand.AddAttitude, GuidedCommand.AddGNSS, GuidedCommand.AddBeacons },
                           this);
            wnd.Show();
        }
    }
}
