/*
 * Runs the main window's status bar, print and tool-window behaviour. Alarm changes from the alarm
 * manager rebuild a severity-sorted list of unacknowledged, uncleared alarms. A scroll timer
 * slides the current alarm's summary in from the right, holds it, then moves round-robin to the
 * next alarm. A timing timer refreshes the time-of-day text, its source label and the pulse
 * indicator on the UI thread. Print preview and print use m_FormBitmap, which is drawn under a
 * header and scaled to the page margins. Menu handlers reuse an open WPF tool window if one
 * exists, otherwise create and initialise it once, then restore and activate it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.SystemManager;
using Ixmebex.Observations;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using NativePrintSupport = Ixmebex.UIControls.TimePlotWithLegendCtrl.NativePrintSupport;
namespace Ixmebex.UI
{
    /// <summary>
    /// This form (chosen for design flexibility) is the one which is launched at the program start-up
    /// </summary>
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region methods

        /// <summary>
        /// The matrix maps each pixel to 1 minus its weighted luminance (0.3 R + 0.59 G + 0.11 B)
        /// on all three channels, so the result is a grey negative: white (1,1,1) gives 1 - 1.0 =
        /// 0, which is black, and black gives 1, which is white. Alpha passes through unchanged.
        /// Does nothing when no bitmap has been captured.
        /// </summary>
        private void ConvertToGreyScaleAndInvert()
        {
            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(
               new float[][]
              {
                   new float[] {-.3f, -.3f, -.3f, 0, 0},
                   new float[] {-.59f, -.59f, -.59f, 0, 0},
                   new float[] {-.11f, -.11f, -.11f, 0, 0},
                   new float[] {0, 0, 0, 1, 0,},
                   new float[] {1, 1, 1, 0, 1}
              });
            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //create a graphics object from the current Form
            if (m_FormBitmap != null)
            {
                Graphics g2 = Graphics.FromImage(m_FormBitmap);
                Rectangle r = new Rectangle(0, 0, m_FormBitmap.Width, m_FormBitmap.Height);
                // Source and destination are the same bitmap at the same size, so the matrix is
                // applied in place.
                g2.DrawImage(m_FormBitmap, r, 0, 0, m_FormBitmap.Width, m_FormBitmap.Height, GraphicsUnit.Pixel, attributes);
                g2.Dispose();
            }
            attributes.Dispose();
        }
        /// <summary>
        /// Synthesises an Alt+Print Screen keystroke pair through SendInput, so the operating
        /// system captures the active window. The same INPUT structure is reused for all four
        /// events, and only wVk and dwFlags change between calls.
        /// </summary>
        private void CaptureAndSave()
        {
            NativePrintSupport.INPUT input;
            input = new NativePrintSupport.INPUT();
            input.type = 1;
            input.ki.wScan = 0;
            input.ki.time = 0;
            input.ki.dwFlags = 0;
            input.ki.dwExtraInfo = 0;


            // Alt goes down first and is released last, so Print Screen is pressed while Alt is
            // held.
            input.ki.wVk = 0x12; //ALT Key
            NativePrintSupport.SendInput(1, ref input, Marshal.SizeOf(input));

            input.ki.wVk = 0x2C; //Print Screen Key
            NativePrintSupport.SendInput(1, ref input, Marshal.SizeOf(input));

            // Setting the key-up flag here also carries over to the following Alt event, which
            // sets it again explicitly.
            input.ki.dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
            input.ki.wVk = 0x2C; //Print Screen Key
            NativePrintSupport.SendInput(1, ref input, Marshal.SizeOf(input));

            input.ki.dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
            input.ki.wVk = 0x12; //ALT Key
            NativePrintSupport.SendInput(1, ref input, Marshal.SizeOf(input));
        }

        /// <summary>
        /// Lays out a two-line header (source, then date and time) inside the page margins, draws a
        /// rule under it, and puts the scaled bitmap below. Labels are in the bold font at the left
        /// margin, and values start 120 units to the right.
        /// </summary>
        protected virtual void PrintPage(PrintPageEventArgs e)
        {

            Point topLeftMargin = new Point(e.MarginBounds.Left, e.MarginBounds.Top);
            float headerY = topLeftMargin.Y;

            //Draw release string
            e.Graphics.DrawString("Source: ", m_FntBold, Brushes.DarkBlue, new PointF(topLeftMargin.X, headerY));

            // The height of the bold label serves as the line height for every header row that
            // follows.
            SizeF headerSize = e.Graphics.MeasureString("Source: ", m_FntBold);
            if (ParentForm != null)
            {
                // The source line is written only when the form has a parent form, but the
                // vertical advance below happens in either case.
                e.Graphics.DrawString(ProductSettings.Name + " " + ParentForm.Text, m_FntRegular, Brushes.DarkBlue, new PointF(topLeftMargin.X + 120, headerY));
            }
            headerY += headerSize.Height;

            //Draw time/date
            e.Graphics.DrawString("Date / Time: ", m_FntBold, Brushes.DarkBlue, new PointF(topLeftMargin.X, headerY));


            e.Graphics.DrawString(DateTime.Now.ToLongDateString() + " @ " + DateTime.Now.ToLongTimeString(), m_FntRegular, Brushes.DarkBlue, new PointF(topLeftMargin.X + 120, headerY));
            // The extra 2 units separate the date line from the rule drawn next.
            headerY += headerSize.Height + 2;

            //Draw underline
            e.Graphics.DrawLine(Pens.DarkBlue, topLeftMargin.X, headerY,
                topLeftMargin.X + e.MarginBounds.Width, headerY);

            //Create content
            headerY += headerSize.Height + 10;
            // Passing the current headerY lets the image fit in the height left below the header,
            // not the full margin height.
            Bitmap contentImage = ResizeImageToFitOnPage(headerY, e);
            e.Graphics.DrawImage(contentImage, topLeftMargin.X, headerY, contentImage.Width, contentImage.Height);
            contentImage.Dispose();

        }

        /// <summary>
        /// Scales m_FormBitmap to fit within the margin width and the remaining margin height while
        /// keeping its aspect ratio, and never enlarges it. Example: 1600x1200 bitmap (ratio 0.75),
        /// margin 650x900, header 100: maxHeight 800; the width check gives 650x487, and 487 fits
        /// under 800, so 650x487 is returned.
        /// </summary>
        private Bitmap ResizeImageToFitOnPage(float headerHeight, PrintPageEventArgs e)
        {
            double imageAspectRatio = (double)m_FormBitmap.Height / (double)m_FormBitmap.Width;

            //Keep within the confines of the page margin
            int maxWidth = e.MarginBounds.Width;
            // The header height is subtracted here, so a larger header leaves a smaller image.
            int maxHeight = (int)(e.MarginBounds.Height - headerHeight);

            int imageWidth = m_FormBitmap.Width;
            int imageHeight = m_FormBitmap.Height;

            if (imageWidth > maxWidth)
            {
                imageWidth = maxWidth;
                imageHeight = (int)(maxWidth * imageAspectRatio);
            }

            // Runs after the width step, so a tall image that was first narrowed can be shrunk
            // again. Example: ratio 2.0, 650 wide gives 1300 high; with maxHeight 800 it becomes
            // 400x800.
            if (imageHeight > maxHeight)
            {
                imageHeight = maxHeight;
                imageWidth = (int)(imageHeight / imageAspectRatio);
            }

            Bitmap resizedBitmap = new Bitmap(imageWidth, imageHeight);
            using (Graphics g = Graphics.FromImage(resizedBitmap))
            {
                // Bicubic interpolation keeps the screen text in the capture readable when it is
                // scaled down.
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(m_FormBitmap, 0, 0, imageWidth, imageHeight);
            }

            return resizedBitmap;
        }

        /// <summary>
        /// Shows m_PrintDocument in a maximised, modal preview. The dialog is disposed once the
        /// preview closes, and any exception thrown by Dispose is discarded.
        /// </summary>
        private void DoPrintPreview()
        {
            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();

            printPreviewDialog.Document = m_PrintDocument;
            printPreviewDialog.WindowState = FormWindowState.Maximized;
            printPreviewDialog.ShowDialog();

            try
            {
                printPreviewDialog.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Prints only when the user confirms the printer dialog. The chosen printer settings are
        /// copied onto m_PrintDocument before Print so the job goes to that printer. Cancelling
        /// prints nothing.
        /// </summary>
        private void DoPrinterSelect()
        {
            PrintDialog printDialog = new PrintDialog();

            if (DialogResult.OK == printDialog.ShowDialog())
            {
                m_PrintDocument.PrinterSettings = printDialog.PrinterSettings;
                m_PrintDocument.Print();
            }

            try
            {
                printDialog.Dispose();
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            // Removes this window from the Windows clipboard viewer chain by handing
            // nextClipboardViewer back to the chain. This happens before base.Dispose, while the
            // window handle still exists.
            NativePrintSupport.ChangeClipboardChain(this.Handle, nextClipboardViewer);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected void FocusTool()
        {
            this.BringToFront();
        }


        #endregion

        #region interface implementations

        /// <summary>
        /// Entry point for alarm-manager updates, which may arrive on any thread. Calls off the UI
        /// thread are re-posted asynchronously to this same method with the same arguments, so the
        /// list is processed only on the UI thread. The subscription check runs first on every
        /// call.
        /// </summary>
        public void AlarmStateChangesUpdateHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_AlarmStateChangesUpdateHandler"))
            {
                return;
            }
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(AlarmStateChangesUpdateHandler),
                                           new[] { sender, eaList });
                }
                else
                {
                    // Each matching event triggers a full rebuild, so a list with several
                    // alarm-change events rebuilds the list that many times.
                    foreach (var t in eaList)
                    {
                        if (t is ReceivedAlarmStateChangesEventArgs)
                        {
                            NotifyAlarmChange();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown, so a failing update cannot break the
                // caller's notification loop.
                WindowsEvent.Log(exc);
            }
        }

        #endregion

        #region Private Methods -----------------------------------------------------


        /// <summary>
        /// Returns every scroll field to its idle state and shows the empty alarm icon. Passing
        /// Acknowledged makes UpdateAlarmImageOnStatusBar pick the empty image whatever the
        /// severity.
        /// </summary>
        private void ClearAllAlarms()
        {
            m_SortedAlarms.Clear();
            m_CurrentAlarm = null;
            m_PreviousAlarm = null;
            m_AlarmPosition = AlarmStartScrollPosition;
            m_StatusBarAlarmText.Text = string.Empty;
            UpdateAlarmImageOnStatusBar(eSeverity.Default, eState.Acknowledged);
        }


        /// <summary>
        /// Rebuilds m_SortedAlarms from the alarm manager and decides what the scroller shows next.
        /// A newly appeared alarm takes priority. Otherwise, if the alarm on show has gone, the
        /// scroller moves on. The scroll timer starts only when the list goes from empty to
        /// non-empty, and stops with a full reset when it goes back to empty.
        /// </summary>
        private void NotifyAlarmChange()
        {
            List<IAlarm> alarms = null;

            if (m_MainUICore != null)
            {
                alarms = ((IAlarmManagerClientUI)m_MainUICore.SystemManagerCore.GetAlarmManager()).GetAlarms();
            }

            // Without a core or an alarm list, the current list and scroll state stay exactly as
            // they are.
            if (alarms == null)
            {
                return;
            }

            // Snapshot of the previous list, used to find which alarms are new and which have
            // disappeared after the rebuild.
            List<AlarmInfo> alarmBuffer = new List<AlarmInfo>();

            foreach (AlarmInfo srcAlarmInfo in m_SortedAlarms)
            {
                alarmBuffer.Add(srcAlarmInfo);
            }

            bool removedCurrentAlarm = false;
            // The list is refilled with fresh AlarmInfo objects, so m_CurrentAlarm may still point
            // at an object from the previous list until the tick handler looks it up again by UID.
            m_SortedAlarms.Clear();


            foreach (IAlarm a in alarms)
            {
                // ignore cleared & acknowledged
                if (a.State != eState.Acknowledged && a.State != eState.Inactive)
                {
                    long key = a.ObsUID.Value;
                    m_SortedAlarms.Add(new AlarmInfo(a.Summary, a.Severity, a.State, key));
                }
            }

            // From here on, the order of m_SortedAlarms is whatever SeveritySorter defines. The
            // scroller walks the list in that order.
            m_SortedAlarms.Sort(new SeveritySorter());

            //Hide acknowledge button if we don't have any alarms
            if (m_SortedAlarms.Count == 0 && AlarmButton.Visible)
            {
                AlarmButton.Hide();
                AlarmButton.On = false;
                AlarmButton.Flashing = false;
            }

            AlarmInfo newAlarm = null;

            // Takes the first alarm in sorted order whose UID was not in the snapshot. If several
            // alarms arrive together, only that one jumps to the front of the scroller.
            foreach (AlarmInfo ai in m_SortedAlarms)
            {
                AlarmInfo bufferedAlarm = alarmBuffer.Find(delegate(AlarmInfo a) { return a.AlarmUID == ai.AlarmUID; });

                if (bufferedAlarm == null)
                {
                    newAlarm = ai;
                    break;
                }
            }

            // Looks for the first previous alarm whose UID is missing from the new list, and flags
            // it when it is the one currently on show.
            foreach (AlarmInfo ai in alarmBuffer)
            {
                AlarmInfo existingAlarm = m_SortedAlarms.Find(delegate(AlarmInfo a) { return a.AlarmUID == ai.AlarmUID; });

                if (existingAlarm == null)
                {
                    // This is the alarm that should be showing, we're about to remove it, so note the fact, and set back the scroll position
                    if (ai.AlarmUID == m_CurrentAlarm.AlarmUID)
                    {
                        removedCurrentAlarm = true;
                    }
                    break;
                }
            }

            // A new alarm replaces the current one and restarts its scroll from the far right.
            if (newAlarm != null)
            {
                m_CurrentAlarm = newAlarm;
                m_AlarmPosition = AlarmStartScrollPosition;
            }
            else if (removedCurrentAlarm)
            {
                m_CurrentAlarm = null;
                // With m_CurrentAlarm null, SelectNextAlarm picks the first alarm in the list.
                SelectNextAlarm();
            }

            // Starts the scroll timer on the transition from no alarms to some alarms.
            if (alarmBuffer.Count == 0 && m_SortedAlarms.Count > 0)
            {
                m_AlarmScrollTimer.Interval = AlarmScrollTimerInterval;
                m_AlarmScrollTimer.Start();
                return;
            }

            // On the transition from some alarms to none, the timer stops and the status bar is
            // blanked.
            if (alarmBuffer.Count > 0 && m_SortedAlarms.Count == 0)
            {
                m_AlarmScrollTimer.Stop();
                ClearAllAlarms();
            }
        }

        // ReSharper disable InconsistentNaming
        private void m_StatusBarAlarmScrollTimer_Tick(object sender, EventArgs e)
        // ReSharper restore InconsistentNaming
        {
            try
            {
                // Counters are advanced before the position moves, so on the tick where the text
                // reaches the start, ShowTime is not yet counted.
                IncrementCounts();
                // Set the text and move the scroll position
                if (m_CurrentAlarm != null)
                {
                    // While the position is above zero, the text is padded with that many spaces
                    // and the padding shrinks each tick, so the summary slides left. Example:
                    // position 7 and step 3 give 4, then 1, then -2 which is clamped to 0.
                    if (m_AlarmPosition > 0)
                    {
                        m_AlarmPosition -= AlarmScrollStepSize;

                        // Check whether we're at the start
                        if (m_AlarmPosition <= 0)
                        {
                            m_AlarmPosition = 0;
                            // Reaching the start resets this alarm's time since last shown. From
                            // the next tick IncrementCounts begins adding to its ShowTime.
                            m_CurrentAlarm.TimeSinceLastShown = 0;
                        }


                        string alarmText = new string(' ', m_AlarmPosition);
                        alarmText = alarmText + " " + m_CurrentAlarm.Summary;
                        eSeverity severity = m_CurrentAlarm.Severity;
                        eState state = m_CurrentAlarm.State;
                        // Present the text
                        m_StatusBarAlarmText.Text = alarmText;
                        // Critical is drawn red, Major orange, and every other severity yellow.
                        switch (severity)
                        {
                            case eSeverity.Error:
                                {
                                    m_StatusBarAlarmText.ForeColor = Color.Orange;
                                    break;
                                }
                            case eSeverity.Critical:
                                {
                                    m_StatusBarAlarmText.ForeColor = Color.Red;
                                    break;
                                }
                            default:
                                {
                                    m_StatusBarAlarmText.ForeColor = Color.Yellow;
                                    break;
                                }
                        }

                        UpdateAlarmImageOnStatusBar(severity, state);
                    }
                    else
                    {
                        //  This selects the same alarm but updates its parameters, it allows the
                        //  correct handling of flashing alarms
                        m_CurrentAlarm = m_SortedAlarms.Find(delegate(AlarmInfo ai)
                                                                 {
                                                                     // Once fully scrolled in, the text is no longer
                                                                     // redrawn. The alarm is only looked up again by UID
                                                                     // to pick up a refreshed severity or state. If it
                                                                     // has left the list, Find returns null and the
                                                                     // demotion check below then selects another alarm.
                                                                     return ai.AlarmUID == m_CurrentAlarm.AlarmUID;
                                                                 }
                                                             );
                    }
                }
                else
                {
                    // With no current alarm, the text is cleared and the empty icon is shown on
                    // every tick.
                    m_StatusBarAlarmText.Text = string.Empty;
                    UpdateAlarmImageOnStatusBar(eSeverity.Default, eState.Acknowledged);
                }


                // Check for whether to demote the current alarm
                bool change = false;
                if (m_CurrentAlarm != null)
                {
                    // ShowTime only grows while the alarm is fully scrolled in, so this limit
                    // counts ticks of complete display. Resetting it means the alarm gets a full
                    // show period the next time it comes round.
                    if (m_CurrentAlarm.ShowTime > AlarmMaxShowTime)
                    {
                        change = true;
                        m_CurrentAlarm.ShowTime = 0; // Reset the show time
                    }
                }
                else
                {
                    // With nothing on show, a selection is attempted on every tick. That is how
                    // the first alarm is picked up after the list fills.
                    change = true;
                }

                if (change)
                {
                    SelectNextAlarm();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Acknowledged always shows the empty icon, whatever the severity. Otherwise the icon
        /// follows the severity, with anything other than Critical, Major or Minor getting the
        /// empty icon. Cleared alarms get the acknowledged overlay on top of their severity icon.
        /// </summary>
        private void UpdateAlarmImageOnStatusBar(eSeverity severity, eState state)
        {
            if (state == eState.Acknowledged)
            {
                m_StatusBarAlarmIcon.Image = ImageProvider.GetEmptyAlarmImage(ImageProvider.ImageSize.Medium);
                return;
            }

            Image alarmImage = null;
            switch (severity)
            {
                case eSeverity.Critical:
                    alarmImage = ImageProvider.GetCriticalAlarmImage(ImageProvider.ImageSize.Medium);
                    break;
                case eSeverity.Error:
                    alarmImage = ImageProvider.GetMajorAlarmImage(ImageProvider.ImageSize.Medium);
                    break;
                case eSeverity.Warning:
                    alarmImage = ImageProvider.GetMinorAlarmImage(ImageProvider.ImageSize.Medium);
                    break;
                default:
                    alarmImage = ImageProvider.GetEmptyAlarmImage(ImageProvider.ImageSize.Medium);
                    break;
            }

            if (state == eState.Inactive)
            {
                Image clearFlag = ImageProvider.GetAcknowledgedAlarmOverlayImage(ImageProvider.ImageSize.Medium);
                alarmImage = ImageProvider.AddImageBToImageA(alarmImage, clearFlag);
            }

            m_StatusBarAlarmIcon.Image = alarmImage;
        }

        /// <summary>
        /// Moves m_CurrentAlarm round-robin to the entry after it in m_SortedAlarms, wrapping from
        /// the last entry back to index 0. With an empty list it sets the current alarm to null,
        /// and with no current alarm it starts at index 0.
        /// </summary>
        private void SelectNextAlarm()
        {
            if (m_SortedAlarms.Count > 0)
            {
                if (m_CurrentAlarm != null)
                {
                    // Store the previous alarm
                    m_PreviousAlarm = m_CurrentAlarm;

                    // Search though for the currently shown alarm
                    for (int i = 0; i < m_SortedAlarms.Count; i++)
                    {
                        // The match is by UID, because m_CurrentAlarm may be an object from an
                        // earlier rebuild of the list. If no entry matches, the current alarm
                        // stays as it is.
                        if (m_CurrentAlarm.AlarmUID == m_SortedAlarms[i].AlarmUID)
                        {
                            if (i < m_SortedAlarms.Count - 1)
                            {
                                m_CurrentAlarm = m_SortedAlarms[i + 1];
                            }
                            else
                            {
                                m_CurrentAlarm = m_SortedAlarms[0];
                            }
                            break;
                        }
                    }
                    //  Then go to the next one
                    if (m_CurrentAlarm.AlarmUID != m_PreviousAlarm.AlarmUID)
                    {
                        // The scroll only restarts when the selection changed. With a single
                        // alarm, the same alarm stays fully shown and does not scroll in again.
                        m_AlarmPosition = AlarmStartScrollPosition;
                    }
                }
                else
                {
                    // Clear 
                    m_PreviousAlarm = null;
                    // Just use the first alarm
                    m_CurrentAlarm = m_SortedAlarms[0];
                    m_AlarmPosition = AlarmStartScrollPosition;
                }
            }
            else
            {
                // Clear down, no available alarms to show
                m_CurrentAlarm = null;
            }
        }

        /// <summary>
        /// Runs once per scroll tick. The alarm on show gains ShowTime only while fully scrolled
        /// in, and every other listed alarm gains TimeSinceLastShown. The match uses == against
        /// m_CurrentAlarm, so a current alarm held from an earlier rebuild matches no entry in the
        /// list.
        /// </summary>
        private void IncrementCounts()
        {
            foreach (AlarmInfo ai in m_SortedAlarms)
            {
                if (ai == m_CurrentAlarm)
                {
                    if (m_AlarmPosition == 0)
                    {
                        ai.ShowTime++;
                    }
                }
                else
                {
                    ai.TimeSinceLastShown++;
                }
            }
        }

        /// <summary>
        /// Overridden to handle the hidden shortcut keys
        /// </summary>
        /// <param name="msg">message</param>
        /// <param name="keyData">keys</param>
        /// <returns>bool, indicating whether the key has been handled</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only the Ctrl+Shift+L branch sets true. The other two shortcuts act and, like every
            // other key, still go through the base command-key processing.
            bool result = false;
            if (keyData == (Keys.L | Keys.Shift | Keys.Control))
            {
                // Only one monitor window exists at a time. Its FormClosing handler clears the
                // field so the next Ctrl+Shift+L creates a fresh one.
                if (m_TestResourceMonitorForm == null)
                {
                    m_TestResourceMonitorForm = new TestResourceMonitorForm(this);

                    m_TestResourceMonitorForm.FormClosing += m_TestResourceMonitorForm_FormClosing;
                    m_TestResourceMonitorForm.Show();
                    m_TestResourceMonitorForm.BringToFront();
                }
                else
                {
                    m_TestResourceMonitorForm.BringToFront();
                }
                result = true;
            }
            else if (keyData == (Keys.T | Keys.Shift | Keys.Control))
            {
                trackerSpyMenuItem_Click(null, null);
            }
            else if (keyData == (Keys.P | Keys.Shift | Keys.Control))
            {
                // Ctrl+Shift+P flips the scheduler's SuspendAllAcoustics flag each time it is
                // pressed.
                m_MainUICore.SchedulerCore.GetIFSchedulerConfig().SuspendAllAcoustics = !m_MainUICore.SchedulerCore.GetIFSchedulerConfig().SuspendAllAcoustics;
            }

            return result || base.ProcessCmdKey(ref msg, keyData);
        }

        private void m_TestResourceMonitorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Dropping the reference lets the shortcut create a new window after this one closes.
            m_TestResourceMonitorForm = null;
        }

        /// <summary>
        /// Timer callback. The system manager is notified of the time change before the window
        /// refreshes its own display. Any exception from either is logged, so the timer keeps
        /// firing.
        /// </summary>
        private void m_TimingSourceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (m_MainUICore != null && m_MainUICore.SystemManagerCore != null)
                {
                    m_MainUICore.SystemManagerCore.OnTimeChanged();
                }
                OnTimeChanged();
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Refreshes the time-of-day status text and the pulse indicator, re-posting itself to the
        /// UI thread when called from elsewhere. The chart field clearing runs before the core null
        /// check, so it happens even when there is no core.
        /// </summary>
        private void OnTimeChanged()
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new NoDataDelegate(OnTimeChanged));
                }
                else
                {
                    Chart_ClearPitchRollHeadingFieldsIfNecessary();
                    if (m_MainUICore == null)
                    {
                        return;
                    }
                    ITimeProvider iTimeProvider = TimeProvider;
                    if (iTimeProvider != null)
                    {
                        PCInstrumentTime pcInstrumentNow = PCInstrumentTime.Now;
                        CommonTime approxCommonTime =
                                ((ITimeConverter)iTimeProvider).GetApproximateCommonTime();
                        ETimeSource timeSource = iTimeProvider.TimeSource;
                        string sourceText = string.Empty;
                        string toolTip = string.Empty;

                        // Age of the last time-of-day pulse.
                        var result = pcInstrumentNow - m_LastTODPulseTimeUTC;
                        // MinValue means no pulse has been seen yet. The indicator is shown only
                        // for a pulse less than 2000 ms old. Example: a pulse 1400 ms ago shows
                        // the LED, and one 2100 ms ago hides it.
                        if (m_LastTODPulseTimeUTC != PCInstrumentTime.MinValue && result.TotalMilliseconds < 2000)
                        {
                            m_TODIndicator.Visible = true;
                            m_TODIndicator.LedControl.Visible = true;
                        }
                        else
                        {
                            m_TODIndicator.Visible = false;
                            m_TODIndicator.LedControl.Visible = false;
                        }

                        switch (timeSource)
                        {
                            case ETimeSource.Serial:
                                sourceText = "Serial";
                                break;
                            case ETimeSource.ExternalInterrupt:
                                sourceText = "EXT";
                                break;
                            case ETimeSource.NSH:
                                {
                                    // The same NSH source is labelled ESH on products where
                                    // IsRanger2MiniWithESH is true.
                                    sourceText = (ProductSettings.IsRanger2MiniWithESH()) ? "ESH" : "NSH";
                                    break;
                                }

                            case ETimeSource.Network:
                                sourceText = "SNTP";
                                break;

                            // Any source not listed above, including one not yet set, is labelled
                            // PC.
                            default:
                                {
                                    sourceText = "PC";
                                    break;
                                }
                        }

                        // toolTip is never assigned after being initialised empty, so both
                        // tooltips are cleared on every refresh.
                        m_TODIndicator.ToolTipText = toolTip;
                        m_TimeOfDay.ToolTipText = toolTip;
                        // Now, unify this with the 'short' version
                        m_TimeOfDay.Text = "" +
                                           approxCommonTime.ToString(
                                               "yyyy/MM/dd  HH:mm:ss")
                                           +
                                           "   (" + sourceText + ")";
                    }

                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged, so one failed refresh does not stop the next timer tick.
                WindowsEvent.Log(exc);
            }
        }





        #endregion

        #region Tool windows
        // ReSharper disable InconsistentNaming
        #region Child windows
        private void diskCleanupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The opened and closed log entries surround the modal ShowDialog, so the closed entry
            // is written only after the window shuts.
            LogUserTransaction("Disk Cleanup window opened");

            WpfDiskCleanupWindow window = GetChildWpfWindow(typeof(WpfDiskCleanupWindow)) as WpfDiskCleanupWindow;
            if (window == null)
            {
                // Initialize runs only when the window is first created. A reused window keeps its
                // earlier job file manager and owner.
                window = CreateChildWpfWindow(typeof(WpfDiskCleanupWindow)) as WpfDiskCleanupWindow;
                
                // configure and initialize the Disk Cleanup window...
                window.Initialize(m_MainUICore.SystemManagerCore.GetJobFileManager(), this);
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            // Unlike the other tools, this window is shown modally, so this handler blocks until
            // the window closes.
            window.ShowDialog();
            
            LogUserTransaction("Disk Cleanup window closed");
        }

        /// <summary>
        /// Makes the WinForms form the owner of the WPF window through its native handle, so the
        /// window stays above the form and minimises with it.
        /// </summary>
        private static void SetOwner(Form ownerForm, System.Windows.Window window)
        {
            System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(window);
            interopHelper.Owner = ownerForm.Handle;
        }
        #endregion

        /// <summary>
        /// Allow the beacon table to be opened programatically.
        /// </summary>
        public void InvokeBeaconTable()
        {
            // Passing null sender and arguments runs the same open-or-activate path as the menu
            // button.
            viewBeaconTableButton_Click(null, null);
        }

        /// <summary>
        /// Allow the beacon table New Beacon Wizard to be opened programatically.
        /// </summary>
        public void InvokeBeaconTableWithAddBeaconWizard(UID.ReferenceFrameUID suggestedParentUID)
        {
            // The table is opened first so that the lookup below finds the window and the wizard
            // has a window to run in.
            viewBeaconTableButton_Click(null, null);

            var window = GetChildWpfWindow(typeof(BeaconSetup.BeaconTableWindow)) as BeaconSetup.BeaconTableWindow;
            if (window != null)
            {
                window.InvokeBeaconWizard(suggestedParentUID);
                var guideWindow = GetGuideWindow();

                // The NewBeacon guided command is marked finished only when a guide window exists.
                guideWindow?.FinishGuidedCommand(GuidedCommand.AddBeacons);
            }
        }

        #region view comms table
        /// <summary>
        /// Launch the Comms Viewer tool
        /// </summary>
        private void viewCommsTableMenuItem_Click(object sender, EventArgs e)
        {
            // The wait cursor is set on the WPF Mouse, so it covers the WPF windows while the
            // comms window is created or found. It is set back to null at the end.
            LogUserTransaction("Comms Table Opened");
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            CommsPortWindow window = GetChildWpfWindow(typeof(CommsPortWindow)) as CommsPortWindow;
            if (window == null)
            {
                // Initialization runs only when the window is created. An existing window keeps
                // the managers it was first given.
                window = CreateChildWpfWindow(typeof(CommsPortWindow)) as CommsPortWindow;

                // Set attributes for window, including reference frame information
                window.Initialize(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this, this);
            }
            else
            {
                // A minimised window is restored, because Show and Activate alone would leave it
                // minimised.
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }
            
            window.Show();
            window.BringIntoView();
            window.Activate();

            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion

        #region View frequency chart
        private void showFrequencyChartMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Launch Frequency Chart");

            // This window needs no initialization and no wait cursor. It is only created or
            // restored, then shown.
            BeaconSetup.FrequencyChartWindow window =
                GetChildWpfWindow(typeof(BeaconSetup.FrequencyChartWindow)) as BeaconSetup.FrequencyChartWindow;

            if (window == null)
            {
                window = CreateChildWpfWindow(typeof(BeaconSetup.FrequencyChartWindow)) as BeaconSetup.FrequencyChartWindow;
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            window.Show();
            window.BringIntoView();
            window.Activate();
        }
        #endregion

        #region View the beacon table
        private void viewBeaconTableButton_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Beacon Table Opened");
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            BeaconSetup.BeaconTableWindow window =
                GetChildWpfWindow(typeof(BeaconSetup.BeaconTableWindow)) as BeaconSetup.BeaconTableWindow;

            if (window == null)
            {
                // The beacon table is subscribed to the core managers, time provider and this
                // form, and its saved settings are loaded. Both happen only on first creation, so
                // reopening the table keeps its subscriptions and layout.
                window = CreateChildWpfWindow(typeof(BeaconSetup.BeaconTableWindow)) as BeaconSetup.BeaconTableWindow;
                window.Subscribe(this, m_MainUICore.GeodesyManager, m_MainUICore.ReferenceFrameManager, m_MainUICore.ObservationManager, m_MainUICore.DeviceProviderCore, m_MainUICore.FilterManager, m_MainUICore.SchedulerCore, this, TimeProvider);
                LoadChildWpfWindowSettings(window);
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            window.Show();
            window.BringIntoView();
            window.Activate();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion


        private void GroupInterrogateMenuItem_Click(object sender, EventArgs e)
        {
            // The check runs before anything is logged or created. Without a transceiver the user
            // sees a message and no window opens.
            if (m_MainUICore.DeviceProviderCore.GetDeviceListByType<ITransceiver>().Count == 0)
            {
                MessageForm.ShowDialog(
                        "This tool requires at least one transceiver to be in the job.", MessageBoxButtons.OK, false,
                        FormStartPosition.CenterScreen, default(Point), default(Size));
                return;
            }

            LogUserTransaction("Group Interrogate Table Opened");
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            GroupModeInterrogateWindow window =
                GetChildWpfWindow(typeof(GroupModeInterrogateWindow)) as GroupModeInterrogateWindow;

            if (window == null)
            {
                window = CreateChildWpfWindow(typeof(GroupModeInterrogateWindow)) as GroupModeInterrogateWindow;
                // As with the beacon table, saved window settings are loaded only after a new
                // window is initialized.
                window.Initialize(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this);
                LoadChildWpfWindowSettings(window);
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            window.Show();
            window.BringIntoView();
            window.Activate();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #region View the array planner
        /// <summary>
        /// Required to allow the Array planner to be opened from the Device Interface GUI on double clicking.
        /// </summary>
        private void viewArrayPlannerMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Array Planner Opened");
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            WpfControls.ArrayPlanningToolWindow window =
                GetChildWpfWindow(typeof(WpfControls.ArrayPlanningToolWindow)) as
                    WpfControls.ArrayPlanningToolWindow;

            if (window == null)
            {
                window = CreateChildWpfWindow(typeof(WpfControls.ArrayPlanningToolWindow)) as WpfControls.ArrayPlanningToolWindow;
                // m_TextCurrentlySubscribedToFrameOfReference is passed by ref, so Initialize can
                // assign this form's field directly.
                window.Initialize(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, m_MainUICore.GeodesyManager, this, ref m_TextCurrentlySubscribedToFrameOfReference);
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            window.Show();
            window.BringIntoView();
            window.Activate();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion

        #region View the quick track tool
        /// <summary>
        /// Required to allow the Quick Track tool to be opened from the Device Interface GUI on double clicking.
        /// </summary>
        private void viewQuickTrackToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Quick Track Tool Opened");
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            WpfControls.QuickTrackToolWindow window =
                GetChildWpfWindow(typeof(WpfControls.QuickTrackToolWindow)) as
                    WpfControls.QuickTrackToolWindow;

            if (window == null)
            {
                // The quick track window is initialized once with the reference frame manager, the
                // device provider and this form. Later opens only restore and activate it.
                window = CreateChildWpfWindow(typeof(WpfControls.QuickTrackToolWindow)) as WpfControls.QuickTrackToolWindow;
                window.Initialize(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this);
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
            }

            window.Show();
            window.BringIntoView();
            window.Activate();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion

        #endregion
    }
}
