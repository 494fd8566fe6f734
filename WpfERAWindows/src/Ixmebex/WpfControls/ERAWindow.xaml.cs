/*
 * Shows live readings from a two-pod angle device in a table and tracks how stale each pod's data
 * is. Device and reference-frame events are queued onto the window's dispatcher. There, UpdateRow
 * subtracts per-pod calibration offsets taken from the device's reference frame, writes the angles
 * and the absolute and differential tilts, and zeroes that pod's counter. Two one-second timers
 * advance the counters, show the elapsed time and re-evaluate the warning banner. Initialize must
 * supply the interfaces before the window loads. Loaded makes the subscriptions and adds the
 * device, and Unloaded reverses both.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using System.Windows.Controls;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UI;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for ERAWindow.xaml
    /// </summary>
    public partial class ERAWindow : BaseWindow
    {
        private IReferenceFrameManager m_ReferenceFrameManager; // Required - supplied via Initialize()
        private IDeviceProvider        m_DeviceProvider;        // Required - supplied via Initialize()
        private IUserTransactionLog    m_UserTransactionLog;    // Required - supplied via Initialize()
        private ITimeProvider          m_TimeProvider;          // Required - supplied via Initialize()

        private bool m_bERADeviceSubscribedTo;      // Set to true only when we're subscribed to a known ERA device's observations
        private DeviceUID m_SubscribedERADeviceUID; // UID of the ERA device whose observations we're subscribed to

        /// <summary>
        /// Per-pod seconds since the last observation, shared by UpdateRow, which zeroes them, and
        /// the timer ticks, which add one. The large start value makes both pods read as stale,
        /// showing "OLD" and the no-data warning, until each pod reports; the first tick clamps it
        /// to 86399.
        /// </summary>
        private int m_nBlueSecondsSinceLastUpdate   = 999999999;
        private int m_nYellowSecondsSinceLastUpdate = 999999999;

        /// <summary>
        /// DispatcherTimer raises Tick on the window's dispatcher thread, so the counters and table
        /// cells are only touched on that thread, alongside the queued observation updates.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_BlueDispatcherTimer    = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer m_YellowDispatcherTimer  = new System.Windows.Threading.DispatcherTimer();

        public ERAWindow()
        {
            InitializeComponent();

            m_eAutoCloseCondition  = BaseWindow.AutoCloseWindowCondition.Never;

            this.ProductType       = ProductSettings.GetProductName();
            this.HideMinimizeButton = true;

            this.Loaded   += new RoutedEventHandler(ERAWindow_Loaded);
            this.Unloaded += new RoutedEventHandler(ERAWindow_Unloaded);

            // Both timers tick once a second, which is the unit the counters count in. They start
            // here, before Initialize, and each tick calls CheckForWarningConditions, which reads
            // m_DeviceProvider, so Initialize has to run before the first tick.
            m_BlueDispatcherTimer.Interval   = TimeSpan.FromSeconds(1);
            m_YellowDispatcherTimer.Interval = TimeSpan.FromSeconds(1);

            m_BlueDispatcherTimer.Tick      += new EventHandler(m_BlueDispatcherTimer_Tick);
            m_YellowDispatcherTimer.Tick    += new EventHandler(m_YellowDispatcherTimer_Tick);

            m_BlueDispatcherTimer.Start();
            m_YellowDispatcherTimer.Start();

            // The warning starts hidden; Loaded and every timer tick recompute it.
            m_WarningTextBlock.Visibility = Visibility.Hidden;
        }

        // Initialize required interfaces only when we're loaded and ready to display.
        public void Initialize(IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp, IUserTransactionLog log)
        {
            // Only stores references; Loaded, the timer ticks, the device handlers and the buttons
            // all read these fields, so this must be called before the window is shown.
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider        = iDP;
            m_TimeProvider          = itp;
            m_UserTransactionLog    = log;
        }

        private void m_CalibrateButton_Click(object sender, EventArgs e)
        {
            // The dialog opens only when exactly one ERA device exists; with none or several the
            // click does nothing.
            List<IDevice> iDevices = m_DeviceProvider.GetDevicesByType(typeof(ERA_DeviceUID));
            if (iDevices.Count == 1)
            {
                DeviceUID uid = iDevices[0].UID;

                // Launch the calibration window.
                CalibrateWindow window = new CalibrateWindow();
                window.Initialize(uid, m_ReferenceFrameManager, m_DeviceProvider, m_TimeProvider, m_UserTransactionLog);
                // Making this window the owner keeps the dialog above it, and ShowDialog blocks
                // until the dialog closes.
                window.Owner                 = Window.GetWindow(this);
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.ShowDialog();
            }
        }
         
        /// <summary>
        /// The flag makes adding idempotent: Loaded and a DeviceInstanceReady event can both offer
        /// the same device, but the BLUE and YELLOW rows are added and the observation subscription
        /// made only once, until TryRemove clears the flag.
        /// </summary>
        private void TryAdd_ERA_Device(DeviceUID uid)
        {
            if(m_bERADeviceSubscribedTo == false)
            {
                IDevice iDevice = m_DeviceProvider.GetDevice(uid);

                m_ERATable.AddERA_Pod(ERAType.Blue);
                m_ERATable.AddERA_Pod(ERAType.Yellow);

                // Each observation batch reaches DeviceObservationHandler, which queues the row
                // updates onto the dispatcher.
                iDevice.SubscribeTo_DeviceObservations(new BaseSuperDelegate(DeviceObservationHandler), 0);
                m_bERADeviceSubscribedTo = true;
                m_SubscribedERADeviceUID = uid;
            }
        }

        /// <summary>
        /// Removes both pod rows and clears the flag whether or not the device can still be found,
        /// so a later ready event can add it again.
        /// </summary>
        private void TryRemove_ERA_Device(DeviceUID uid)
        {
            // Remove our subscription to the device's observations.
            IDevice iDevice = m_DeviceProvider.GetDevice(uid);
            if (iDevice != null)
            {
                // Unsubscribes with a delegate built from the same handler method that TryAdd used
                // to subscribe.
                iDevice.UnSubscribeTo_DeviceObservations(new BaseSuperDelegate(DeviceObservationHandler));
            }

            m_ERATable.RemoveAllPods();
            m_bERADeviceSubscribedTo = false;
        }

        /// <summary>
        /// The close button shows only when the window is at least 600 wide and 500 high. The
        /// warning font is 9 below 350 wide, 12 below 600 and 16 otherwise. For example, a 550 x
        /// 520 window hides the close button and uses font 12 with the 80 bottom margin.
        /// </summary>
        private void BaseWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.Width < 600 || this.Height < 500)
            {
                m_CloseButton.Visibility = Visibility.Collapsed;
            }
            else if (this.Width >= 600 && this.Height >= 500)
            {
                m_CloseButton.Visibility = Visibility.Visible;
            }

            if(this.Width < 350)
            {
                m_WarningTextBlock.FontSize = 9;
            }
            else if (this.Width < 600)
            {
                m_WarningTextBlock.FontSize = 12;
            }
            else
            {
                m_WarningTextBlock.FontSize = 16;
            }

            // The 80 bottom margin matches the XAML default and leaves room below the tabs for the
            // buttons and the warning text, which sits 30 above the bottom; below 500 high the
            // tabs take almost the whole window.
            if (this.Height < 500)
            {
                m_TabControl.Margin = new Thickness(3, 3, 3, 3);
            }
            else
            {
                m_TabControl.Margin = new Thickness(3, 3, 3, 80);
            }
        }

        private void ERAWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Is there just one ERA device?
            List<IDevice> lERADevices = m_DeviceProvider.GetDevicesByType(typeof(ERA_DeviceUID));

            if (lERADevices.Count == 1)
            {
                TryAdd_ERA_Device(lERADevices[0].UID);
            }

            // Subscribing after the initial check means a device that becomes ready later still
            // comes through DeviceInstanceReadyHandler; TryAdd's flag absorbs it if it was already
            // added above.
            m_DeviceProvider.SubscribeTo_DeviceInstanceReady(new BaseSuperDelegate(DeviceInstanceReadyHandler), 0);
            m_DeviceProvider.SubscribeTo_DeviceInstanceRemoved(new BaseSuperDelegate(DeviceInstanceRemovedHandler), 0);

            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), 0);
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), 0);

            // Sets the warning straight away instead of waiting for the first timer tick.
            CheckForWarningConditions();
        }

        private void ERAWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping and detaching the timers ends the per-second updates that would otherwise
            // keep touching the table and m_DeviceProvider.
            m_BlueDispatcherTimer.Stop();
            m_YellowDispatcherTimer.Stop();

            m_BlueDispatcherTimer.Tick      -= new EventHandler(m_BlueDispatcherTimer_Tick);
            m_YellowDispatcherTimer.Tick    -= new EventHandler(m_YellowDispatcherTimer_Tick);

            // Each unsubscribe mirrors a subscribe in Loaded and is built from the same handler
            // method.
            m_DeviceProvider.UnSubscribeTo_DeviceInstanceReady(new BaseSuperDelegate(DeviceInstanceReadyHandler));
            m_DeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(new BaseSuperDelegate(DeviceInstanceRemovedHandler));

            m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
            m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameManagerChanged(new BaseSuperDelegate(ReferenceFrameManagerChangedHandler));

            // Unsubscribe to the device's observations if we're subscribed to them.
            // Only the device that was subscribed to is unsubscribed.
            if (m_bERADeviceSubscribedTo)
            {
                TryRemove_ERA_Device(m_SubscribedERADeviceUID);
            }
        }

        //------------------------------------------------------------------------------
        // Device Observation Handler

        public void DeviceObservationHandler(Object sender, IList<EventArgs> eaList)
        {
            // Each event argument is queued separately with BeginInvoke at Render priority, so the
            // handler returns at once and UpdateRow runs later on the dispatcher thread; the
            // lambda reads the captured ea rather than its own parameters.
            foreach (EventArgs ea in eaList)
            {
                // The catch covers only queuing the work; an exception thrown later inside the
                // queued action is not seen here.
                try
                {
                    Dispatcher.BeginInvoke(
                    new Action<Object, EventArgs>((s, e) =>
                    {
                        DeviceObservationEventArgs deviceObsEventArgs = ea as DeviceObservationEventArgs;
                        // Arguments of any other type are ignored, and within a batch only items
                        // that are IERAObs update the table.
                        if (deviceObsEventArgs == null) return;

                        foreach (IDataItem dataItem in deviceObsEventArgs.DeviceObservations)
                        {
                            IERAObs iERAObs = dataItem as IERAObs;
                            if (iERAObs != null)
                            {
                                this.UpdateRow(iERAObs);
                            }
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Turns one pod's observation into displayed values. It picks that pod's four offsets and
        /// subtracts them from the raw angles, writing each angle, or "?" when its Valid flag is
        /// false. Tilts are derived only when all the angles they need are valid, and at the end
        /// the pod's staleness counter is zeroed.
        /// </summary>
        private void UpdateRow(IERAObs iERAObs)
        {
            if (iERAObs == null) return;

            ERAType eType = iERAObs.Type;

            // Get Riser and Stack RFU offsets

            ReferenceFrameUID iRFU = iERAObs.SourceUID as ReferenceFrameUID;
            // The reference frame is looked up from the observation's source UID, cast to
            // ReferenceFrameUID.
            IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(iRFU) as IDeviceReferenceFrame;

            double dStackPOffset = 0;
            double dStackQOffset = 0;
            double dRiserPOffset = 0;
            double dRiserQOffset = 0;

            // Any type other than BLUE takes the YELLOW offsets.
            if (eType == ERAType.Blue)
            {
                dStackPOffset = iDRF.GetERABlueStackPOffset();
                dStackQOffset = iDRF.GetERABlueStackQOffset();
                dRiserPOffset = iDRF.GetERABlueRiserPOffset();
                dRiserQOffset = iDRF.GetERABlueRiserQOffset();
            }
            else
            {
                dStackPOffset = iDRF.GetERAYellowStackPOffset();
                dStackQOffset = iDRF.GetERAYellowStackQOffset();
                dRiserPOffset = iDRF.GetERAYellowRiserPOffset();
                dRiserQOffset = iDRF.GetERAYellowRiserQOffset();
            }

            // Angle X pairs with the Q offset and the "Q" columns, angle Y with the P offset and
            // the "P" columns; the cell names must match the ones WpfERATable uses.
            DataCellState riserXCell                 = m_ERATable.GetCell(eType, "RiserQ");
            DataCellState riserYCell                 = m_ERATable.GetCell(eType, "RiserP");
            DataCellState stackXCell                 = m_ERATable.GetCell(eType, "StackQ");
            DataCellState stackYCell                 = m_ERATable.GetCell(eType, "StackP");
            DataCellState riserAbsoluteTiltCell      = m_ERATable.GetCell(eType, "RiserTilt");
            DataCellState stackAbsoluteTiltCell      = m_ERATable.GetCell(eType, "StackTilt");
            DataCellState differentialTiltCell       = m_ERATable.GetCell(eType, "DifferentialTilt");

            // If any cell is missing, for example after the pod rows were removed, nothing is
            // written and the counter is not reset.
            if (riserXCell == null || riserYCell == null || stackXCell == null || stackYCell == null || riserAbsoluteTiltCell == null || stackAbsoluteTiltCell == null || differentialTiltCell == null)
            {
                return;
            }

            if (iERAObs.RiserAngleXValid)
            {
                // Shows the corrected value to two decimals in the current culture's format, e.g.
                // raw 1.237 with offset 0.2 shows "1.04".
                riserXCell.SetData((iERAObs.RiserAngleX - dRiserQOffset).ToString("F2"));
            }
            else
            {
                riserXCell.SetData("?");
            }

            if (iERAObs.RiserAngleYValid)
            {
                riserYCell.SetData((iERAObs.RiserAngleY - dRiserPOffset).ToString("F2"));
            }
            else
            {
                riserYCell.SetData("?");
            }

            if (iERAObs.StackAngleXValid)
            {
                stackXCell.SetData((iERAObs.StackAngleX - dStackQOffset).ToString("F2"));
            }
            else
            {
                stackXCell.SetData("?");
            }

            if (iERAObs.StackAngleYValid)
            {
                stackYCell.SetData((iERAObs.StackAngleY - dStackPOffset).ToString("F2"));
            }
            else
            {
                stackYCell.SetData("?");
            }

            //Absolute tilts.
            if(iERAObs.RiserAngleXValid && iERAObs.RiserAngleYValid)
            {
                // Tilt uses the offset-corrected X as roll and Y as pitch, so a "?" in either
                // angle cell also gives "?" here.
                double dAbsoluteTilt = CalculateTilt(iERAObs.RiserAngleX - dRiserQOffset, iERAObs.RiserAngleY - dRiserPOffset);
                riserAbsoluteTiltCell.SetData(dAbsoluteTilt.ToString("F2"));
            }
            else
            {
                riserAbsoluteTiltCell.SetData("?");
            }
            
            if(iERAObs.StackAngleXValid && iERAObs.StackAngleYValid)
            {
                double dAbsoluteTilt = CalculateTilt(iERAObs.StackAngleX - dStackQOffset, iERAObs.StackAngleY - dStackPOffset);
                stackAbsoluteTiltCell.SetData(dAbsoluteTilt.ToString("F2"));
            }
            else
            {
                stackAbsoluteTiltCell.SetData("?");
            }
            
            // Differential tilt needs all four angles; stack and riser are each passed as pitch
            // (Y) then roll (X), with the same offsets already applied.
            if(iERAObs.RiserAngleXValid && iERAObs.RiserAngleYValid && iERAObs.StackAngleXValid && iERAObs.StackAngleYValid)
            {
                double dDifferentialTilt = CalculateDifferentialTilt(iERAObs.StackAngleY - dStackPOffset, iERAObs.StackAngleX - dStackQOffset, iERAObs.RiserAngleY - dRiserPOffset, iERAObs.RiserAngleX - dRiserQOffset);
                differentialTiltCell.SetData(dDifferentialTilt.ToString("F2"));
            }
            else
            {
                differentialTiltCell.SetData("?");
            }
            

            // Reset the seconds since last update so we can show how long it's been since we last updated.
            if (eType == ERAType.Blue)
            {
                // Zeroing here means the next tick shows 00:00:01 and, once both pods are within 5
                // seconds, the no-data warning clears.
                m_nBlueSecondsSinceLastUpdate = 0;
            }
            else
            {
                m_nYellowSecondsSinceLastUpdate = 0;
            }
        }

        private void m_BlueDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Increment comes before display and the clamp after it. From the initial 999999999,
            // the first tick shows "OLD" for 1000000000 and then drops the counter to 86399. After
            // that it cycles between 86400 shown and 86399 stored, still "OLD".
            m_nBlueSecondsSinceLastUpdate++;
            SetTimeSinceLastUpdate(ERAType.Blue, m_nBlueSecondsSinceLastUpdate);

            // set a ceiling. We don't want to overflow our count.
            if (m_nBlueSecondsSinceLastUpdate > 86399)
            {
                m_nBlueSecondsSinceLastUpdate = 86399;
            }

            // Runs every second per timer, so the banner reacts within a second of a pod going
            // quiet or a device being added or removed.
            CheckForWarningConditions();
        }

        private void m_YellowDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Same sequence as the blue tick, for the YELLOW row.
            m_nYellowSecondsSinceLastUpdate++;
            SetTimeSinceLastUpdate(ERAType.Yellow, m_nYellowSecondsSinceLastUpdate);

            // set a ceiling. We don't want to overflow our count.
            if (m_nYellowSecondsSinceLastUpdate > 86399)
            {
                m_nYellowSecondsSinceLastUpdate = 86399;
            }

            CheckForWarningConditions();
        }

        /// <summary>
        /// Formats the elapsed time for the pod's LastUpdateTime cell: below six hours (21600 s) as
        /// hh:mm:ss in SteelBlue, otherwise "OLD" in red. For example, 3725 gives "01:03:45" and
        /// 21600 gives "OLD".
        /// </summary>
        private void SetTimeSinceLastUpdate(ERAType ERAtype, int nSecondsSinceLastUpdate)
        {
            string sTimeSinceLastUpdate = "OLD";
            Color  cTextColor           = Colors.Red;

            // only display the little timer if we are less than 6 hours old. Otherwise, just say OLD.
            if (nSecondsSinceLastUpdate < (60 * 60 * 6))
            {
                TimeSpan ts = TimeSpan.FromSeconds(nSecondsSinceLastUpdate);
                sTimeSinceLastUpdate = ts.ToString(@"hh\:mm\:ss");  // Show hours, minutes, and seconds in hh:mm:ss format

                cTextColor = Colors.SteelBlue;
            }

            // When the lookup yields null, as before the pod rows exist, nothing is written.
            DataCellState timeCell = m_ERATable.GetCell(ERAtype, "LastUpdateTime");

            if(timeCell != null)
            {
                timeCell.SetData(cTextColor, sTimeSinceLastUpdate);
            }
        }



        /// <summary>
        /// Tilt is the angle between the vertical and a unit vector whose horizontal parts are the
        /// sines of roll and pitch and whose vertical part is sqrt(1 - x² - y²). For roll 3 and
        /// pitch 4: x 0.0523, y 0.0698, dxy 0.00761, dz 0.99619, tilt about 5.00 degrees.
        /// </summary>
        double CalculateTilt(double dRollDegrees, double dPitchDegrees)
        {
            double dTiltAngle = Double.NaN;

            try
            {
                double dHyp = Math.Sqrt(((dRollDegrees * dRollDegrees) + (dPitchDegrees * dPitchDegrees)));

                double dx = Math.Sin(dRollDegrees * Math.PI / 180);
                double dy = Math.Sin(dPitchDegrees * Math.PI / 180);

                double dxy = (dx * dx) + (dy * dy);

                double dz = 0;

                // When the squared sines exceed 1, e.g. roll and pitch both 60 giving 0.75 + 0.75
                // = 1.5, no unit vector fits, so the vertical part is taken as 0 and the tilt
                // comes out as 90.
                if (dxy > 1.0)
                {
                    dz = 0;
                }
                else
                {
                    dz = Math.Sqrt(1 - dxy);
                }

                // This is giving us tilt angle (between normal vector and z) I.E. 90 - elevation angle
                dTiltAngle = (180 * Math.Acos(dz)) / Math.PI;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
                dTiltAngle = Double.NaN;
            }

            return dTiltAngle;
        }


        /// <summary>
        /// Gives the angle between the riser and stack direction vectors. Each has x = sin(roll), y
        /// = -sin(pitch) and z = sqrt(1 - x² - y²). temp2 is their dot product, the cosine of the
        /// angle between them, and acos turns it into degrees. It returns 0 when a guard fails and
        /// NaN only when an exception is caught.
        /// </summary>
        double CalculateDifferentialTilt(double dStackPitch, double dStackRoll, double dRiserPitch, double dRiserRoll)
        {
            double dTiltAngle = 0;

            try
            {
                double fPitch1 = Math.Sin(DegToRad(dRiserRoll));
                double fRoll1 = -Math.Sin(DegToRad(dRiserPitch));

                double fPitch2 = Math.Sin(DegToRad(dStackRoll));
                double fRoll2 = -Math.Sin(DegToRad(dStackPitch));

                // Guard against angle outside range
                if ((fPitch1 >= -1.0) && (fPitch1 <= 1.0)
                  && (fPitch2 >= -1.0) && (fPitch2 <= 1.0)
                  && (fRoll1 >= -1.0) && (fRoll1 <= 1.0)
                  && (fRoll2 >= -1.0) && (fRoll2 <= 1.0))
                {
                    // ----------------
                    // First calculate the differential tilt

                    double temp1 = Math.Abs((1.0 - fPitch2 * fPitch2 - fRoll2 * fRoll2) *
                                    (1.0 - fPitch1 * fPitch1 - fRoll1 * fRoll1));

                    // With both z parts taken as positive, the square root of temp1 is z1·z2, so
                    // temp2 is the full dot product. For example, riser all zero and stack roll 5,
                    // pitch 0: fPitch2 0.0872, temp1 0.9924, temp2 0.99619, result about 5.00
                    // degrees.
                    double temp2 = fPitch2 * fPitch1 + fRoll2 * fRoll1 + Math.Sqrt(temp1);

                    // Rounding can push temp2 slightly past 1 for nearly identical vectors, where
                    // Acos would give NaN; those cases report 0 instead.
                    if ((temp2 >= -1.0) && (temp2 <= 1.0))
                    {
                        dTiltAngle = RadToDeg(Math.Acos(temp2));
                    }
                    else
                    {
                        dTiltAngle = 0;
                    }
                }
                else
                {
                    // Sines always lie in [-1, 1], so this branch is reached only when an input is
                    // NaN or infinite, which makes a sine NaN and every comparison false.
                    dTiltAngle = 0;
                }

            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
                dTiltAngle = Double.NaN;
            }

            return dTiltAngle;

        }

        protected double DegToRad(double degrees)
        {
            // converts degrees to rads
            return ((degrees * Math.PI) / 180.0);
        }

        protected double RadToDeg(double radians)
        {
            // convert radians to degrees
            return (180.0 * radians / Math.PI);
        }

        //------------------------------------------------------------------------------
        // Device Instance Ready Handler
        //
        public void DeviceInstanceReadyHandler(Object sender, IList<EventArgs> eaList)
        {
            // Same queuing as DeviceObservationHandler: each argument becomes its own
            // Render-priority dispatcher item.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Dispatcher.BeginInvoke(
                    new Action<Object, EventArgs>((s, e) =>
                    {
                        DeviceInstanceReadyEventArgs diReadyEventArgs = ea as DeviceInstanceReadyEventArgs;
                        if (diReadyEventArgs == null) return;

                        // Only ERA device UIDs matter here; TryAdd ignores the event if a device
                        // is already subscribed, and the warning is refreshed at once rather than
                        // on the next tick.
                        if (diReadyEventArgs.InstanceUID is ERA_DeviceUID)
                        {
                            TryAdd_ERA_Device(diReadyEventArgs.InstanceUID);
                            CheckForWarningConditions();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        //------------------------------------------------------------------------------
        // Device Instance Removed Handler
        //
        public void DeviceInstanceRemovedHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Dispatcher.BeginInvoke(
                    new Action<Object, EventArgs>((s, e) =>
                    {
                        DeviceInstanceRemovedEventArgs diReadyRemovedArgs = ea as DeviceInstanceRemovedEventArgs;
                        if (diReadyRemovedArgs == null) return;

                        // Removing the subscribed ERA device clears both pod rows and the flag; the warning
                        // recomputes at once and shows the no-device text if none remain.
                        if (diReadyRemovedArgs.UID is ERA_DeviceUID)
                        {
                            if (m_bERADeviceSubscribedTo && diReadyRemovedArgs.UID.Equals(m_SubscribedERADeviceUID))
                            {
                                TryRemove_ERA_Device(diReadyRemovedArgs.UID);
                            }
                            CheckForWarningConditions();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        //------------------------------------------------------------------------------
        // Reference Frame Event Handler

        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            // Offsets are read from the reference frame on every UpdateRow call, so changed
            // calibration takes effect with each pod's next observation.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Dispatcher.BeginInvoke(
                    new Action<Object, EventArgs>((s, e) =>
                    {
                        ReferenceFrameChangedEventArgs rfChangedEventArgs = ea as ReferenceFrameChangedEventArgs;
                        if (rfChangedEventArgs == null) return;
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        //------------------------------------------------------------------------------
        // Reference Frame Manager Event Handler

        public void ReferenceFrameManagerChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Dispatcher.BeginInvoke(
                    new Action<Object, EventArgs>((s, e) =>
                    {
                        ReferenceFrameManagerChangedEventArgs rfmChangedEventArgs = ea as ReferenceFrameManagerChangedEventArgs;
                        if (rfmChangedEventArgs == null) return;
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }


        /// <summary>
        /// The missing-device message outranks the no-data message. The no-data message shows when
        /// either pod has gone more than 5 seconds without an observation, and the banner hides
        /// only when both have reported within 5 seconds. E.g. blue at 2 and yellow at 6 shows "No
        /// ERA data received."
        /// </summary>
        private void CheckForWarningConditions()
        {
            // Do we have an ERA device added to the job? If not, warn the user.
            if (m_DeviceProvider.GetDevicesByType(typeof(ERA_DeviceUID)).Count == 0)
            {
                m_WarningTextBlock.Visibility = Visibility.Visible;
                m_WarningTextBlock.Text = "You must add an ERA device to the job.";
                m_WarningTextBlock.Foreground = System.Windows.Media.Brushes.Orange;
            }
            else if(m_nBlueSecondsSinceLastUpdate > 5 || m_nYellowSecondsSinceLastUpdate > 5)
            {
                m_WarningTextBlock.Visibility = Visibility.Visible;
                m_WarningTextBlock.Text = "No ERA data received.";
                m_WarningTextBlock.Foreground = System.Windows.Media.Brushes.Orange;
            }
            else
            {
                m_WarningTextBlock.Visibility = Visibility.Hidden;
            }
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_ConfigureButton_Click(object sender, EventArgs e)
        {
            // Opens the configuration dialog modally with the shared reference frame manager;
            // unlike the calibration dialog it is given no owner here.
            ConfigureWindow configWindow = new ConfigureWindow();

            configWindow.ReferenceFrameManager = m_ReferenceFrameManager;

            bool bOK = configWindow.ShowDialog().Value;
        }
    }
}
