/*
 * Runs a timed comparison between a transceiver's pitch and roll and a motion-reference device's,
 * and plots both as they arrive. Subscribe must run first: it supplies the services and fills the
 * device selector. Selecting a VRU then builds or reinitialises the calibration tool and registers
 * two callbacks. Start prepares the plots, starts a stopwatch and tells the tool to run. The
 * callbacks marshal samples and state changes onto the UI thread, where samples are plotted and
 * state changes drive progress, buttons, the save prompt and optional background logging. The
 * corrected values and the reference frames captured at Start are shared between the callbacks and
 * the save prompt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Data;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UIControls;
using Ixmebex.Colours;
using Ixmebex.UI.Helpers;
using Iocomp.Classes;
using Iocomp.Types;
using Iocomp.Instrumentation.Plotting;

namespace Ixmebex.UI
{
    public partial class TransceiverToShipForm : PrintableForm
    {
        /// <summary>
        /// Returning null gives the form an infinite lease under .NET remoting, so a remote
        /// reference to it is not dropped when a default lease would expire.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        #region Private Variables

        /// <summary>
        /// The services below stay null until Subscribe assigns them. Start, logging and the data
        /// callback dereference several of them without checks, so Subscribe is a precondition for
        /// using the form.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IDeviceProvider m_DeviceProvider = null;
        private ILoggerCore m_Logger = null;
        private ITimeProvider m_TimeProvider = null;
        private IUserTransactionLog m_UserTransactionLog = null;
        /// <summary>
        /// Created the first time both selected devices resolve in the VRU selection handler, and
        /// reused after that through InitialiseForNewCalibration. UnSubscribe sets it back to null.
        /// </summary>
        private TransceiverToShipCalibrationTool m_TcvrShipCalibrationTool = null;

        //Corrected Pitch and Roll
        private Double m_dCorrectedPitch = 0;
        /// <summary>
        /// Both corrected values are overwritten by every calibration state event, whatever its
        /// state. They therefore hold the latest figures the tool reported, and
        /// PromptToSaveCorrections reads them.
        /// </summary>
        private Double m_dCorrectedRoll = 0;

        //Plot Channels
        private int m_nShipPitchChannel = 0;
        /// <summary>
        /// In each plot, channel 0 is the ship trace and channel 1 is the transceiver trace. These
        /// indexes depend on the order in which the designer adds the two channels to each plot.
        /// </summary>
        private int m_nTcvrPitchChannel = 1;
        private int m_nShipRollChannel = 0;
        private int m_nTcvrRollChannel = 1;

        //ReferenceFrames
        private IDeviceReferenceFrame m_tcvrDeviceRF = null;
        /// <summary>
        /// Both frames are copied from the selector at Start. The save prompt therefore writes to
        /// the frames chosen when the run began, not to whatever is selected afterwards.
        /// </summary>
        private IDeviceReferenceFrame m_vruDeviceRF = null;

        //Test duration
        private const int cTestDurationSecs = 30;
        /// <summary>
        /// The stopwatch only drives the progress percentage. The run length itself is passed to
        /// the tool separately in sbStart_Click.
        /// </summary>
        private Stopwatch m_CalibrationTime = new Stopwatch();

        //Plot Locks
        private static readonly object m_PlotSyncLockObj = new object();
        #endregion Private Variables

        #region Device Colours
        /// <summary>
        /// Colour 1 marks the ship and colour 2 the transceiver. Both are applied to the plot
        /// channels and also passed to the selector control, so the two views agree.
        /// </summary>
        private Color cDeviceColour1 = Color.Blue;
        private Color cDeviceColour2 = Color.Red;
        #endregion Device Colours

        #region Plot Colours
        private Color cGridLineColour = Color.LightGray;
        #endregion Plot Colours

        #region Constructor
        /// <summary>
        /// Tooltips are removed only after InitializeComponent, because the progress indicator does
        /// not exist before that call.
        /// </summary>
        public TransceiverToShipForm()
        {
            InitializeComponent();
            m_ProgressIndicator.RemoveAllToolTips();
        }
        #endregion Constructor

        #region Plot controls
        /// <summary>
        /// Overrides the designer's channel colours so that ship traces use colour 1 and
        /// transceiver traces colour 2. Subscribe calls this before SettingDayTimeColorsChanged,
        /// which then replaces these grid-line colours with the scheme's grid colour.
        /// </summary>
        private void InitialisePlotControls()
        {
            //Ship channel Blue
            m_PlotPitch.Channels[m_nShipPitchChannel].Color = cDeviceColour1;
            m_PlotRoll.Channels[m_nShipRollChannel].Color = cDeviceColour1;

            //Transceiver channel red
            m_PlotPitch.Channels[m_nTcvrPitchChannel].Color = cDeviceColour2;
            m_PlotRoll.Channels[m_nTcvrRollChannel].Color = cDeviceColour2;

            m_PlotPitch.XAxes[0].GridLines.Color = cGridLineColour;
            m_PlotPitch.YAxes[0].GridLines.Color = cGridLineColour;

            m_PlotRoll.XAxes[0].GridLines.Color = cGridLineColour;
            m_PlotRoll.YAxes[0].GridLines.Color = cGridLineColour;
        }

        /// <summary>
        /// Re-applies the current colour scheme to the combo boxes and to the background, text,
        /// border, legend and axis colours of both plots. Subscribe also calls it directly as its
        /// last step.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            UACHelper.SetProteusComboColours(Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);

            #region Plot Pitch
            // Set plot area background color
            m_PlotPitch.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotPitch.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotPitch.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotPitch.Border.Style = BorderStyleControl.none;

            // Data View colour layout

            for (int count = 0; count < m_PlotPitch.Legends.Count; count++)
            {
                m_PlotPitch.Legends[0].ForeColor = ApplicationColours.Scheme.ForeColor;
            }

            // Axis colour and grid-line colours 
            for (int count = 0; count < m_PlotPitch.XAxes.Count; count++)
            {
                m_PlotPitch.XAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotPitch.XAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            for (int count = 0; count < m_PlotPitch.YAxes.Count; count++)
            {
                m_PlotPitch.YAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotPitch.YAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            #endregion Plot Pitch

            #region Plot Roll
            // Set plot area background color
            m_PlotRoll.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotRoll.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotRoll.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotRoll.Border.Style = BorderStyleControl.none;

            // Data View colour layout

            for (int count = 0; count < m_PlotRoll.Legends.Count; count++)
            {
                m_PlotRoll.Legends[0].ForeColor = ApplicationColours.Scheme.ForeColor;
            }

            // Axis colour and grid-line colours 
            for (int count = 0; count < m_PlotRoll.XAxes.Count; count++)
            {
                m_PlotRoll.XAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotRoll.XAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            for (int count = 0; count < m_PlotRoll.YAxes.Count; count++)
            {
                m_PlotRoll.YAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotRoll.YAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            #endregion Plot Roll
            // Forces a repaint so the new colours show at once, without waiting for the next data
            // point.
            Invalidate();
        }
        #endregion Plot controls

        #region Private Methods
        /// <summary>
        /// Reset plots between tests.
        /// </summary>
        private void Reset()
        {
            // Clears the selector and both plots, then stops the tool. Only the error branch of
            // the Stopped state calls this method.
            ctrlTransceiverToShip.Reset();
            
            m_PlotPitch.ClearAllData();
            m_PlotRoll.ClearAllData();

            // The tool exists only after a VRU selection has resolved both devices, so before that
            // there is nothing to stop.
            if (m_TcvrShipCalibrationTool != null)
            {
                try
                {
                    m_TcvrShipCalibrationTool.Stop();
                }
                catch (Exception ex)
                {
                    // A failure to stop is logged and not rethrown, so the stopwatch, progress and
                    // button resets below still happen. Start is left untouched; the caller
                    // re-enables it.
                    WindowsEvent.Log(ex);
                }
            }
            
                // Stop Calibration Time
                m_CalibrationTime.Stop();
                m_CalibrationTime.Reset();
                // Clear Progress indicator
                m_ProgressIndicator.Percent = 0.0;
                // Stop button is Disabled
                sbStop.Enabled = false;
                // Calculate button is Disabled
                sbCalculate.Enabled = false;
                // Print button is Enabled
                m_PrintButton.Enabled = true;
                // Enable Check box to disable logging
                chkLog.Enabled = true;
        }

        /// <summary>
        /// Prompt & save the corrections
        /// </summary>
        private void PromptToSaveCorrections()
        {
            // The dialog shows the corrections rounded by F3, while the full double is saved. For
            // example, 0.12345 is shown as "0.123", but 0.12345 is written to the frame.
            FocusTool();

            string infoMsg = string.Format("Pitch correction: {0:F3}\r\n" +
                                            "Roll correction: {1:F3}\r\n\r\nDo you want to save the new corrections?",
                                        m_dCorrectedPitch, m_dCorrectedRoll);

            DialogResult dr = MessageForm.ShowDialog(infoMsg, MessageBoxButtons.YesNo);

            // Only a Yes answer changes anything; No discards nothing, and the fields keep their
            // values for a later Calculate.
            if (dr == DialogResult.Yes)
            {

                IDeviceReferenceFrame tcvrRF = (IDeviceReferenceFrame)m_tcvrDeviceRF;
                IDeviceReferenceFrame vruRF = (IDeviceReferenceFrame)m_vruDeviceRF;

                // Calculate and Save.
                PitchRollHeading prh = new PitchRollHeading();
                prh.Pitch = m_dCorrectedPitch;
                prh.Roll = m_dCorrectedRoll;
                // The current heading is read back and reused, so saving changes only pitch and
                // roll on the transceiver frame.
                IPitchRollHeading currentPRH = tcvrRF.GetOrientation();
                prh.Heading = currentPRH.Heading;
                tcvrRF.SetOrientation(prh);
                string orient = "P=" + prh.Pitch.ToString() + " R=" + prh.Roll.ToString() + " H=" + prh.Heading.ToString();
                // The transaction log records both frame names and the saved orientation, using
                // default double formatting, so the logged values are not rounded to three
                // decimals.
                m_UserTransactionLog.LogUserTransaction("Calculate/Save TransceiverToShipCorrection", tcvrRF.GetName() + " / " + vruRF.GetName(), orient);
            }
        }

        /// <summary>
        /// Log the Pitch Roll Heading data. Invoked once a new correction is calculated.
        /// </summary>
        private void LogObservations()
        {
            // Logging is skipped entirely when the Log box is unchecked. The box is disabled
            // during a run, so the state it had at Start decides what happens here.
            if (chkLog.Checked)
            {
                List<IPitchRollObs> observationsList1 = new List<IPitchRollObs>();
                List<IPitchRollObs> observationsList2 = new List<IPitchRollObs>();

                IDeviceReferenceFrame aDevRF1 = null;
                IDeviceReferenceFrame aDevRF2 = null;
                IDevice aDev1 = null;
                IDevice aDev2 = null;

                observationsList1 = m_TcvrShipCalibrationTool.GetVruObservations();
                observationsList2 = m_TcvrShipCalibrationTool.GetTransceiverObservations();

                // The device frames come from the selector's current selection, while the
                // observation lists come from the tool.
                aDevRF1 = ctrlTransceiverToShip.SelectedVruRF;
                aDevRF2 = ctrlTransceiverToShip.SelectedTransceiverRF;
                aDev1 = m_DeviceProvider.GetDevice(aDevRF1.GetUID() as DeviceUID);
                aDev2 = m_DeviceProvider.GetDevice(aDevRF2.GetUID() as DeviceUID);

                //Invoke thread to log observations.
                ThreadObservationsObj observationsStruct = new ThreadObservationsObj(observationsList1, observationsList2, aDevRF1, aDevRF2, aDev1, aDev2);
                // The lists are written on a separate thread so the UI thread does not wait on the
                // logger. A new Thread is foreground by default, so the process waits for it to
                // finish before exiting.
                Thread pitchRollLoggingThread = new Thread(new ParameterizedThreadStart(LogObservations));
                pitchRollLoggingThread.Start(observationsStruct);
            }
        }

        /// <summary>
        /// Runs on the logging thread. One AssociationUID is shared by every item from both lists,
        /// so the records of a run are grouped under a single association. Heading is written as 0.
        /// Each item's log time is its instrument timestamp converted to common time. All items go
        /// to the logger in one Log call.
        /// </summary>
        private void LogObservations(object param)
        {
            if (param != null)
            {
                var Obj = param as ThreadObservationsObj;

                //logging pitch roll data for the first(probably VRU) device.
                AssociationUID asocUid = new AssociationUID();
                List<ILoggerDataItem> localLoggerDataItemList = new List<ILoggerDataItem>();
                foreach (IPitchRollObs obs in Obj.ObservationsList1)
                {
                    PRHCorrectionData prhCorrectionData = new PRHCorrectionData(Obj.Device1.UID, Obj.DeviceReferenceFrame1.GetParentUID(), asocUid, obs.TimeStamp, obs.Pitch, obs.Roll, 0);
                    localLoggerDataItemList.Add(new LoggerDataItem(prhCorrectionData, m_TimeProvider.ConvertToCommonTime(prhCorrectionData.TimeStamp)));
                }

                //logging pitch roll data for the second(probably Transceiver) device.
                foreach (IPitchRollObs obs in Obj.ObservationsList2)
                {
                    PRHCorrectionData prhCorrectionData = new PRHCorrectionData(Obj.Device2.UID, Obj.DeviceReferenceFrame2.GetParentUID(), asocUid, obs.TimeStamp, obs.Pitch, obs.Roll, 0);
                    localLoggerDataItemList.Add(new LoggerDataItem(prhCorrectionData, m_TimeProvider.ConvertToCommonTime(prhCorrectionData.TimeStamp)));
                }

                m_Logger.LoggerInterface.Log(localLoggerDataItemList);
            }
        }

        #region Delegates
        /// <summary>
        /// Matches the signature of both receive methods, so each can post itself back onto the UI
        /// thread.
        /// </summary>
        private delegate void ReceiveCalibrationEvent_UIDelegate(object sender, IList<EventArgs> e);

        /// <summary>
        /// Delegate is used to capture the event of a calibration state change before it is sent to 
        /// the UI Thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void ReceiveTcvrShipCalibrationState(Object sender, IList<EventArgs> eaList)
        {
            // Events that arrive while the form is hidden are dropped, not queued. When called off
            // the UI thread, the method posts a copy of itself with BeginInvoke and returns at
            // once. The posted call checks Visible again and then does the work.
            if (Visible)
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ReceiveCalibrationEvent_UIDelegate(ReceiveTcvrShipCalibrationState), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    // Event args of any other type in the list are skipped silently.
                    TransceiverShipCalibrationStateEventArgs e = ea as TransceiverShipCalibrationStateEventArgs;

                    if (e != null)
                    {
                        // Updating the corrections.
                        m_dCorrectedPitch = e.CorrectedPitch;
                        m_dCorrectedRoll = e.CorrectedRoll;

                        switch (e.CalibrationState)
                        {
                            case PRHCalibrationState.Progress:
                                // Progress bar formatting
                                if (sbStop.Enabled)
                                {
                                    // For example, 12 500 ms elapsed gives 12.5 s, and 12.5 × 100
                                    // / 30 ≈ 41.7 percent. Progress only updates while Stop is
                                    // enabled, which is from Start until Stop or completion.
                                    double testDurationSecs = m_CalibrationTime.ElapsedMilliseconds / 1E3;
                                    m_ProgressIndicator.Percent = ((testDurationSecs * 100) / cTestDurationSecs);
                                }
                                break;

                            // The save dialog is modal. Logging therefore starts only after the
                            // user answers, and the buttons are restored after both steps.
                            case PRHCalibrationState.DataAcquisitionComplete:
                                
                                // Progress bar formatting
                                m_ProgressIndicator.Percent = 100;

                                // Stopping Calibration time
                                m_CalibrationTime.Stop();

                                // Save corrections
                                PromptToSaveCorrections();
                                
                                //Log observations
                                LogObservations();

                                // Handling Button Controls
                                sbStop.Enabled = false;
                                sbStart.Enabled = true;
                                // Calculate is enabled so the same final corrections can be shown
                                // and saved again later.
                                sbCalculate.Enabled = true;
                                chkLog.Enabled = true;
                                m_PrintButton.Enabled = true;

                                ctrlTransceiverToShip.CalibrationEnded();
                                break;

                            // The stopwatch is stopped for every Stopped event. Without an error
                            // message nothing else changes, and the buttons stay as sbStop_Click
                            // or completion left them.
                            case PRHCalibrationState.Stopped:
                                // Stopping Calibration time
                                m_CalibrationTime.Stop();

                                // Ignore the "Stopped" state during a normal calibration run
                                // but display an error if one exists
                                if (e.Error != String.Empty)
                                {
                                    FocusTool();
                                    MessageForm.ShowDialog(e.Error);
                                    // Reset plots
                                    Reset();

                                    // After an error, Reset has disabled Stop and Calculate. Start
                                    // and Log are re-enabled here so the user can try again.
                                    ctrlTransceiverToShip.CalibrationEnded();
                                    // If user allowed to recover, enable the start button and the log checkbox
                                    sbStart.Enabled = true;
                                    chkLog.Enabled = true;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegate is used to raise data events subscribed for TransceiverToShip correction type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void ReceiveCompositeTcvrShipCalibrationData(object sender, IList<EventArgs> eaList)
        {
            // Samples follow the same visibility check and thread marshalling as the state
            // callback. Each sample has its own try/catch, so one failing sample is logged and the
            // rest of the list is still plotted.
            if (Visible)
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ReceiveCalibrationEvent_UIDelegate(ReceiveCompositeTcvrShipCalibrationData), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    try
                    {
                        CompositeTcvrToShipDataSampleEventArgs e = ea as CompositeTcvrToShipDataSampleEventArgs;
                        if (e != null)
                        {
                            // Get Data Timestamps
                            InstrumentTime xmitTimeStamp = e.TransceiverTimeStamp;
                            InstrumentTime ahrsTimeStamp = e.ShipTimeStamp;

                            // Convert time if being viewed from DeNovo Logger
                            CommonTime commonXmitTimeStamp = m_TimeProvider.ConvertToCommonTime(xmitTimeStamp);
                            CommonTime commonAhrsTimeStamp = m_TimeProvider.ConvertToCommonTime(ahrsTimeStamp);
                            DateTime plotXmitTimestamp = commonXmitTimeStamp.DateTime;
                            DateTime plotAhrsTimestamp = commonAhrsTimeStamp.DateTime;

                            // Set measurements
                            ctrlTransceiverToShip.CalibrationDataRx(e);

                            // Computing pitch.
                            // AddXY the raw data to the plot
                            m_PlotPitch.Channels[m_nShipPitchChannel].AddXY(plotAhrsTimestamp, e.ShipPitch);
                            m_PlotPitch.Channels[m_nTcvrPitchChannel].AddXY(plotXmitTimestamp, e.TransceiverPitch);

                            // Computing roll.
                            // AddXY the raw data to the plot
                            m_PlotRoll.Channels[m_nShipRollChannel].AddXY(plotAhrsTimestamp, e.ShipRoll);
                            m_PlotRoll.Channels[m_nTcvrRollChannel].AddXY(plotXmitTimestamp, e.TransceiverRoll);
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
        }
        #endregion Delegates
        #endregion Private Methods

        #region Event Handlers

        #region Transceiver and Ship Combo Handler
        private void ctrlTransceiverToShip_TransceiverSelectionChanged(object sender, EventArgs e)
        {
            // A transceiver change only disables Calculate. Building the tool and enabling Start
            // happen in the VRU handler.
            sbCalculate.Enabled = false;
        }

        /// <summary>
        /// Start is enabled only when both frames are selected and both resolve to devices through
        /// the device provider. Any missing piece leaves startTest false, which disables Start.
        /// </summary>
        private void ctrlTransceiverToShip_VRUSelectionChanged(object sender, EventArgs e)
        {
            bool startTest = false;
            sbCalculate.Enabled = false;
            IDeviceReferenceFrame tcvrRF = ctrlTransceiverToShip.SelectedTransceiverRF;
            IDeviceReferenceFrame vruRF = ctrlTransceiverToShip.SelectedVruRF;

            if (tcvrRF != null && vruRF != null)
            {
                IDevice tcvrDevice = m_DeviceProvider.GetDevice(tcvrRF.GetUID() as DeviceUID);
                if (tcvrDevice != null)
                {
                    IDevice vruDevice = m_DeviceProvider.GetDevice(vruRF.GetUID() as DeviceUID);
                    if (vruDevice != null)
                    {
                        if (m_TcvrShipCalibrationTool == null)
                        {
                            //Initializing the m_TcvrShipCalibrationTool
                            m_TcvrShipCalibrationTool = new TransceiverToShipCalibrationTool(vruDevice, tcvrDevice);

                            if (m_TcvrShipCalibrationTool != null)
                            {
                                // Callbacks are registered only when the tool is created. The
                                // reinitialise branch keeps these registrations, so the form is
                                // never subscribed twice.
                                m_TcvrShipCalibrationTool.SubscribeTo_CalibrationState(ReceiveTcvrShipCalibrationState);
                                m_TcvrShipCalibrationTool.SubscribeTo_CompositeCalibrationData(ReceiveCompositeTcvrShipCalibrationData);
                                startTest = true;
                            }
                        }
                        else
                        {
                            // Reinitializing m_TcvrShipCalibrationTool
                            m_TcvrShipCalibrationTool.InitialiseForNewCalibration(vruDevice, tcvrDevice);
                            startTest = true;
                        }
                    }
                }
            }

            sbStart.Enabled = startTest;
        }
        #endregion Transceiver and Ship Combo Handler

        #region Start button Handler
        private void sbStart_Click(object sender, EventArgs e)
        {
            // Start is disabled first so a second click cannot start an overlapping run. This
            // relies on the tool already existing, which enabling Start guarantees.
            ctrlTransceiverToShip.CalibrationStarted();
            sbStart.Enabled = false;

            // The axes are reset before the new ranges are set, and the old data is cleared.
            // Update forces the empty plots to repaint before samples arrive.
            m_PlotPitch.XAxes.Reset();
            m_PlotPitch.YAxes.Reset();

            m_PlotRoll.XAxes.Reset();
            m_PlotRoll.YAxes.Reset();

            m_PlotRoll.Invalidate();
            m_PlotPitch.Invalidate();
            m_PlotPitch.ClearAllData();
            m_PlotRoll.ClearAllData();
            m_PlotPitch.Update();
            m_PlotRoll.Update();

            CommonTime dateTimeNow = m_TimeProvider.GetApproximateCommonTime();
            double dLimitSpan = 1.1574074074074073E-004;
            // text format for x-Axes

            #region Plot Pitch
            m_PlotPitch.XAxes[0].Min = dateTimeNow.ToOADate();
            m_PlotPitch.XAxes[0].Span = dLimitSpan;
            m_PlotPitch.XAxes[0].TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
            m_PlotPitch.XAxes[0].TextFormatting.Style = TextFormatDoubleStyle.date;
            m_PlotPitch.XAxes[0].TextFormatting.Precision = 0;

            // text format for y-Axes
            m_PlotPitch.YAxes[0].Min = -2.5;
            m_PlotPitch.YAxes[0].Span = 5.0;
            m_PlotPitch.YAxes[0].TextFormatting.Precision = 2;
            #endregion Plot Pitch

            #region Plot Roll
            // text format for x-Axes
            m_PlotRoll.XAxes[0].Min = dateTimeNow.ToOADate();
            m_PlotRoll.XAxes[0].Span = dLimitSpan;
            m_PlotRoll.XAxes[0].TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
            m_PlotRoll.XAxes[0].TextFormatting.Style = TextFormatDoubleStyle.date;
            m_PlotRoll.XAxes[0].TextFormatting.Precision = 0;

            // text format for y-Axes
            m_PlotRoll.YAxes[0].Min = -2.5;
            m_PlotRoll.YAxes[0].Span = 5.0;
            m_PlotRoll.YAxes[0].TextFormatting.Precision = 2;
            #endregion Plot Roll

            // Test Data
            m_ProgressIndicator.Percent = 0;

            // Reset the stopwatch
            m_CalibrationTime.Reset();

            // Start observing time
            m_CalibrationTime.Start();

            // Stop button is Enabled
            sbStop.Enabled = true;
            // Calculate button is Disabled
           sbCalculate.Enabled = false;
           // Print button is Disabled
           m_PrintButton.Enabled = false;
            // Disable Logging once test started.
            chkLog.Enabled = false;

            // These captured frames are the ones PromptToSaveCorrections writes to when the run
            // completes.
            m_tcvrDeviceRF = ctrlTransceiverToShip.SelectedTransceiverRF;
            m_vruDeviceRF = ctrlTransceiverToShip.SelectedVruRF;

            // Tell the tool to start testing
            m_TcvrShipCalibrationTool.Start(cTestDurationSecs);
            m_UserTransactionLog.LogUserTransaction("Start Calibrate TransceiverToShipCorrection");
        }
        #endregion Start button Handler

        #region Stop button Handler
        /// <summary>
        /// Handles Stop Button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sbStop_Click(object sender, EventArgs e)
        {
            // A failure in the tool's Stop is logged. The buttons are restored whatever happens,
            // so the form never stays locked in the running state.
            try
            {
                if (m_TcvrShipCalibrationTool != null)
                {
                    // Stop tool?
                    m_TcvrShipCalibrationTool.Stop();
                    m_UserTransactionLog.LogUserTransaction("Stop Calibrate TransceiverToShipCorrection");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // Enable/Disable/Reset start/stop/print controls
            sbStart.Enabled = true;
            sbStop.Enabled = false;
            // Calculate is enabled after a manual stop, so the last corrections the tool reported
            // can be reviewed and saved.
            sbCalculate.Enabled = true;
            m_PrintButton.Enabled = true;
            // Enable check box for logging the data.
            chkLog.Enabled = true;

            ctrlTransceiverToShip.CalibrationEnded();
        }
        #endregion Stop button Handler

        #region Calculate button handler
        private void sbCalculate_Click(object sender, EventArgs e)
        {
            // Shows the most recent corrections held in the fields. No new calculation happens
            // here.
            PromptToSaveCorrections();
        }
        #endregion Calculate button handler

        #region Event handlers for Reference Frame & Location Panel

        public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Off the UI thread, this posts itself with BeginInvoke. Any exception is logged
                // rather than passed back to the reference frame manager.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion Event handlers for Reference Frame & Location Panel
        #endregion Event Handlers

        #region Public Methods

        #region Subscribe
        /// <summary>
        /// Subscribe to the instance of IReferenceFrameManager, IDeviceProvider and ILogger after calling InitializeComponents()
        /// This method is called by the Form user, that uses this form to set the IReferenceFrameManager, IDeviceProvider and ILogger to this form.
        /// </summary>
        /// <param name="RFM">IReferenceFrameManager Set for this form.</param>
        /// <param name="DP">IDeviceProvider instance Set for this form.</param>
        /// <param name="LOGGER">ILogger instance Set for this form.</param>
        public void Subscribe(IReferenceFrameManager RFM, 
                            IDeviceProvider DP, 
                            ILoggerCore LOGGER,
                            ITimeProvider itp,
                            IUserTransactionLog log)
        {
            // Steps run in a fixed order: store the services, subscribe to reference frame events,
            // set up the plots, wire the selector events and fill the selector. The selector
            // events are wired before PopulateTransceiversAndVRUs, so any selection change raised
            // while filling reaches the handlers. Colours are applied last.
            m_ReferenceFrameManager = RFM;
            m_DeviceProvider = DP;
            m_Logger = LOGGER;
            m_TimeProvider = itp;
            m_UserTransactionLog = log;

            //Reference Frame Events subscrition
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            }

            // plot controls
            try
            {
                // A plot setup failure is logged so the rest of Subscribe still runs.
                InitialisePlotControls();
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            Text = "Transceiver To Ship Calibration Tool";

            ctrlTransceiverToShip.Visible = true;

            // Subscribe to combo events
            ctrlTransceiverToShip.VRUSelectionChanged += ctrlTransceiverToShip_VRUSelectionChanged;
            ctrlTransceiverToShip.TransceiverSelectionChanged += ctrlTransceiverToShip_TransceiverSelectionChanged;

            // Initialise Polarplot colours
            ctrlTransceiverToShip.InitialiseColours(cDeviceColour1, cDeviceColour2);
            ctrlTransceiverToShip.Subscribe(m_ReferenceFrameManager);
            ctrlTransceiverToShip.PopulateTransceiversAndVRUs();

            SettingDayTimeColorsChanged();
        }
        #endregion Subscribe

        #region UnSubscribe
        /// <summary>
        /// Removes the RF and Device instance.
        /// </summary>
        public override void UnSubscribe()
        {
            // A run in progress is stopped through sbStop_Click, so the transaction log and button
            // states match a manual stop.
            ctrlTransceiverToShip.UnSubscribe();

            if (m_TcvrShipCalibrationTool != null)
            {
                if (sbStop.Enabled)
                {
                    sbStop_Click(this, EventArgs.Empty);
                }

                // Both callbacks are removed before the tool reference is dropped, so later tool
                // events no longer reach this form.
                m_TcvrShipCalibrationTool.UnSubscribeTo_CalibrationState(ReceiveTcvrShipCalibrationState);
                m_TcvrShipCalibrationTool.UnSubscribeTo_CompositeCalibrationData(ReceiveCompositeTcvrShipCalibrationData);

                m_TcvrShipCalibrationTool = null;
            }

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            // The base class is unsubscribed last, after this form's own subscriptions are
            // released.
            base.UnSubscribe();
        }
        #endregion UnSubscribe

        #endregion Public Methods

        #region Form Activities

        /// <summary>
        /// Handles the Form Close-Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransceiverToShipForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the tool and detaches the selector events, both only when a tool exists.
            // Exceptions are logged, and since Cancel is never set, closing goes ahead.
            try
            {
                // Stop testing?
                if (m_TcvrShipCalibrationTool != null)
                {
                    m_TcvrShipCalibrationTool.Stop();
                    //UnSubscribing for combo events
                    ctrlTransceiverToShip.VRUSelectionChanged -= ctrlTransceiverToShip_VRUSelectionChanged;
                    ctrlTransceiverToShip.TransceiverSelectionChanged -= ctrlTransceiverToShip_TransceiverSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles the Close-Button Click-Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_CloseButton_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Stop testing?
                if (m_TcvrShipCalibrationTool != null)
                {
                    // The Close button only stops the tool here, and any failure is logged.
                    m_TcvrShipCalibrationTool.Stop();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion Form Activities
    }

    public partial class TransceiverToShipForm
    {
        /// <summary>
        /// Enum to specify the tool axis mounting type during calibration.
        /// </summary>
        public enum eCalibrationType
        {
            TRANSCEIVER_TO_SHIP = 0,
            /// <summary>
            /// VRU_TO_VRU takes the next implicit value, 1.
            /// </summary>
            VRU_TO_VRU,
        }
    }
}
