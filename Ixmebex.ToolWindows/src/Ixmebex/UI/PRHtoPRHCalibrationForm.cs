/*
 * Drives an attitude and heading calibration run from a Windows Forms window. The user picks a
 * device to calibrate and one or two reference devices from three filtered combo boxes, and
 * CheckComboSelections validates the combination and hands it to PRHtoPRHCalibrationTool through
 * SubscribeDevices. Start begins a timed recording and creates a CSV log file. The tool then
 * pushes live samples to ReceiveCalibrationData, which fills the numeric boxes and the stacked
 * pitch, roll and heading plot, and pushes state changes to ReceiveCalibrationState. When
 * acquisition completes, the observations are appended to the CSV file and a background task runs
 * ResultCalculator; on success the negated corrections are offered to the user and, if accepted,
 * written to the device properties or to the calibrating reference frame, with every callback
 * re-posted to the UI thread before it touches a control.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.UIControls;
using Ixmebex.Colours;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Types;
using System.Threading;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.INS.Interface;
using System.Drawing;
using System.Text.RegularExpressions;
using System.IO;
using Ixmebex.UI.Helpers;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UID;

namespace Ixmebex.UI
{
    public partial class PRHtoPRHCalibrationForm : PrintableForm
    {
        /// <summary>
        /// Set only while the modal progress and cancel dialog is shown for a large run.
        /// CloseCancelCalibrationForm and UpdateProgressHandler test it for null, so it must be
        /// cleared whenever that dialog goes away.
        /// </summary>
        private CancelCalibrationForm m_CancelCalibrationForm;

        /// <summary>
        /// Snapshots of the three combo selections, taken by CheckComboSelections. The calibrating
        /// one is read again when acquisition completes, to find the device that is handed to the
        /// calculation task.
        /// </summary>
        private IReferenceFrame m_SelectedReferencePitchRollHeadingRF;
        private IReferenceFrame m_SelectedReferenceHeadingRF;
        private IReferenceFrame m_SelectedCalibratingPitchRollHeadingRF;

        /// <summary>
        /// Plot channels created once by InitialisePlotControls. Each reference channel shares its
        /// Y axis with the matching calibrating channel, so both traces of one quantity are drawn
        /// on the same scale.
        /// </summary>
        private PlotChannelTrace m_ReferencePitchChannel;
        private PlotChannelTrace m_ReferenceRollChannel;
        private PlotChannelTrace m_ReferenceHeadingChannel;
        private PlotChannelTrace m_CalibratingPitchChannel;
        private PlotChannelTrace m_CalibratingRollChannel;
        private PlotChannelTrace m_CalibratingHeadingChannel;

        private IReferenceFrameManager m_ReferenceFrameManager;
        private IDeviceProvider m_DeviceProvider;
        private ILoggerCore m_Logger;
        private ITimeProvider m_TimeProvider;
        private IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Corrections from the last successful processing result, stored already negated. Any of
        /// them may be NaN, which PromptToSaveCorrections treats as a failed calibration.
        /// </summary>
        private double m_dCorrectedPitch;
        private double m_dCorrectedRoll;
        private double m_dCorrectedHeading;

        private PRHtoPRHCalibrationTool m_PRHtoPRHCalibrationTool;
        /// <summary>
        /// True only when CheckComboSelections accepted a Reference 1 with pitch and roll only
        /// together with a heading Reference 2. It decides whether the second reference is passed
        /// to the tool and whether its name appears in the transaction log messages.
        /// </summary>
        private bool m_bUsingSecondReferenceDevice;

        /// <summary>
        /// Tick table read by xAxis_BoundsChanged. Each entry pairs a visible time span in seconds
        /// with a tick label format and a list of major and minor division choices, ordered from
        /// most to fewest major divisions. Entries of one day and longer switch the labels to
        /// include the date.
        /// </summary>
        private static IntervalInfo[] m_IntervalInfo =
        {
            new IntervalInfo( 10,     "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(5, 2),    new MMG(2, 5),    new MMG(1, 5)   }),
            new IntervalInfo( 20,     "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(4, 5),    new MMG(2, 5),    new MMG(1, 4)   }),
            new IntervalInfo( 30,     "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(6, 5),    new MMG(5, 6),    new MMG(3, 5),  new MMG(2, 3),  new MMG(1, 6)  }),
            new IntervalInfo( 60,     "HH:mm:ss",     new MMG[] { new MMG(12, 1),   new MMG(6, 5),    new MMG(4, 3),    new MMG(3, 4),  new MMG(2, 6),  new MMG(1, 6)  }),
            new IntervalInfo( 120,    "HH:mm:ss",     new MMG[] { new MMG(12, 1),   new MMG(8, 3),    new MMG(4, 6),    new MMG(2, 4),  new MMG(1, 2)   }),
            new IntervalInfo( 300,    "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(5, 4),    new MMG(1, 5)   }),
            new IntervalInfo( 600,    "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(5, 2),    new MMG(2, 5),    new MMG(1, 5)   }),
            new IntervalInfo( 1200,   "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(4, 5),    new MMG(2, 5),    new MMG(1, 4)   }),
            new IntervalInfo( 1800,   "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(6, 5),    new MMG(5, 6),    new MMG(3, 5),  new MMG(2, 3),  new MMG(1, 6)  }),
            new IntervalInfo( 3600,   "HH:mm:ss",     new MMG[] { new MMG(12, 1),   new MMG(6, 5),    new MMG(4, 3),    new MMG(3, 4),  new MMG(2, 6),  new MMG(1, 6)  }),
            new IntervalInfo( 7200,   "HH:mm:ss",     new MMG[] { new MMG(12, 1),   new MMG(8, 3),    new MMG(4, 6),    new MMG(2, 4),  new MMG(1, 2)   }),
            new IntervalInfo( 18000,  "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(5, 4),    new MMG(1, 5)   }),
            new IntervalInfo( 36000,  "HH:mm:ss",     new MMG[] { new MMG(10, 1),   new MMG(5, 2),    new MMG(2, 5),    new MMG(1, 5)   }),

            new IntervalInfo( 86400,  "dd/MM,HH:mm",  new MMG[] { new MMG(12, 2),   new MMG(6, 4),    new MMG(4, 6),    new MMG(3, 8),  new MMG(2, 6),  new MMG(1, 4)  }),
            new IntervalInfo( 172800, "dd/MM,HH:mm",  new MMG[] { new MMG(12, 4),   new MMG(8, 3),    new MMG(6, 8),    new MMG(4, 6),  new MMG(3, 4),  new MMG(2, 6),  new MMG(1, 6)  }),
            new IntervalInfo( 604800, "dd/MM,HH:mm",  new MMG[] { new MMG(7, 2),    new MMG(1, 7)   })
        };

        /// <summary>
        /// Picks the entry whose span is closest to the given span by absolute difference. Because
        /// the comparison is strict, a tie keeps the earlier entry: for 45 seconds the 30 s and 60
        /// s entries both differ by 15, and the 30 s entry is returned. It cannot return null while
        /// the table has entries.
        /// </summary>
        IntervalInfo GetNearestIntervalInfo(double currentTimeSpanSeconds)
        {
            IntervalInfo closestII = null;
            double closestDiff = double.MaxValue;
            for (int i = 0; i < m_IntervalInfo.Length; i++)
            {
                IntervalInfo ii = m_IntervalInfo[i];
                double diff = Math.Abs(ii.TimeSpanSeconds - currentTimeSpanSeconds);
                if (diff < closestDiff)
                { closestII = ii; closestDiff = diff; }
            }
            return closestII;
        }

        /// <summary>
        /// The order of steps matters here. The fields and the period list are set before
        /// InitializeComponent, and everything that needs the designer-created controls runs after
        /// that call. That part sits inside a try that logs errors instead of letting them escape
        /// the constructor.
        /// </summary>
        public PRHtoPRHCalibrationForm()
        {
            m_CalibrationState = PRHCalibrationState.Stopped;
            m_CalibrationTime = new Stopwatch();
            m_sLoggingPath = "";
            m_sCurrentFileName = "";

            // Choices offered in the period combo. Each Seconds value is both the recording length
            // passed to the tool at Start and the divisor of the progress percentage.
            m_CalibrationPeriods = new CalibrationPeriodEntry[]
            {
                new CalibrationPeriodEntry( 30,    "30 sec "),
                new CalibrationPeriodEntry( 60,    " 1 min "),
                new CalibrationPeriodEntry( 120,   " 2 min "),
                new CalibrationPeriodEntry( 300,   " 5 min "),
                new CalibrationPeriodEntry( 600,   "10 min "),
                new CalibrationPeriodEntry( 1800,  "30 min "),
                new CalibrationPeriodEntry( 3600,  " 1 hour"),
                new CalibrationPeriodEntry( 7200,  " 2 hour"),
                new CalibrationPeriodEntry( 10800, " 3 hour"),
            };

            InitializeComponent();

            try
            {
                m_CalibrationPeriodComboBox.AddRange(m_CalibrationPeriods.Cast<object>().ToArray());
                // Selecting the first entry ensures a CalibrationPeriodEntry is always selected,
                // which the progress calculation and Start rely on when they cast SelectedItem.
                m_CalibrationPeriodComboBox.SelectedIndex = 0;

                // Builds the axes and channels here, so that SettingDayTimeColorsChanged below has
                // axes to colour and the data handlers always have channels to add to.
                InitialisePlotControls();

                m_StartButton.Image = ImageProvider.GetStartRecordingImage();
                m_StopButton.Image = ImageProvider.GetCancelImage();

                ClearStatusText();

                m_ProgressIndicator.SetTooltipString(String.Empty);

                m_ReferencePitchRollHeadingComboBox.SelectionChangedEvent += M_ReferencePitchRollHeadingComboBox_SelectionChangedEvent;
                m_ReferenceHeadingComboBox.SelectionChangedEvent += M_ReferenceHeadingComboBox_SelectionChangedEvent; ;
                m_CalibratingPitchRollHeadingComboBox.SelectionChangedEvent += M_CalibratingPitchRollHeadingComboBox_SelectionChangedEvent;
                // Turns off user-modified highlighting on all four combos. Their selections are
                // also set from code whenever the lists are repopulated.
                m_ReferencePitchRollHeadingComboBox.HighlightOnUserModified = false;
                m_ReferenceHeadingComboBox.HighlightOnUserModified = false;
                m_CalibratingPitchRollHeadingComboBox.HighlightOnUserModified = false;
                m_CalibrationPeriodComboBox.HighlightOnUserModified = false;

                // Reference 2 stays hidden until CheckComboSelections finds a Reference 1 with
                // pitch and roll only, which needs a separate heading source.
                m_SecondReferenceGroupBox.Visible = false;

                SettingDayTimeColorsChanged();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Last state reported by the tool, or set locally to Stopped. It gates plotting in
        /// ReceiveCalibrationData and closing through AllowedToClose.
        /// </summary>
        PRHCalibrationState m_CalibrationState;
        /// <summary>
        /// Measures elapsed recording time for the progress bar. Start resets and starts it; it is
        /// stopped when acquisition completes, on a Stopped event, and by
        /// ResetButtonStatesItoReadyToStart.
        /// </summary>
        Stopwatch m_CalibrationTime;
        /// <summary>
        /// Folder path ending in a backslash, set by InitialiseLogging. It is concatenated with the
        /// name of the CSV file created at Start when that file is opened for appending after
        /// acquisition.
        /// </summary>
        string m_sLoggingPath;
        string m_sCurrentFileName;
        CalibrationPeriodEntry[] m_CalibrationPeriods;

        /// <summary>
        /// Closing the preview here raises its Closing event, which runs M_previewForm_Closing to
        /// unsubscribe the preview and clear the field.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (m_previewForm != null)
            {
                m_previewForm.Close();
            }
            base.OnClosing(e);
        }

        global::PRHtoPRHCalibrationTool.PRH_PreviewForm m_previewForm;
        /// <summary>
        /// Keeps a single preview window. The first click creates, subscribes and shows it centred
        /// over this form's owner; later clicks only bring it to the front until it is closed.
        /// </summary>
        private void m_PreviewButton_Click(object sender, EventArgs e)
        {
            if (m_previewForm == null)
            {
                m_previewForm = new global::PRHtoPRHCalibrationTool.PRH_PreviewForm();
                m_previewForm.Subscribe(this.m_ReferenceFrameManager, m_DeviceProvider, m_TimeProvider);
                m_previewForm.Owner = this;
                m_previewForm.StartPosition = FormStartPosition.Manual;
                // Each coordinate is the owner's centre minus half the preview's size. For an
                // owner at X 100 and 800 wide, with a preview 400 wide, X is 100 + 400 - 200 =
                // 300.
                m_previewForm.Location = new System.Drawing.Point(this.Owner.Location.X + (this.Owner.Width / 2) - (m_previewForm.Width / 2), this.Owner.Location.Y + (this.Owner.Height / 2) - (m_previewForm.Height / 2));
                m_previewForm.Closing += M_previewForm_Closing;
                m_previewForm.Show(this);
            }
            else
            {
                m_previewForm.BringToFront();
            }
        }

        /// <summary>
        /// Unsubscribes and detaches the handler before dropping the reference, so the next Preview
        /// click builds a fresh window instead of reusing a closed one.
        /// </summary>
        private void M_previewForm_Closing(object sender, CancelEventArgs e)
        {
            m_previewForm.UnSubscribe();
            m_previewForm.Closing -= M_previewForm_Closing;
            m_previewForm = null;
        }

        /// <summary>
        /// Must run before the form is used. It sets the logging folder, stores the services, hooks
        /// the device and reference-frame events, creates the calibration tool and fills the
        /// calibrating combo. The tool is created before CheckComboSelections because a valid
        /// selection makes that method call SubscribeDevices on it.
        /// </summary>
        public void Subscribe(ISystemManagerCore iSM, IReferenceFrameManager rfm, IDeviceProvider dp, ILoggerCore log, ITimeProvider itp, IUserTransactionLog iLog)
        {
            try
            {
                // Called first so the log folder exists before any run can create a file in it.
                InitialiseLogging(iSM);

                m_ReferenceFrameManager = rfm;
                m_DeviceProvider = dp;
                m_Logger = log;
                m_TimeProvider = itp;
                m_UserTransactionLog = iLog;

                // The change events are hooked only when both managers are present; without them
                // the combos are filled once here and never refreshed.
                if ((m_ReferenceFrameManager != null) && (m_DeviceProvider != null))
                {
                    m_DeviceProvider.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
                }

                m_PRHtoPRHCalibrationTool = new PRHtoPRHCalibrationTool();
                m_PRHtoPRHCalibrationTool.SubscribeTo_CalibrationState(ReceiveCalibrationState);
                m_PRHtoPRHCalibrationTool.SubscribeTo_CalibrationData(ReceiveCalibrationData);

                // populate the comboboxes
                PopulateCalibratingCombo();
                CheckComboSelections();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Tears down in reverse order. A run still recording (Stop enabled) is stopped first, then
        /// the tool's device and event subscriptions are released and the tool is dropped, then the
        /// manager events are unhooked, and last the base class is unsubscribed.
        /// </summary>
        public override void UnSubscribe()
        {
            try
            {
                if (m_PRHtoPRHCalibrationTool != null)
                {
                    if (m_StopButton.Enabled == true)
                    {
                        m_StopButton_Click(this, EventArgs.Empty);
                    }

                    m_PRHtoPRHCalibrationTool.UnSubscribeDevices();
                    m_PRHtoPRHCalibrationTool.UnSubscribeTo_CalibrationState(ReceiveCalibrationState);
                    m_PRHtoPRHCalibrationTool.UnSubscribeTo_CalibrationData(ReceiveCalibrationData);

                    m_PRHtoPRHCalibrationTool = null;
                }

                if (m_ReferenceFrameManager != null)
                {
                    m_DeviceProvider.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
                    m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                    m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                }
                base.UnSubscribe();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reapplies the current colour scheme to the combos and to every legend and axis on the
        /// plot, then repaints. It is called from the constructor and from Load, and it colours
        /// only the axes that exist at the time of the call.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            Helpers.UACHelper.SetProteusComboColours(this.Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);
            m_Plot.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_Plot.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_Plot.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_Plot.Border.Style = BorderStyleControl.None;
            for (int i = 0; i < m_Plot.Legends.Count; i++)
            {
                m_Plot.Legends[i].ForeColor = ApplicationColours.Scheme.ForeColor;
            }
            //main plot
            for (int i = 0; i < m_Plot.XAxes.Count; i++)
            {
                m_Plot.XAxes[i].Color = ApplicationColours.Scheme.ForeColor;
                m_Plot.XAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            for (int i = 0; i < m_Plot.YAxes.Count; i++)
            {
                m_Plot.YAxes[i].Color = ApplicationColours.Scheme.ForeColor;
                m_Plot.YAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            this.Invalidate();
        }

        #region Event Handling

        /// <summary>
        /// Device, frame-deleted and frame-changed events can arrive on any thread. Each handler
        /// re-posts itself to the UI thread with BeginInvoke, because combo and label updates must
        /// run there, and only then rebuilds the calibrating combo and revalidates.
        /// </summary>
        public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Make this code thread safe by invoking 
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceReadyHandler), new object[] { sender, eaList });
                }
                else
                {
                    // update the comboboxes
                    PopulateCalibratingCombo();
                    CheckComboSelections();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// A deleted frame drops out of the rebuilt list. If it was the selected frame, the restore
        /// step finds no match and clears the selection, and CheckComboSelections then disables
        /// Start.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Make this code thread safe by invoking 
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                }
                else
                {
                    // update the comboboxes
                    PopulateCalibratingCombo();
                    CheckComboSelections();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only a NAME change triggers a rebuild, so the combos show current names; other property
        /// changes leave the lists as they are. A batch holding several name changes rebuilds once
        /// for each matching entry.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Make this code thread safe by invoking 
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                }
                else
                { 
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs rfp = ea as ReferenceFrameChangedEventArgs;
                        ReferenceFramePropertyField rfChanged = rfp.ModifiedField;
                        if (rfChanged.HasFlag(ReferenceFramePropertyField.Name))
                        {
                            // update the comboboxes
                            PopulateCalibratingCombo();
                            CheckComboSelections();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The form may close only when the state is Stopped. That state is reached on a completed,
        /// cancelled or failed processing result or on a Stopped event, so a close is refused
        /// during recording and while the calculation task runs.
        /// </summary>
        public override bool AllowedToClose
        {
            get
            {
                // cannot close while calibrating
                return (m_CalibrationState == PRHCalibrationState.Stopped);
            }
        }

        // Receives calibration state progress comments and errors
        public void ReceiveCalibrationState(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // cannot update these controls if we are not visible
                if (this.Visible)
                {
                    // Make this code thread safe by invoking 
                    if (FormHelper.InvokeRequired(this))
                    {
                        FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveCalibrationState), new object[] { sender, eaList });
                    }
                    else
                    {
                        foreach (EventArgs ea in eaList)
                        {
                            // Event args of any other type in the list are skipped.
                            if (ea is PRHtoPRHCalibrationStateEventArgs)
                            {
                                PRHtoPRHCalibrationStateEventArgs csea = ea as PRHtoPRHCalibrationStateEventArgs;
                                m_CalibrationState = csea.CalibrationState;
                                switch (m_CalibrationState)
                                {
                                    case PRHCalibrationState.Progress:
                                        if (m_StopButton.Enabled == true)
                                        {
                                            // Progress is the elapsed time over the chosen period.
                                            // For example, 45 s into a 60 s run gives 45 * 100 /
                                            // 60 = 75 percent.
                                            double sec = m_CalibrationTime.ElapsedMilliseconds / 1000.0;
                                            double percent = ((double)sec * 100) / (m_CalibrationPeriodComboBox.SelectedItem as CalibrationPeriodEntry).Seconds;
                                            m_ProgressIndicator.Percent = percent;

                                            // Refresh repaints each control at once instead of
                                            // waiting for a later paint message.
                                            m_ProgressIndicator.Refresh();
                                            m_ReferencePitch1NumericBox.Refresh();
                                            m_ReferenceRoll1NumericBox.Refresh();
                                            m_ReferencePitchRollHeadingObsCount.Refresh();
                                            m_ReferenceHeading1NumericBox.Refresh();
                                            m_ReferenceHeading2NumericBox.Refresh();
                                            m_ReferenceHeadingObsCount.Refresh();
                                            m_CalibratingPitchNumericBox.Refresh();
                                            m_CalibratingRollNumericBox.Refresh();
                                            m_CalibratingPitchRollHeadingObsCount.Refresh();
                                            m_CalibratingHeadingNumericBox.Refresh();
                                        }
                                        break;
                                    case PRHCalibrationState.DataAcquisitionComplete:
                                        {
                                            // Disable the start button to prevent double start/stop
                                            // The stop process involves processing of the data so we need to wait for the result of the calculation task
                                            m_StartButton.Enabled = false;
                                            m_StartButton.Refresh();
                                            m_StopButton.Enabled = false;
                                            m_StopButton.Refresh();
                                            m_ProgressIndicator.Percent = 100;
                                            m_ProgressIndicator.Refresh();

                                            // The observations are written to the CSV file before
                                            // processing starts, so the log holds the raw data
                                            // even if the calculation later fails or is cancelled.
                                            LogObservations();

                                            m_CalibrationTime.Stop();
                                            if (String.IsNullOrEmpty(csea.Error) == true)
                                            {
                                                // The device behind the calibrating frame is looked
                                                // up here on the UI thread and handed to the task,
                                                // which passes it to ResultCalculator.Process.
                                                IDevice dev = m_DeviceProvider.GetDevice(m_SelectedCalibratingPitchRollHeadingRF.GetUID() as DeviceUID);
                                                CancellationTokenSource cts = new CancellationTokenSource();
                                                // The calculation runs as a thread-pool task, so the
                                                // UI stays responsive. Its result comes back only as
                                                // a state event broadcast through the tool, which
                                                // the ProcessingCompletedOK, ProcessingCancelled and
                                                // ProcessingFailed cases below handle.
                                                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() => { CalculatePRHCorrectionsTASK(cts.Token, dev); }, cts.Token);
                                                t.Start();

                                                List<IDataItem> obs2 = m_PRHtoPRHCalibrationTool.GetReferencePitchRollHeadingObservations();
                                                // Only runs with more than 10000 reference
                                                // observations get the modal progress dialog, and
                                                // that dialog is the only place the token can be
                                                // cancelled; smaller runs cannot be cancelled once
                                                // processing starts. ShowDialog blocks here, but the
                                                // dialog's message loop still dispatches posted
                                                // events such as progress updates and the processing
                                                // result.
                                                if (obs2.Count > 10000)
                                                {
                                                    m_CancelCalibrationForm = new CancelCalibrationForm();
                                                    m_CancelCalibrationForm.Owner = this;
                                                    m_CancelCalibrationForm.StartPosition = FormStartPosition.CenterParent;
                                                    if (m_CancelCalibrationForm.ShowDialog() == DialogResult.Cancel)
                                                    {
                                                        cts.Cancel();
                                                        m_CancelCalibrationForm = null;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An acquisition error skips processing entirely and
                                                // returns the controls to the ready state before the
                                                // user is told.
                                                ResetButtonStatesItoReadyToStart();
                                                CheckComboSelections();

                                                // Inform the user that an error occurred
                                                MessageForm.ShowDialog(csea.Error);
                                            }
                                        }
                                        break;
                                    // Processing succeeded. Any open dialog is closed, the state
                                    // returns to Stopped and the controls are reset before the
                                    // save prompt, so the prompt appears over a form that can
                                    // already start another run.
                                    case PRHCalibrationState.ProcessingCompletedOK:
                                        CloseCancelCalibrationForm();
                                        m_CalibrationState = PRHCalibrationState.Stopped;
                                        ResetButtonStatesItoReadyToStart();
                                        CheckComboSelections();
                                        {
                                            // The calculator's corrections are stored negated; for
                                            // example, a PitchCorrection of 0.25 becomes -0.25,
                                            // and that negated value is the one shown and saved.
                                            m_dCorrectedPitch = -1 * csea.PitchCorrection;
                                            m_dCorrectedRoll = -1 * csea.RollCorrection;
                                            m_dCorrectedHeading = -1 * csea.HeadingCorrection;
                                            PromptToSaveCorrections();
                                        }
                                        break;
                                    // Cancelled and failed processing both end in Stopped with the
                                    // controls reset; only a failure shows the error text.
                                    case PRHCalibrationState.ProcessingCancelled:
                                        CloseCancelCalibrationForm();
                                        m_CalibrationState = PRHCalibrationState.Stopped;
                                        ResetButtonStatesItoReadyToStart();
                                        CheckComboSelections();
                                        break;
                                    case PRHCalibrationState.ProcessingFailed:
                                        CloseCancelCalibrationForm();
                                        m_CalibrationState = PRHCalibrationState.Stopped;
                                        ResetButtonStatesItoReadyToStart();
                                        CheckComboSelections();
                                        // Inform the user that an error occurred
                                        MessageForm.ShowDialog(csea.Error);
                                        break;
                                    // A Stopped event clears the plot, the numeric boxes and the
                                    // counts only when its error text is not the empty string.
                                    // With an empty error text the display keeps what was
                                    // recorded.
                                    case PRHCalibrationState.Stopped:
                                        CloseCancelCalibrationForm();
                                        m_CalibrationTime.Stop();
                                        if (csea.Error != String.Empty)
                                        {
                                            m_Plot.ClearAllData();
                                            // Inform the user that an error occurred
                                            MessageForm.ShowDialog(csea.Error);
                                            ResetButtonStatesItoReadyToStart();
                                            m_ReferencePitch1NumericBox.Value = double.NaN;
                                            m_ReferenceRoll1NumericBox.Value = double.NaN;
                                            m_ReferenceHeading1NumericBox.Value = double.NaN;
                                            m_ReferenceHeading2NumericBox.Value = double.NaN;
                                            m_CalibratingPitchNumericBox.Value = double.NaN;
                                            m_CalibratingRollNumericBox.Value = double.NaN;
                                            m_CalibratingHeadingNumericBox.Value = double.NaN;
                                            m_ReferencePitchRollHeadingObsCount.Text = "0";
                                            m_ReferenceHeadingObsCount.Text = "0";
                                            m_CalibratingPitchRollHeadingObsCount.Text = "0";
                                            CheckComboSelections();
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns the buttons and combos to the idle state and rewinds the stopwatch and progress
        /// bar. It enables Start without checking the selection, so callers follow it with
        /// CheckComboSelections, which sets Start from the current combos.
        /// </summary>
        private void ResetButtonStatesItoReadyToStart()
        {
            m_StopButton.Enabled = false;
            m_StartButton.Enabled = true;
            m_CalibrationPeriodComboBox.IsEnabled = true;
            m_ReferencePitchRollHeadingComboBox.IsEnabled = true;
            m_ReferenceHeadingComboBox.IsEnabled = true;
            m_CalibratingPitchRollHeadingComboBox.IsEnabled = true;
            m_CalibrationTime.Stop();
            m_CalibrationTime.Reset();
            m_ProgressIndicator.Percent = 0;
        }

        /// <summary>
        /// Closes the progress dialog if it is open. Closing it also ends the ShowDialog call still
        /// waiting in the DataAcquisitionComplete case.
        /// </summary>
        private void CloseCancelCalibrationForm()
        {
            if (m_CancelCalibrationForm != null)
            {
                m_CancelCalibrationForm.Close();
                m_CancelCalibrationForm = null;
            }
        }

        // Receives current observations from the Reference and Device(s) being Calibrated
        public void ReceiveCalibrationData(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // cannot update these controls if we are not visible
                if (this.Visible)
                {
                    // Make this code thread safe by invoking 
                    if (FormHelper.InvokeRequired(this))
                    {
                        FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveCalibrationData), new object[] { sender, eaList });
                    }
                    else
                    {
                        // cannot update the plot controls if we are no longer calibrating
                        if ((m_CalibrationState == PRHCalibrationState.Started) ||
                            (m_CalibrationState == PRHCalibrationState.Progress))
                        {
                            foreach (EventArgs ea in eaList)
                            {
                                if (ea is PRHtoPRHDataSampleEventArgs)
                                {
                                    PRHtoPRHDataSampleEventArgs sample = ea as PRHtoPRHDataSampleEventArgs;
                                    InstrumentTime sampleTime = sample.TimeStamp;
                                    CommonTime cu = m_TimeProvider.ConvertToCommonTime(sampleTime);
                                    DateTime utcTimeStamp = cu.DateTime;

                                    // plot this observation and update numeric boxes based on its ownership type
                                    if (sample.DeviceType == PRHDeviceType.Reference1)
                                    {
                                        m_ReferencePitch1NumericBox.Value = sample.Pitch;
                                        m_ReferenceRoll1NumericBox.Value = sample.Roll;
                                        m_ReferencePitchRollHeadingObsCount.Text = sample.NumberObservationsMade.ToString();
                                        AddXY(m_ReferencePitchChannel, utcTimeStamp, sample.Pitch);
                                        AddXY(m_ReferenceRollChannel, utcTimeStamp, sample.Roll);
                                        // An invalid heading blanks the box with NaN and adds no
                                        // heading point. Pitch and roll are always passed on, and
                                        // AddXY drops them only if they are NaN.
                                        if (sample.HeadingValid == true)
                                        {
                                            m_ReferenceHeading1NumericBox.Value = sample.Heading;
                                            AddXY(m_ReferenceHeadingChannel, utcTimeStamp, sample.Heading);
                                        }
                                        else
                                        {
                                            m_ReferenceHeading1NumericBox.Value = double.NaN;
                                        }
                                    }
                                    else if (sample.DeviceType == PRHDeviceType.Reference2)
                                    {
                                        m_ReferenceHeading2NumericBox.Value = sample.Heading;
                                        m_ReferenceHeadingObsCount.Text = sample.NumberObservationsMade.ToString();
                                        AddXY(m_ReferenceHeadingChannel, utcTimeStamp, sample.Heading);
                                    }
                                    else if (sample.DeviceType == PRHDeviceType.Calibrating)
                                    {
                                        m_CalibratingPitchNumericBox.Value = sample.Pitch;
                                        m_CalibratingRollNumericBox.Value = sample.Roll;
                                        m_CalibratingPitchRollHeadingObsCount.Text = sample.NumberObservationsMade.ToString();
                                        AddXY(m_CalibratingPitchChannel, utcTimeStamp, sample.Pitch);
                                        AddXY(m_CalibratingRollChannel, utcTimeStamp, sample.Roll);
                                        if (sample.HeadingValid == true)
                                        {
                                            AddXY(m_CalibratingHeadingChannel, utcTimeStamp, sample.Heading);
                                            m_CalibratingHeadingNumericBox.Value = sample.Heading;
                                        }
                                        else
                                        {
                                            m_CalibratingHeadingNumericBox.Value = double.NaN;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region ComboBox Handling

        /// <summary>
        /// Looks for an item whose UID equals iRF's UID, using the == operator on the UID objects.
        /// A null iRF, or any failure while reading UIDs, is logged and reported as not found.
        /// </summary>
        private bool ComboBoxContains(ProteusCombo combo, IReferenceFrame iRF)
        {
            bool rc = false;
            try
            {
                UID.ReferenceFrameUID match = iRF.GetUID() as UID.ReferenceFrameUID;
                foreach (IReferenceFrame iRFOther in combo.Items)
                {
                    UID.BaseUID otherUID = iRFOther.GetUID() as UID.BaseUID;
                    if (otherUID == match)
                    {
                        rc = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Keeps only frames whose UID is exactly one of the four device UID types. The GetType
        /// comparison also excludes subclasses of those types, and frames of any other kind, such
        /// as transceivers, never reach the combos.
        /// </summary>
        List<UID.ReferenceFrameUID> GetAllAttitudeHeadingReferenceFrames()
        {
            List<UID.ReferenceFrameUID> ret = new List<UID.ReferenceFrameUID>();

            List<UID.ReferenceFrameUID> all = m_ReferenceFrameManager.GetAllReferenceFrames();
            foreach (UID.ReferenceFrameUID rfuid in all)
            {
                if ((rfuid.GetType() == typeof(UID.PitchRollDeviceUID)) ||
                    (rfuid.GetType() == typeof(UID.HeadingDeviceUID)) ||
                    (rfuid.GetType() == typeof(UID.INSDeviceUID)) ||
                    (rfuid.GetType() == typeof(UID.ScoutAHRSDeviceUID)))
                {
                    ret.Add(rfuid);
                }
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the calibrating list in three passes: frames with full pitch, roll and heading
        /// come first, then frames with pitch and roll only, then heading frames that lack the
        /// combined observation. The previous selection is captured before clearing and put back,
        /// as the old object, only if a frame with the same UID is still listed; otherwise the
        /// selection is cleared.
        /// </summary>
        private void PopulateCalibratingCombo(bool bRestoreExistingSelection = true)
        {
            try
            {
                IReferenceFrame iRFCalibratingExisting = (m_CalibratingPitchRollHeadingComboBox.SelectedItem == null) ? null : m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;

                m_CalibratingPitchRollHeadingComboBox.Items.Clear();

                List<UID.ReferenceFrameUID> rfs = GetAllAttitudeHeadingReferenceFrames();
                // Add devices that have Pitch&Roll & Heading
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    // Frames that the manager no longer resolves are skipped.
                    if (iRF != null)
                        if (ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)))
                        {
                            m_CalibratingPitchRollHeadingComboBox.Items.Add(iRF);
                        }
                }
                // Add devices that have Pitch&Roll (and not Heading)
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (iRF != null)
                        if (ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollObs)) && !ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)))
                        {
                            m_CalibratingPitchRollHeadingComboBox.Items.Add(iRF);
                        }
                }
                // Add devices that have only Heading
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (iRF != null)
                        if (ReferenceFrameSupportsObservation(iRF, typeof(IHeadingObs)) && !ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)))
                        {
                            m_CalibratingPitchRollHeadingComboBox.Items.Add(iRF);
                        }
                }
                if (bRestoreExistingSelection == true)
                {
                    if ((iRFCalibratingExisting != null) && ComboBoxContains(m_CalibratingPitchRollHeadingComboBox, iRFCalibratingExisting) == true)
                    {
                        m_CalibratingPitchRollHeadingComboBox.SelectedItem = iRFCalibratingExisting;
                    }
                    else
                    {
                        m_CalibratingPitchRollHeadingComboBox.SelectedItem = null;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Rebuilds both reference lists around the chosen calibrating frame and never lists that
        /// frame itself; with nothing chosen to calibrate, both lists are left empty. Reference 1
        /// always offers frames with full pitch, roll and heading. Frames with pitch and roll only
        /// are added when the calibrated frame has attitude, and heading-only frames when it has
        /// heading but not the combined observation. Reference 2 lists every heading frame that
        /// lacks the combined observation.
        /// </summary>
        private void PopulateReferenceCombos()
        {
            try
            {
                IReferenceFrame iCalibratingRF = (m_CalibratingPitchRollHeadingComboBox.SelectedItem == null) ? null : m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                IReferenceFrame iRFRefPitchRollHeadingExisting = (m_ReferencePitchRollHeadingComboBox.SelectedItem == null) ? null : m_ReferencePitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                IReferenceFrame iRFRefHeadingExisting = (m_ReferenceHeadingComboBox.SelectedItem == null) ? null : m_ReferenceHeadingComboBox.SelectedItem as IReferenceFrame;

                m_ReferencePitchRollHeadingComboBox.Items.Clear();
                m_ReferenceHeadingComboBox.Items.Clear();
                
                if (iCalibratingRF == null)
                    return;

                List<UID.ReferenceFrameUID> rfs = GetAllAttitudeHeadingReferenceFrames();
                // Add devices that have Pitch&Roll & Heading
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (iRF != null)
                        if (ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)) &&
                            iRF.GetUID() != iCalibratingRF.GetUID())
                        {
                            m_ReferencePitchRollHeadingComboBox.Items.Add(iRF);
                        }
                }
                // Add devices that have Pitch&Roll (and not Heading)
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (iRF != null)
                        if ((ReferenceFrameSupportsObservation(iCalibratingRF, typeof(IPitchRollObs)) == true) ||
                            (ReferenceFrameSupportsObservation(iCalibratingRF, typeof(IPitchRollHeadingObs)) == true))
                        {
                            // if we are calibrating an attitude device, then an attitude-only device may be Reference-1
                            if (ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollObs)) == true &&
                                ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)) == false &&
                                iRF.GetUID() != iCalibratingRF.GetUID())
                            {
                                m_ReferencePitchRollHeadingComboBox.Items.Add(iRF);
                            }
                        }
                }
                // Add devices that have only Heading
                foreach (UID.ReferenceFrameUID uid in rfs)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (iRF != null)
                        if (ReferenceFrameSupportsObservation(iRF, typeof(IHeadingObs)) && !ReferenceFrameSupportsObservation(iRF, typeof(IPitchRollHeadingObs)))
                        {
                            // if we are calibrating a heading device that is not pitch+roll+heading then a heading-only device can be Reference-1,
                            // but it must not be the same device as the one we are calibrating
                            if (ReferenceFrameSupportsObservation(iCalibratingRF, typeof(IHeadingObs)) == true &&
                                ReferenceFrameSupportsObservation(iCalibratingRF, typeof(IPitchRollHeadingObs)) == false &&
                                iRF.GetUID() != iCalibratingRF.GetUID())
                            {
                                m_ReferencePitchRollHeadingComboBox.Items.Add(iRF);
                            }
                            // we can ALWAYS choose a heading-only device to be a reference frame, 
                            // but we need to choose a Reference-2 that is not the same device as the one we are calibrating
                            if (iRF.GetUID() != iCalibratingRF.GetUID())
                            {
                                m_ReferenceHeadingComboBox.Items.Add(iRF);
                            }
                        }
                }
                if ((iRFRefPitchRollHeadingExisting != null) && ComboBoxContains(m_ReferencePitchRollHeadingComboBox, iRFRefPitchRollHeadingExisting) == true)
                {
                    // keep existing selected index if its possible to match it back
                    m_ReferencePitchRollHeadingComboBox.SelectedItem = iRFRefPitchRollHeadingExisting;
                }
                else
                {
                    // default no selected index
                    m_ReferencePitchRollHeadingComboBox.SelectedItem = null;
                }
                if ((iRFRefHeadingExisting != null) && ComboBoxContains(m_ReferenceHeadingComboBox, iRFRefHeadingExisting) == true)
                {
                    // keep existing selected index if its possible to match it back
                    m_ReferenceHeadingComboBox.SelectedItem = iRFRefHeadingExisting;
                }
                else
                {
                    // default no selected index
                    m_ReferenceHeadingComboBox.SelectedItem = null;
                }
                // Revalidates after the rebuild, because a reference selection dropped here can
                // turn a valid setup into an invalid one.
                CheckComboSelections();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true when the device's observable list holds exactly typeToFind. The test is
        /// type equality, so a device that lists only a derived or related type does not count.
        /// </summary>
        private bool FindObs(Type typeToFind, IDevice iDevice)
        {
            bool rc = false;

            HashSet<Type> ol = iDevice.GetDeviceObservables();
            foreach(Type t in ol)
            {
                if(t == typeToFind)
                {
                    rc = true; break;
                }
            }
            return rc;
        }

        /// <summary>
        /// Returns the first item in the given combo whose device lists typeToFind, skipping
        /// avoidThisOne (compared by reference). It returns null when no item matches or when a
        /// lookup fails.
        /// </summary>
        private IReferenceFrame FindType(Type typeToFind, IReferenceFrame avoidThisOne, System.Windows.Forms.ComboBox comboBox)
        {
            IReferenceFrame ret = null;
            try
            {
                foreach (IReferenceFrame rf in comboBox.Items)
                {
                    if ((avoidThisOne == null) || (rf != avoidThisOne) == true)
                    {
                        string nameToMatch = rf.GetName();

                        IDevice device = m_DeviceProvider.GetDevice(rf.GetUID() as UID.DeviceUID);
                        if (FindObs(typeToFind, device))
                        {
                            ret = rf;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }

        /// <summary>
        /// Null-tolerant check used throughout the selection logic. A null frame, a UID that is not
        /// a device UID, a device the provider does not return, or an exception all give false.
        /// CheckComboSelections relies on this to treat an empty selection the same as an
        /// unsupported device.
        /// </summary>
        private bool ReferenceFrameSupportsObservation(IReferenceFrame iRF, Type typeToFind)
        {
            bool rc = false;
            try
            {
                if (iRF != null)
                {
                    UID.DeviceUID uid = iRF.GetUID() as UID.DeviceUID;
                    if (uid != null)
                    {
                        IDevice iDevice = m_DeviceProvider.GetDevice(uid);
                        if (iDevice != null)
                        {
                            rc = FindObs(typeToFind, iDevice);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return rc;
        }

        // user chooses the device to be calibrated
        private void M_CalibratingPitchRollHeadingComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // we need to repopulate the Reference combo to exclude the chosen calibrating device
            PopulateReferenceCombos();
            // PopulateReferenceCombos returns early without validating when nothing is selected to
            // calibrate, so in that case this call is what updates the status line and the Start
            // button.
            CheckComboSelections();
        }

        private void M_ReferencePitchRollHeadingComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CheckComboSelections();
        }

        private void M_ReferenceHeadingComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CheckComboSelections();
        }

        /// <summary>
        /// Colours are applied again on Load, after the form has been created.
        /// </summary>
        private void PRHtoPRHCalibrationForm_Load(object sender, EventArgs e)
        {
            this.SettingDayTimeColorsChanged();
        }
        #endregion

        #region Form Logic

        /// <summary>
        /// Central validation. It reads the three selections, uses the observation types of the
        /// calibrating frame to decide which Reference 1 and Reference 2 combinations are
        /// acceptable, shows or hides the matching labels and boxes, and sets the status line. A
        /// valid combination subscribes the tool to the chosen devices at once. Outside a run Stop is
        /// left disabled, which is why this runs after Stop and after every processing outcome.
        /// </summary>
        private void CheckComboSelections()
        {
            // Cleared first, so that only the branch accepting a separate heading reference can
            // set it again.
            m_bUsingSecondReferenceDevice = false;

            ClearStatusText();

            bool bValid = false;

            try
            {
                m_SelectedReferencePitchRollHeadingRF = (m_ReferencePitchRollHeadingComboBox.SelectedItem == null) ? null : m_ReferencePitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                m_SelectedReferenceHeadingRF = (m_ReferenceHeadingComboBox.SelectedItem == null) ? null : m_ReferenceHeadingComboBox.SelectedItem as IReferenceFrame;
                m_SelectedCalibratingPitchRollHeadingRF = (m_CalibratingPitchRollHeadingComboBox.SelectedItem == null) ? null : m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                string referencePitchRollHeadingRFName = (m_SelectedReferencePitchRollHeadingRF != null) ? m_SelectedReferencePitchRollHeadingRF.GetName() : String.Empty;
                string referenceHeadingRFName = (m_SelectedReferenceHeadingRF != null) ? m_SelectedReferenceHeadingRF.GetName() : String.Empty;
                string calibratingRFName = (m_SelectedCalibratingPitchRollHeadingRF != null) ? m_SelectedCalibratingPitchRollHeadingRF.GetName() : String.Empty;

                // Whether each list has entries chooses between a lime prompt to select a device
                // and a red message that none is available.
                bool bReferencePitchRollHeadingRFAvailable = (m_ReferencePitchRollHeadingComboBox.Items.Count > 0);
                bool bReferenceHeadingRFAvailable = (m_ReferenceHeadingComboBox.Items.Count > 0);
                bool bCalibratingRFAvailable = (m_CalibratingPitchRollHeadingComboBox.Items.Count > 0);

                // does the selected Calibrating RF provide Pitch + Roll + Heading
                // [ refPitchRollHeading required ]
                // [ calHeading not required ]
                // [ refHeading not required ] could STILL use it if it was available
                if (ReferenceFrameSupportsObservation(m_SelectedCalibratingPitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == true)
                {
                    // The calibrating frame has pitch, roll and heading. Reference 1 must also
                    // have all three, or have pitch and roll only and be paired with a heading
                    // Reference 2.
                    m_Reference1Description.Text = "Attitude + Heading or Attitude Only";

                    m_CalibratingPitchLabel.Visible = true;
                    m_CalibratingRollLabel.Visible = true;
                    m_CalibratingHeadingLabel.Visible = true;
                    m_CalibratingPitchNumericBox.Visible = true;
                    m_CalibratingRollNumericBox.Visible = true;
                    m_CalibratingHeadingNumericBox.Visible = true;

                    //verify refs
                    //does the selected ReferenceFrame provide Pitch + Roll + Heading
                    if (ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == true)
                    {
                        // no second reference required
                        m_SecondReferenceGroupBox.Visible = false;

                        bValid = true;
                        SetStatusReadyToCalibrate();

                        m_ReferencePitch1Label.Visible = true;
                        m_ReferenceRoll1Label.Visible = true;
                        m_ReferenceHeading1Label.Visible = true;
                        m_ReferencePitch1NumericBox.Visible = true;
                        m_ReferenceRoll1NumericBox.Visible = true;
                        m_ReferenceHeading1NumericBox.Visible = true;
                    }
                    // user selected an rf only supporting Pitch + Roll
                    else if ((ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollObs)) == true) &&
                             (ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == false))
                    {
                        // second reference is required
                        m_SecondReferenceGroupBox.Visible = true;

                        m_ReferencePitch1Label.Visible = true;
                        m_ReferenceRoll1Label.Visible = true;
                        m_ReferenceHeading1Label.Visible = false;
                        m_ReferencePitch1NumericBox.Visible = true;
                        m_ReferenceRoll1NumericBox.Visible = true;
                        m_ReferenceHeading1NumericBox.Visible = false;

                        // The second reference counts only if it provides heading.
                        // m_SelectedReferenceHeadingRF may be null, which
                        // ReferenceFrameSupportsObservation reports as false.
                        if (ReferenceFrameSupportsObservation(m_SelectedReferenceHeadingRF, typeof(IHeadingObs)) == true)
                        {
                            m_bUsingSecondReferenceDevice = true;
                            bValid = true;
                            SetStatusReadyToCalibrate();
                        }
                        else
                        {
                            bValid = false;
                            if (bReferenceHeadingRFAvailable == true)
                            {
                                SetStatusText("Select a Heading device for Reference 2", ContentAlignment.TopRight, Color.Lime);
                            }
                            else
                            {
                                SetStatusText("No Heading-Only devices available for Reference 2", ContentAlignment.TopRight, Color.Red);
                            }
                        }
                    }
                    else
                    {
                        // Reference 1 is missing or has neither the combined observation nor pitch
                        // and roll, so all of its value fields are hidden and Start stays
                        // disabled.
                        m_SecondReferenceGroupBox.Visible = false;
                        m_ReferencePitch1Label.Visible = false;
                        m_ReferenceRoll1Label.Visible = false;
                        m_ReferenceHeading1Label.Visible = false;
                        m_ReferencePitch1NumericBox.Visible = false;
                        m_ReferenceRoll1NumericBox.Visible = false;
                        m_ReferenceHeading1NumericBox.Visible = false;

                        bValid = false;
                        if (bReferencePitchRollHeadingRFAvailable == true)
                        {
                            SetStatusText("Select an Attitude device for Reference 1", ContentAlignment.TopCenter, Color.Lime);
                        }
                        else
                        {
                            SetStatusText("No Attitude devices available for Reference 1", ContentAlignment.TopCenter, Color.Red);
                        }
                    }
                }
                // user selected an rf only supporting Pitch + Roll
                else if ((ReferenceFrameSupportsObservation(m_SelectedCalibratingPitchRollHeadingRF, typeof(IPitchRollObs)) == true) &&
                         (ReferenceFrameSupportsObservation(m_SelectedCalibratingPitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == false))
                {
                    // The calibrating frame has pitch and roll only. Any Reference 1 with pitch
                    // and roll, or with the combined observation, is enough; only its pitch and
                    // roll fields are shown, and Reference 2 is never used.
                    m_Reference1Description.Text = "Attitude + Heading or Attitude Only";

                    m_CalibratingPitchLabel.Visible = true;
                    m_CalibratingRollLabel.Visible = true;
                    m_CalibratingHeadingLabel.Visible = false;
                    m_CalibratingPitchNumericBox.Visible = true;
                    m_CalibratingRollNumericBox.Visible = true;
                    m_CalibratingHeadingNumericBox.Visible = false;

                    // no second reference required
                    m_SecondReferenceGroupBox.Visible = false;

                    //verify refs
                    //does the selected ReferenceFrame provide Pitch + Roll + Heading
                    if (ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == true ||
                        ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollObs)) == true)
                    {
                        m_ReferencePitch1Label.Visible = true;
                        m_ReferenceRoll1Label.Visible = true;
                        m_ReferenceHeading1Label.Visible = false;
                        m_ReferencePitch1NumericBox.Visible = true;
                        m_ReferenceRoll1NumericBox.Visible = true;
                        m_ReferenceHeading1NumericBox.Visible = false;

                        bValid = true;
                        SetStatusReadyToCalibrate();
                    }
                    else
                    {
                        bValid = false;
                        m_ReferencePitch1Label.Visible = false;
                        m_ReferenceRoll1Label.Visible = false;
                        m_ReferenceHeading1Label.Visible = false;
                        m_ReferencePitch1NumericBox.Visible = false;
                        m_ReferenceRoll1NumericBox.Visible = false;
                        m_ReferenceHeading1NumericBox.Visible = false;

                        if (bReferencePitchRollHeadingRFAvailable == true)
                        {
                            SetStatusText("Select an Attitude device for Reference 1", ContentAlignment.TopCenter, Color.Lime);
                        }
                        else
                        {
                            SetStatusText("No Attitude devices available for Reference 1", ContentAlignment.TopCenter, Color.Red);
                        }
                    }
                }
                // user just wants to calibrate a Heading-only device
                else if(ReferenceFrameSupportsObservation(m_SelectedCalibratingPitchRollHeadingRF, typeof(IHeadingObs)) == true)
                {
                    // The calibrating frame has heading only. Reference 1 needs heading, either
                    // alone or as part of the combined observation, and only the heading fields
                    // are shown.
                    m_Reference1Description.Text = "Attitude + Heading or Heading Only";

                    m_CalibratingPitchLabel.Visible = false;
                    m_CalibratingRollLabel.Visible = false;
                    m_CalibratingHeadingLabel.Visible = true;
                    m_CalibratingPitchNumericBox.Visible = false;
                    m_CalibratingRollNumericBox.Visible = false;
                    m_CalibratingHeadingNumericBox.Visible = true;

                    // no second reference required
                    m_SecondReferenceGroupBox.Visible = false;

                    //verify refs
                    //does the selected ReferenceFrame provide Pitch + Roll + Heading
                    if (ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IPitchRollHeadingObs)) == true ||
                        ReferenceFrameSupportsObservation(m_SelectedReferencePitchRollHeadingRF, typeof(IHeadingObs)) == true)
                    {
                        bValid = true;
                        SetStatusReadyToCalibrate();

                        m_ReferencePitch1Label.Visible = false;
                        m_ReferenceRoll1Label.Visible = false;
                        m_ReferenceHeading1Label.Visible = true;
                        m_ReferencePitch1NumericBox.Visible = false;
                        m_ReferenceRoll1NumericBox.Visible = false;
                        m_ReferenceHeading1NumericBox.Visible = true;
                    }
                    else
                    {
                        bValid = false;
                        m_ReferencePitch1Label.Visible = false;
                        m_ReferenceRoll1Label.Visible = false;
                        m_ReferenceHeading1Label.Visible = false;
                        m_ReferencePitch1NumericBox.Visible = false;
                        m_ReferenceRoll1NumericBox.Visible = false;
                        m_ReferenceHeading1NumericBox.Visible = false;

                        if (bReferencePitchRollHeadingRFAvailable == true)
                        {
                            SetStatusText("Select a Heading device for Reference 1", ContentAlignment.TopCenter, Color.Lime);
                        }
                        else
                        {
                            SetStatusText("No Heading devices available for Reference 1", ContentAlignment.TopCenter, Color.Red);
                        }
                    }
                }
                else
                {
                    // clear the selection data
                    m_Reference1Description.Text = "";

                    // Nothing usable is selected to calibrate, so every value field is hidden and
                    // the status line points at the calibrating combo.
                    m_CalibratingPitchLabel.Visible = false;
                    m_CalibratingRollLabel.Visible = false;
                    m_CalibratingHeadingLabel.Visible = false;
                    m_CalibratingPitchNumericBox.Visible = false;
                    m_CalibratingRollNumericBox.Visible = false;
                    m_CalibratingHeadingNumericBox.Visible = false;

                    m_ReferencePitch1Label.Visible = false;
                    m_ReferenceRoll1Label.Visible = false;
                    m_ReferenceHeading1Label.Visible = false;
                    m_ReferencePitch1NumericBox.Visible = false;
                    m_ReferenceRoll1NumericBox.Visible = false;
                    m_ReferenceHeading1NumericBox.Visible = false;

                    // no second reference required
                    m_SecondReferenceGroupBox.Visible = false;

                    bValid = false;

                    if (bCalibratingRFAvailable == true)
                    {
                        SetStatusText("Start by selecting the Device to Calibrate.", ContentAlignment.TopLeft, Color.Lime);
                    }
                    else
                    {
                        SetStatusText("No devices available to calibrate. Use System Setup to add devices.", ContentAlignment.TopLeft, Color.Red);
                    }
                }
                // Reference 2 is passed only when the pitch-and-roll-only plus heading pairing was
                // chosen. Otherwise the tool receives null for it, even if the Reference 2 combo
                // has a selection.
                bool bRunInProgress = (m_CalibratingPitchRollHeadingComboBox.IsEnabled == false);
                if (bValid == true && bRunInProgress == false)
                {
                    m_PRHtoPRHCalibrationTool.SubscribeDevices(m_DeviceProvider, m_SelectedReferencePitchRollHeadingRF, (m_bUsingSecondReferenceDevice == true) ? m_SelectedReferenceHeadingRF : null, m_SelectedCalibratingPitchRollHeadingRF);
                }
                // The period combo is re-enabled and Stop disabled on every validation outside a
                // run, including the one that runs when Stop is clicked.
                if (bRunInProgress == false)
                {
                    m_StartButton.Enabled = bValid;
                    m_CalibrationPeriodComboBox.IsEnabled = true;
                    m_StopButton.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Status helpers. ClearStatusText hides the arrow, the two fixed messages show lime text
        /// at the left with no arrow, and SetStatusText shows the arrow in the text colour at the
        /// given alignment.
        /// </summary>
        private void ClearStatusText()
        {
            m_StatusLabel.Text = String.Empty;
            m_ArrowControl.Visible = false;
        }

        private void SetStatusReadyToCalibrate()
        {
            m_StatusLabel.Text = "Ready to Calibrate";
            m_StatusLabel.ForeColor = Color.Lime;
            m_StatusLabel.TextAlign = ContentAlignment.TopLeft;
            m_ArrowControl.Visible = false;
        }

        private void SetStatusCalibrating()
        {
            m_StatusLabel.Text = "Calibrating...";
            m_StatusLabel.ForeColor = Color.Lime;
            m_StatusLabel.TextAlign = ContentAlignment.TopLeft;
            m_ArrowControl.Visible = false;
        }

        /// <summary>
        /// The alignment places both the text and the arrow marker. Callers use TopLeft, TopCenter
        /// and TopRight, which line up with the calibrating, Reference 1 and Reference 2 group
        /// boxes placed from left to right across the form.
        /// </summary>
        private void SetStatusText(string text, ContentAlignment alignment, Color color)
        {
            m_StatusLabel.Text = text;
            m_StatusLabel.ForeColor = color;
            m_ArrowControl.ForeColor = color;
            m_StatusLabel.TextAlign = alignment;
            m_ArrowControl.MarkerPosition = alignment;
            m_ArrowControl.Visible = true;
        }

        /// <summary>
        /// Starts a run. The CSV file is created first, so its name is fixed before any data
        /// arrives. The selection controls are then locked, the displays and plot are cleared, the
        /// X axis is anchored at the current time, and the stopwatch restarts before the tool
        /// starts, so progress is measured from Start.
        /// </summary>
        private void m_StartButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Create a new log file
                CreateNewFile(m_TimeProvider.GetApproximateCommonTime());

                m_StartButton.Enabled = false;
                m_StopButton.Enabled = true;
                m_CalibrationPeriodComboBox.IsEnabled = false;
                m_ReferencePitchRollHeadingComboBox.IsEnabled = false;
                m_ReferenceHeadingComboBox.IsEnabled = false;
                m_CalibratingPitchRollHeadingComboBox.IsEnabled = false;
                m_ReferencePitch1NumericBox.Value = double.NaN;
                m_ReferenceRoll1NumericBox.Value = double.NaN;
                m_ReferenceHeading1NumericBox.Value = double.NaN;
                m_ReferenceHeading2NumericBox.Value = double.NaN;
                m_CalibratingPitchNumericBox.Value = double.NaN;
                m_CalibratingRollNumericBox.Value = double.NaN;
                m_CalibratingHeadingNumericBox.Value = double.NaN;
                m_ReferencePitchRollHeadingObsCount.Text = "0";
                m_ReferenceHeadingObsCount.Text = "0";
                m_CalibratingPitchRollHeadingObsCount.Text = "0";
                m_Plot.ClearAllData();

                // The axis minimum and span are in OLE Automation date units (days), the units
                // ToOADate returns, so the visible window begins at the current time.
                double monthFraction = 1.0 / 8640.0;    // 30 sec
                CommonTime commonTime = m_TimeProvider.GetApproximateCommonTime();
                m_Plot.XAxes[0].Min = commonTime.ToOADate();
                m_Plot.XAxes[0].Span = monthFraction;

                m_ProgressIndicator.Percent = 0;
                // The stopwatch is reset before it starts, so time from an earlier run is not
                // carried into the new progress percentages.
                m_CalibrationTime.Reset();
                m_CalibrationTime.Start();

                // The Reference 2 selection is always read, but it is used in the message only
                // when m_bUsingSecondReferenceDevice is set.
                IReferenceFrame referencePitchRollHeadingRF = m_ReferencePitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                IReferenceFrame referenceHeadingRF = m_ReferenceHeadingComboBox.SelectedItem as IReferenceFrame;
                IReferenceFrame calibratingRF = m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;

                //Start Calibration
                m_PRHtoPRHCalibrationTool.Start((m_CalibrationPeriodComboBox.SelectedItem as CalibrationPeriodEntry).Seconds);

                // Record to log
                string recordMessage = String.Format("{0} / ", referencePitchRollHeadingRF.GetName());
                if(m_bUsingSecondReferenceDevice == true)
                {
                    recordMessage += String.Format("{0} / ", referenceHeadingRF.GetName());
                }
                // The message lists the names separated by " / " and ends with the calibrating
                // frame, for example "RefA / RefB / CalC".
                recordMessage += String.Format("{0}", calibratingRF.GetName());
                m_UserTransactionLog.LogUserTransaction("Start Attitude/Heading Calibration: ", recordMessage);
                SetStatusCalibrating();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Asks the tool to stop, logs the action, unlocks the controls and revalidates.
        /// CheckComboSelections then sets Start from the current selection and subscribes the
        /// devices again if the selection is still valid.
        /// </summary>
        private void m_StopButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_PRHtoPRHCalibrationTool.Stop();
                m_UserTransactionLog.LogUserTransaction("Stop Attitude / Heading Calibration");
                m_StartButton.Enabled = true;
                m_StopButton.Enabled = false;
                m_CalibrationPeriodComboBox.IsEnabled = true;
                m_ReferencePitchRollHeadingComboBox.IsEnabled = true;
                m_ReferenceHeadingComboBox.IsEnabled = true;
                m_CalibratingPitchRollHeadingComboBox.IsEnabled = true;
                CheckComboSelections();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Shows the stored corrections to three decimals. If any is NaN, the prompt becomes an
        /// OK-only message ending in "Calibration Failed", so the Yes branch cannot run and nothing
        /// is saved. Otherwise Yes writes the corrections and records the save in the transaction
        /// log.
        /// </summary>
        private void PromptToSaveCorrections()
        {
            try
            {
                base.FocusTool();
                string rmsg;
                MessageBoxButtons mbb;
                if (double.IsNaN(m_dCorrectedPitch) || double.IsNaN(m_dCorrectedRoll) || double.IsNaN(m_dCorrectedHeading))
                {
                    // F3 formatting rounds to three decimals; for example, -0.2496 is shown as
                    // -0.250.
                    rmsg = String.Format("Calculated Corrections\r\n\r\n   Pitch    : {0:F3}\r\n   Roll      : {1:F3}\r\n   Heading : {2:F3}\r\n\r\nCalibration Failed",
                        this.m_dCorrectedPitch, this.m_dCorrectedRoll, this.m_dCorrectedHeading);
                    mbb = MessageBoxButtons.OK;
                }
                else
                {
                    rmsg = String.Format("Calculated Corrections\r\n\r\n   Pitch    : {0:F3}\r\n   Roll      : {1:F3}\r\n   Heading : {2:F3}\r\n\r\nDo you want to save the new corrections?",
                        this.m_dCorrectedPitch, this.m_dCorrectedRoll, this.m_dCorrectedHeading);
                    mbb = MessageBoxButtons.YesNo;
                }
                if (MessageForm.ShowDialog(rmsg, mbb) == DialogResult.Yes)
                {
                    IReferenceFrame referencePitchRollHeadingRF = m_ReferencePitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                    IReferenceFrame referenceHeadingRF = m_ReferenceHeadingComboBox.SelectedItem as IReferenceFrame;
                    IReferenceFrame calibratingRF = m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;

                    IDevice iDevice = m_DeviceProvider.GetDevice(calibratingRF?.GetUID() as DeviceUID);
                    LodestarProperties lsp = iDevice?.GetPropertiesCopy() as LodestarProperties;
                    // The property path is taken only for an INS device whose properties are
                    // Lodestar properties and not standalone. When the properties are not Lodestar
                    // properties, lsp is null, the lifted comparison null == false is false, and
                    // the orientation path below is used instead.
                    if (calibratingRF.GetUID() is INSDeviceUID && lsp?.IsStandalone == false)
                    {
                        if (iDevice != null && lsp != null)
                        {
                            // reverse the effect of any previous correct
                            double pitchCorrectDelta = lsp.LodestarToShipPitchCorrection;
                            double rollCorrectDelta = lsp.LodestarToShipRollCorrection;
                            double headingCorrectDelta = lsp.LodestarToShipHeadingCorrection;
                            // Both transformations are built from negated angles with zero
                            // translation, the same way each child's orientation is turned into a
                            // transformation below.
                            TransformationHomogeneous tCorrectReverseDelta = new TransformationHomogeneous(-pitchCorrectDelta, -rollCorrectDelta, -headingCorrectDelta, 0,0,0);

                            // apply new correction
                            lsp.LodestarToShipPitchCorrection = this.m_dCorrectedPitch;
                            lsp.LodestarToShipRollCorrection = this.m_dCorrectedRoll;
                            lsp.LodestarToShipHeadingCorrection = this.m_dCorrectedHeading;
                            TransformationHomogeneous tCorrectDelta = new TransformationHomogeneous(-this.m_dCorrectedPitch, -this.m_dCorrectedRoll, -this.m_dCorrectedHeading, 0,0,0);

                            List<LodestarProperties> dpl = new List<LodestarProperties>() { lsp };
                            // The updated properties are pushed through the property controller
                            // before the children are adjusted. The children loop has its own try,
                            // so a failure there is logged without undoing the property update.
                            m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(dpl);

                            try
                            {
                                // Each transceiver child's orientation is recomputed so the old
                                // correction is taken out and the new one put in. The product
                                // combines the inverse of the new correction, the reverse of the
                                // old correction and the child's current transformation. It is
                                // then split back into pitch, roll and heading and stored with the
                                // sign flipped, to match the negated-angle construction.
                                foreach (UID.ReferenceFrameUID r in calibratingRF.GetChildren())
                                {
                                    // we only want to adjust the transducers - nothing else
                                    if (r is UID.TransceiverDeviceUID)
                                    {
                                        IReferenceFrame irf = m_ReferenceFrameManager.GetReferenceFrame(r);
                                        IPitchRollHeading t2 = irf.GetOrientation();
                                        TransformationHomogeneous tT2 = new TransformationHomogeneous(-t2.Pitch, -t2.Roll, -t2.Heading, 0, 0, 0);

                                        double P = 0, R = 0, H = 0;
                                        // Multiply out
                                        TransformationHomogeneous.Product(tCorrectDelta.Inverse(), tCorrectReverseDelta, tT2).UnPitchRollHeading(out P, out R, out H);

                                        // Set to RF
                                        irf.SetOrientation(-P, -R, -H);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }
                    }
                    else
                    {
                        // SetOrientation() wants the invert of the attitude we have recorded
                        PitchRollHeading pitchRollHeading = new PitchRollHeading(this.m_dCorrectedPitch, this.m_dCorrectedRoll, this.m_dCorrectedHeading);
                        IPitchRollHeading pitchRollHeadingInv = TransformationHomogeneous.InvertOrientation(pitchRollHeading);
                        // which we send to the RF so it gets saved
                        calibratingRF.SetOrientation(pitchRollHeadingInv);
                    }
                    // The log text names the devices in the same " / " form as the start message
                    // and gives the values with default ToString formatting, for example "P=-0.25
                    // R=0.1 H=1.5".
                    string sDeviceNames = referencePitchRollHeadingRF.GetName() + " / ";
                    if (m_bUsingSecondReferenceDevice == true)
                    {
                        sDeviceNames += referenceHeadingRF.GetName() + " / ";
                    }
                    sDeviceNames += calibratingRF.GetName();

                    string sEvent = "P=" + m_dCorrectedPitch.ToString() + " " + 
                                    "R=" + m_dCorrectedRoll.ToString() + " " +
                                    "H=" + m_dCorrectedHeading.ToString();
                    m_UserTransactionLog.LogUserTransaction("Save Attitude/Heading Correction", sDeviceNames, sEvent);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region File Creation

        /// <summary>
        /// The column order here must match the fields built in WriteObservationSet: source tag,
        /// observation kind, device type, device name, raw time stamp, converted time, then pitch,
        /// roll and heading.
        /// </summary>
        private void WriteObservationHeader(StreamWriter sw)
        {
            string line = "CALIBRATING or REFERENCE,ObservationType,Device Type,Device Name,QPC Time,PTP Time,Pitch,Roll,Heading";
            sw.WriteLine(line);
        }

        /// <summary>
        /// Writes one CSV row per observation and leaves a value column empty when the observation
        /// kind lacks it. The combined interface is tested first, so an item that implements more
        /// than one interface is written as "PRH" with all three values; an item that implements
        /// none gets an empty kind and three empty values. A failure stops the rest of this set and
        /// is logged instead of thrown.
        /// </summary>
        private void WriteObservationSet(StreamWriter sw,
                                         string calORref,
                                         List<IDataItem> pitchRollHeadingObservations,
                                         Type pitchRollHeadingDeviceType,
                                         string pitchRollHeadingName)
        {
            if (pitchRollHeadingObservations == null)
            {
                return;
            }
            try
            {
                foreach (IDataItem obsOriginal in pitchRollHeadingObservations)
                {
                    IDataItem obs = obsOriginal;

                    // separate observation to give access to item types
                    IHeadingObs htob = obs as IHeadingObs;
                    IPitchRollObs prob = obs as IPitchRollObs;
                    IPitchRollHeadingObs prhob = obs as IPitchRollHeadingObs;

                    string pitch = string.Empty;
                    string roll = string.Empty;
                    string heading = string.Empty;

                    string obsType = "";
                    if (prhob != null)
                    {
                        // Values use four decimals; for example, 1.23456 is written as 1.2346.
                        pitch = prhob.Pitch.ToString("F4");
                        roll = prhob.Roll.ToString("F4");
                        heading = prhob.Heading.ToString("F4");
                        obsType = "PRH";
                    }
                    else if (prob != null)
                    {
                        pitch = prob.Pitch.ToString("F4");
                        roll = prob.Roll.ToString("F4");
                        obsType = "PR";
                    }
                    else if (htob != null)
                    {
                        heading = htob.Heading.ToString("F4");
                        obsType = "H";
                    }

                    // Each row carries both the device's raw time stamp and its common-time
                    // conversion, formatted to microseconds.
                    string sLine = calORref + "," +
                                obsType + "," + 
                                pitchRollHeadingDeviceType.ToString() + "," +
                                pitchRollHeadingName + "," +
                                obs.TimeStamp.ToString() + "," +
                                m_TimeProvider.ConvertToCommonTime(obs.TimeStamp).ToString("yyyy/MM/dd HH:mm:ss.ffffff") + "," +
                                pitch + "," + roll + "," + heading
                                ;
                    sw.WriteLine(sLine);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Appends the run's observations to the file created at Start: one header, then the
        /// Reference 1 rows, the Reference 2 rows and the calibrating rows. Each section has its
        /// own try, so a lookup failure for one device still lets the others be written. A section
        /// is skipped when its combo has no selection or its device cannot be found.
        /// </summary>
        private void LogObservations()
        {
            try
            {
                // FileShare.Read lets others read the file while it is open for appending. If the
                // file cannot be opened, the whole log step is skipped with a logged error, and
                // processing still starts afterwards.
                using (FileStream fs = new FileStream(m_sLoggingPath + m_sCurrentFileName, FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        AssociationUID assUID = new AssociationUID();
                        List<IDataItem> assPRHObs;
                        List<IDataItem> assHObs = new List<IDataItem>();

                        assPRHObs = m_PRHtoPRHCalibrationTool.GetReferencePitchRollHeadingObservations();
                        assHObs = m_PRHtoPRHCalibrationTool.GetReferenceHeadingObservations();
                        List<IDataItem> calobs = m_PRHtoPRHCalibrationTool.GetCalibratingPitchRollHeadingObservations();

                        WriteObservationHeader(sw);
                        try
                        {
                            IReferenceFrame rf = m_ReferencePitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                            if (rf != null)
                            {
                                string deviceName = rf.GetName();
                                IDevice id = m_DeviceProvider.GetDevice(rf.GetUID() as DeviceUID);
                                if(id != null)
                                { 
                                    Type devtype = id.DeviceType;
                                    WriteObservationSet(sw, "REF", assPRHObs, devtype, deviceName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                        try
                        { 
                            // This section is written whenever the Reference 2 combo has a
                            // selection, whatever the value of m_bUsingSecondReferenceDevice. The
                            // list holds whatever the tool returns for heading observations.
                            IReferenceFrame rfh = m_ReferenceHeadingComboBox.SelectedItem as IReferenceFrame;
                            if (rfh != null)
                            {
                                string deviceName = rfh.GetName();
                                IDevice id = m_DeviceProvider.GetDevice(rfh.GetUID() as DeviceUID);
                                if (id != null)
                                {
                                    Type devtype = id.DeviceType;
                                    WriteObservationSet(sw, "REF", assHObs, devtype, deviceName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                        try
                        {
                            IReferenceFrame cal = m_CalibratingPitchRollHeadingComboBox.SelectedItem as IReferenceFrame;
                            if (cal != null)
                            {
                                string deviceName = cal.GetName();
                                IDevice id = m_DeviceProvider.GetDevice(cal.GetUID() as DeviceUID);
                                if (id != null)
                                {
                                    Type devtype = id.DeviceType;
                                    WriteObservationSet(sw, "CAL", calobs, devtype, deviceName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                        sw.Flush();
                        fs.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region Plot Logic

        /// <summary>
        /// Rebuilds the plot from scratch. The X axis must exist first, because new Y axes copy its
        /// grid-line styles and new channels take its name. The Y axes must exist before the
        /// channels that refer to them by name. Reference traces are DodgerBlue and calibrating
        /// traces Gold, the same colours as the swatches in the group boxes.
        /// </summary>
        private void InitialisePlotControls()
        {
            try
            {
                m_Plot.Channels.Clear();
                m_Plot.YAxes.Clear();
                m_Plot.XAxes.Clear();

                // PLOT REGIONS
                // Regions stack from top down

                AddXAxis();
                SetXAxisTimeBased();

                // Pitch and roll start at -0.5 with a span of 1.0, and heading at 0 with a span of
                // 360. These are only starting ranges, because the Y axes are set to zoom to fit
                // while tracking.
                AddStackingYAxis("PitchYAxis", "Pitch", -0.5, 1.0);
                AddStackingYAxis("RollYAxis", "Roll", -0.5, 1.0);
                AddStackingYAxis("HeadingYAxis", "Heading", 0.0, 360.0);

                m_ReferencePitchChannel = AddTimeChannelToYAxis("PitchYAxis", "ReferencePitchChannel", "Pitch Ref", Color.DodgerBlue);
                m_ReferenceRollChannel = AddTimeChannelToYAxis("RollYAxis", "ReferenceRollChannel", "Roll Ref", Color.DodgerBlue);
                m_ReferenceHeadingChannel = AddTimeChannelToYAxis("HeadingYAxis", "ReferenceHeadingChannel", "Heading Ref", Color.DodgerBlue);
                m_CalibratingPitchChannel = AddTimeChannelToYAxis("PitchYAxis", "CalibratingPitchChannel", "Pitch Cal", Color.Gold);
                m_CalibratingRollChannel = AddTimeChannelToYAxis("RollYAxis", "CalibratingRollChannel", "Roll Cal", Color.Gold);
                m_CalibratingHeadingChannel = AddTimeChannelToYAxis("HeadingYAxis", "CalibratingHeadingChannel", "Heading Cal", Color.Gold);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Adds one point and returns its index, or -1 when the value is NaN or the add fails.
        /// X-axis tracking is switched back on after each accepted point.
        /// </summary>
        public int AddXY(PlotChannelBase channel, DateTime utcTimeStamp, double value)
        {
            int index = -1;
            try
            {
                if (double.IsNaN(value) == false)
                {
                    index = channel.AddXY(utcTimeStamp, value);
                    m_Plot.XAxes[0].Tracking.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return index;
        }

        // create a new channel and assign to stated yAxis
        private PlotChannelTrace AddTimeChannelToYAxis(string yAxisName, string channelName, string channelTitle, Color colour)
        {
            PlotChannelTrace channel = CreateEmptyTimeChannel();
            try
            {
                channel.YAxisName = yAxisName;
                channel.Name = channelName;
                channel.TitleText = channelTitle;
                channel.Color = colour;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return channel;
        }

        /// <summary>
        /// Adds the single X axis and hooks BoundsChanged, so the tick counts and label format are
        /// recomputed whenever the axis bounds change.
        /// </summary>
        private void AddXAxis()
        {
            try
            {
                PlotXAxis xAxis = new PlotXAxis();
                xAxis.CanFocus = false;
                xAxis.ContextMenuEnabled = true;
                xAxis.ControlKeyToggleEnabled = true;
                xAxis.UserCanEdit = false;
                xAxis.DockOrder = 0;
                xAxis.GridLines.Minor.Style = PlotPenStyle.Dot;
                xAxis.GridLines.Mid.Style = PlotPenStyle.Dot;
                xAxis.GridLines.Major.Style = PlotPenStyle.Dot;
                xAxis.Name = "X-Axis 1";
                xAxis.Title.Text = xAxis.Name;
                m_Plot.XAxes.Add(xAxis);
                xAxis.BoundsChanged += xAxis_BoundsChanged;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// CreateEmptyStackingYAxis has already added and stacked the axis; this only names it,
        /// sets its title and sets its starting range.
        /// </summary>
        private PlotYAxis AddStackingYAxis(string yAxisName, string yAxisTitle, double yAxisMin, double yAxisSpan)
        {
            PlotYAxis yAxis = CreateEmptyStackingYAxis();
            try
            {
                yAxis.Name = yAxisName;
                yAxis.Title.Text = yAxisTitle;
                yAxis.Min = yAxisMin;
                yAxis.Span = yAxisSpan;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return yAxis;
        }

        /// <summary>
        /// Each channel holds at most 6000 points in a ring buffer and is bound to the first X axis
        /// by name, so the X axis must be created before any channel.
        /// </summary>
        private PlotChannelTrace CreateEmptyTimeChannel()
        {
            PlotChannelTrace pcLine = new PlotChannelTrace();
            try
            {
                pcLine.ContextMenuEnabled = true;
                pcLine.Markers.Size = 2;
                pcLine.Markers.Style = PlotMarkerStyle.Square;
                pcLine.Markers.Visible = true;
                pcLine.RingBufferCount = 6000;
                pcLine.Visible = true;
                pcLine.UserCanEdit = false;
                pcLine.UserCanMoveDataPoints = false;
                pcLine.SendXAxisTrackingData = true;
                pcLine.SendYAxisTrackingData = true;
                pcLine.Trace.Style = PlotPenStyle.Solid;
                pcLine.Trace.Visible = true;
                pcLine.XAxisName = m_Plot.XAxes[0].Name;

                m_Plot.Channels.Add(pcLine);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pcLine;
        }

        /// <summary>
        /// Sets the X axis up as a time scale. Values are OLE Automation dates shown as
        /// HH:mm:ss.fff until xAxis_BoundsChanged replaces the format from the interval table, and
        /// five major ticks are the fixed starting count.
        /// </summary>
        private void SetXAxisTimeBased()
        {
            try
            {
                PlotXAxis xAxis = m_Plot.XAxes[0];
                xAxis.ContextMenuEnabled = false;
                xAxis.ControlKeyToggleEnabled = true;
                xAxis.ScaleDisplay.Margin = 0;
                xAxis.ScaleDisplay.TextFormatting.Style = TextFormatDoubleStyle.DateTime;
                xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
                xAxis.ScaleDisplay.TextFormatting.Precision = 0;
                xAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.SignificantDigits;
                xAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.ZoomToFitInView;
                xAxis.Tracking.Style = PlotTrackingStyle.TrackingWithAutoRestore;
                xAxis.Tracking.RestoreValuesOnResume = false;
                xAxis.Tracking.Enabled = true;
                xAxis.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
                xAxis.ScaleDisplay.GeneratorFixed.MajorCount = 5;
                double monthFraction = 1.0 / 8640.0;    // 30 sec
                xAxis.Span = monthFraction;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Creates a Y axis docked in the first data view, copies the X axis grid-line styles and
        /// turns on zoom-to-fit tracking. It then adds the axis to the plot and shares the vertical
        /// space out again among all Y axes.
        /// </summary>
        private PlotYAxis CreateEmptyStackingYAxis()
        {
            PlotYAxis yAxis = new PlotYAxis();

            try
            {
                yAxis.DockOrder = 0;
                yAxis.DockDataViewName = m_Plot.DataViews[0].Name;
                yAxis.DockMargin = 0;
                yAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.DecimalPlaces;
                yAxis.ScaleDisplay.TextFormatting.Precision = 2;
                yAxis.ScaleDisplay.GeneratorAuto.FixedMinMaxMajors = true;
                yAxis.ScaleDisplay.Margin = 0;
                yAxis.ScaleDisplay.TextRotation = TextRotation.Rotate270;
                yAxis.Title.MarginSpacing = 0;
                yAxis.Title.Visible = true;
                yAxis.GridLines.Visible = m_Plot.XAxes[0].GridLines.Visible;
                yAxis.GridLines.Minor.Style = m_Plot.XAxes[0].GridLines.Minor.Style;
                yAxis.GridLines.Mid.Style = m_Plot.XAxes[0].GridLines.Mid.Style;
                yAxis.GridLines.Major.Style = m_Plot.XAxes[0].GridLines.Major.Style;
                yAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.ZoomToFitInView;
                yAxis.Tracking.RestoreValuesOnResume = false;
                yAxis.Tracking.Enabled = true;
                yAxis.Tracking.Style = PlotTrackingStyle.TrackingWithAutoZoomToFit;
                yAxis.Tracking.ZoomToFitInView();
                yAxis.UserCanEdit = false;  // must be set AFTER any ZoomToFit() calls
                yAxis.CanFocus = false;

                m_Plot.YAxes.Add(yAxis);

                EnforceVerticalYAxisStacking();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return yAxis;
        }

        /// <summary>
        /// Splits the height equally among the Y axes in list order, each one ending where the
        /// previous one starts. With three axes each gets 1/3: the first runs from 0.667 to 1.0 and
        /// the second from 0.333 to 0.667. The last is pinned to start at exactly 0.0, so rounding
        /// in the running subtraction leaves no gap.
        /// </summary>
        private void EnforceVerticalYAxisStacking()
        {
            try
            {
                if (m_Plot.YAxes.Count == 0) return;

                if (m_Plot.YAxes.Count == 1)
                {// have to reset this when down to 1 y-axis
                    m_Plot.YAxes[0].DockOrder = 0;
                    m_Plot.YAxes[0].DockMargin = 0;
                    m_Plot.YAxes[0].DockPercentStart = 0.0;
                    m_Plot.YAxes[0].DockPercentStop = 1.0;
                }
                else // allocate % of the view for each axes
                { 
                    double totalDockWidth = 1.0 / m_Plot.YAxes.Count;
                    double currentStopPosition = 1.0;
                    for (int i = 0; i < m_Plot.YAxes.Count; i++)
                    {
                        m_Plot.YAxes[i].DockOrder = 0;
                        m_Plot.YAxes[i].DockMargin = 0;
                        m_Plot.YAxes[i].DockPercentStop = currentStopPosition;
                        currentStopPosition = currentStopPosition - totalDockWidth;
                        if (i < m_Plot.YAxes.Count - 1)
                        {
                            m_Plot.YAxes[i].DockPercentStart = currentStopPosition;
                        }
                        else
                        {
                            m_Plot.YAxes[i].DockPercentStart = 0.0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Recomputes the tick labels and counts for the current width and span. On an axis 500
        /// pixels wide, 500 / 80 allows at most 6 major divisions. A 60 second span selects the 60
        /// s entry, whose first choice with a major gap of 6 or less is (6, 5), giving MajorCount 7
        /// and MinorCount 4. If no choice fits, the last one in the list is used.
        /// </summary>
        private void xAxis_BoundsChanged(object sender, BoundsEventArgs e)
        {
            try
            {
                if (m_Plot.XAxes.Count == 0) return;

                PlotXAxis xAxis = m_Plot.XAxes[0];

                int minPixelsPerMajorDiv = 80;
                int maxMajorDivisions = xAxis.Bounds.Width / minPixelsPerMajorDiv;

                // The scale span is in days, so multiplying by 24 * 60 * 60 gives seconds to match
                // the table.
                IntervalInfo ii = GetNearestIntervalInfo(xAxis.ScaleRange.Span * 24 * 60 * 60);
                xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = ii.DateTimeFormat;

                MMG mmg = null;
                for (int i = 0; i < ii.AvailableIntervals.Length; i++)
                {
                    mmg = ii.AvailableIntervals[i];
                    if (mmg.MajorGap <= maxMajorDivisions)
                    {
                        break;
                    }
                }

                if (mmg != null)
                {
                    xAxis.ScaleDisplay.GeneratorFixed.MajorCount = mmg.MajorGap + 1; // (1 is added for fencepost)
                    xAxis.ScaleDisplay.GeneratorFixed.MinorCount = mmg.MinorGap - 1; // (1 is subtracted for fencepost)
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion Plot Logic

        #region Lifecycle Methods

        /// <summary>
        /// Builds the log folder under the public folder as Ixmebex, then the install name, Jobs,
        /// the job name and PRHCalibrationLogs. The path ends with a backslash because file names
        /// are appended to it directly. An empty job name is logged but does not stop the method,
        /// which leaves an empty folder level in the path.
        /// </summary>
        private void InitialiseLogging(ISystemManagerCore iSM)
        {
            try
            {
                string jobName = iSM.GetJobDetails().Name;
                if (String.IsNullOrEmpty(jobName))
                {
                    WindowsEvent.Log("PRHCalibrationLog failed Initialise() because JobName is empty");
                }

                m_sLoggingPath = FolderHelper.GetPublicFolderPath();
                m_sLoggingPath = m_sLoggingPath + @"\Ixmebex\" + ProductSettings.InstallName + @"\Jobs\" + jobName + @"\PRHCalibrationLogs\";
                if (!Directory.Exists(m_sLoggingPath))
                {
                    SystemSecurity.CreateFolderWithSecurity(m_sLoggingPath);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Matches names of the form PRHCalibrationLog_yyyyMMdd_HHmmss.csv, as CreateNewFile
        /// produces them, with the extension in any case. The six groups capture year, month, day,
        /// hour, minute and second. The pattern is not anchored, so it also matches a name at the
        /// end of a full path.
        /// </summary>
        private static string s_sExpr = @"PRHCalibrationLog_([0-9][0-9][0-9][0-9])([0-9][0-9])([0-9][0-9])_([0-9][0-9])([0-9][0-9])([0-9][0-9])\.[cC][sS][vV]";
        private static Regex s_RegExpr = new Regex(s_sExpr, RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Keeps at most five matching log files. The list is sorted with LogFileInfoSorter, and
        /// entries are taken from the front and deleted until five remain. Each delete has its own
        /// try, so one locked file does not stop the loop, and the list still shrinks by one on
        /// every pass.
        /// </summary>
        private bool PerformHouseKeeping()
        {
            bool bRet = false;

            try
            {
                List<LogFileInfo> lfiList = GetLogCsvFileList();
                if (lfiList == null) { return bRet; }

                lfiList.Sort(new LogFileInfoSorter());

                while (lfiList.Count > 5)
                {
                    try
                    {
                        LogFileInfo delFile = lfiList[0];
                        lfiList.RemoveAt(0);

                        File.Delete(m_sLoggingPath + delFile.FileName);
                    }
                    catch(Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bRet;
        }

        /// <summary>
        /// Lists the .csv files in the top level of the log folder and keeps those whose names
        /// match the pattern, each with a time stamp rebuilt from its name. Names that do not match
        /// are ignored. A failure to list the folder returns null, which PerformHouseKeeping treats
        /// as nothing to clean.
        /// </summary>
        private List<LogFileInfo> GetLogCsvFileList()
        {
            List<LogFileInfo> lfiList = new List<LogFileInfo>();
            try
            {
                List<string> fileList = new List<string>(Directory.GetFiles(m_sLoggingPath, "*.csv", System.IO.SearchOption.TopDirectoryOnly));
                foreach (string fileName in fileList)
                {
                    try
                    {
                        Match m = s_RegExpr.Match(fileName);
                        if (m.Success)
                        {
                            Capture cYear = m.Groups[1].Captures[0];
                            Capture cMonth = m.Groups[2].Captures[0];
                            Capture cDate = m.Groups[3].Captures[0];
                            Capture cHour = m.Groups[4].Captures[0];
                            Capture cMinute = m.Groups[5].Captures[0];
                            Capture cSecond = m.Groups[6].Captures[0];

                            // Reassembles the captures as yyyy/MM/dd  HH:mm:ss, with two spaces
                            // between date and time, for CommonTime.TryParse. The name kept for
                            // the entry is the bare file name, without the folder.
                            string sUtcStamp = cYear.ToString() + "/" + cMonth.ToString() + "/" + cDate.ToString() + "  " + cHour.ToString() + ":" + cMinute.ToString() + ":" + cSecond.ToString();

                            CommonTime utcTimeStamp = CommonTime.MinValue;
                            CommonTime.TryParse(sUtcStamp, ref utcTimeStamp);

                            LogFileInfo lfi = new LogFileInfo(Path.GetFileName(fileName), utcTimeStamp);
                            lfiList.Add(lfi);
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                lfiList = null;
            }
            return lfiList;
        }

        /// <summary>
        /// Creates an empty CSV file named from the given time to the second, grants full control
        /// to SYSTEM and to the built-in Users group, then trims old logs. The name field is set
        /// before the file is created. So if CreateNew fails because a file of that name already
        /// exists, as with two starts in the same second, the error is logged, false is returned,
        /// and later logging appends to the existing file.
        /// </summary>
        private bool CreateNewFile(CommonTime utcNow)
        {
            bool bRet = false;
            try
            {
                m_sCurrentFileName = "PRHCalibrationLog_" + utcNow.ToString("yyyyMMdd_HHmmss") + ".csv";
                string fname = m_sLoggingPath + m_sCurrentFileName;
                {
                    FileStream fs = new FileStream(fname, FileMode.CreateNew, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                    fs.Close();
                }
                SystemSecurity.AddFileSecurity(fname, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                SystemSecurity.AddFileSecurity(fname, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);

                // Housekeeping runs after the new file exists, so the new file is in the list it
                // trims.
                PerformHouseKeeping();

                bRet = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRet = false;
            }
            return bRet;
        }

        #endregion

        #region Calculation Methods
        
        /// <summary>
        /// Progress callback from ResultCalculator, called on the calculation thread. It re-posts
        /// itself to the UI thread and passes the percentage to the progress dialog only while that
        /// dialog is shown.
        /// </summary>
        private void UpdateProgressHandler(int nPercentDone)
        {
            try
            {
                // Make this code thread safe by invoking 
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ResultCalculator.UpdateProgressDelegate(UpdateProgressHandler), new object[] { nPercentDone });
                }
                else
                {
                    if(m_CancelCalibrationForm != null)
                    {
                        m_CancelCalibrationForm.UpdateProgress(nPercentDone);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Calculation thread task start point
        private void CalculatePRHCorrectionsTASK(CancellationToken ct, IDevice calibratingPitchRollHeadingDevice)
        {
            try
            {
                string sError = string.Empty;
                double P = double.NaN;
                double R = double.NaN;
                double H = double.NaN;
                ResultCalculator rc = new ResultCalculator(UpdateProgressHandler, this.m_PRHtoPRHCalibrationTool.GetReferencePitchRollHeadingObservations(), this.m_PRHtoPRHCalibrationTool.GetReferenceHeadingObservations(), this.m_PRHtoPRHCalibrationTool.GetCalibratingPitchRollHeadingObservations());
                bool bCalibrationSuccess = rc.Process(ct, out P, out R, out H, calibratingPitchRollHeadingDevice);
                PRHCalibrationState PRHCalibrationState = PRHCalibrationState.Unknown;

                if (bCalibrationSuccess == true)
                {
                    PRHCalibrationState = PRHCalibrationState.ProcessingCompletedOK;
                    sError = "";
                    m_PRHtoPRHCalibrationTool.BroadcastCalibrationState(PRHCalibrationState, sError, P, R, H);
                }
                else if (ct.IsCancellationRequested == true)
                {
                    PRHCalibrationState = PRHCalibrationState.ProcessingCancelled;
                    sError = "";
                    m_PRHtoPRHCalibrationTool.BroadcastCalibrationState(PRHCalibrationState, sError);
                }
                else
                {
                    PRHCalibrationState = PRHCalibrationState.ProcessingFailed;
                    sError = "Calibration Processing failed";
                    m_PRHtoPRHCalibrationTool.BroadcastCalibrationState(PRHCalibrationState, sError);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                m_PRHtoPRHCalibrationTool.BroadcastCalibrationState(PRHCalibrationState.ProcessingFailed, "Calibration Processing failed");
            }
        }

        #endregion

        /// <summary>
        /// Wired to elementHost4's ChildChanged event in the designer. The method has no body, so a
        /// change of that host's child does nothing here.
        /// </summary>
        private void elementHost1_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }
    }
}
