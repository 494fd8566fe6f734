/*
 * Runs a timed, two-half pitch and roll calibration for one device. Start subscribes to the
 * device's observations and launches a highest-priority thread that raises a tick about once a
 * second. Each accepted pitch-roll reading is integrated into the current half's data set and
 * echoed to data subscribers. Each tick advances a counter and reports progress; at the halfway
 * count it reports Rotate, switches to the second set and stops ticking until Resume. At the full
 * count, on Stop, or after three seconds without readings, collection ends with a final state, and
 * the corrections, always the average of the two halves' means, can be written by Commit.
 */
namespace Ixmebex.UI
{
    using System;
    using System.Threading;
    using Ixmebex.Helpers;
    using Generic.DataTypes.Primitives;
    using DeviceManager.Interface;
    using DeviceManager.TransceiverInterface;
    using Observations;
    using UID;
    using System.Windows.Forms;

    [Serializable]
    public class TransceiverAttitudeCalibrationTool : MarshalByRefObject
    {
        /// <summary>
        /// Tick count at which the run completes; it equals the requested duration.
        /// </summary>
        private int                 m_nCalibrationComplete;
        /// <summary>
        /// Tick count at which the operator is asked to rotate: half the duration, rounded down.
        /// </summary>
        private int                 m_nCalibrationRotate;
        /// <summary>
        /// Ticks counted since Start; Resume leaves it as it is, so the second half carries on from
        /// the rotate count.
        /// </summary>
        private int                 m_nCalibarationTimer;

        private IDevice             m_DeviceToCalibrate;
        private CalibrationState    m_CalibrationState;
        /// <summary>
        /// Fires AttitudeCalibrationStateEventArgs to state subscribers.
        /// </summary>
        private SuperDelegate       m_CalibrationEventsDelegate;
        /// <summary>
        /// Fires AttitudeCalibrationDataEventArgs to data subscribers, once per accepted reading.
        /// </summary>
        private SuperDelegate       m_CalibrationDataDelegate;
        /// <summary>
        /// Its value is used directly as the index into m_CalibrationDataSets.
        /// </summary>
        private DataSet             m_eDataSet = DataSet.One;
        private CalibrationDataSet[] m_CalibrationDataSets;
        /// <summary>
        /// Time of the last accepted pitch-roll reading; being static, it is shared by every
        /// instance.
        /// </summary>
        private static PCInstrumentTime m_LastObservation;
        private Thread m_Thread;

        /// <summary>
        /// Keeps the timer loop running; being static, clearing it ends the loop of every running
        /// timer thread.
        /// </summary>
        private static bool m_TimerActive;
        /// <summary>
        /// Seconds without accepted readings after which a tick stops the run.
        /// </summary>
        private const int cMaxTimeWithoutObservations = 3;

        public override object InitializeLifetimeService()
        {
            // NOTE: This is REALLY IMPORTANT! By returning NULL (i.e. an infinite Lease lifetime), this object will live forever on the heap, essentially making this a global object.
            return null;
        }

        /// <summary>
        /// Being static, every attached instance's handler runs on each tick, whichever instance's
        /// thread raised it.
        /// </summary>
        private static event EventHandler HighPriorityTimerEvent;

        // Need a lock-object to syncronise access to critical data from within the HighPriorityTimerEvent
        private object m_TimerLock = new object();

        public TransceiverAttitudeCalibrationTool(IDevice deviceToCalibrate)
        {
            // This check is outside the try block, so a null device reaches the caller as an
            // exception; later failures are only logged and leave the instance partly set up.
            if (deviceToCalibrate is null)
            {
                throw new Exception(
                    "Invalid Device Specified!");
            }

            try
            {
                m_DeviceToCalibrate = deviceToCalibrate;

                m_CalibrationEventsDelegate = new SuperDelegate(nameof(m_CalibrationEventsDelegate));

                m_CalibrationDataDelegate = new SuperDelegate(nameof(m_CalibrationDataDelegate));

                m_CalibrationDataSets = new CalibrationDataSet[2]
                {
                    new CalibrationDataSet(), new CalibrationDataSet()
                };

                m_CalibrationState = CalibrationState.Unknown;
                m_eDataSet = DataSet.One;

                // Because the event is static, this handler stays attached and keeps the instance
                // reachable until UnSubscribe removes it.
                HighPriorityTimerEvent += TransceiverAttitudeCalibrationTool_HighPriorityTimerEvent;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Runs on the timer thread once per tick: the silence check comes first, then the counter
        /// advances and is compared with the two targets. For Start(60) the targets are 30 and 60:
        /// ticks 1 to 29 report Progress; tick 30 reports Progress, then Rotate, and stops ticking;
        /// after Resume, ticks 31 to 59 report Progress, and tick 60 reports Progress, then
        /// Complete.
        /// </summary>
        void TransceiverAttitudeCalibrationTool_HighPriorityTimerEvent(object sender, EventArgs e)
        {
			// Waits at most 10 ms for the lock; if another tick still holds it, this tick is
			// skipped and the counter does not move.
			if (Monitor.TryEnter(m_TimerLock, 10))
			{
				try
				{
                    // Checked before the counter advances, so a silent device ends the run even on
                    // a rotate or complete tick.
                    if (((PCInstrumentTime.Now) - m_LastObservation).TotalSeconds >= cMaxTimeWithoutObservations)
                    {
                        // Stop the timer
                        StopAttitudeCollection();
                        m_TimerActive = false;
                        // Reset so the next run fills the first set again.
                        m_eDataSet = DataSet.One;
                        // The only ending that carries error text to subscribers.
                        BroadcastCalibrationState(CalibrationState.Stopped, $"No observation has been received for at least {cMaxTimeWithoutObservations} seconds.\n\nThe calibration operation has been stopped.");
                        return;
                    }

                    m_nCalibarationTimer++;

					// if the countdown from the start is equal to the calculated rotate time then
					// set the start variable to get a second set of data
					if (m_nCalibarationTimer == m_nCalibrationRotate)
					{
						// Ends the timer loop so counting pauses while the unit is rotated; Resume
						// starts a new thread to continue.
						m_TimerActive = false;

						// Progress goes first so subscribers see the last tick of the first half
						// before the Rotate request.
						BroadcastCalibrationState(CalibrationState.Progress);

						// Setting Rotate also makes ReceiveDeviceObservationsProc drop readings
						// until the first tick after Resume sets Progress again.
						BroadcastCalibrationState(CalibrationState.Rotate);

						// Readings accepted from here on go into the second set.
						m_eDataSet = DataSet.Two;
					}
					else
					{
						// if the countdown from the start is equal to the time to wait before complete then
						// finish the calibration
						if (m_nCalibarationTimer == m_nCalibrationComplete)
						{
                            // Stop the timer
                            StopAttitudeCollection();
                            m_TimerActive = false;

							BroadcastCalibrationState(CalibrationState.Progress);

							BroadcastCalibrationState(CalibrationState.Complete);

							m_eDataSet = DataSet.One;
						}
						else
						{
							BroadcastCalibrationState(CalibrationState.Progress);
						}
					}

					return;

				}
				catch (Exception exception)
				{
					// Errors in a tick are logged rather than thrown, so the timer thread keeps
					// looping.
					WindowsEvent.Log(exception);
				}
				finally
				{
					// In finally, so the early return or an exception cannot leave the lock held
					// and block every later tick.
					Monitor.Exit(m_TimerLock);
				}
			}
        }

        /// <summary>
        /// Detaches the observation handler, then tells the device to stop attitude collection when
        /// its UID is a TransceiverDeviceUID.
        /// </summary>
        private void StopAttitudeCollection()
        {
            if (m_DeviceToCalibrate is not null)
            {
                m_DeviceToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveDeviceObservationsProc);

                // An exact type comparison: a UID of a derived type does not match.
                if (m_DeviceToCalibrate.UID.GetType() == typeof(TransceiverDeviceUID))
                {
                    ((ITransceiver)m_DeviceToCalibrate).StopAttitudeCollection();
                }
            }
        }

        /// <summary>
        /// Mirror of StopAttitudeCollection: it attaches the handler, then asks a transceiver to
        /// start attitude collection.
        /// </summary>
        private void StartAttitudeCollection()
        {
            if (m_DeviceToCalibrate is not null)
            {
                m_DeviceToCalibrate.SubscribeTo_DeviceObservations(
                    ReceiveDeviceObservationsProc, 0);

                if (m_DeviceToCalibrate.UID.GetType() == typeof(TransceiverDeviceUID))
                {                                              
                    ((ITransceiver)m_DeviceToCalibrate).StartAttitudeCollection();
                }
            }
        }

        /// <summary>
        /// Public so it can be passed to the device as the observation callback. Readings count
        /// only while the state is Started or Progress; anything arriving during Rotate, after
        /// Stopped or Complete, or before Start sets Started is dropped.
        /// </summary>
        public void ReceiveDeviceObservationsProc(
            object sender,
            System.Collections.Generic.IList<EventArgs> eaList)
        {
            foreach (var eaListElement in eaList)
            {
                // Entries of any other type become null here and are skipped.
                var deviceObservationEventArgs = 
                    eaListElement as DeviceObservationEventArgs;

                if (deviceObservationEventArgs is not null &&
                    (m_CalibrationState == CalibrationState.Started ||
                     m_CalibrationState == CalibrationState.Progress))
                {
                    foreach (var deviceObservation in
                                        deviceObservationEventArgs.DeviceObservations)
                    {
                        // Only these two exact UID types are treated as pitch-roll readings; the
                        // cast below relies on that.
                        if (deviceObservation.ObsUID.GetType() == typeof(PitchRollObsUID) ||
                            deviceObservation.ObsUID.GetType() == typeof(PitchRollHeadingObsUID))
                        {
                            // Only accepted readings refresh this time, so the silence check
                            // counts only pitch-roll data that arrives while collecting.
                            m_LastObservation = PCInstrumentTime.Now;

                            var pitchRoll = (IPitchRollObs)deviceObservation;

                            var nDataSet = (int)m_eDataSet;

                            // The set is chosen per reading, so a switch to the second set takes
                            // effect from the next reading.
                            m_CalibrationDataSets[nDataSet].IntegrateRollValue(pitchRoll.Roll, 0);

                            m_CalibrationDataSets[nDataSet].IntegratePitchValue(pitchRoll.Pitch, 0);

                            BroadcastCalibrationData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sleeps a second and then raises the tick. The flag and the instance's current thread are
        /// checked again after the sleep, so a cleared flag or a replaced thread raises no tick.
        /// </summary>
        private void HighPriorityThreadTimer()
        {
            while (m_TimerActive && m_Thread == Thread.CurrentThread)
            {
                try
                {
                    Thread.Sleep(1000);

                    if (m_TimerActive && m_Thread == Thread.CurrentThread)
                    {
                        HighPriorityTimerEvent?.Invoke(null, EventArgs.Empty);
                    }
                }
                catch (Exception exception)
				{
					WindowsEvent.Log(exception);
				}
            }
        }

        /// <summary>
        /// Recomputes the corrections from both sets, stores the new state and then fires it with
        /// empty error text. Storing the state also changes which readings
        /// ReceiveDeviceObservationsProc accepts.
        /// </summary>
        private void BroadcastCalibrationState(CalibrationState calibrationState)
        {
            if (m_CalibrationEventsDelegate is not null)
            {
                CalculateFactoryCorrections(
                    out double dCorrectPitch, out double dCorrectRoll);

                m_CalibrationState = calibrationState;

                m_CalibrationEventsDelegate.Fire(
                        this, new AttitudeCalibrationStateEventArgs(
                                    calibrationState,
                                    dCorrectRoll, 
                                    dCorrectPitch,
                                    string.Empty));
            }
        }

        /// <summary>
        /// Same as the overload above, but passes the given error text on to subscribers.
        /// </summary>
        private void BroadcastCalibrationState(CalibrationState calibrationState, string error)
        {
            if (m_CalibrationEventsDelegate is not null)
            {
                CalculateFactoryCorrections(
                    out double dCorrectPitch, out double dCorrectRoll);

                m_CalibrationState = calibrationState;

                m_CalibrationEventsDelegate.Fire(
                        this, new AttitudeCalibrationStateEventArgs(
                                    calibrationState,
                                    dCorrectRoll,
                                    dCorrectPitch,
                                    error));
            }
        }

        /// <summary>
        /// Reports only the set currently being filled, with its raw, mean, standard deviation and
        /// spread values for pitch and roll.
        /// </summary>
        private void BroadcastCalibrationData()
        {
            if (m_CalibrationDataDelegate is not null)
            {
                var eDataSet = m_eDataSet;
                var dataSet = m_CalibrationDataSets[(int)eDataSet];

                var calibrationDataSetEventArgs = 
                    new AttitudeCalibrationDataEventArgs(
                        eDataSet,
                        dataSet.RawPitch,
                        dataSet.RawRoll,
                        dataSet.MeanPitch,
                        dataSet.MeanRoll,
                        dataSet.SDPitch,
                        dataSet.SDRoll,
                        dataSet.SpreadPitch,
                        dataSet.SpreadRoll);

                m_CalibrationDataDelegate.Fire(
                        this, calibrationDataSetEventArgs);
            }
        }

        /// <summary>
        /// Both sets are read on every call, whichever one is filling. For example, mean pitches of
        /// 1.2 and -0.8 give (1.2 + -0.8) * 0.5 = 0.2.
        /// </summary>
        private void CalculateFactoryCorrections(out double dCorrectedPitch, out double dCorrectedRoll)
        {
            // data has been collected - calculate results
            dCorrectedPitch = ( m_CalibrationDataSets[(int)DataSet.One].MeanPitch +
                                m_CalibrationDataSets[(int)DataSet.Two].MeanPitch   ) * 0.5;
            dCorrectedRoll = (  m_CalibrationDataSets[(int)DataSet.One].MeanRoll +
                                m_CalibrationDataSets[(int)DataSet.Two].MeanRoll ) * 0.5;
        }

        /// <summary>
        /// Ticks are about one second each. For 61 the rotate target is 61 / 2 = 30 by integer
        /// division, and completion comes at 61.
        /// </summary>
        public virtual void Start(int CalibrationDurationSecs)
        {
            m_nCalibarationTimer = 0;

            // calculate the final target and indexes for the two timers
            m_nCalibrationComplete = CalibrationDurationSecs;
            m_nCalibrationRotate = CalibrationDurationSecs / 2;

            // Both sets are cleared so no earlier run's readings enter the average.
            m_CalibrationDataSets[(int)DataSet.One].Reset();
            m_CalibrationDataSets[(int)DataSet.Two].Reset();

            // Set before the thread starts so the first silence check measures from now.
            m_LastObservation = PCInstrumentTime.Now;

            // Collection starts before the state becomes Started, so any reading delivered in
            // between is dropped.
            StartAttitudeCollection();

            m_CalibrationState = CalibrationState.Started;

            // start the high priority timers etc
            m_TimerActive = true;
            m_Thread = new Thread(HighPriorityThreadTimer);
            // Highest priority means the tick loop is scheduled ahead of normal-priority threads.
            m_Thread.Priority = ThreadPriority.Highest;
            m_Thread.Start();
        }

        /// <summary>
        /// Continues after the Rotate pause; the counter, the targets and the second-set selection
        /// are left as they are.
        /// </summary>
        public virtual void Resume()
        {
            // Reset so the time spent rotating does not count as silence.
            m_LastObservation = PCInstrumentTime.Now;

            // Re-start the high priority timers etc
            m_TimerActive = true;
            m_Thread = new Thread(HighPriorityThreadTimer);
            m_Thread.Priority = ThreadPriority.Highest;
            m_Thread.Start();
        }

        /// <summary>
        /// Stops the calibration.
        /// </summary>
        public virtual void Stop()
        {
            if (m_DeviceToCalibrate is not null)
            {
                // Stop the attitude collection
                StopAttitudeCollection();

                // Stop the high priority thread timers etc
                m_TimerActive = false;

                // Delegate to notify that the calibration is stopped
                BroadcastCalibrationState(CalibrationState.Stopped);

                // The next run starts filling the first set.
                m_eDataSet = DataSet.One;
            }
        }

        /// <summary>
        /// Applys and saves the calibration results to the transceiver
        /// </summary>
        public virtual void Commit(ITransceiver iTransceiver)
        {
            if (!(iTransceiver is null))
            {
                // The same midpoint of both halves' means that state broadcasts report.
                CalculateFactoryCorrections(out double dPitch, out double dRoll);

                // set and save the results
                iTransceiver.SetTransceiverFactoryCorrections(dPitch, dRoll);

                // The transceiver must also be an IDevice for the Save call.
                var iDevice = (iTransceiver as IDevice);

                iDevice.Save();
            }
        }

        /// <summary>
        /// Subscribes the state of the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="CalibrationResultsHandler">A delegate to a method that will be called when the state of the calibration tool changes.</param>
        public virtual void SubscribeTo_CalibrationState(BaseSuperDelegate CalibrationResultsHandler)
        {
            if (m_CalibrationEventsDelegate is not null)
            {
                m_CalibrationEventsDelegate.SubscribeTo(CalibrationResultsHandler, 0);
            }
        }

        /// <summary>
        ///  Subscribes to the collection events from the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="CalibrationDataHandler">A delegate to a method that will be called when more calibration data is emitted by the cailbration tool.</param>
        public virtual void SubscribeTo_CalibrationData(BaseSuperDelegate CalibrationDataHandler)
        {
            if (m_CalibrationDataDelegate is not null)
            {
                m_CalibrationDataDelegate.SubscribeTo(CalibrationDataHandler, 0);
            }
        }

        /// <summary>
        /// Unsubscribes to the state of the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationStateHandler">A delegate to a method that was used to subscribe to the state of the calibration tool.</param>
        public virtual void UnSubscribeTo_CalibrationState(
            BaseSuperDelegate calibrationStateHandler)
        {
            if (m_CalibrationEventsDelegate is not null)
            {
                m_CalibrationEventsDelegate.UnSubscribeTo(calibrationStateHandler);
            }
        }

        /// <summary>
        /// Unsubscribes the collection events from the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationDataHandler">A delegate to a method that was used to subscribe to the collection of calibration data.</param>
        public virtual void UnSubscribeTo_CalibrationData(
            BaseSuperDelegate calibrationDataHandler)
        {
            if (m_CalibrationDataDelegate is not null)
            {
                m_CalibrationDataDelegate.UnSubscribeTo(calibrationDataHandler);
            }
        }

        /// <summary>
        /// Initialises the calibration tool for a new calibration operation
        /// </summary>
        public virtual void InitialiseForNewCalibration(IDevice deviceToCalibrate)
        {
            // clean up the old device and have a new one
            m_DeviceToCalibrate.UnSubscribeTo_DeviceObservations(ReceiveDeviceObservationsProc);

            // Only the device changes here; data sets and the counter are left for Start to reset.
            m_DeviceToCalibrate = deviceToCalibrate;

            m_eDataSet = DataSet.One;

            // The new device's readings arrive at once, but they are integrated only while the
            // state is Started or Progress.
            m_DeviceToCalibrate.SubscribeTo_DeviceObservations(
                ReceiveDeviceObservationsProc, 0);
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public virtual void UnSubscribe()
        {
            // Call before discarding the tool; otherwise the static event keeps calling this
            // handler and keeps the instance alive.
            HighPriorityTimerEvent -= TransceiverAttitudeCalibrationTool_HighPriorityTimerEvent;
        }
    }
}
