/*
 * Runs a timed collection of attitude samples for a calibration. SubscribeDevices resolves up to
 * three reference frames to devices and attaches one observation handler to each. Start builds
 * inverse offset matrices from the reference frames' current orientations, clears the sample lists
 * and launches a monitoring thread. Each handler takes a shared write lock, restarts that device's
 * silence stopwatch, drops on-snap items and items less than 40 ms after the last kept item of the
 * same kind, stores a clone and fires a per-sample data event. Reference angles pass through the
 * offset matrix, while calibrating angles are stored as received. Once a second the monitor fires
 * a state event: Stopped when a device is silent, DataAcquisitionComplete when time is up, and
 * Progress otherwise; the handlers record only while the state is Started or Progress.
 */
using CenterSpace.NMath.Core;
using Ixmebex;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Ixmebex.UI
{
     /// <summary>
     /// Holds the state of one collection run and all three sample lists. It derives from
     /// MarshalByRefObject, so callers in another application domain work with it through a proxy
     /// and never receive a copy.
     /// </summary>
     [Serializable]
    public class PRHtoPRHCalibrationTool : MarshalByRefObject

    {
        /// <summary>
        /// Returning null gives the remoting lease no expiry, so a proxy to this object stays valid
        /// for as long as the object exists instead of lapsing after the default lease time.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Silence limit in seconds for each device. Because the monitor checks once a second, a
        /// device that stops sending is reported between about 4 and 5 seconds after its last
        /// batch.
        /// </summary>
        private const Double MaxTimeWithoutObservations = 4; // in seconds
        /// <summary>
        /// Inverse of the matrix that Start builds from the negated orientation of the reference-1
        /// frame. The reference-1 handler multiplies every sample's matrix by it, including the
        /// matrices of that device's pitch/roll-only and heading-only items.
        /// </summary>
        private DoubleMatrix m_PreExistingPitchRollHeadingReferenceOffsetTransform;
        /// <summary>
        /// Heading-only counterpart built from the reference-2 frame's heading alone. Start sets it
        /// only when that frame exists, and the reference-2 handler drops whole batches while it is
        /// null.
        /// </summary>
        private DoubleMatrix m_PreExistingHeadingOnlyReferenceOffsetTransform;
        /// <summary>
        /// Serialises the once-a-second timeout check against all three observation handlers, so no
        /// stopwatch is restarted and no list is appended while the monitor is deciding whether to
        /// end the run.
        /// </summary>
        private LevelledReaderWriterLockSlim m_CheckTimeoutsLock = new LevelledReaderWriterLockSlim(3, "m_CheckTimeoutsLock");
        /// <summary>
        /// Run length in seconds taken from Start's argument and compared against
        /// m_TotalCalibrationStopwatch on each tick.
        /// </summary>
        private double m_dMaxCalibrationSeconds;
        /// <summary>
        /// Current run state, written by Start and both BroadcastCalibrationState overloads. The
        /// handlers read it without the lock and record only in Started or Progress, so any other
        /// state makes them ignore incoming batches.
        /// </summary>
        private PRHCalibrationState m_CalibrationState = PRHCalibrationState.Unknown;
        /// <summary>
        /// Carries PRHtoPRHCalibrationStateEventArgs to the subscribers added through
        /// SubscribeTo_CalibrationState each time a state is broadcast.
        /// </summary>
        private SuperDelegate m_CalibrationStateDelegate = new SuperDelegate("m_CalibrationStateDelegate");
        /// <summary>
        /// Carries one PRHtoPRHDataSampleEventArgs per accepted item, with the device role, the
        /// angles, the heading-valid flag, the time stamp and the running count for that role.
        /// </summary>
        private SuperDelegate m_CalibrationDataDelegate = new SuperDelegate("m_CalibrationDataDelegate");
        /// <summary>
        /// Frames chosen in SubscribeDevices. A null frame makes the matching handler abandon its
        /// batch, and Start reads the orientations of the reference frames to build the offset
        /// matrices.
        /// </summary>
        private IReferenceFrame m_ReferencePitchRollHeadingReferenceFrame;
        private IReferenceFrame m_ReferenceHeadingReferenceFrame;
        private IReferenceFrame m_CalibratingPitchRollHeadingReferenceFrame;
        /// <summary>
        /// Devices resolved from the frames' UIDs, each with its own handler attached. Start will
        /// not run unless the reference-1 and calibrating devices are set.
        /// </summary>
        private DeviceManager.Interface.IDevice m_ReferencePitchRollHeadingDevice;
        private DeviceManager.Interface.IDevice m_CalibratingPitchRollHeadingDevice;
        private DeviceManager.Interface.IDevice m_ReferenceHeadingDevice;
        /// <summary>
        /// Monitoring thread running StatusMonitoringThread; a new one is created on every Start.
        /// </summary>
        private Thread m_Thread;
        /// <summary>
        /// Loop flag for the monitoring thread. It is cleared by every terminal branch of the
        /// timeout check and by Stop, and the loop tests it only between passes.
        /// </summary>
        private bool m_bTimerActive;
        /// <summary>
        /// Running counts of items announced in data events, one per device role. Each increments
        /// even for items that match no known observation type, and Start resets them to 0.
        /// </summary>
        private int m_nNumReferencePitchRollHeadingObs;
        private int m_nNumReferenceHeadingObs;
        private int m_nNumCalibratingPitchRollHeadingObs;
        /// <summary>
        /// Accepted samples for each role, held as clones so the device's own items are never
        /// modified. The reference-1 list mixes PRH, pitch/roll-only and heading-only items, so
        /// readers must check each item's type.
        /// </summary>
        private List<Ixmebex.Observations.IDataItem> m_ReferencePitchRollHeadingObservations = new List<Ixmebex.Observations.IDataItem>();
        private List<Ixmebex.Observations.IDataItem> m_ReferenceHeadingObservations = new List<Ixmebex.Observations.IDataItem>();
        private List<Ixmebex.Observations.IDataItem> m_CalibratingPitchRollHeadingObservations = new List<Ixmebex.Observations.IDataItem>();
        /// <summary>
        /// Minimum spacing between kept samples of one kind from one device. For example, items
        /// stamped 0, 20, 40, 60 and 85 ms keep 0, 40 and 85: 20 and 60 each fall less than 40 ms
        /// after the last kept item.
        /// </summary>
        private static TimeSpan s_MinTimeSpanBetweenSamples = TimeSpan.FromMilliseconds(40);

        /// <summary>
        /// Times the whole run from Start. It is static, like the three silence stopwatches below,
        /// so all instances of the class share them.
        /// </summary>
        private static Stopwatch m_TotalCalibrationStopwatch = null;
        /// <summary>
        /// Each handler replaces its stopwatch with StartNew on every batch, so ElapsedMilliseconds
        /// is the time since that device last delivered anything. The reference-2 stopwatch stays
        /// null when there is no heading-only frame, and the timeout check reads null as meaning
        /// there is no second reference.
        /// </summary>
        private static Stopwatch m_LastObsStopwatchForReferencePitchRollHeadingDevice = null;
        private static Stopwatch m_LastObsStopwatchForReferenceHeadingDevice = null;
        private static Stopwatch m_LastObsStopwatchForCalibratingPitchRollHeadingDevice = null;

        /// <summary>
        /// Time stamp of the last kept item for each device and kind (PRH, PR, H), used for
        /// thinning. Start does not reset these. The reference-1 heading-only branch and the
        /// reference-2 handler both read and write m_LastREF_H_Time.
        /// </summary>
        private InstrumentTime m_LastREF_PRH_Time = InstrumentTime.MinValue;
        private InstrumentTime m_LastREF_PR_Time = InstrumentTime.MinValue;
        private InstrumentTime m_LastREF_H_Time = InstrumentTime.MinValue;
        private InstrumentTime m_LastCAL_PRH_Time = InstrumentTime.MinValue;
        private InstrumentTime m_LastCAL_PR_Time = InstrumentTime.MinValue;
        private InstrumentTime m_LastCAL_H_Time = InstrumentTime.MinValue;

        /// <summary>
        /// Called once a second by the monitoring thread. It broadcasts at most one state per call
        /// and does nothing once the state is neither Started nor Progress.
        /// </summary>
        private void CheckTimeoutsAndBroadcastIfNecessary()
        {
            try
            {
                // Holds the same write lock as the handlers, so no stopwatch can be replaced
                // partway through the checks below.
                using (m_CheckTimeoutsLock.EnterWrite())
                {
                    if ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress))
                    {
                        // now check the time points where observations last came in for each
                        double dSecsSinceLastRefPRHObs = (double)m_LastObsStopwatchForReferencePitchRollHeadingDevice.ElapsedMilliseconds / 1000.0; // time since the last observation was received

                        // Stays 0 when there is no heading-only reference; the second branch below
                        // also tests the stopwatch for null, so it cannot fire in that case.
                        double dSecsSinceLastRefHObs = 0;
                        if (m_LastObsStopwatchForReferenceHeadingDevice != null)
                        {
                            // If we're using a separate heading only reference instrument, then we will need PRH from its reference heading frame
                            dSecsSinceLastRefHObs = (double)m_LastObsStopwatchForReferenceHeadingDevice.ElapsedMilliseconds / 1000.0; // time since the last observation was received
                        }
                        double dSecsSinceLastCalObs = (double)m_LastObsStopwatchForCalibratingPitchRollHeadingDevice.ElapsedMilliseconds / 1000.0; // time since the last observation was received

                        // The checks run in a fixed order: reference 1, reference 2, the
                        // calibrating device, then total time. If two devices are silent, only the
                        // first in this order is reported. Each terminal branch clears
                        // m_bTimerActive so the monitoring loop ends after this pass.
                        if (dSecsSinceLastRefPRHObs >= MaxTimeWithoutObservations)
                        {
                            // We should stop the calibration now, because no observations are coming from the reference device.
                            m_bTimerActive = false;
                            BroadcastCalibrationState(PRHCalibrationState.Stopped, string.Format("No observation has been received from Reference1 device for at least {0} seconds.\n\nThe calibration operation has been stopped.", MaxTimeWithoutObservations));
                        }
                        else if (m_LastObsStopwatchForReferenceHeadingDevice != null && dSecsSinceLastRefHObs >= MaxTimeWithoutObservations)
                        {
                            // We should stop the calibration now, because no observations are coming from the reference device.
                            m_bTimerActive = false;
                            BroadcastCalibrationState(PRHCalibrationState.Stopped, string.Format("No observation has been received from Reference2 device for at least {0} seconds.\n\nThe calibration operation has been stopped.", MaxTimeWithoutObservations));
                        }
                        else if (dSecsSinceLastCalObs >= MaxTimeWithoutObservations)
                        {
                            // We should stop the calibration now, because no observations are coming from the calibrating device.

                            m_bTimerActive = false;
                            BroadcastCalibrationState(PRHCalibrationState.Stopped, string.Format("No observation has been received from the Calibrating device for at least {0} seconds.\n\nThe calibration operation has been stopped.", MaxTimeWithoutObservations));
                        }
                        else if (m_TotalCalibrationStopwatch.ElapsedMilliseconds / 1000.0 > m_dMaxCalibrationSeconds)
                        {
                            // We have calibrated for long enough.
                            m_bTimerActive = false;
                            BroadcastCalibrationState(PRHCalibrationState.DataAcquisitionComplete, string.Empty);
                        }
                        else
                        {
                            // We are still calibrating
                            BroadcastCalibrationState(PRHCalibrationState.Progress, string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the monitoring loop keeps running.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns nClones copies of each observation, each copy's time stamp shifted by its index
        /// in milliseconds. For nClones 3 and an item at t, the output holds t, t+1 ms and t+2 ms,
        /// grouped by source item in input order. An nClones of 0 or less yields an empty list, and
        /// the input list is not changed.
        /// </summary>
        private List<Ixmebex.Observations.IDataItem> CloneObservations(List<Observations.IDataItem> observations, int nClones)
        {
            List<Ixmebex.Observations.IDataItem> cloneObs = new List<Ixmebex.Observations.IDataItem>();
            foreach (var obs in observations)
            {
                for (int iClones = 0; iClones < nClones; iClones++)
                {
                    Observations.IDataItem dataItem = obs.Clone();
                    dataItem.TimeStamp = obs.TimeStamp + TimeSpan.FromMilliseconds(iClones);

                    cloneObs.Add(dataItem);
                }
            }

            return cloneObs;
        }

        /// <summary>
        /// Handles batches from the reference-1 device. Each item is thinned, turned into a matrix,
        /// multiplied by the reference offset matrix and converted back to angles. The result is
        /// stored as a clone in m_ReferencePitchRollHeadingObservations and announced as a
        /// Reference1 data event.
        /// </summary>
        private void ReceiveReferencePitchRollHeadingObservations(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                // The try sits inside the loop over event arguments, so an exception in one batch
                // is logged and the next batch is still processed.
                try
                {
                    // State is read before the lock is taken. A batch that arrives after a
                    // terminal state is dropped whole, and its stopwatch is not restarted.
                    if ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress))
                    {
                        using (m_CheckTimeoutsLock.EnterWrite())
                        {
                            DeviceManager.Interface.DeviceObservationEventArgs e = eventArgs as DeviceManager.Interface.DeviceObservationEventArgs;
                            // This is a return, not a continue: a missing frame or an argument of
                            // another type abandons every remaining argument in the list as well.
                            if ((m_ReferencePitchRollHeadingReferenceFrame == null) || (e == null))
                            {
                                // Something has been de-coupled along the way  - stop processing observations now. 
                                return;
                            }

                            // Make a record of the time of the last observation from the reference device.
                            m_LastObsStopwatchForReferencePitchRollHeadingDevice = Stopwatch.StartNew();
                            // The stopwatch above is restarted for every batch, even one whose
                            // items are all skipped afterwards. The timeout check therefore
                            // detects the absence of batches, not the absence of usable samples.
                            IReadOnlyCollection<Ixmebex.Observations.IDataItem> copiedDataItems = e.DeviceObservations; // Don't make a copy as optimisation

                            foreach (Ixmebex.Observations.IDataItem observation in copiedDataItems)
                            {
                                // The PRH cast is tested first, so an item that matches more than
                                // one interface takes the PRH branch. An item that matches none is
                                // still counted and announced with NaN angles and headingValid
                                // true, but nothing is stored.
                                Ixmebex.Observations.IHeadingObs headingObs = observation as Ixmebex.Observations.IHeadingObs;
                                Ixmebex.Observations.IPitchRollObs prObs = observation as Ixmebex.Observations.IPitchRollObs;
                                Ixmebex.Observations.IPitchRollHeadingObs prhObs = observation as Ixmebex.Observations.IPitchRollHeadingObs;

                                Double pitch = double.NaN;
                                Double roll = double.NaN;
                                Double heading = double.NaN;
                                bool headingValid = true;
                                InstrumentTime timeStamp = observation.TimeStamp;

                                if (prhObs != null)
                                {
                                    //==========================
                                    // This is a PRH observation
                                    //==========================

                                    if ((prhObs.AttitudeType == Observations.AttitudeType.On_Snap) || ((timeStamp - m_LastREF_PRH_Time) < s_MinTimeSpanBetweenSamples))
                                    {
                                        // Ignore 'on-snap' observations
                                        continue;
                                    }
                                    // The time is updated only for kept items, so spacing is
                                    // measured from the last accepted sample, not from the last
                                    // one received.
                                    m_LastREF_PRH_Time = timeStamp;

                                    // Remember pitch/roll/heading are reference angles that are already removed together with the pre-existing reference offsets.
                                    DoubleMatrix transformMatrix;

                                    // Step 1, use the calibrating device dynamic angles to transform reference angles into compass non-tilt compensated heading measurements.  
                                    ResultCalculator.CalculateTransformMatrixForDynamicAngles(prhObs.Pitch, prhObs.Roll, prhObs.Heading, out transformMatrix);

                                    // Step 2. Reapply the pre-existing reference offsets
                                    ResultCalculator.GetPitchRollHeadingForDynamicAngles(NMathFunctions.Product(transformMatrix, m_PreExistingPitchRollHeadingReferenceOffsetTransform), true, out pitch, out roll, out heading);

                                    // Keep an original clone of the pitch and roll information for the heading final result.

                                    Ixmebex.Observations.IPitchRollHeadingObs clonedPRHObs = prhObs.Clone() as Ixmebex.Observations.IPitchRollHeadingObs;
                                    // The clone receives the transformed angles and keeps the
                                    // source item's other fields. The item that came from the
                                    // device keeps its original values.
                                    clonedPRHObs.Pitch = pitch;
                                    clonedPRHObs.Roll = roll;
                                    clonedPRHObs.Heading = heading;
                                    clonedPRHObs.HeadingValid = prhObs.HeadingValid;
                                    headingValid = prhObs.HeadingValid;
                                    // Added before the event fires, so a data subscriber that
                                    // reads the list already sees this sample.
                                    m_ReferencePitchRollHeadingObservations.Add(clonedPRHObs);
                                }
                                else if (prObs != null)
                                {
                                    //==========================
                                    // This is a PR observation
                                    //==========================

                                    if ((prObs.AttitudeType == Observations.AttitudeType.On_Snap) || ((timeStamp - m_LastREF_PR_Time) < s_MinTimeSpanBetweenSamples))
                                    {
                                        // Ignore 'on-snap' observations
                                        continue;
                                    }
                                    // Pitch/roll-only items are turned into a matrix with heading
                                    // 0. The heading read back from the product is replaced by NaN
                                    // below, and headingValid is reported as false.
                                    m_LastREF_PR_Time = timeStamp;

                                    // Remember pitch/roll/heading are reference angles that are already removed together with the pre-existing reference offsets.
                                    DoubleMatrix transformMatrix;

                                    // Step 1, use the calibrating device dynamic angles to transform reference angles into compass non-tilt compensated heading measurements.  
                                    ResultCalculator.CalculateTransformMatrixForDynamicAngles(prObs.Pitch, prObs.Roll, 0, out transformMatrix);

                                    // Step 2. Reapply the pre-existing reference offsets
                                    ResultCalculator.GetPitchRollHeadingForDynamicAngles(NMathFunctions.Product(transformMatrix, m_PreExistingPitchRollHeadingReferenceOffsetTransform), true, out pitch, out roll, out heading);

                                    // Keep an original clone of the pitch and roll information for the heading final result.
                                    Ixmebex.Observations.IPitchRollObs clonedPRObs = prObs.Clone() as Ixmebex.Observations.IPitchRollObs;
                                    clonedPRObs.Pitch = pitch;
                                    clonedPRObs.Roll = roll;
                                    heading = double.NaN;
                                    headingValid = false;
                                    // Goes into the same list as PRH items, holding transformed
                                    // pitch and roll only.
                                    m_ReferencePitchRollHeadingObservations.Add(clonedPRObs);
                                }
                                else if (headingObs != null)
                                {
                                    //==========================
                                    // This is a heading only observation
                                    //==========================

                                    if ((timeStamp - m_LastREF_H_Time) < s_MinTimeSpanBetweenSamples)
                                    {
                                        continue;
                                    }
                                    // This branch thins against m_LastREF_H_Time, the same time
                                    // the reference-2 handler uses. It also applies the
                                    // reference-1 offset matrix, not the heading-only one. Pitch
                                    // and roll enter the matrix as 0 and are reported as NaN.
                                    m_LastREF_H_Time = timeStamp;

                                    // Remember pitch/roll/heading are reference angles that are already removed together with the pre-existing reference offsets.
                                    DoubleMatrix transformMatrix;

                                    // Step 1, use the calibrating device dynamic angles to transform reference angles into compass non-tilt compensated heading measurements.  
                                    ResultCalculator.CalculateTransformMatrixForDynamicAngles(0, 0, headingObs.Heading, out transformMatrix);

                                    // Step 2. Reapply the pre-existing reference offsets
                                    ResultCalculator.GetPitchRollHeadingForDynamicAngles(NMathFunctions.Product(transformMatrix, m_PreExistingPitchRollHeadingReferenceOffsetTransform), true, out pitch, out roll, out heading);

                                    // Keep an original clone of the heading information for the heading final result.
                                    Ixmebex.Observations.IHeadingObs clonedHeadingObs = headingObs.Clone() as Ixmebex.Observations.IHeadingObs;
                                    clonedHeadingObs.Heading = heading;
                                    headingValid = true;
                                    pitch = double.NaN;
                                    roll = double.NaN;
                                    m_ReferencePitchRollHeadingObservations.Add(clonedHeadingObs);
                                }
                                // The count increases after the if chain, so it includes every
                                // item that got past thinning, including items of no known type.
                                m_nNumReferencePitchRollHeadingObs++;

                                // Reports the values after the offset step, with the running count
                                // as this sample's number for Reference1.
                                PRHtoPRHDataSampleEventArgs calibrationArgs = new PRHtoPRHDataSampleEventArgs(
                                                                                            PRHDeviceType.Reference1,
                                                                                            pitch,
                                                                                            roll,
                                                                                            heading,
                                                                                            headingValid,
                                                                                            observation.TimeStamp,
                                                                                            m_nNumReferencePitchRollHeadingObs);
                                // Fired while the write lock is still held, so the timeout check
                                // and the other handlers wait until all subscribers return.
                                m_CalibrationDataDelegate.Fire(this, calibrationArgs);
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
        /// Handles batches from the heading-only reference device. Only heading items are used.
        /// They are passed through the heading-only offset matrix, stored in
        /// m_ReferenceHeadingObservations and announced as Reference2 data events.
        /// </summary>
        private void ReceiveReferenceHeadingObservations(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    if ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress))
                    {
                        using (m_CheckTimeoutsLock.EnterWrite())
                        {
                            DeviceManager.Interface.DeviceObservationEventArgs e = eventArgs as DeviceManager.Interface.DeviceObservationEventArgs;
                            // This handler also needs the heading-only matrix, which only Start
                            // builds, and only when a heading-only frame is set. Without it, the
                            // whole list of arguments is abandoned.
                            if ((m_ReferenceHeadingReferenceFrame == null) || (e == null) || (m_PreExistingHeadingOnlyReferenceOffsetTransform == null))
                            {
                                // Something has been de-coupled along the way  - stop processing observations now. 
                                return;
                            }

                            // Make a record of the time of the last observation from the reference device.
                            m_LastObsStopwatchForReferenceHeadingDevice = Stopwatch.StartNew();
                            IReadOnlyCollection<Ixmebex.Observations.IDataItem> copiedDataItems = e.DeviceObservations; // Don't make a copy as optimisation

                            bool isValidRefPitchAndRoll = double.IsNaN(m_ReferenceHeadingReferenceFrame.GetOrientation().Heading);
                            foreach (Ixmebex.Observations.IDataItem observation in copiedDataItems)
                            {
                                Ixmebex.Observations.IHeadingObs headingObs = observation as Ixmebex.Observations.IHeadingObs;

                                Double pitch = double.NaN;
                                Double roll = double.NaN;
                                Double heading = double.NaN;
                                // headingValid starts false here, unlike in the other two
                                // handlers. An item that is not a heading item is therefore
                                // announced with NaN angles and headingValid false, and is still
                                // counted.
                                bool headingValid = false;
                                InstrumentTime timeStamp = observation.TimeStamp;


                                if (headingObs != null)
                                {
                                    //==========================
                                    // This is a heading only observation
                                    //==========================

                                    if ((timeStamp - m_LastREF_H_Time) < s_MinTimeSpanBetweenSamples)
                                    {
                                        continue;
                                    }
                                    // Shares its thinning time with the reference-1 heading-only
                                    // branch. Heading items from both devices are therefore spaced
                                    // 40 ms apart as one stream.
                                    m_LastREF_H_Time = timeStamp;

                                    // Remember pitch/roll/heading are reference angles that are already removed together with the pre-existing reference offsets.
                                    DoubleMatrix transformMatrix;

                                    // Step 1, use the calibrating device dynamic angles to transform reference angles into compass non-tilt compensated heading measurements.  
                                    ResultCalculator.CalculateTransformMatrixForDynamicAngles(0, 0, headingObs.Heading, out transformMatrix);

                                    // Step 2. Reapply the pre-existing reference offsets
                                    ResultCalculator.GetPitchRollHeadingForDynamicAngles(NMathFunctions.Product(transformMatrix, m_PreExistingHeadingOnlyReferenceOffsetTransform), true, out pitch, out roll, out heading);

                                    // Keep an original clone of the heading information for the heading final result.
                                    Ixmebex.Observations.IHeadingObs clonedHeadingObs = headingObs.Clone() as Ixmebex.Observations.IHeadingObs;
                                    // The clone keeps the source item's other fields and takes
                                    // only the transformed heading. The pitch and roll from the
                                    // product are replaced with NaN below.
                                    clonedHeadingObs.Heading = heading;
                                    headingValid = true;
                                    pitch = double.NaN;
                                    roll = double.NaN;
                                    m_ReferenceHeadingObservations.Add(clonedHeadingObs);
                                }
                                // Counted whether or not the item was a heading item.
                                m_nNumReferenceHeadingObs++;

                                PRHtoPRHDataSampleEventArgs calibrationArgs = new PRHtoPRHDataSampleEventArgs(
                                                                                            PRHDeviceType.Reference2,
                                                                                            pitch,
                                                                                            roll,
                                                                                            heading,
                                                                                            headingValid,
                                                                                            observation.TimeStamp,
                                                                                            m_nNumReferenceHeadingObs);
                                // Fired under the write lock, like the reference-1 event.
                                m_CalibrationDataDelegate.Fire(this, calibrationArgs);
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
        /// Handles batches from the device under calibration. It thins and drops on-snap items like
        /// the reference-1 handler, but applies no offset matrix: angles are stored and announced
        /// exactly as received, in m_CalibratingPitchRollHeadingObservations, with the Calibrating
        /// role.
        /// </summary>
        private void ReceiveCalibratingPitchRollHeadingObservations(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    if ((m_CalibrationState == PRHCalibrationState.Started) || (m_CalibrationState == PRHCalibrationState.Progress))
                    {
                        using (m_CheckTimeoutsLock.EnterWrite())
                        {
                            DeviceManager.Interface.DeviceObservationEventArgs e = eventArgs as DeviceManager.Interface.DeviceObservationEventArgs;
                            if ((m_CalibratingPitchRollHeadingReferenceFrame == null) || (e == null))
                            {
                                // Something has been de-coupled along the way  - stop processing observations now. 
                                return;
                            }
                            // Make a record of the time of the last observation from the calibrating device.
                            m_LastObsStopwatchForCalibratingPitchRollHeadingDevice = Stopwatch.StartNew();
                            // The batch is copied with ToList before the loop. The reference
                            // handlers iterate e.DeviceObservations directly.
                            List<Ixmebex.Observations.IDataItem> copiedDataItems = e.DeviceObservations.ToList(); // Make a copy as the delegate could change

                            foreach (Ixmebex.Observations.IDataItem observation in copiedDataItems)
                            {

                                // As in the reference-1 handler, the PRH cast wins when an item
                                // matches several interfaces, and an item of no known type is
                                // counted and announced with NaN angles and headingValid true.
                                Ixmebex.Observations.IHeadingObs headingObs = observation as Ixmebex.Observations.IHeadingObs;
                                Ixmebex.Observations.IPitchRollObs prObs = observation as Ixmebex.Observations.IPitchRollObs;
                                Ixmebex.Observations.IPitchRollHeadingObs prhObs = observation as Ixmebex.Observations.IPitchRollHeadingObs;

                                Double pitch = double.NaN;
                                Double roll = double.NaN;
                                Double heading = double.NaN;
                                bool headingValid = true;
                                InstrumentTime timeStamp = observation.TimeStamp;

                                if (prhObs != null)
                                {
                                    //==========================
                                    // This is a PRH observation
                                    //==========================

                                    if ((prhObs.AttitudeType == Observations.AttitudeType.On_Snap) || ((timeStamp - m_LastCAL_PRH_Time) < s_MinTimeSpanBetweenSamples))
                                    {
                                        // Ignore 'on-snap' observations
                                        continue;
                                    }
                                    // Records this item as the last kept calibrating PRH item; the
                                    // 40 ms spacing for the next one is measured from here.
                                    m_LastCAL_PRH_Time = timeStamp;

                                    // Keep an original clone of the pitch and roll information for the heading final result.
                                    Ixmebex.Observations.IPitchRollHeadingObs clonedPRHObs = prhObs.Clone() as Ixmebex.Observations.IPitchRollHeadingObs;
                                    // Read from the clone, which at this point holds the source
                                    // item's angles unchanged.
                                    pitch = clonedPRHObs.Pitch;
                                    roll = clonedPRHObs.Roll;
                                    heading = clonedPRHObs.Heading;
                                    headingValid = prhObs.HeadingValid;
                                    m_CalibratingPitchRollHeadingObservations.Add(clonedPRHObs);
                                }
                                else if (prObs != null)
                                {
                                    // Uses its own thinning time, so PR items are spaced
                                    // independently of PRH and heading items from the same device.
                                    if ((prObs.AttitudeType == Observations.AttitudeType.On_Snap) || ((timeStamp - m_LastCAL_PR_Time) < s_MinTimeSpanBetweenSamples))
                                    {
                                        // Ignore 'on-snap' observations
                                        continue;
                                    }
                                    m_LastCAL_PR_Time = timeStamp;

                                    //==========================
                                    // This is a PR observation
                                    //==========================

                                    Ixmebex.Observations.IPitchRollObs clonedPRObs = prObs.Clone() as Ixmebex.Observations.IPitchRollObs;
                                    pitch = clonedPRObs.Pitch;
                                    roll = clonedPRObs.Roll;
                                    // Heading stays at its initial NaN for pitch/roll-only items.
                                    headingValid = false;
                                    m_CalibratingPitchRollHeadingObservations.Add(clonedPRObs);
                                }
                                else if (headingObs != null)
                                {
                                    //==========================
                                    // This is a heading only observation
                                    //==========================

                                    if ((timeStamp - m_LastCAL_H_Time) < s_MinTimeSpanBetweenSamples)
                                    {
                                        continue;
                                    }
                                    m_LastCAL_H_Time = timeStamp;

                                    // Heading-only items leave pitch and roll at NaN.
                                    Ixmebex.Observations.IHeadingObs clonedHeadingObs = headingObs.Clone() as Ixmebex.Observations.IHeadingObs;
                                    heading = clonedHeadingObs.Heading;
                                    headingValid = true;
                                    m_CalibratingPitchRollHeadingObservations.Add(clonedHeadingObs);
                                }
                                // The count increases for every item that got past thinning,
                                // including items of no known type.
                                m_nNumCalibratingPitchRollHeadingObs++;

                                PRHtoPRHDataSampleEventArgs calibrationArgs = new PRHtoPRHDataSampleEventArgs(
                                                                                            PRHDeviceType.Calibrating,
                                                                                            pitch,
                                                                                            roll,
                                                                                            heading,
                                                                                            headingValid,
                                                                                            observation.TimeStamp,
                                                                                            m_nNumCalibratingPitchRollHeadingObs);
                                // Fired under the write lock, with the per-role running count.
                                m_CalibrationDataDelegate.Fire(this, calibrationArgs);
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
        /// Body of m_Thread. It sleeps a second before each check, so the first check comes one
        /// second after Start. The flag is tested only between passes, so clearing it ends the loop
        /// after at most one more check.
        /// </summary>
        private void StatusMonitoringThread()
        {
            try
            {
                while (m_bTimerActive == true)
                {
                    try
                    {
                        // The one-second sleep sets the resolution of both the silence limit and
                        // the end-of-run time.
                        Thread.Sleep(1000);
                        CheckTimeoutsAndBroadcastIfNecessary();
                    }
                    catch (Exception ex)
                    {
                        // A failed pass is logged and the loop continues with the next pass.
                        WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Sets the state before firing, so the handlers and the monitor see the new state even if
        /// a subscriber throws. The angle fields are sent as NaN.
        /// </summary>
        public void BroadcastCalibrationState(PRHCalibrationState calibrationState, string error)
        {
            m_CalibrationState = calibrationState;
            try
            {
                m_CalibrationStateDelegate.Fire(this, new PRHtoPRHCalibrationStateEventArgs(calibrationState, error, double.NaN, double.NaN, double.NaN));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same as the overload above, but passes the caller's pitch, roll and heading in the state
        /// event.
        /// </summary>
        public void BroadcastCalibrationState(PRHCalibrationState calibrationState, string error, double pitch, double roll, double heading)
        {
            m_CalibrationState = calibrationState;
            try
            {
                m_CalibrationStateDelegate.Fire(this, new PRHtoPRHCalibrationStateEventArgs(calibrationState, error, pitch, roll, heading));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Requires SubscribeDevices to have set at least the reference-1 and calibrating devices.
        /// Otherwise it logs and returns without changing state, clearing lists or starting a
        /// thread.
        /// </summary>
        public virtual void Start(int calibrationDurationSecs)
        {
            if ((m_ReferencePitchRollHeadingDevice == null) || (m_CalibratingPitchRollHeadingDevice == null))
            {
                WindowsEvent.Log("PRHtoPRHCalibrationTool.Start called with one or more null devices");
                return;
            }

            try
            {
                // The run length is stored in seconds and compared on each monitor tick.
                m_dMaxCalibrationSeconds = calibrationDurationSecs;

                // Remember when the last observation from the reference device was received.
                m_LastObsStopwatchForReferencePitchRollHeadingDevice = Stopwatch.StartNew();

                if (m_ReferenceHeadingReferenceFrame != null)
                {
                    // Remember when the last observation from the reference device reference frame was received.
                    m_LastObsStopwatchForReferenceHeadingDevice = Stopwatch.StartNew();
                }

                // Remember when the last observation from the calibrating device was received.
                m_LastObsStopwatchForCalibratingPitchRollHeadingDevice = Stopwatch.StartNew();


                // Get the transformation for pre-existing offsets.
                double dPrevRefPitch = -m_ReferencePitchRollHeadingReferenceFrame.GetOrientation().Pitch;
                // Each orientation component of the reference-1 frame is negated before the matrix
                // is built.
                double dPrevRefRoll = -m_ReferencePitchRollHeadingReferenceFrame.GetOrientation().Roll;
                double dPrevRefHeading = -m_ReferencePitchRollHeadingReferenceFrame.GetOrientation().Heading;

                // A NaN component counts as no offset. For example, a frame with pitch 2, roll NaN
                // and heading 10 gives -2, 0 and -10 to the matrix.
                if (double.IsNaN(dPrevRefPitch))
                {
                    dPrevRefPitch = 0;
                }

                if (double.IsNaN(dPrevRefRoll))
                {
                    dPrevRefRoll = 0;
                }

                if (double.IsNaN(dPrevRefHeading))
                {
                    dPrevRefHeading = 0;
                }

                // The matrix is built from the negated angles and then inverted. Each reference-1
                // sample's matrix is later multiplied by this result.
                ResultCalculator.CalculateTransformMatrix(dPrevRefPitch, dPrevRefRoll, dPrevRefHeading, out m_PreExistingPitchRollHeadingReferenceOffsetTransform);
                m_PreExistingPitchRollHeadingReferenceOffsetTransform = NMathFunctions.Inverse(m_PreExistingPitchRollHeadingReferenceOffsetTransform);

                // Built only when a heading-only frame exists. Otherwise the field keeps whatever
                // an earlier run left, or null.
                if (m_ReferenceHeadingReferenceFrame != null)
                {
                    double dPrevRefHeadingOnly = -m_ReferenceHeadingReferenceFrame.GetOrientation().Heading;

                    if (double.IsNaN(dPrevRefHeadingOnly))
                    {
                        dPrevRefHeadingOnly = 0;
                    }

                    // Pitch and roll are fixed at 0, so only the heading-only frame's heading
                    // contributes.
                    ResultCalculator.CalculateTransformMatrix(0, 0, dPrevRefHeadingOnly, out m_PreExistingHeadingOnlyReferenceOffsetTransform);
                    m_PreExistingHeadingOnlyReferenceOffsetTransform = NMathFunctions.Inverse(m_PreExistingHeadingOnlyReferenceOffsetTransform);
                }

                // Monitor how long the calibration process is running for.
                m_TotalCalibrationStopwatch = Stopwatch.StartNew();

                // Stop any processing of the previous observations.

                m_ReferencePitchRollHeadingObservations.Clear();
                // The lists are cleared in place, not replaced, so a list a caller obtained from
                // the getters during an earlier run is emptied as well.
                m_ReferenceHeadingObservations.Clear();
                m_CalibratingPitchRollHeadingObservations.Clear();

                // Restart the process.
                m_nNumReferencePitchRollHeadingObs = 0;
                // Counts restart at 0, so the first accepted item of this run is announced as
                // sample 1 for its role.
                m_nNumReferenceHeadingObs = 0;
                m_nNumCalibratingPitchRollHeadingObs = 0;
                // State and flag are set before the thread starts, so the handlers accept data
                // immediately and the first loop test passes.
                m_CalibrationState = PRHCalibrationState.Started;
                m_bTimerActive = true;
                // A new monitoring thread is created on each call.
                m_Thread = new Thread(StatusMonitoringThread);
                m_Thread.Start();
            }
            catch (Exception ex)
            {
                // An exception here is logged, and the run may be left partly set up.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Ends the run at the caller's request: clears the loop flag and broadcasts
        /// DataAcquisitionComplete, which also makes the handlers drop later batches. Device
        /// subscriptions stay in place until UnSubscribeDevices.
        /// </summary>
        public virtual void Stop()
        {
            m_bTimerActive = false;
            BroadcastCalibrationState(PRHCalibrationState.DataAcquisitionComplete, string.Empty);
        }

        /// <summary>
        /// Adds a handler for state events. It receives every broadcast, including each
        /// once-a-second Progress.
        /// </summary>
        public virtual void SubscribeTo_CalibrationState(BaseSuperDelegate CalibrationResultsHandler)
        {
            m_CalibrationStateDelegate.SubscribeTo(CalibrationResultsHandler);
        }

        /// <summary>
        /// Adds a handler for per-sample data events from all three roles.
        /// </summary>
        public virtual void SubscribeTo_CalibrationData(BaseSuperDelegate CalibrationDataHandler)
        {
            m_CalibrationDataDelegate.SubscribeTo(CalibrationDataHandler);
        }

        /// <summary>
        /// Removes a state handler added with SubscribeTo_CalibrationState.
        /// </summary>
        public virtual void UnSubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler)
        {
            m_CalibrationStateDelegate.UnSubscribeTo(calibrationStateHandler);
        }

        /// <summary>
        /// Removes a data handler added with SubscribeTo_CalibrationData.
        /// </summary>
        public virtual void UnSubscribeTo_CalibrationData(BaseSuperDelegate CalibrationDataHandler)
        {
            m_CalibrationDataDelegate.UnSubscribeTo(CalibrationDataHandler);
        }

        /// <summary>
        /// Replaces any earlier subscription. It unsubscribes first, stores the three frames,
        /// resolves each non-null frame to a device through the provider by its UID, and attaches
        /// each device found to its handler. A null frame, or a device the provider does not
        /// return, leaves that role without a handler, and Start then refuses to run if reference 1
        /// or the calibrating device is missing.
        /// </summary>
        public void SubscribeDevices(DeviceManager.Interface.IDeviceProvider iDP, IReferenceFrame selectedReferencePitchRollHeadingRF, IReferenceFrame selectedReferenceHeadingRF, IReferenceFrame selectedCalibratingPitchRollHeadingRF)
        {
            // Calling this first ensures a handler is never attached twice to a device and resets
            // the silence stopwatches.
            UnSubscribeDevices();
            try
            {
                m_ReferencePitchRollHeadingReferenceFrame = selectedReferencePitchRollHeadingRF;
                m_ReferenceHeadingReferenceFrame = selectedReferenceHeadingRF;
                m_CalibratingPitchRollHeadingReferenceFrame = selectedCalibratingPitchRollHeadingRF;

                if (m_ReferencePitchRollHeadingReferenceFrame != null)
                {
                    // GetUID is cast with as, so a UID that is not a DeviceUID is passed to
                    // GetDevice as null.
                    m_ReferencePitchRollHeadingDevice = iDP.GetDevice(m_ReferencePitchRollHeadingReferenceFrame.GetUID() as UID.DeviceUID);
                }
                else
                {
                    m_ReferencePitchRollHeadingDevice = null;
                }      

                if (m_ReferenceHeadingReferenceFrame != null)
                {
                    m_ReferenceHeadingDevice = iDP.GetDevice(m_ReferenceHeadingReferenceFrame.GetUID() as UID.DeviceUID);
                }
                else
                {
                    m_ReferenceHeadingDevice = null;
                }

                if (m_CalibratingPitchRollHeadingReferenceFrame != null)
                {
                    m_CalibratingPitchRollHeadingDevice = iDP.GetDevice(m_CalibratingPitchRollHeadingReferenceFrame.GetUID() as UID.DeviceUID);
                }
                else
                {
                    m_CalibratingPitchRollHeadingDevice = null;
                }

                // All frames are stored before any handler is attached, so each handler's
                // null-frame check passes from the first batch.
                if (m_ReferencePitchRollHeadingDevice != null)
                {
                    m_ReferencePitchRollHeadingDevice.SubscribeTo_DeviceObservations(ReceiveReferencePitchRollHeadingObservations, 0);
                }
                if (m_ReferenceHeadingDevice != null)
                {
                    m_ReferenceHeadingDevice.SubscribeTo_DeviceObservations(ReceiveReferenceHeadingObservations, 0);
                }
                if (m_CalibratingPitchRollHeadingDevice != null)
                {
                    m_CalibratingPitchRollHeadingDevice.SubscribeTo_DeviceObservations(ReceiveCalibratingPitchRollHeadingObservations, 0);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Stops and nulls the three silence stopwatches, detaches each handler from its device,
        /// and clears the devices and frames. Handlers that are still running then drop their
        /// batches through the null-frame check. SubscribeDevices calls this before attaching
        /// anything.
        /// </summary>
        public void UnSubscribeDevices()
        {
            try
            {
                m_bTimerActive = false;
                if (m_LastObsStopwatchForReferencePitchRollHeadingDevice != null)
                {
                    m_LastObsStopwatchForReferencePitchRollHeadingDevice.Stop();
                    m_LastObsStopwatchForReferencePitchRollHeadingDevice = null;
                }
                if (m_LastObsStopwatchForReferenceHeadingDevice != null)
                {
                    m_LastObsStopwatchForReferenceHeadingDevice.Stop();
                    m_LastObsStopwatchForReferenceHeadingDevice = null;
                }
                if (m_LastObsStopwatchForCalibratingPitchRollHeadingDevice != null)
                {
                    m_LastObsStopwatchForCalibratingPitchRollHeadingDevice.Stop();
                    m_LastObsStopwatchForCalibratingPitchRollHeadingDevice = null;
                }

                if (m_ReferencePitchRollHeadingDevice != null)
                {
                    m_ReferencePitchRollHeadingDevice.UnSubscribeTo_DeviceObservations(ReceiveReferencePitchRollHeadingObservations);
                    m_ReferencePitchRollHeadingDevice = null;
                }

                if (m_ReferenceHeadingDevice != null)
                {
                    m_ReferenceHeadingDevice.UnSubscribeTo_DeviceObservations(ReceiveReferenceHeadingObservations);
                    m_ReferenceHeadingDevice = null;
                }

                if (m_CalibratingPitchRollHeadingDevice != null)
                {
                    m_CalibratingPitchRollHeadingDevice.UnSubscribeTo_DeviceObservations(ReceiveCalibratingPitchRollHeadingObservations);
                    m_CalibratingPitchRollHeadingDevice = null;
                }

                // Frames are cleared last, after every handler has been detached.
                m_ReferencePitchRollHeadingReferenceFrame = null;
                m_ReferenceHeadingReferenceFrame = null;
                m_CalibratingPitchRollHeadingReferenceFrame = null;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. It grows while a run is active and is cleared in
        /// place by the next Start.
        /// </summary>
        public List<Ixmebex.Observations.IDataItem> GetReferencePitchRollHeadingObservations()
        {
            return m_ReferencePitchRollHeadingObservations;
        }

        /// <summary>
        /// Live list of reference-2 heading samples. It stays empty when no heading-only device is
        /// subscribed.
        /// </summary>
        public List<Ixmebex.Observations.IDataItem> GetReferenceHeadingObservations()
        {
            return m_ReferenceHeadingObservations;
        }

        /// <summary>
        /// Live list of calibrating samples, with angles as the device reported them.
        /// </summary>
        public List<Ixmebex.Observations.IDataItem> GetCalibratingPitchRollHeadingObservations()
        {
            return m_CalibratingPitchRollHeadingObservations;
        }
    }
}
