/*
 * Lets an operator calibrate ERA stack and riser angle offsets for the blue and yellow sides and
 * save them to the device's reference frame. On load it subscribes to the ERA device's
 * observations and fills eight numeric boxes from the current offsets, and on unload it
 * unsubscribes. A calibrate click opens a modal ProgressWindow. While that window is open, the
 * observation handler appends samples to that side's list, gated by a flag and by the list being
 * non-null. When the timer completes, the samples are averaged into the side's four boxes and the
 * boxes are marked user-modified, so OK becomes enabled and OK writes only modified offsets back.
 */
using System;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using System.Collections.Generic;
using System.Windows;
using Ixmebex.UI;
using Ixmebex.Time;

namespace Ixmebex.WpfControls
{
    public partial class CalibrateWindow : Ixmebex.UIControls.BaseWindow
    {

        #region Private Member Variables

        private IReferenceFrameManager m_ReferenceFrameManager;
        private IDeviceProvider m_DeviceProvider;
        private IUserTransactionLog m_UserTransactionLog;
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Identifies both the device whose observations are collected and the reference frame
        /// whose offsets are read and written; the same UID is used for both lookups.
        /// </summary>
        private DeviceUID m_ERADeviceUID;

        /// <summary>
        /// Per-side collection gates read by the queued observation action when it runs. Each is
        /// set true just before its progress window opens and cleared on every exit from the click
        /// handler, so only observations processed while that side's progress window is open are
        /// kept.
        /// </summary>
        private bool m_bCalibratingYellow;
        private bool m_bCalibratingBlue;
        /// <summary>
        /// Created fresh for each calibration and set to null afterwards, and a null list also
        /// stops the observation handler from adding. The list object itself is the lock shared by
        /// the handler and CalculateAverage.
        /// </summary>
        private List<StackRiserData> m_YellowCalibrationData;
        private List<StackRiserData> m_BlueCalibrationData;
        /// <summary>
        /// Length of the sampling window handed to ProgressWindow; with its 0.5 s tick, 25 s makes
        /// the bar reach 100% on the 51st tick.
        /// </summary>
        private int m_CalibrationTimeSeconds = 25;

        /// <summary>
        /// Refers to a progress window only while one calibrate click is in progress; it is cleared
        /// when that click handler finishes.
        /// </summary>
        private ProgressWindow m_ProgressWindow;

        #endregion

        # region Constructors

        public CalibrateWindow()
        {
            InitializeComponent();

            m_eAutoCloseCondition = Ixmebex.UIControls.BaseWindow.AutoCloseWindowCondition.OnUnload;
            
            this.ProductType = Ixmebex.ProductSettings.GetProductName();

            // Hide the minimize and max buttons
            HideMinimizeButton = true;
            HideMaximizeButton = true;

            Loaded += new RoutedEventHandler(CalibrateWindow_Loaded);
            Unloaded += new RoutedEventHandler(CalibrateWindow_Unloaded);

            // make the cancel button the default...
            m_OKButton.IsEnabled = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the collaborators. It must run before the window is shown, because
        /// CalibrateWindow_Loaded immediately dereferences the device provider and the reference
        /// frame manager.
        /// </summary>
        public void Initialize(DeviceUID eraDeviceUID, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp, IUserTransactionLog log)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_TimeProvider = itp;
            m_UserTransactionLog = log;

            m_ERADeviceUID = eraDeviceUID;
        }

        #endregion

        #region Private Methods

        #region Window Event Handlers

        /// <summary>
        /// Fires when we load the window, hook up the display for the window
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void CalibrateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // subscribe to era observations
            // what device are we supposed to subscribe to?
            var device = m_DeviceProvider.GetDevice(m_ERADeviceUID);
            // When no device is found nothing is subscribed and the boxes keep their defaults, but
            // OK can still save any boxes the user edits.
            if (device != null)
            {
                // The same handler method is passed to UnSubscribeTo_DeviceObservations when the
                // window unloads.
                device.SubscribeTo_DeviceObservations(DeviceObservationHandler, 0L);

                // The as-cast yields null when the frame is not an IDeviceReferenceFrame, in which
                // case the current offsets are simply not shown.
                var deviceReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(m_ERADeviceUID) as IDeviceReferenceFrame;
                if (deviceReferenceFrame != null)
                {
                    m_BlueStackPNumericBox.Value = deviceReferenceFrame.GetERABlueStackPOffset();
                    m_BlueStackQNumericBox.Value = deviceReferenceFrame.GetERABlueStackQOffset();
                    m_BlueRiserPNumericBox.Value = deviceReferenceFrame.GetERABlueRiserPOffset();
                    m_BlueRiserQNumericBox.Value = deviceReferenceFrame.GetERABlueRiserQOffset();
                    m_YellowStackPNumericBox.Value = deviceReferenceFrame.GetERAYellowStackPOffset();
                    m_YellowStackQNumericBox.Value = deviceReferenceFrame.GetERAYellowStackQOffset();
                    m_YellowRiserPNumericBox.Value = deviceReferenceFrame.GetERAYellowRiserPOffset();
                    m_YellowRiserQNumericBox.Value = deviceReferenceFrame.GetERAYellowRiserQOffset();
                }
            }
        }

        /// <summary>
        /// Fires when we unload the window, unhook from the device
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void CalibrateWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Looks the device up again by UID, and unsubscribes only when that lookup succeeds.
            var device = m_DeviceProvider.GetDevice(m_ERADeviceUID);
            if (device != null)
                device.UnSubscribeTo_DeviceObservations(DeviceObservationHandler);
        }

        /// <summary>
        /// Fires when this button is clicked
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void m_CalibrateBlueButton_Click(object sender, EventArgs e)
        {
            // A new list per click discards samples from any earlier run. It is created before the
            // flag is set, so a queued observation action never sees the flag on with a null list.
            m_BlueCalibrationData = new List<StackRiserData>();

            m_bCalibratingBlue = true;
            // Both calibrate buttons are disabled so the two sides never collect at the same time
            // and m_ProgressWindow is not replaced mid-run.
            m_CalibrateBlueButton.IsEnabled = false;
            m_CalibrateYellowButton.IsEnabled = false;

            // show progress window
            m_ProgressWindow = new ProgressWindow();
            m_ProgressWindow.TotalDiscoveryTimeSeconds = m_CalibrationTimeSeconds;
            m_ProgressWindow.Description = "Calibrating Blue ERA...";
            m_ProgressWindow.Owner = Window.GetWindow(this);
            m_ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ShowDialog blocks here but keeps the dispatcher pumping, so the actions queued by
            // DeviceObservationHandler run and fill m_BlueCalibrationData during the wait. It
            // returns true only when ProgressWindow's timer reaches 100%; closing that window
            // early gives a non-true result and the averages are not applied.
            if (m_ProgressWindow.ShowDialog() == true)
            {
                // Turns collection off before averaging, so no further samples are added to the
                // list being summed.
                m_bCalibratingBlue = false;

                // if the user didnt cancel, start applying the calculated values
                StackRiserData riserAngles = CalculateAverage(m_BlueCalibrationData);

                // Each of stack and riser is a P/Q pair, with P taken from the Y angle and Q from
                // the X angle as built in DeviceObservationHandler. If no samples arrived, all
                // four boxes become 0.
                m_BlueStackPNumericBox.Value = riserAngles.Stack.P;
                m_BlueStackQNumericBox.Value = riserAngles.Stack.Q;
                m_BlueRiserPNumericBox.Value = riserAngles.Riser.P;
                m_BlueRiserQNumericBox.Value = riserAngles.Riser.Q;

                // spoof user modification for ok button enabling...
                m_BlueStackPNumericBox.UserModified = true;
                // Marking the boxes as user-modified is what makes m_OKButton_Click write them
                // back; without it the averages would only be displayed.
                m_BlueStackQNumericBox.UserModified = true;
                m_BlueRiserPNumericBox.UserModified = true;
                m_BlueRiserQNumericBox.UserModified = true;

                // calls m_NumericBox_UnitAwareControlChangeEvent for us
                m_NumericBox_UnitAwareControlChangeEvent(null, null);
            }

            // Reached on both the completed and the cancelled path, so collection is always
            // switched off and both buttons are re-enabled afterwards.
            m_bCalibratingBlue = false;

            // re-enable controls
            m_CalibrateBlueButton.IsEnabled = true;
            m_CalibrateYellowButton.IsEnabled = true;

            // clear the calibration data
            m_BlueCalibrationData = null;
            m_ProgressWindow = null;
        }

        /// <summary>
        /// Fires when this button is clicked
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void m_CalibrateYellowButton_Click(object sender, EventArgs e)
        {
            // Follows the blue handler step for step, using the yellow list, flag, description and
            // boxes instead.
            m_YellowCalibrationData = new List<StackRiserData>();

            m_bCalibratingYellow = true;
            m_CalibrateBlueButton.IsEnabled = false;
            m_CalibrateYellowButton.IsEnabled = false;

            // show progress window
            m_ProgressWindow = new ProgressWindow();
            m_ProgressWindow.TotalDiscoveryTimeSeconds = m_CalibrationTimeSeconds;
            m_ProgressWindow.Description = "Calibrating Yellow ERA...";
            m_ProgressWindow.Owner = Window.GetWindow(this);
            m_ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Returns true only when the timer completes; an early close leaves the yellow boxes
            // as they were.
            if (m_ProgressWindow.ShowDialog() == true)
            {
                m_bCalibratingYellow = false;

                // if the user didnt cancel, start applying the calculated values
                StackRiserData riserAngles = CalculateAverage(m_YellowCalibrationData);

                m_YellowStackPNumericBox.Value = riserAngles.Stack.P;
                m_YellowStackQNumericBox.Value = riserAngles.Stack.Q;
                m_YellowRiserPNumericBox.Value = riserAngles.Riser.P;
                m_YellowRiserQNumericBox.Value = riserAngles.Riser.Q;

                // spoof user modification for ok button enabling...
                m_YellowStackPNumericBox.UserModified = true;
                m_YellowStackQNumericBox.UserModified = true;
                m_YellowRiserPNumericBox.UserModified = true;
                m_YellowRiserQNumericBox.UserModified = true;

                // calls m_NumericBox_UnitAwareControlChangeEvent for us
                m_NumericBox_UnitAwareControlChangeEvent(null, null);
            }

            m_bCalibratingYellow = false;

            // re-enable controls
            m_CalibrateBlueButton.IsEnabled = true;
            m_CalibrateYellowButton.IsEnabled = true;

            // clear the calibration data
            m_YellowCalibrationData = null;
            m_ProgressWindow = null;
        }

        /// <summary>
        /// Get the average of a StackRiserData list
        /// </summary>
        /// <param name="calibrationData">the stored calibration data</param>
        /// <returns>the average</returns>
        private StackRiserData CalculateAverage(List<StackRiserData> calibrationData)
        {
            // calculate the average values
            StackRiserData riserAngles = new StackRiserData(0.0, 0.0, 0.0, 0.0);
            // Locks the same list object that the observation handler locks when appending, so the
            // sums and the count come from one consistent set of samples.
            lock (calibrationData)
            {
                // An empty list skips the division, so the result is all zeros rather than NaN
                // from 0/0.
                if (calibrationData.Count > 0)
                {
                    // Sums each of the four angles into the fresh result object. For example,
                    // stack P samples 1.0, 2.0 and 6.0 sum to 9.0, and dividing by Count 3 gives
                    // 3.0.
                    for (int i = 0; i < calibrationData.Count; i++)
                    {
                        StackRiserData angles = calibrationData[i];
                        riserAngles.Riser.P += angles.Riser.P;
                        riserAngles.Riser.Q += angles.Riser.Q;
                        riserAngles.Stack.P += angles.Stack.P;
                        riserAngles.Stack.Q += angles.Stack.Q;
                    }

                    // divide the collected values by the number of values to get the mean
                    riserAngles.Riser.P /= (double)calibrationData.Count;
                    riserAngles.Riser.Q /= (double)calibrationData.Count;
                    riserAngles.Stack.P /= (double)calibrationData.Count;
                    riserAngles.Stack.Q /= (double)calibrationData.Count;
                }
            }

            return riserAngles;
        }

        #endregion

        #region Observations Received

        /// <summary>
        ///     Event handler for device observations
        /// </summary>
        /// <param name="sender">The object from which the event originates.</param>
        /// <param name="eaList">The list of observation event arguments.</param>
        public void DeviceObservationHandler(object sender, IList<EventArgs> eaList)
        {
            // Each event argument is queued separately onto this window's dispatcher at Render
            // priority, so the flags and lists are read and changed on the window's thread,
            // whatever thread calls this method.
            foreach (EventArgs eOb in eaList)
            {
                // The try covers only the queuing call; an exception thrown inside the lambda
                // occurs later on the dispatcher and is not caught here.
                try
                {
                    base.Dispatcher.BeginInvoke(
                    new Action<object, EventArgs>(
                        (s, e) =>
                        {
                            // Reads the captured eOb rather than the lambda's e parameter; both
                            // are the same object, because eOb is also passed as the invoke
                            // argument.
                            DeviceObservationEventArgs doEa = eOb as DeviceObservationEventArgs;

                            if (doEa == null)
                                return;

                            foreach (IDataItem item in doEa.DeviceObservations)
                            {
                                IERAObs era = item as IERAObs;

                                // if cast is not good, may not be IERAObs...
                                if (era == null)
                                    continue;

                                // The gates below are tested when this action runs, not when it
                                // was queued, so an observation queued just before a calibrate
                                // click can still count toward that run.
                                double stackAngleX = era.StackAngleX;
                                double stackAngleY = era.StackAngleY;
                                double riserAngleX = era.RiserAngleX;
                                double riserAngleY = era.RiserAngleY;
                                // The argument order maps the Y angles to P and the X angles to Q
                                // for both stack and riser.
                                StackRiserData data = new StackRiserData(stackAngleY, stackAngleX, riserAngleY, riserAngleX);

                                // do we want blue ERA
                                if (era.Type == ERAType.Blue && m_BlueCalibrationData != null && m_bCalibratingBlue == true)
                                {
                                    // lock the calibration data
                                    lock (m_BlueCalibrationData)
                                        m_BlueCalibrationData.Add(data);
                                }

                                // do we want yellow ERA
                                if (era.Type == ERAType.Yellow && m_YellowCalibrationData != null && m_bCalibratingYellow == true)
                                {
                                    // lock the calibration data
                                    lock (m_YellowCalibrationData)
                                        m_YellowCalibrationData.Add(data);
                                }
                            }
                        }), System.Windows.Threading.DispatcherPriority.Render, sender, eOb);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
            }
        }

        #endregion

        #region OK/Cancel

        /// <summary>
        /// Applies calibration offsets and then closes the window
        /// </summary>
        /// <param name="sender">object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // get the underlying device and configure the reference frame
            IDeviceReferenceFrame deviceFrame = m_ReferenceFrameManager.GetReferenceFrame(m_ERADeviceUID) as IDeviceReferenceFrame;
            // If the reference frame cannot be found nothing is saved, yet the dialog still closes
            // with a true result.
            if (deviceFrame != null)
            {
                // only care if the control is user modified
                if (m_BlueStackPNumericBox.UserModified == true)
                    deviceFrame.SetERABlueStackPOffset(m_BlueStackPNumericBox.Value);

                if (m_BlueStackQNumericBox.UserModified == true)
                    deviceFrame.SetERABlueStackQOffset(m_BlueStackQNumericBox.Value);

                if (m_BlueRiserPNumericBox.UserModified == true)
                    deviceFrame.SetERABlueRiserPOffset(m_BlueRiserPNumericBox.Value);

                if (m_BlueRiserQNumericBox.UserModified == true)
                    deviceFrame.SetERABlueRiserQOffset(m_BlueRiserQNumericBox.Value);

                if (m_YellowStackPNumericBox.UserModified == true)
                    deviceFrame.SetERAYellowStackPOffset(m_YellowStackPNumericBox.Value);

                if (m_YellowStackQNumericBox.UserModified == true)
                    deviceFrame.SetERAYellowStackQOffset(m_YellowStackQNumericBox.Value);

                if (m_YellowRiserPNumericBox.UserModified == true)
                    deviceFrame.SetERAYellowRiserPOffset(m_YellowRiserPNumericBox.Value);

                if (m_YellowRiserQNumericBox.UserModified == true)
                    deviceFrame.SetERAYellowRiserQOffset(m_YellowRiserQNumericBox.Value);
            }

            // Set whether or not any offsets were written, so callers see true for every OK click.
            DialogResult = true;
        }

        /// <summary>
        /// Rejects calibration offsets and closes the window
        /// </summary>
        /// <param name="sender">object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region OK Button Enabling

        /// <summary>
        /// Every time a user modifies a field, enable the OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void m_NumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // sender and args are never read, which is why the calibrate handlers can call this
            // with nulls. OK stays enabled while any of the eight boxes is flagged, and nothing in
            // this class ever clears a flag.
            if (m_BlueStackPNumericBox.UserModified == true || m_BlueStackQNumericBox.UserModified == true ||
               m_BlueRiserPNumericBox.UserModified == true || m_BlueRiserQNumericBox.UserModified == true ||
               m_YellowStackPNumericBox.UserModified == true || m_YellowStackQNumericBox.UserModified == true ||
               m_YellowRiserPNumericBox.UserModified == true || m_YellowRiserQNumericBox.UserModified == true)
            {
                m_OKButton.IsEnabled = true;
            }
            else
            {
                m_OKButton.IsEnabled = false;
            }
        }

        #endregion

        #endregion
    }

    #region Helper Classes

    /// <summary>
    /// Class that stores P and Q data for ERA
    /// </summary>
    public class ERAData
    {
        /// <summary>
        /// Public mutable fields; CalculateAverage accumulates sums into them and then divides them
        /// in place.
        /// </summary>
        public double P;
        public double Q;

        public ERAData(double p, double q)
        {
            P = p;
            Q = q;
        }
    }

    /// <summary>
    /// Class that stores Stack and Riser P and Q data
    /// </summary>
    public class StackRiserData
    {
        /// <summary>
        /// Each instance owns its own two ERAData objects, so summing into the result never alters
        /// a stored sample.
        /// </summary>
        public ERAData Stack;
        public ERAData Riser;

        public StackRiserData(double stackP, double stackQ, double riserP, double riserQ)
        {
            Stack = new ERAData(stackP, stackQ);
            Riser = new ERAData(riserP, riserQ);
        }
    }

    #endregion
}
