/*
 * Runs a timed calibration between a VRU and a transceiver. Start resets the data sets, subscribes
 * to both devices' observations, starts attitude collection and launches a timer thread. Each
 * incoming pitch-roll sample is folded into that device's running statistics, and once both sides
 * have new data a composite sample event is fired. Once a second the timer thread checks for a
 * silent device and for the end of the run, and each check broadcasts a state. Every state
 * broadcast first adds the current VRU-minus-transceiver difference to the correction statistics,
 * whose means are the reported correction; stopping by timeout, end of run or Stop unsubscribes
 * both devices and halts collection.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Ixmebex.UI
{
    [Serializable()]
    public class TransceiverToShipCalibrationTool : MarshalByRefObject
    {
        #region PROPERTIES

        #region Constants
        /// <summary>
        /// Seconds a device may go without delivering an observation batch before the run is
        /// stopped.
        /// </summary>
        private const double   cMaxTimeWithoutObservations = 4.0;
        #endregion Constants
        /// <summary>
        /// These stopwatches belong to each instance of the tool; Start replaces all three.
        /// </summary>
        private Stopwatch m_TotalCalibrationStopwatch;
        private Stopwatch m_LastObsStopwatchForVRU = null;
        private Stopwatch m_LastObsStopwatchForTcvr = null;
        private double m_dMaxCalibrationSeconds = 0.0;
        private IDevice m_VRUToCalibrate;
        private ITransceiver m_TransceiverToCalibrate;
        private Thread m_thread;
        /// <summary>
        /// Loop flag for the timer thread; setting it false ends the loop after the current check.
        /// </summary>
        private bool m_TimerActive = false;

        /// <summary>
        /// Observations are only taken in while the state is Started or Progress; Start and each
        /// state broadcast change it.
        /// </summary>
        private PRHCalibrationState m_CalibrationState = PRHCalibrationState.Unknown;
        private SuperDelegate m_CalibrationStateDelegate = new SuperDelegate("m_CalibrationStateDelegate");
        private SuperDelegate m_CompositeCalibrationDataDelegate = new SuperDelegate("m_CompositeCalibrationDataDelegate");

        #region Private: Objects
        private CalibrationDataSet m_VRUDataSet = new CalibrationDataSet();
        private CalibrationDataSet m_TransceiverDataSet = new CalibrationDataSet();
        /// <summary>
        /// Receives one VRU-minus-transceiver difference per state broadcast, so its means are the
        /// averaged correction reported to subscribers.
        /// </summary>
        private CalibrationDataSet m_CorrectionsDataSet = new CalibrationDataSet();
        private List<IPitchRollObs> m_VRUObs = new List<IPitchRollObs>();
        private List<IPitchRollObs> m_TCVRObs = new List<IPitchRollObs>();
        #endregion Private: Objects

        #region Private: Locks
        private LevelledReaderWriterLockSlim m_BroadcastCompositeCalibrationDataLock = new LevelledReaderWriterLockSlim(1, "m_SyncLock1");
        private LevelledReaderWriterLockSlim m_CheckTimeoutsAndBroadcastIfNecessaryLock = new LevelledReaderWriterLockSlim(1, "m_SyncLock2");
        #endregion Private: Locks

        #region Private: Misc. Operations Counters
        /// <summary>
        /// Number of composite samples fired so far, compared with both receive counters to pair
        /// samples.
        /// </summary>
        private int m_nNumCompositeCalibrationDatasFired;
        private int m_nNumVRUObsRx = 0;
        private int m_nNumTCVRObsRx = 0;
        #endregion Private: Misc. Operations Counters
        #endregion PROPERTIES

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so it is not disconnected
        /// while a calibration runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public TransceiverToShipCalibrationTool(IDevice vruToCalibrate, IDevice transceiverToCalibrate)
        {
            // Both devices are required; the transceiver is then used through ITransceiver for
            // attitude collection and through IDevice for observations.
            if ((vruToCalibrate == null) || (transceiverToCalibrate == null))
                throw new Exception("Invalid Device Specified!");
            m_VRUToCalibrate = vruToCalibrate;
            m_TransceiverToCalibrate = transceiverToCalibrate as ITransceiver;
        }
        private void CheckTimeoutsAndBroadcastIfNecessary()
        {
            // Runs under a write lock so that checks do not overlap.
            using (m_CheckTimeoutsAndBroadcastIfNecessaryLock.EnterWrite(33000))
            {
                // Both values are elapsed seconds since each device's latest observation batch,
                // measured by stopwatches restarted in the receive handlers.
                double dfMsSinceLastVRUObs = (double)(m_LastObsStopwatchForVRU.ElapsedMilliseconds) / 1000.0;
                double dfMsSinceLastTcvrObs = (double)(m_LastObsStopwatchForTcvr.ElapsedMilliseconds) / 1000.0;
                // The VRU is checked first, so if both devices are silent the message names the
                // VRU. With the 4-second limit, a VRU batch 4.2 s ago stops the run even if the
                // total duration has not yet passed.
                if (dfMsSinceLastVRUObs >= cMaxTimeWithoutObservations)
                {
                    m_VRUToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveVRUObservations);
                    (m_TransceiverToCalibrate as IDevice).UnSubscribeTo_DeviceObservations(ReceiveTransceiverObservations);
                    m_TransceiverToCalibrate.StopAttitudeCollection();
                    // Clearing the flag ends the timer thread once this check returns.
                    m_TimerActive = false;

                    BroadcastCalibrationState(PRHCalibrationState.Stopped, string.Format("No observation has been received from the VRU for at least {0} seconds.\n\nThe calibration operation has been stopped.", cMaxTimeWithoutObservations));

                    return;
                }
                else if (dfMsSinceLastTcvrObs >= cMaxTimeWithoutObservations)
                {
                    m_VRUToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveVRUObservations);
                    (m_TransceiverToCalibrate as IDevice).UnSubscribeTo_DeviceObservations(ReceiveTransceiverObservations);
                    m_TransceiverToCalibrate.StopAttitudeCollection();
                    m_TimerActive = false;
                    BroadcastCalibrationState(PRHCalibrationState.Stopped, string.Format("No observation has been received from the transceiver for at least {0} seconds.\n\n Check the transceiver sensor is fitted and working.\n\n The calibration operation has been stopped.", cMaxTimeWithoutObservations));
                    return;
                }
                else if ((m_TotalCalibrationStopwatch.ElapsedMilliseconds / 1000.0) > m_dMaxCalibrationSeconds)
                {
                    m_TimerActive = false;
                    m_VRUToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveVRUObservations);
                    (m_TransceiverToCalibrate as IDevice).UnSubscribeTo_DeviceObservations(ReceiveTransceiverObservations);
                    m_TransceiverToCalibrate.StopAttitudeCollection();
                    // Complete carries an empty error string, and the correction sent includes the
                    // difference added during this broadcast.
                    BroadcastCalibrationState(PRHCalibrationState.DataAcquisitionComplete, String.Empty);
                    return;
                }
                else
                    BroadcastCalibrationState(PRHCalibrationState.Progress, String.Empty);
            }
        }
        /// <summary>
        /// Handles VRU observation batches from the device; each event in the list may hold several
        /// observations.
        /// </summary>
        private void ReceiveVRUObservations(object sender , IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceObservationEventArgs devArgs = ea as DeviceObservationEventArgs;
                    // Batches that arrive before Start sets Started, or after the run has stopped
                    // or completed, are ignored and do not restart the silence timer.
                    if ((devArgs != null) && ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress)))
                    {
                        // A fresh stopwatch per batch marks the time of the latest VRU delivery,
                        // even if the batch holds no pitch-roll observation.
                        m_LastObsStopwatchForVRU = Stopwatch.StartNew();

                        foreach (IDataItem observation in devArgs.DeviceObservations)
                        {
                            if (observation is IPitchRollObs)
                            {
                                IPitchRollObs prhObs = observation as IPitchRollObs;
                                m_VRUObs.Add(prhObs);
                                m_nNumVRUObsRx++;

                                // A raw time of zero is passed, so only the values and the
                                // TimeStamp property describe the sample.
                                m_VRUDataSet.IntegratePitchValue(prhObs.Pitch, 0.0);
                                m_VRUDataSet.IntegrateRollValue(prhObs.Roll, 0.0);
                                m_VRUDataSet.TimeStamp = prhObs.TimeStamp;
                                // This is called once per observation, so a batch of several
                                // samples can fire several composite events if the transceiver
                                // count is high enough.
                                BroadcastCompositeCalibrationData();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing event is logged, and the loop moves on to the next event in the
                    // list.
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Mirrors the VRU handler for the transceiver, feeding the transceiver data set and its
        /// own silence timer.
        /// </summary>
        private void ReceiveTransceiverObservations(object sender , IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceObservationEventArgs devArgs = ea as DeviceObservationEventArgs;
                    if ((devArgs != null) && ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress)))
                    {
                        m_LastObsStopwatchForTcvr = Stopwatch.StartNew();

                        foreach (IDataItem observation in devArgs.DeviceObservations)
                        {
                            // Items that are not pitch-roll observations come back null from the
                            // cast and are skipped, as in the VRU handler.
                            IPitchRollObs prhObs = observation as IPitchRollObs;
                            if (prhObs != null)
                            {
                                m_TCVRObs.Add(prhObs);
                                m_nNumTCVRObsRx++;
                                m_TransceiverDataSet.IntegratePitchValue(prhObs.Pitch, 0.0);
                                m_TransceiverDataSet.IntegrateRollValue(prhObs.Roll, 0.0);
                                m_TransceiverDataSet.TimeStamp = prhObs.TimeStamp;
                                BroadcastCompositeCalibrationData();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Body of the timer thread; the one-second sleep comes before each check, so the first
        /// check happens about one second after Start.
        /// </summary>
        private void HighPriorityThreadTimer()
        {
            while (m_TimerActive)
            {
                try
                {
                    Thread.Sleep(1000);
                    if (m_TimerActive)
                        CheckTimeoutsAndBroadcastIfNecessary();
                }
                catch (Exception ex)
                {
                    // An exception is logged and the loop continues, so one failed check does not
                    // end the timer.
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Adds a correction sample, then stores the new state and fires it to subscribers with the
        /// current mean corrections.
        /// </summary>
        private void BroadcastCalibrationState(PRHCalibrationState calibrationState, string error)
        {
            try
            {
                // calculate the correction so it can be sent with the calibration state, the calibrated pitch and roll can then be set on the transceiver even 
                // if the VRU is lost.
                this.CalculateCorrection();
                double dCorrectedPitch = m_CorrectionsDataSet.MeanPitch;
                double dCorrectedRoll = m_CorrectionsDataSet.MeanRoll;
                // The state is stored before firing; once it is Stopped or Complete, the receive
                // handlers ignore any further batches.
                m_CalibrationState = calibrationState;
                m_CalibrationStateDelegate.Fire(this, new TransceiverShipCalibrationStateEventArgs(calibrationState, dCorrectedPitch, dCorrectedRoll, error));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Fires at most one composite event per call, and only when both devices have delivered
        /// more observations than the number of events already fired. Example: with a VRU count of
        /// 5, a transceiver count of 3 and 2 fired, an event is sent and fired becomes 3; a further
        /// VRU sample alone (6, 3, 3) fires nothing until a transceiver sample arrives.
        /// </summary>
        private void BroadcastCompositeCalibrationData()
        {
            CompositeTcvrToShipDataSampleEventArgs args = null;

            using (m_BroadcastCompositeCalibrationDataLock.EnterWrite(33000))
            {
                if ((m_nNumVRUObsRx > m_nNumCompositeCalibrationDatasFired) && (m_nNumTCVRObsRx > m_nNumCompositeCalibrationDatasFired))
                {
                    args = new CompositeTcvrToShipDataSampleEventArgs(m_nNumVRUObsRx
                                                             , m_VRUDataSet.RawPitch
                                                             , m_VRUDataSet.RawRoll
                                                             , m_VRUDataSet.TimeStamp
                                                             , m_nNumTCVRObsRx
                                                             , m_TransceiverDataSet.RawPitch
                                                             , m_TransceiverDataSet.RawRoll
                                                             , m_CorrectionsDataSet.MeanPitch
                                                             , m_CorrectionsDataSet.MeanRoll
                                                             , m_TransceiverDataSet.SDPitch
                                                             , m_TransceiverDataSet.SDRoll
                                                             , m_TransceiverDataSet.TimeStamp);
                    ++m_nNumCompositeCalibrationDatasFired;
                }
            }

            // The event is fired after the lock is released, so subscribers run outside it.
            if (args != null)
                m_CompositeCalibrationDataDelegate.Fire(this, args);
        }
        /// <summary>
        /// Pairs the latest raw VRU value with the latest raw transceiver value, not their means.
        /// VRU pitch 1.5 and transceiver pitch 1.2 add 0.3 to the pitch correction series; before
        /// either device has delivered a sample, both raw values are 0 and a zero difference is
        /// added.
        /// </summary>
        private void CalculateCorrection()
        {
            double dfCalcPitch = m_VRUDataSet.RawPitch - m_TransceiverDataSet.RawPitch;
            double dfCalcRoll = m_VRUDataSet.RawRoll - m_TransceiverDataSet.RawRoll;
            // The ticks of the transceiver timestamp are stored as the raw time of the correction
            // sample.
            double dfRawTime = m_TransceiverDataSet.TimeStamp.Ticks;

            // add the correction so we can average it
            m_CorrectionsDataSet.IntegratePitchValue(dfCalcPitch, dfRawTime);
            m_CorrectionsDataSet.IntegrateRollValue(dfCalcRoll, dfRawTime);
        }

        /// <summary>
        /// Starts the calibration operation
        /// </summary>
        /// <param name="CalibrationDurationSecs">number of seconds to calibrate for</param>
        public virtual void Start(int CalibrationDurationSecs)
        {
            // initialisation...
            m_dMaxCalibrationSeconds = CalibrationDurationSecs;
            // Resetting before subscribing makes the first samples of this run start new
            // statistics instead of extending the last run.
            m_VRUDataSet.Reset();
            m_TransceiverDataSet.Reset();
            m_CorrectionsDataSet.Reset();
            // Fresh stopwatches give each device the full silence limit, counted from Start,
            // before a timeout can fire.
            m_LastObsStopwatchForVRU = Stopwatch.StartNew();
            m_LastObsStopwatchForTcvr = Stopwatch.StartNew();
            m_TotalCalibrationStopwatch = Stopwatch.StartNew();

            m_VRUObs.Clear();
            m_TCVRObs.Clear();
            // Clearing the counters along with the data sets makes the composite pairing start
            // from zero.
            m_nNumCompositeCalibrationDatasFired = 0;
            m_nNumVRUObsRx = 0;
            m_nNumTCVRObsRx = 0;

            // subscribe to observations from both devices...
            m_VRUToCalibrate.SubscribeTo_DeviceObservations(ReceiveVRUObservations, 0);

            (m_TransceiverToCalibrate as IDevice).SubscribeTo_DeviceObservations(ReceiveTransceiverObservations, 0);
            // Subscriptions and collection begin before the state becomes Started, so batches
            // arriving in between are dropped by the handlers.
            m_TransceiverToCalibrate.StartAttitudeCollection();
            m_CalibrationState = PRHCalibrationState.Started;

            // start the timer thread...
            m_TimerActive = true;
            m_thread = new Thread(new ThreadStart(HighPriorityThreadTimer));
            m_thread.Priority = ThreadPriority.Highest;
            m_thread.Start();
        }

        /// <summary>
        /// Stops the calibration operation
        /// </summary>
        public virtual void Stop()
        {
            // stop the thread
            m_TimerActive = false;

            // unsubscribe from observations from both devices...
            m_VRUToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveVRUObservations);
            (m_TransceiverToCalibrate as IDevice).UnSubscribeTo_DeviceObservations(ReceiveTransceiverObservations);
            // Stop always broadcasts Stopped with an empty error string, together with the
            // correction averaged so far.
            m_TransceiverToCalibrate.StopAttitudeCollection();

            // broadcast stopped...
            BroadcastCalibrationState(PRHCalibrationState.Stopped, String.Empty);
        }

        public virtual void SubscribeTo_CalibrationState(BaseSuperDelegate CalibrationResultsHandler)
        {
            m_CalibrationStateDelegate.SubscribeTo(CalibrationResultsHandler);
        }
        public virtual void SubscribeTo_CompositeCalibrationData(BaseSuperDelegate CalibrationDataHandler)
        {
            m_CompositeCalibrationDataDelegate.SubscribeTo(CalibrationDataHandler, 10);
        }

        public virtual void UnSubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler)
        {
            m_CalibrationStateDelegate.UnSubscribeTo(calibrationStateHandler);
        }
        public virtual void UnSubscribeTo_CompositeCalibrationData(BaseSuperDelegate CalibrationDataHandler)
        {
            m_CompositeCalibrationDataDelegate.UnSubscribeTo(CalibrationDataHandler);
        }

        /// <summary>
        /// Switches the tool to another device pair and clears the data sets; the counters and
        /// observation lists are only cleared by Start.
        /// </summary>
        public void InitialiseForNewCalibration(IDevice vruToCalibrate, IDevice transceiverToCalibrate)
        {
            m_VRUToCalibrate = vruToCalibrate;
            m_TransceiverToCalibrate = transceiverToCalibrate as ITransceiver;
            m_VRUDataSet.Reset();
            m_TransceiverDataSet.Reset();
            m_CorrectionsDataSet.Reset();
        }

        /// <summary>
        /// Returns the tool's own list rather than a copy, so it keeps growing during a run and is
        /// emptied by the next Start.
        /// </summary>
        public List<IPitchRollObs> GetVruObservations()
        {
            return m_VRUObs;
        }

        public List<IPitchRollObs> GetTransceiverObservations()
        {
            return m_TCVRObs;
        }
    }
}
