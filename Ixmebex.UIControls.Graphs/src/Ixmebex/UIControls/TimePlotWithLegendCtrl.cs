/*
 * Combines a time plot and a legend in one control, and prints an image of its window. Channels
 * added through it are registered in both the plot and the legend under the same indices. Printing
 * happens in steps: CaptureAndSave sends Alt+Print Screen key input, and Windows puts the active
 * window image on the clipboard. Because the constructor joined the clipboard viewer chain,
 * WndProc then receives WM_DRAWCLIPBOARD, copies the bitmap and inverts it to greyscale. Only if
 * m_bRequestedScreenDump is set does it open a printer dialog or preview, whose PrintPage draws
 * the header and the image.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Iocomp.Types;

using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public  class TimePlotWithLegendCtrl : BaseUserControl
    {
        /// <summary>
        /// Win32 declarations used to fake key presses and to join and leave the clipboard viewer
        /// chain.
        /// </summary>
        public class NativePrintSupport
        {
            #region definitions

            /// <summary>
            /// Explicit layout puts the keyboard member at offset 4, after the type field, and
            /// fixes the marshalled size at 28 bytes; CaptureAndSave passes that size as cbSize
            /// through Marshal.SizeOf.
            /// </summary>
            [StructLayout(LayoutKind.Explicit, Size = 28)]
            public struct INPUT
            {
                [FieldOffset(0)]
                public uint type;
                [FieldOffset(4)]
                public KEYBDINPUT ki;
            }

            public struct KEYBDINPUT
            {
                public ushort wVk;
                public ushort wScan;
                public uint dwFlags;
                public long time;
                public uint dwExtraInfo;
            }

            /// <summary>
            /// Virtual-key codes for Alt and Print Screen; pressing them together makes Windows
            /// copy the active window, not the whole screen, to the clipboard.
            /// </summary>
            public enum VK : ushort
            {
                MENU = 0x12,
                SNAPSHOT = 0x2C,
            }

            /// <summary>
            /// Set in dwFlags to send a key release; zero sends a key press.
            /// </summary>
            public const ushort KEYEVENTF_KEYUP = 0x0002;

            [DllImport("user32.dll", SetLastError = true)]
            public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

            [DllImport("User32.dll", CharSet = CharSet.Auto)]
            public static extern int SetClipboardViewer(int hWndNewViewer);

            [DllImport("User32.dll", CharSet = CharSet.Auto)]
            public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

            #endregion
        }

        [DllImport("user32.dll")]
        static extern bool EmptyClipboard();

        /// <summary>
        /// Chooses what WndProc does once a requested capture arrives on the clipboard.
        /// </summary>
        public enum ePrintAction { SelectPrinter, PrintPreview }

        #region members

        private System.ComponentModel.IContainer components;

        private TimePlotCtrl m_TimePlot;
        private PlotLegendCtrl m_LegendCtrl;

        private PrintDocument m_PrintDocument;
        private Font m_FntBold;
        private Font m_FntRegular;

        /// <summary>
        /// Latest bitmap taken from the clipboard, already converted to inverted greyscale; it
        /// stays null until the first bitmap arrives, and PrintPage reads it.
        /// </summary>
        private Bitmap m_UserControlBitmap = null;

        /// <summary>
        /// Next window in the clipboard viewer chain, as returned by SetClipboardViewer; clipboard
        /// messages are forwarded to it, and it is replaced when WM_CHANGECBCHAIN reports its
        /// removal.
        /// </summary>
        IntPtr nextClipboardViewer;
        /// <summary>
        /// True while the current window handle is registered in the clipboard viewer chain.
        /// </summary>
        bool m_bInClipboardChain;
        /// <summary>
        /// Set when the handle is destroyed while registered, so that a recreated handle joins the
        /// chain again.
        /// </summary>
        bool m_bRejoinClipboardChain;
        /// <summary>
        /// Set by Print and by the printer button, so that only a capture this control asked for
        /// opens a print dialog; other clipboard bitmaps just replace m_UserControlBitmap.
        /// </summary>
        bool m_bRequestedScreenDump;

        private ePrintAction m_ePrintAction;
        private bool m_bLegendVisible;

        #endregion members

        #region properties

        /// <summary>
        /// Setting this only stores the flag; the layout changes on the next ResizeControls call,
        /// such as the next resize or legend button click.
        /// </summary>
        public bool LegendVisible
        {
            get
            {
                return m_bLegendVisible;
            }
            set
            {
                m_bLegendVisible = value;
            }
        }

        public int YAxesCount
        {
            get
            {
                return m_TimePlot.YAxes.Count;
            }
        }

        public TimePlotCtrl TimePlot
        {
            get
            {
                return m_TimePlot;
            }
        }

        public ePrintAction PrintButtonAction
        {
            get
            {
                return m_ePrintAction;
            }
            set
            {
                m_ePrintAction = value;
            }

        }
       
        #endregion properties

        #region construction

        public TimePlotWithLegendCtrl()
        {
            InitializeComponent();

            // Both 12 point fonts serve the printed header; the bold one also sets its row height.
            m_FntBold = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            m_FntRegular = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);


            m_PrintDocument = new PrintDocument();
            // One PrintDocument serves both print paths, so printer settings chosen in the dialog
            // stay in place for later prints.
            m_PrintDocument.PrintPage += new PrintPageEventHandler(m_PrintDocument_PrintPage);

            try
            {
                EmptyClipboard();
                // Reading Handle creates the window handle if needed. Joining the clipboard viewer
                // chain makes the control receive WM_DRAWCLIPBOARD, and the previous head of the
                // chain is kept so messages can be passed on. Failures are only logged, so the
                // control still works without printing.
                nextClipboardViewer = (IntPtr)NativePrintSupport.SetClipboardViewer((int)this.Handle);
                m_bInClipboardChain = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            m_bLegendVisible = true;

            // Keeping the plot in front lets it cover the legend when it is widened to the full
            // client width.
            m_TimePlot.BringToFront();
            m_TimePlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_TimePlot_CustomToolBarButtonClick);

            // The legend asks for a width as its content changes; the handler moves it flush to
            // the right edge and shrinks the plot.
            m_LegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(plotLegendCtrl_LegendWidthRequest);
            m_LegendCtrl.PlotCtrl = m_TimePlot.Plot;

            ResizeControls();
        }

        private void plotLegendCtrl_LegendWidthRequest(int width)
        {
            // Move the Location.X to accomodate the new width.

            m_LegendCtrl.Location = new System.Drawing.Point(this.ClientRectangle.Width - width, m_LegendCtrl.Location.Y);
            m_LegendCtrl.Size = new System.Drawing.Size(width, m_LegendCtrl.Height);
            // The plot ends where the legend begins: with a client width of 712 and a request of
            // 200, the legend sits at X 512, and the plot at X 0 becomes 512 wide.
            if (m_bLegendVisible)
                m_TimePlot.Width = m_LegendCtrl.Location.X - m_TimePlot.Location.X;
        }

        /// <summary>
        /// The legend button's pushed state becomes the legend visibility, and the printer button
        /// starts the same capture as Print; other button names are ignored.
        /// </summary>
        private void m_TimePlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            if (buttonName == "LegendButton")
            {
                m_bLegendVisible = bPushed;
                ResizeControls();
                return;
            }

            if(buttonName == "PrinterButton")
            {
                // Get a dump of the control for reporting...
                m_bRequestedScreenDump = true;
                CaptureAndSave();
            }
        }
        
        #endregion construction

        #region Resize
        protected override void OnSizeChanged(EventArgs e)
        {
            // Anchors stretch both children on a resize; the plot width is then reset from the
            // legend position or the client width.
            ResizeControls();
            base.OnSizeChanged(e);
        }

        private void ResizeControls()
        {
            // Size changes can arrive before InitializeComponent has created both children.
            if (m_TimePlot == null || m_LegendCtrl == null)
                return;

            if (m_bLegendVisible)
            {
                // With the legend shown, the plot, which starts at X 0, stretches up to the
                // legend's left edge, e.g. 532 in the designer layout.
                m_TimePlot.Width = m_LegendCtrl.Location.X;
            }
            else
            {
                // With the legend hidden, the plot spans the whole client width and, being in
                // front, covers the legend.
                m_TimePlot.Width = this.ClientRectangle.Width;
            }
        }

        #endregion Resize

        #region methods

        #region Intialisation
        public int CreateYAxis(string description, double min, double span)
        {
            // The returned index is what AddChannelToYAxis expects to attach channels to this
            // axis.
            int yAxisIndex = m_TimePlot.AddYAxis(description, min, span);

            return yAxisIndex;
        }

        public int AddChannelToYAxis(int yAxisIndex, string description, Color color, PlotMarkerStyle markerStyle, int markerSize)
        {
            int channelIndex = m_TimePlot.AddChannelTraceXY(yAxisIndex, description, color, markerStyle ,markerSize);
            // The legend item uses the same axis and channel indices as the plot, so both stay in
            // step.
            m_LegendCtrl.AddItem(yAxisIndex, channelIndex, description, color, markerStyle);

            return channelIndex;
        }

        public int AddXY(int channelIndex, CommonTime utcTimeStamp, double value)
        {
            return m_TimePlot.AddXY(channelIndex, utcTimeStamp, value);
        }

        #endregion Intialisation
        #region Print Support

        /// <summary>
        /// Only starts the capture; the dialog opens later, when WndProc receives the clipboard
        /// update.
        /// </summary>
        public void Print()
        {
            m_bRequestedScreenDump = true;
            CaptureAndSave();
        }

        void m_PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrintPage(e);
        }

        protected override void WndProc(ref Message m)
        {
            // The three messages handled here do not reach base.WndProc; all others do.
            switch (m.Msg)
            {
                case 0x308: // WM_DRAWCLIPBOARD  

                    // Handle the WM_DRAWCLIPBOARD message.
                    NativePrintSupport.SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);

                    // See if it is  a bitmap...
                    if (GetImageFromClipboard())
                    {

                        // A bitmap from any other clipboard change only refreshes
                        // m_UserControlBitmap. Printing happens only for a requested capture, and
                        // the flag is cleared afterwards so the next unrelated copy does not
                        // print.
                        if (m_bRequestedScreenDump)
                        {
                            this.Cursor = Cursors.WaitCursor;

                            if (m_ePrintAction == ePrintAction.SelectPrinter)
                            {
                                DoPrinterSelect();
                            }
                            else if (m_ePrintAction == ePrintAction.PrintPreview)
                            {
                                DoPrintPreview();
                            }

                            this.Cursor = Cursors.Default;
                            m_bRequestedScreenDump = false;
                        }
                    }

                    break;
                // Keeps the chain linked when another viewer leaves: if it is our direct successor
                // we link to its successor, otherwise the notice is passed down the chain.
                case 0x30D: // WM_CHANGECBCHAIN  
                    if (m.WParam == nextClipboardViewer)
                        nextClipboardViewer = m.LParam;
                    else
                        NativePrintSupport.SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                    break;
                // A hotkey capture leaves m_bRequestedScreenDump unchanged, so unless a print is
                // already pending it just refreshes the stored bitmap.
                case 0x312: // WM_HOTKEY_MSG
                    CaptureAndSave();
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        #region Screen grab

        /// <summary>
        /// Returns true only if the clipboard holds a bitmap, which is stored and converted in
        /// place; any exception is logged and treated as no bitmap.
        /// </summary>
        private bool GetImageFromClipboard()
        {
            try
            {
                IDataObject iData = new DataObject();
                iData = Clipboard.GetDataObject();
                if (iData.GetDataPresent(DataFormats.Bitmap))
                {
                    Bitmap newBitmap = (Bitmap)iData.GetData(DataFormats.Bitmap);
                    if (m_UserControlBitmap != null)
                        m_UserControlBitmap.Dispose();
                    m_UserControlBitmap = newBitmap;
                    ConvertToGreyScaleAndInvert();
                    return true;
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return false;
        }

        /// <summary>
        /// GDI+ multiplies each pixel [R G B A 1] by this matrix, so every colour channel becomes 1
        /// − (0.3R + 0.59G + 0.11B) and alpha is kept. White becomes 0 and black becomes 1, so the
        /// black plot background prints white; pure red becomes 1 − 0.3 = 0.7.
        /// </summary>
        private void ConvertToGreyScaleAndInvert()
        {
            // Invert to yield white background...
            float[][] colorMatrixElements = { 
            new float[] {-0.3f,  -0.3f,  -0.3f, 0, 0},
            new float[] {-0.59f,  -0.59f,  -0.59f, 0, 0},
            new float[] {-0.11f,  -0.11f,  -0.11f, 0, 0},
            new float[] {0, 0, 0, 1, 0},
            new float[] {1, 1, 1, 0, 1}
            };

            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);

            ImageAttributes imgAttribs = new ImageAttributes();
            imgAttribs.SetColorMatrix(colorMatrix);

            Graphics g;
            // The bitmap is redrawn onto itself through the matrix, so m_UserControlBitmap is
            // changed in place.
            g = Graphics.FromImage(m_UserControlBitmap);
            Rectangle rc = new Rectangle(0, 0, m_UserControlBitmap.Width, m_UserControlBitmap.Height);

            g.DrawImage(m_UserControlBitmap, rc, 0, 0, m_UserControlBitmap.Width, m_UserControlBitmap.Height, GraphicsUnit.Pixel, imgAttribs);
            g.Dispose();
            imgAttribs.Dispose();
        }

        /// <summary>
        /// Sends Alt down, Print Screen down, Print Screen up, Alt up; Alt must be held while Print
        /// Screen is pressed for Windows to copy only the active window. The image arrives later as
        /// a clipboard update.
        /// </summary>
        private void CaptureAndSave()
        {
            NativePrintSupport.INPUT inputData = new NativePrintSupport.INPUT();

            // Type 1 marks keyboard input; zero flags send key presses.
            inputData.type = 1;
            inputData.ki.wScan = 0;
            inputData.ki.time = 0;
            inputData.ki.dwFlags = 0x0000;
            inputData.ki.dwExtraInfo = 0x0000;

            inputData.ki.wVk = (ushort)NativePrintSupport.VK.MENU;
            NativePrintSupport.SendInput(1, ref inputData, Marshal.SizeOf(inputData));

            inputData.ki.wVk = (ushort)NativePrintSupport.VK.SNAPSHOT;
            NativePrintSupport.SendInput(1, ref inputData, Marshal.SizeOf(inputData));

            // Releases go in reverse order of the presses, so Alt is let go last.
            inputData.ki.dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
            inputData.ki.wVk = (ushort)NativePrintSupport.VK.SNAPSHOT;
            NativePrintSupport.SendInput(1, ref inputData, Marshal.SizeOf(inputData));

            inputData.ki.dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
            inputData.ki.wVk = (ushort)NativePrintSupport.VK.MENU;
            NativePrintSupport.SendInput(1, ref inputData, Marshal.SizeOf(inputData));
        }
        #endregion Screen grab

        /// <summary>
        /// Draws a header at the top margin: source and date labels, with their values 120 units to
        /// the right, then a rule. Below it goes the captured image, scaled to the space left; each
        /// row advances by the height of the bold label.
        /// </summary>
        protected virtual void PrintPage(PrintPageEventArgs e)
        {
            Point loc = new Point(e.MarginBounds.Left, e.MarginBounds.Top);
            float nextY;

            nextY = loc.Y;

            e.Graphics.DrawString("Source: ", m_FntBold, Brushes.DarkBlue, new PointF(loc.X, nextY));
            SizeF stringSize = e.Graphics.MeasureString("Source: ", m_FntBold);

            if (this.ParentForm != null)
            {
                e.Graphics.DrawString(BaseUserControl.GlobalName + " " + this.ParentForm.Text, m_FntRegular, Brushes.DarkBlue, new PointF(loc.X + 120, nextY));
            }

            nextY += stringSize.Height;

            e.Graphics.DrawString("Date / Time: ", m_FntBold, Brushes.DarkBlue, new PointF(loc.X, nextY));
            e.Graphics.DrawString(DateTime.Now.ToLongDateString() + " @ " + DateTime.Now.ToLongTimeString(), m_FntRegular, Brushes.DarkBlue, new PointF(loc.X + 120, nextY));

            nextY += stringSize.Height + 2;

            e.Graphics.DrawLine(Pens.DarkBlue, loc.X, nextY, loc.X + e.MarginBounds.Width, nextY);

            // One more label height plus 10 is left blank below the rule; the resulting Y is what
            // ResizeImageToFitOnPage subtracts from the margin height.
            nextY += stringSize.Height + 10;

            System.Drawing.Bitmap bitmap = ResizeImageToFitOnPage(nextY, e);
            
            e.Graphics.DrawImage(bitmap, loc.X, nextY, bitmap.Width, bitmap.Height);

            // Only the scaled copy is disposed; m_UserControlBitmap is kept for further pages or
            // previews.
            bitmap.Dispose();
        }

        /// <summary>
        /// Only ever shrinks and keeps the aspect ratio: first to fit the width, then, if still too
        /// tall, to fit the height. Example: a 1000×500 image with 650×800 available has ratio 0.5
        /// and becomes 650×325.
        /// </summary>
        private Bitmap ResizeImageToFitOnPage(float headerHeight, System.Drawing.Printing.PrintPageEventArgs e)
        {
            double imgHeightWidthRatio = (double)m_UserControlBitmap.Height / (double)m_UserControlBitmap.Width;
            int availableWidth = e.MarginBounds.Width;
            int availableHeight = (int)(e.MarginBounds.Height - headerHeight);
            int newImageWidth = m_UserControlBitmap.Width;
            int newImageHeight = m_UserControlBitmap.Height;

            if (newImageWidth > availableWidth)
            {
                newImageWidth = availableWidth;
                newImageHeight = (int)(availableWidth * imgHeightWidthRatio);
            }

            // If that 1000×500 image had to fit 650×300, the width step gives 650×325, and the
            // height step then gives 300 high and 300 / 0.5 = 600 wide.
            if (newImageHeight > availableHeight)
            {
                newImageHeight = availableHeight;
                newImageWidth = (int)(newImageHeight / imgHeightWidthRatio);
            }

            Bitmap resizedImage = new Bitmap(newImageWidth, newImageHeight);

            using (Graphics gr = Graphics.FromImage(resizedImage))
            {
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.DrawImage(m_UserControlBitmap, 0, 0, newImageWidth, newImageHeight);
            }

            return resizedImage;
        }

        /// <summary>
        /// The preview renders through m_PrintDocument and so calls PrintPage; errors while
        /// disposing the dialog are ignored.
        /// </summary>
        private void DoPrintPreview()
        {
            PrintPreviewDialog printPreview = new PrintPreviewDialog();
            printPreview.Document = m_PrintDocument;
            printPreview.WindowState = FormWindowState.Maximized;
            printPreview.ShowDialog();
            try
            {
                printPreview.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prints only if the user confirms the dialog; the chosen settings stay on m_PrintDocument
        /// for later prints.
        /// </summary>
        private void DoPrinterSelect()
        {
            System.Windows.Forms.PrintDialog dlgPrint = new System.Windows.Forms.PrintDialog();

            if (DialogResult.OK == dlgPrint.ShowDialog())
            {
                m_PrintDocument.PrinterSettings = dlgPrint.PrinterSettings;

                m_PrintDocument.Print();
            }

            try
            {
                dlgPrint.Dispose();
            }
            catch
            {
            }
        }

  
        #region Safe Disposal

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Leaves the chain while the handle is still valid; a recreated handle joins again.
            m_bRejoinClipboardChain = m_bInClipboardChain;
            if (m_bInClipboardChain)
            {
                NativePrintSupport.ChangeClipboardChain(this.Handle, nextClipboardViewer);
                m_bInClipboardChain = false;
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (m_bRejoinClipboardChain)
            {
                m_bRejoinClipboardChain = false;
                nextClipboardViewer = (IntPtr)NativePrintSupport.SetClipboardViewer((int)this.Handle);
                m_bInClipboardChain = true;
            }
        }

        //Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // If the handle is still registered, leaves the clipboard viewer chain and hands our
            // successor to the previous viewer so the chain stays linked; this runs before
            // base.Dispose releases the handle.
            if (m_bInClipboardChain && IsHandleCreated)
                NativePrintSupport.ChangeClipboardChain(this.Handle, nextClipboardViewer);
            m_bInClipboardChain = false;

            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                m_FntBold.Dispose();
                m_FntRegular.Dispose();
                m_PrintDocument.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        #endregion Print Support

        
        #endregion methods
   
        
      
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TimePlot = new TimePlotCtrl();
            this.m_LegendCtrl = new PlotLegendCtrl();
            this.SuspendLayout();
            // 
            // m_TimePlot
            // 
            this.m_TimePlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TimePlot.BackColor = System.Drawing.Color.Black;
            this.m_TimePlot.GridBackColor = System.Drawing.Color.Black;
            this.m_TimePlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_TimePlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_TimePlot.Location = new System.Drawing.Point(0, 0);
            this.m_TimePlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TimePlot.MainTitleText = "";
            this.m_TimePlot.MainTitleVisible = false;
            this.m_TimePlot.Margin = new System.Windows.Forms.Padding(0);
            this.m_TimePlot.Name = "m_TimePlot";
            this.m_TimePlot.RingBufferSize = 100;
            this.m_TimePlot.Size = new System.Drawing.Size(532, 333);
            this.m_TimePlot.TabIndex = 0;
            this.m_TimePlot.XAxisTitle = "X-Axis 1";
            this.m_TimePlot.XAxisTitleVisible = false;
            this.m_TimePlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TimePlot.YAxisTitleVisible = false;
            // 
            // m_LegendCtrl
            // 
            this.m_LegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LegendCtrl.Location = new System.Drawing.Point(532, 26);
            this.m_LegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_LegendCtrl.Name = "m_LegendCtrl";
            this.m_LegendCtrl.PlotCtrl = null;
            this.m_LegendCtrl.Size = new System.Drawing.Size(180, 284);
            this.m_LegendCtrl.TabIndex = 1;
            // 
            // TimePlotWithLegendCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_LegendCtrl);
            this.Controls.Add(this.m_TimePlot);
            this.Name = "TimePlotWithLegendCtrl";
            this.Size = new System.Drawing.Size(712, 333);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
