/*
 * Runs an iterated weighted least-squares update of the state vector m_x from the current
 * observation equations, and prunes stored observations between updates. RemoveOldObservations and
 * CalculateFilterState both work on the base class's shared observation collections under the
 * write side of m_FilterChangeLock, so reference frames and settings cannot change partway
 * through. CalculateFilterState stores the negation of its implementation's result in
 * StableVelocity. The next RemoveOldObservations call reads that flag to decide whether grid
 * positions, ranges and headings are pruned by age or dropped. Problems are reported through
 * tracker events and Windows event log entries; no exception is thrown to the caller.
 */
using Ixmebex.Filters;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.UID;

using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

using CenterSpace.NMath.Core;
using System.Xml.Linq;

namespace ApplicationManagerV2.Custom_Client.Filters
{
    /// <summary>
    /// Filter variant whose behaviour differs from the base only in how it prunes observations, how
    /// it iterates the solution, and the initial value it gives new states.
    /// </summary>
    class ExtendedKalmanFilter51 : SingleFilterBase
    {
        /// <summary>
        /// Written only by CalculateFilterState and read only by RemoveOldObservations. It is true
        /// after an update whose implementation returned false. It starts false, so the first
        /// pruning pass clears all grid positions and ranges.
        /// </summary>
        bool StableVelocity = false;
        /// <summary>
        /// Used as a number of seconds: RemoveOldObservations turns it into the age window for grid
        /// positions, ranges, headings and depths. A value of zero or less disables the age tests
        /// and everything in those collections is cleared.
        /// </summary>
        double MinVelocityDisplacement = 30.0;
        /// <summary>
        /// Multiplier on the riser profiling automatic-repeat period. For example, a 4 s period
        /// times 2.5 keeps riser beacon headings and depths from the last 10 s.
        /// </summary>
        double TimeDurationCrossRotations = 2.5;

        internal ExtendedKalmanFilter51(IReferenceFrameManager irm, ITracker itracker, IFilters ifilters, string sName, ObservationEquationTemplates template, Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate superDelegate, bool bOption, Ixmebex.Helpers.LevelledReaderWriterLockSlim filterLock)
            : base(irm, itracker, ifilters, sName, template, superDelegate, bOption, filterLock)
        {
            // Settings override the field defaults only when the settings file opens. If a key is
            // missing or not a number, double.Parse throws and construction fails. Parsing uses
            // the invariant culture, so a decimal point is expected whatever the machine locale.
            Ixmebex.ApplicationSettings.ApplicationSerializer xmlSettings =
                Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
            if (xmlSettings != null)
            {
                MinVelocityDisplacement = double.Parse(xmlSettings.GetSettingsData("ExtendedKalmanFilter5","MinimumDisplacementStableVelocityMetres"), System.Globalization.CultureInfo.InvariantCulture);
                TimeDurationCrossRotations = double.Parse(xmlSettings.GetSettingsData("ExtendedKalmanFilter5", "DurationStableCrossMultipleRotationsSeconds"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #region Removing constraints
        /// <summary>
        /// Shared by every instance. Caps the number of passes of the solve loop, and its value is
        /// reported in the bounced event when the cap is reached.
        /// </summary>
        private static int m_nMaximumNumberOfIterations = 30;

        // Function to remove any stale observations, anything more than X seconds old
        internal override void RemoveStalePositions(Ixmebex.Time.ITimeConverter instrumentTime)
        {
            // Pruning takes the same write lock as the solve, so it cannot interleave with an
            // update.
            using (m_FilterChangeLock.EnterWrite())
            {

                // Observation equations, single range and depth observations, aiding mode and
                // counters are always reset. They are rebuilt before the next solve; only the
                // stored observation collections below are kept selectively.
                ResizeObservationEquationArray(ref m_ObservationEquations, 0);
                m_SingleRangeObs = default;
                m_SingleDepthObs = default;

                m_DepthAidingMode = Ixmebex.Observations.DepthAidingModes.None;
                m_PositionAidedReferenceFrames.Clear();

                m_nRangeObsCount = 0;
                m_nDepthObsCount = 0;


                // Example: with 30 s and a current time of 100 s, cutoffFPS is 70 s. A grid
                // position stamped 65 s is removed and one stamped 75 s is kept.
                TimeSpan MaximimDisplacementAgeFPS = TimeSpan.FromSeconds(MinVelocityDisplacement);
                var now = Ixmebex.Helpers.PCInstrumentTime.Now;
                var cutoffFPS = now - MaximimDisplacementAgeFPS;


                // Age-based pruning happens only after a stable update; otherwise all grid
                // positions and ranges are discarded so the next solve starts without them.
                if (StableVelocity && (MaximimDisplacementAgeFPS > TimeSpan.Zero))
                {
                    List<Ixmebex.Filters.SingleFilterBase.FilterGridPositionObs> toberemoved = new List<Ixmebex.Filters.SingleFilterBase.FilterGridPositionObs>();
                    // Stale items are collected first and removed afterwards, because a list
                    // cannot be changed while it is being enumerated. An item whose timestamp
                    // cannot be converted to a valid PC time is never removed here.
                    foreach (var gridpos in m_FilterGridPositions)
                    {
                        var gridposTime = instrumentTime.ConvertToPCInstrumentTime(gridpos.GridPositionObs.TimeStamp);
                        if (gridposTime.IsValid)
                        {
                            if (gridposTime < cutoffFPS)
                            {
                                toberemoved.Add(gridpos);
                            }
                        }
                    }
                    // remove all old grid position data
                    int nRemoved11 = m_FilterGridPositions.RemoveAll(position => toberemoved.Contains(position));


                    List<Ixmebex.Filters.SingleFilterBase.FilterRangeObs> toberemovedR = new List<Ixmebex.Filters.SingleFilterBase.FilterRangeObs>();
                    foreach (var range in m_FilterRanges)
                    {
                        var rangeTime = instrumentTime.ConvertToPCInstrumentTime(range.RangeObs.TimeStamp);
                        if (rangeTime.IsValid)
                        {
                            if (rangeTime < cutoffFPS)
                            {
                                toberemovedR.Add(range);
                            }
                        }
                    }
                    // remove all old LL range data
                    int nRemovedR = m_FilterRanges.RemoveAll(range => toberemovedR.Contains(range));
                }
                else
                {
                    m_FilterGridPositions.Clear();
                    m_FilterRanges.Clear();
                }


                // These values are used by both the heading and the depth passes below. cutoffCRYO
                // gives riser beacons a second, repeat-period-based window that applies only in
                // automatic-repeat profiling mode.
                List<IReferenceFrame> riser = m_IReferenceFrameManager.GetDepthOrderedRiserBeacons(false);
                var automaticRepeatPeriodSecs = m_IReferenceFrameManager.GetRiserProfilingAutomaticRepeatPeriodSeconds();
                var cutoffCRYO = now - TimeSpan.FromSeconds(automaticRepeatPeriodSecs * TimeDurationCrossRotations);
                bool cryoMode = m_IReferenceFrameManager.GetRiserProfilingMode() == Ixmebex.NReferenceFrame.RiserProfilingMode.Auto;

                // Headings are kept only for a reason that protects them. Either the last update
                // was stable and the heading is newer than cutoffFPS, or the frame is a riser
                // beacon in automatic-repeat mode and the heading is newer than cutoffCRYO. Every
                // other heading with a valid timestamp is removed, however recent it is.
                if (MaximimDisplacementAgeFPS > TimeSpan.Zero)
                {
                    var toberemoved = new List<ReferenceFrameUID>();
                    foreach (var kvHPos in m_FilterHeading)
                    {
                        bool headingOK = true;
                        var headingTime = instrumentTime.ConvertToPCInstrumentTime(kvHPos.Value.HeadingObs.TimeStamp);
                        if (headingTime.IsValid)
                        {
                            if (StableVelocity)
                            {
                                if (headingTime >= cutoffFPS)
                                {
                                    headingOK = false;
                                    continue;
                                }
                            }
                            if (cryoMode)
                            {
                                // Riser membership is checked by comparing UIDs of the
                                // depth-ordered riser beacon list against the dictionary key.
                                if (riser.Exists(rf => rf.GetUID() == kvHPos.Key))
                                {
                                    if (headingTime >= cutoffCRYO)
                                    {
                                        headingOK = false;
                                    }
                                }
                            }
                            if (headingOK)
                            {
                                toberemoved.Add(kvHPos.Key);
                            }
                        }
                    }

                    // remove the old headings
                    foreach (var remove in toberemoved)
                    {
                        var removed = m_FilterHeading.Remove(remove);
                    }

                }
                else
                {
                    m_FilterHeading.Clear();
                }

                // Unlike headings, a depth newer than cutoffFPS is kept whether or not the last
                // update was stable. An older depth survives only as a riser beacon inside the
                // automatic-repeat window. A depth with an invalid timestamp is always kept.
                if (MaximimDisplacementAgeFPS > TimeSpan.Zero)
                {
                    var toberemoved = new List<ReferenceFrameUID>();
                    foreach (KeyValuePair<ReferenceFrameUID, Ixmebex.Filters.SingleFilterBase.FilterDepthObs> kvDepth in m_FilterDepth)
                    {

                        bool depthOK = true;
                        var cTimeStamp = instrumentTime.ConvertToPCInstrumentTime(kvDepth.Value.DepthObs.TimeStamp);
                        if (cTimeStamp.IsValid)
                        {
                            if (cTimeStamp >= cutoffFPS)
                            {
                                depthOK = false;
                            }
                            else
                            {

                                if (cryoMode)
                                {
                                    if (riser.Exists(rf => rf.GetUID() == kvDepth.Key))
                                    {
                                        if (cTimeStamp >= cutoffCRYO)
                                        {
                                            depthOK = false;
                                        }
                                    }
                                }
                            }
                            if (depthOK)
                            {
                                toberemoved.Add(kvDepth.Key);
                            }
                        }
                    }

                    // remove the old depths
                    foreach (var remove in toberemoved)
                    {
                        var removed = m_FilterDepth.Remove(remove);
                    }
                }
                else
                {
                    m_FilterDepth.Clear();
                }


            }

        }
        #endregion

        #region Compute method



        /// <summary>
        /// Entry point for one update; the result feeds the pruning choice of the next
        /// RemoveOldObservations call.
        /// </summary>
        internal override void ProcessData(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> outputJustOneInstrumentReferenceFrameState)
        {
            bool bRet = CalculateFilterState_Impl(ref outputJustOneInstrumentReferenceFrameState);

            // The implementation returns false only when heading or depth observations are the
            // only input, or when the normal matrix is singular. Every other outcome, success
            // included, sets StableVelocity to false.
            StableVelocity = (!bRet);
        }

        private bool CalculateFilterState_Impl(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> outputJustOneInstrumentReferenceFrameState)
        {

            // type1Loop counts recoveries from an unreasonable state; only the first one forces a
            // retry. furtherLargeErrorsInObervations counts solve passes against the iteration
            // cap.
            int type1Loop = 0;
            int furtherLargeErrorsInObervations = 0;

            // second write lock to make sure that none of the reference frames or settings change over the course of the filter
            using (m_FilterChangeLock.EnterWrite())
            {
                // Cleared up front so that every early return below leaves the update marked as
                // failed. Those returns also skip the state-change event, the calibration update
                // and the output states.
                m_bLastUpdateOK = false;

                // if we are missing a reference yeilding a H G or R yeild to the safest state
                if ((m_ObservationEquations.Length == 0) || (m_x.Length == 0))
                {
                    // An empty equation set or an empty state vector gives nothing to solve.
                    return true;
                }

                if (HeadingOrDepthObsOnlyInNonHeadingOrDepthOnlyFilter())
                {
                    return false;
                }

                // An unreasonable state before solving causes every present reference frame to be
                // removed from the filter.
                if (TestForUnreasonableStates())
                {
                    foreach (var label in new List<ReferenceFrameUID>(m_ReferenceFramesPresent.Keys))
                    {
                        CloakReferenceFrame(label, null);
                    }
                }

                bool TroubledState = false;
                Dictionary<ReferenceFrameUID, Ixmebex.Filters.PosVel> apriori = null;
             
                // Builds the design matrix I, the residual vector res and the residual covariance
                // V around the current m_x. The true flag marks this first build; the calls inside
                // the loop pass false and reuse the same apriori dictionary.
                if (!ComputeHZR(out var I, out var res, out var V, ref apriori, true))
                {
                    return true;
                }

                bool bLargeErrorsInObservations;
                // Each pass is one linearised step. The state is corrected in place, then I, res
                // and V are rebuilt around the new state, and the loop repeats while some
                // correction is still large relative to its standard deviation.
                do
                {

                    #region eq 5
                    // The NMath read lock is held for the whole pass, including the rebuild at its
                    // end.
                    using (m_tracker.NMathRWLock.EnterRead())
                    {
                        var Ik = I.Transpose();
                        DoubleVector Xhat;
                        #region eq 6 or Thesis 16
                        try
                        {
                            // V must be invertible to act as a weight matrix. If it is singular,
                            // it is logged with the observation descriptions and the update is
                            // abandoned.
                            if (!V.Invertable())
                            {
                                MatrixToExcel(V);
                                m_tracker.RaiseEvent(40000, new string[] { m_sName, "" });
                                return true;
                            }

                            //P0 thesis 18
                            var P0 = V.Inverse();

            
                            //P thesis 9
                            var PP = NMathFunctions2.Product(Ik, P0, I);
                            // Normal matrix Iᵀ·V⁻¹·I. It becomes singular when the observations do
                            // not constrain every state, and that case is logged with the state
                            // list.
                            if (!PP.Invertable())
                            {
                                StateMatrixToExcel(I);
                                m_tracker.RaiseEvent(40000, new string[] { m_sName, "" });
                                return false;
                            }
                            // m_P, the inverse of the normal matrix, is kept as the state
                            // covariance used by the sigma test below.
                            m_P = PP.Inverse();


                            //x thesis 10
                            Xhat = NMathFunctions.Product(NMathFunctions2.Product(m_P, Ik, P0), res);
                        }
                        catch (Exception error)
                        {
                            // Any exception from NMath during the products or inversions ends the
                            // update as a singular failure after being logged.
                            Ixmebex.Helpers.WindowsEvent.Log(error, "");
                            m_tracker.RaiseEvent(40000, new string[] { m_sName, "Matrix Inversions various" });
                            return true;
                        }

                        m_x += Xhat;
                        #endregion



                        #region 3 sigma check


                        // check for any renegade states, if no updates then repeat start with just the reciever 
                        bLargeErrorsInObservations = false;
                        // The scan stops at the first problem it finds, so states after that index
                        // are not checked in this pass.
                        for (int j = 0; j < m_x.Length; j++)
                        {
                            var si = m_StateInfo[j];
                            var si_Type = si.Type;
                            if (si_Type == StateTypes.EASTING || si_Type == StateTypes.NORTHING)
                            {
                                var xEN = m_x[j];
                                // anything over 20000 on anything thats not the world is very suspicious
                                if ((xEN > 10000000) || ((!(si.WRTReferenceFrameUID is WorldReferenceFrameUID) && (xEN > 20000))) || (double.IsNaN(xEN)))
                                {
                                    TroubledState = true;
                                    break;
                                }
                            }
                            else if (si_Type == StateTypes.HEIGHT)
                            {
                                if ((m_x[j] > 14000) || (double.IsNaN(m_x[j])))
                                {
                                    TroubledState = true;
                                    break;
                                }
                            }
                            
                            if (double.IsNaN(m_x[j]))
                            {
                                TroubledState = true;
                                break;
                            }

                            // Convergence test: another pass is needed while a correction exceeds
                            // a third of its standard deviation. Example: if m_P[j,j] is 9 (sigma
                            // 3), a step of 1.5 gives 4.5 > 3 and forces a repeat; a step of 0.5
                            // gives 1.5 and passes.
                            if ((3 * Math.Abs(Xhat[j])) > Math.Sqrt(m_P[j, j]))
                            {
                                bLargeErrorsInObservations = true;
                                break;
                            }
                        }

                        // Counts solve passes toward m_nMaximumNumberOfIterations; it is reset
                        // only by the first unreasonable-state recovery.
                        furtherLargeErrorsInObervations++;
                        if (TroubledState == true)
                        {
                            string[] calls = new string[2];
                            calls[0] = type1Loop.ToString();
                            calls[1] = m_sName;
                            m_tracker.RaiseEvent(40016, calls);
                            Ixmebex.Helpers.WindowsEvent.Log(("Type2Loop: " + m_sName + ":" + type1Loop.ToString()), (int)Ixmebex.Helpers.WindowsEvent.WindowsEvents.FilterUnreasonableState_41097, System.Diagnostics.EventLogEntryType.Information);
                            // All present reference frames are dropped from the filter, so the
                            // rebuild below starts from the remaining states.
                            foreach (var label in new List<ReferenceFrameUID>(m_ReferenceFramesPresent.Keys))
                            {
                                CloakReferenceFrame(label, null);
                            }

                            // Only the first unreasonable state gets a forced retry with a fresh
                            // iteration budget. A second one does not force another pass.
                            if (type1Loop == 0)
                            {
                                bLargeErrorsInObservations = true;
                                TroubledState = false;
                                type1Loop += 1;
                                furtherLargeErrorsInObervations = 0;
                            }
                        }

                        // if ok repeat model of positions
                        if (!ComputeHZR(out I, out res, out V, ref apriori, false))
                        {
                            return true;
                        }
                        #endregion
                    }
                    #endregion
                } while ((bLargeErrorsInObservations) && (furtherLargeErrorsInObervations < m_nMaximumNumberOfIterations));

                // are any updates required due to large errors i.e is it time to add some detections saveing as a tripple sigma check

                if (bLargeErrorsInObservations)
                {
                    m_tracker.RaiseEvent(40000, new string[] { m_nMaximumNumberOfIterations.ToString() });
                    m_bLastUpdateOK = false;
                }
                else
                {
                    m_bLastUpdateOK = true;
                }

                #region Reset Headings
                // Point-in-time heading states are wrapped with HeadingMod2PI after the additive
                // updates, which can push them outside one turn.
                for (int j = 0; j < m_x.Length; j++)
                {
                    StateInfo si = m_StateInfo[j];
                    if (si.Type == StateTypes.HEADING)
                    {
                        if (si.TimeDependency == StateTimeDependency.SCALAR)
                        {
                            m_x[j] = FilterBase.HeadingMod2PI(m_x[j]);
                        }
                    }
                }
                #endregion
                // Unweighted IᵀI taken from the last rebuilt design matrix, not the matrix used
                // for the final correction.
                m_StateSquare = NMathFunctions.Product(I.Transpose(), I);


            }
            // Reached only when no early return was taken. The event, calibration and output
            // states all use m_bLastUpdateOK, so a bounced update is still published but flagged
            // as not OK.
            FireFilterStateChangeEvent((int)FilterStateChangeModifier.Calculate_EKF, m_bLastUpdateOK);

            UpdateCalibration();
            UpdateReferenceFrameLatestStates(ref outputJustOneInstrumentReferenceFrameState, m_bLastUpdateOK, false);

            return true;

        }


        #region Debug output observations and matrices

        /// <summary>
        /// Writes a warning event with the filter name, one line per observation equation
        /// description and the matrix as tab-delimited text. It is called when the residual
        /// covariance cannot be inverted.
        /// </summary>
        void MatrixToExcel(DoubleMatrix m)
        {
            string errormsg = "Filter: " + m_sName + ";Singular Residual Covariance Matrix\n\n";
            foreach (var mmm in m_ObservationEquations)
            {
                errormsg = errormsg + mmm.Description + "\n";
            }
            errormsg += "\n";
            errormsg += m.ToTabDelimited();
            errormsg += "\n";
            // Add error metrics about jump
            Ixmebex.Helpers.WindowsEvent.Log(errormsg, (int)Ixmebex.Helpers.WindowsEvent.WindowsEvents.EKFErrors_41090, System.Diagnostics.EventLogEntryType.Warning);
        }

        /// <summary>
        /// Like MatrixToExcel, but also lists each state's frame UID in Base64, its type and its
        /// time dependency, so matrix columns can be matched to states. It is passed the design
        /// matrix when the normal matrix is singular.
        /// </summary>
        void StateMatrixToExcel(DoubleMatrix m)
        {
            string errormsg = "Filter: " + m_sName + ";Singular State Error Covariance Matrix\n\n";
            foreach (var mmm in m_ObservationEquations)
            {
                errormsg = errormsg + mmm.Description + "\n";
            }
            errormsg += "\n";
            foreach (var mmm in m_StateInfo)
            {
                errormsg += mmm.referenceFrameUID.ValueAsBase64String() + ";" + mmm.Type.ToString() + ";" + mmm.TimeDependency.ToString() + "\n";
            }
            errormsg += "\n";
            errormsg += m.ToTabDelimited();
            errormsg += "\n";
            // Add error metrics about jump
            Ixmebex.Helpers.WindowsEvent.Log(errormsg, (int)Ixmebex.Helpers.WindowsEvent.WindowsEvents.FilterSingularState_41096, System.Diagnostics.EventLogEntryType.Warning);
        }
        #endregion

        #endregion Compute method

        #region Get-Set Methods


        // Return the type of filter
        protected override string FilterType
        {
            get { return "EKF 5 Constraint Filter"; }
        }



        #endregion Get-Set Methods

        #region Dynamically Resize Methods


        protected override void RemoveReferenceFrameFilterSpecific(Int32 index)
        {

        }


        // Adding Static State to Array
        protected override void AddReferenceFrameFilterSpecific(Ixmebex.UID.ReferenceFrameUID RefFrameUID, StateInfo state, Int32 index)
        {
            // New states start at -10.0; the filter then iterates from that value.
            m_x[index] = -10.0;
        }


        protected override void ResetReferenceFrameFilterSpecific(Ixmebex.UID.ReferenceFrameUID RefFrameUID, StateInfo state, Int32 index)
        {
            // A reset state goes back to the same -10.0 starting value used when a frame is added.
            m_x[index] = -10.0;
        }

        protected override void RemoveStateFilterSpecific(StateInfo stateInfo)
        {

        }


        protected override void AddStateFilterSpecific(StateInfo state)
        {
            // The new state is expected to be the last element of m_x, so only that entry is
            // initialised.
            m_x[m_x.Length - 1] = -10.0;
        }

        protected override void MoveReferenceFrameToThisFilter_FilterSpecific(List<StateInfo> states)
        {

        }

        #endregion Dynamically Resize Methods

    }
}
