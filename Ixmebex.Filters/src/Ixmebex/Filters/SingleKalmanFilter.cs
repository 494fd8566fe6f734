/*
 * Runs one Kalman estimator over the states of the reference frames a filter holds. Each
 * ProcessData call first re-seeds invalid states from the secondary filter, then propagates states
 * and covariance over the elapsed time, folds in velocity observations, drops outlying
 * observations by association and applies the gain. After the update, per-frame rules check
 * divergence from the secondary filter, straight-line speed and stale secondary data, and mark
 * states invalid by setting StateInfo.Status to -1 so the next cycle re-seeds them. An
 * excess-protection window opened at each re-seed holds back these rules and the outlier test.
 * Positions are extrapolated forward from the states or interpolated backward from a cache of grid
 * observations, and tuning values are read from application settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using CenterSpace.NMath.Core;

using Ixmebex.ApplicationSettings;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Kalman filter over the states of the reference frames held by a single filter.
    /// </summary>
    internal class SingleKalmanFilter : SingleFilterBase
    {
        /// <summary>
        /// Set after the first complete update and cleared whenever states are added or re-seeded,
        /// or removed down to one or none; while false the outlier test in ProcessData is skipped,
        /// so a fresh filter accepts all observations once.
        /// </summary>
        private bool m_bFirstTimeFilterUpdated;
        /// <summary>
        /// True when the previous cycle rejected at least the configured share of associations; the
        /// next such cycle then keeps all its observations instead of rejecting again.
        /// </summary>
        private bool m_excessProtectionWarning;
        /// <summary>
        /// Counts ManageDownWeightCounters calls since the last re-seed;
        /// FilterRuleAreWePastDeepestExcess compares it with m_FilterRuleExcessProtectionTime as a
        /// number of cycles.
        /// </summary>
        private ulong m_timeUpdateSuccesfulCycleCountExcess;
        /// <summary>
        /// Rebuilt as a zero square matrix of the state count in StatesHaveChanged.
        /// </summary>
        private DoubleMatrix m_hTH;
        /// <summary>
        /// Minimum age of the secondary filter's stored position at which
        /// PositionStateIntegrationFilterRule invalidates a frame's constant states; read from
        /// InterpolationLimitS.
        /// </summary>
        private TimeSpan m_interpolationLimitTimeSpan = TimeSpan.FromSeconds(30);
        /// <summary>
        /// One buffer of recent grid observations per reference frame, used for predictions at
        /// times before the last update; guarded by locking the dictionary itself.
        /// </summary>
        private Dictionary<ReferenceFrameUID, InterpolationBuffer> m_gridObsCache = new Dictionary<ReferenceFrameUID, InterpolationBuffer>();
        /// <summary>
        /// Cleared when an epoch holds only heading or depth observations in a filter not limited
        /// to those; while false RemoveStalePositions skips the base pruning.
        /// </summary>
        private bool m_DataPropogator = true;
        /// <summary>
        /// Highest TimeDependency seen per frame and state type pair; ComputeQ builds one noise
        /// column per entry and takes its exponents from it.
        /// </summary>
        private readonly Dictionary<RefFrameStateTypePair, StateTimeDependency> m_stateTimeDependencies = new Dictionary<RefFrameStateTypePair, StateTimeDependency>();
        /// <summary>
        /// Latest observation time of the last completed update; MinValue means no update since
        /// start or since a re-seed, which makes the next propagation span zero and makes
        /// PredictPosition return null.
        /// </summary>
        private PCInstrumentTime m_lastTimeUpdated = PCInstrumentTime.MinValue;
        /// <summary>
        /// Holds, per frame, the last distance between the secondary filter's position and this
        /// filter's position, not a rate; CheckReferenceFrameRangeRate compares each new distance
        /// against it.
        /// </summary>
        private readonly Dictionary<ReferenceFrameUID, double> m_reference_range_rate = new Dictionary<ReferenceFrameUID, double>();
        /// <summary>
        /// Time of the last successful update; ManageDownWeightCounters invalidates all states when
        /// observations run past it by more than the allowed gap.
        /// </summary>
        private PCInstrumentTime m_lastTimeUpdateSuccesful = PCInstrumentTime.MinValue;
        /// <summary>
        /// End of the protection window opened at each re-seed; while it is MinValue the time test
        /// never holds anything back.
        /// </summary>
        private PCInstrumentTime m_excessProtectionEndTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Lower bound on the allowed gap between successful updates, read from FilterResetS.
        /// </summary>
        private TimeSpan m_filterResetTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Number of consecutive growing-divergence cycles before a frame's constant states are
        /// invalidated.
        /// </summary>
        private double m_integratedStateRuleCountsToSpeed = 5.0;
        /// <summary>
        /// Straight-line speed limit, in distance per second, above which a frame's constant states
        /// are invalidated.
        /// </summary>
        private double m_FilterRuleMaxAllowedSpeed = 10.0;
        /// <summary>
        /// Share, in percent, of associations whose rejection in one cycle arms the
        /// excess-protection warning.
        /// </summary>
        private double m_FilterRuleExcessProtectionPercentageThreshold = 50.0;
        /// <summary>
        /// Length of the protection window opened at each re-seed.
        /// </summary>
        private TimeSpan m_FilterRuleResetTime = TimeSpan.FromSeconds(30);
        private double m_FilterRuleExcessProtectionTime = 10.0;
        /// <summary>
        /// Floor on the rejection threshold for one-way range observations; the two-way floor
        /// follows.
        /// </summary>
        private double m_OneWayTHObsErrorBudget = 0.001;
        private double m_TwoWayObsErrorBudget = 0.002;
        /// <summary>
        /// Process noise values per state type, placed on the diagonal of D in ComputeQ through
        /// CalculateUncertainty.
        /// </summary>
        private double m_ReferenceFramePosQ = 0.0001;
        private double m_HeadingQ = 0.01;
        private double m_HeightQ = 0.0125;
        private double m_PositionQ = 0.0125;
        /// <summary>
        /// Largest forward span, in seconds, that GetStatePrediction will extrapolate.
        /// </summary>
        private double m_IdrBeyond = 1.5;
        private bool m_FilterRuleUseFilterRules = true;
        /// <summary>
        /// Enables the post-fit chi-squared check in ProcessData.
        /// </summary>
        private bool m_ChiSquaredThresholding = true;
        /// <summary>
        /// Amount by which the post-fit chi-squared may exceed the prefit value before all states
        /// are invalidated.
        /// </summary>
        private double m_chiSquaredTolerance = 1e-07;
        /// <summary>
        /// Wall-clock time of the last change to the state set, set in StatesHaveChanged.
        /// </summary>
        private PCInstrumentTime m_lastStateChange = PCInstrumentTime.MinValue;
        /// <summary>
        /// Time-stamped matrices held in StateStorage; cleared whenever the state set changes.
        /// </summary>
        private List<StateStorage> m_hTHPreviousResiduals = new List<StateStorage>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iReferenceFrameManager"></param>
        /// <param name="tracker"></param>
        /// <param name="parentFilter"></param>
        /// <param name="name"></param>
        /// <param name="obsEquationTemplates"></param>
        /// <param name="baseSuperDelegate"></param>
        /// <param name="secondaryFilter"></param>
        /// <param name="filterChangeLock"></param>
        internal SingleKalmanFilter(
            IReferenceFrameManager iReferenceFrameManager,
            ITracker tracker,
            IFilters parentFilter,
            String name,
            Filters.ObservationEquationTemplates obsEquationTemplates,
            Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate baseSuperDelegate,
            Boolean secondaryFilter,
            LevelledReaderWriterLockSlim filterChangeLock)
            :
            base(iReferenceFrameManager,
            tracker,
            parentFilter,
            name,
            obsEquationTemplates,
            baseSuperDelegate,
            secondaryFilter,
            filterChangeLock)
        {
            // Without a settings store the field initialisers above stay in force; with one, each
            // value goes through Parse, so a value that does not parse throws out of the
            // constructor.
            ApplicationSerializer appSettings = ApplicationSerializer.Open(false);
            if (appSettings != null)
            {
                // Interpolation related settings.
                double s = double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "InterpolationLimitS"), CultureInfo.InvariantCulture);
                m_interpolationLimitTimeSpan = TimeSpan.FromSeconds(s);

                // Both reset times are read as whole seconds, with Int32.Parse under the current
                // culture.
                int rs = Int32.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterResetS"));
                m_filterResetTime = TimeSpan.FromSeconds(rs);

                // FilterRuleCountsToMaxAllowedSpeed feeds the divergence cycle count of
                // CheckReferenceFrameRangeRate, not the speed limit on the next line.
                m_integratedStateRuleCountsToSpeed = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleCountsToMaxAllowedSpeed"), CultureInfo.InvariantCulture);
                m_FilterRuleMaxAllowedSpeed = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleMaxAllowedSpeed"), CultureInfo.InvariantCulture);
                // The key previousResidualThresholdPercentage feeds the excess-protection
                // percentage.
                m_FilterRuleExcessProtectionPercentageThreshold = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "previousResidualThresholdPercentage"), CultureInfo.InvariantCulture);
                int fr = Int32.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleResetS"));
                m_FilterRuleResetTime = TimeSpan.FromSeconds(fr);

                m_FilterRuleExcessProtectionTime = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleExcessProtectionTime"), CultureInfo.InvariantCulture);

                m_OneWayTHObsErrorBudget = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "OneWayTHObsErrorBudget"), CultureInfo.InvariantCulture);
                m_TwoWayObsErrorBudget = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "TwoWayObsErrorBudget"), CultureInfo.InvariantCulture);
                m_ReferenceFramePosQ = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "ReferenceFramePosQ"), CultureInfo.InvariantCulture);
                m_HeadingQ = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "StationHeadingQ"), CultureInfo.InvariantCulture);
                m_HeightQ = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "StationHeightQ"), CultureInfo.InvariantCulture);
                m_PositionQ = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "StationPosQ"), CultureInfo.InvariantCulture);

                // The key FilterRuleMaximumDeadReckonTime feeds m_IdrBeyond, the forward
                // prediction limit in seconds.
                m_IdrBeyond = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleMaximumDeadReckonTime"), CultureInfo.InvariantCulture);

                m_FilterRuleUseFilterRules = Boolean.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "FilterRuleUseFilterRules"));

                m_ChiSquaredThresholding = Boolean.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "ChiSquaredThresholding"));

                // The key hTHThreshold feeds the chi-squared tolerance.
                m_chiSquaredTolerance = Double.Parse(appSettings.GetSettingsData(base.CtorFunctionName(), "hTHThreshold"), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Takes over the horizontal position covariances handed over by the parent Kalman filter.
        /// </summary>
        private void SetSystemNoiseCovariance()
        {
            // The parent's handed-over covariances are read and cleared at once, so each hand-over
            // is applied at most once, even when it turns out empty.
            var parentKF = m_ParentFilter as Kalman;
            var p = parentKF.StateCovariances;
            parentKF.StateCovariances = null;
            if ((p == null) || (p.StateInfo == null) || (p.P == null))
                return;

            // Only offset states found in both state lists are touched. Entries between two such
            // states come from the old matrix at their old indices, and entries pairing one such
            // state with any other state are zeroed; all remaining entries of m_P stay as they
            // are. For example, offsets now at 0 and 1 that were at 3 and 4 get m_P[0,1] =
            // prevQ[3,4].
            var prevInfo = p.StateInfo;
            var prevQ = p.P;

            for (var i = 0; i < m_StateInfo.Count; i++)
            {
                var stateInfo = m_StateInfo[i];
                var currentIsHorzPos = IsHorizontalPosition(stateInfo.Type);
                // IndexOf relies on StateInfo equality to find the same state in the earlier list;
                // -1 means the state is new, and such a state is excluded from copying.
                var currentsIndexInPrev = prevInfo.IndexOf(stateInfo);
                for (var j = 0; j < m_StateInfo.Count; j++)
                {
                    var stateInfo2 = m_StateInfo[j];
                    var current2IsHorzPos = IsHorizontalPosition(stateInfo2.Type);
                    var current2sIndexInPrev = prevInfo.IndexOf(stateInfo2);
                    if ((currentIsHorzPos && (currentsIndexInPrev >= 0)) && (current2IsHorzPos && (current2sIndexInPrev >= 0)))
                    { // both horizontals and in prev info
                        m_P[i, j] = prevQ[currentsIndexInPrev, current2sIndexInPrev];
                    }
                    else if (((currentIsHorzPos && (currentsIndexInPrev >= 0)) || ((current2IsHorzPos && (current2sIndexInPrev >= 0)))))
                    { // only one is horiz and in prev filters
                        m_P[i, j] = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// True for all three offset types, Z_OFFSET included.
        /// </summary>
        private bool IsHorizontalPosition(StateTypes state)
        {
            return ((state == StateTypes.X_OFFSET) || (state == StateTypes.Y_OFFSET) || (state == StateTypes.Z_OFFSET));
        }

        /// <summary>
        /// Stores the observation in its frame's buffer. Then, under the cache lock, it prunes
        /// every frame's buffer to the 30 seconds before this observation's time and drops frames
        /// left empty, so a frame unseen for 30 seconds loses its history and
        /// InterpolateObservation returns null for it.
        /// </summary>
        protected override void CacheGridObs(GridPositionObs gridObs)
        {
            lock (m_gridObsCache)
            {
                ReferenceFrameUID refFrame = gridObs.SourceUID as ReferenceFrameUID;
                InterpolationBuffer buffer;
                if (!m_gridObsCache.TryGetValue(refFrame, out buffer))
                {
                    buffer = new InterpolationBuffer(300);
                    m_gridObsCache[refFrame] = buffer;
                }
                buffer.Add(gridObs);

                // Remove any reference frame with no recent observations.
                List<ReferenceFrameUID> removeList = new List<ReferenceFrameUID>();
                foreach (var pair in m_gridObsCache)
                {
                    var buffer2 = pair.Value;
                    buffer2.Prune(gridObs.TimeStamp - TimeSpan.FromSeconds(30));
                    if (buffer2.Count == 0)
                        removeList.Add(pair.Key);
                }
                foreach (var rfuid in removeList)
                    m_gridObsCache.Remove(rfuid);
            }
        }

        /// <summary>
        /// Chooses by time against the last update: earlier times interpolate from the grid
        /// observation cache, while equal or later times extrapolate the states. Before any update,
        /// or right after a re-seed, it returns null.
        /// </summary>
        public override IGridPositionObs PredictPosition(PCInstrumentTime qpcPredictionTime, ReferenceFrameUID rfuid, ReferenceFrameUID wrtRefFrameUID)
        {
            GridPositionObs prediction = null;
            if (m_lastTimeUpdated != PCInstrumentTime.MinValue)
            {
                var dT = qpcPredictionTime - m_lastTimeUpdated;
                if (dT < TimeSpan.Zero) // Past
                {
                    prediction = InterpolateObservation(qpcPredictionTime, rfuid);
                }
                else // Future
                {
                    prediction = GetStatePrediction(qpcPredictionTime, rfuid, dT);
                }
            }
            return prediction;
        }

        /// <summary>
        /// Interpolate a reference frame's state values.
        /// </summary>
        /// <param name="interpTime">Time we want to get an interpolated value for.</param>
        /// <param name="rfuid">Reference frame we want an interpolation for.</param>
        /// <returns>Interpolation</returns>
        private GridPositionObs InterpolateObservation(PCInstrumentTime interpTime, ReferenceFrameUID rfuid)
        {
            // Null when the frame has no cache entry or the buffer's result is not a
            // GridPositionObs; exceptions are logged and also give null.
            GridPositionObs interpolation = null;
            try
            {
                lock (m_gridObsCache)
                {
                    InterpolationBuffer buff;
                    if (m_gridObsCache.TryGetValue(rfuid, out buff))
                        interpolation = buff.GetInterpolatedValue(interpTime, null) as GridPositionObs;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return interpolation;
        }

        /// <summary>
        /// Return a predicted value of the reference frame's position. The prediction time is beyond the most recent state of the filter.
        /// </summary>
        /// <param name="prediction_qpc">Time we want to get a predicted value for.</param>
        /// <param name="rfuid">Reference frame we want an prediction for.</param>
        /// <param name="dT">Time after the most recent state.</param>
        /// <returns>Prediction</returns>
        private GridPositionObs GetStatePrediction(PCInstrumentTime prediction_qpc, ReferenceFrameUID rfuid, TimeSpan dT)
        {
            GridPositionObs interpolation = null;

            // Extrapolates only when dT is below m_IdrBeyond seconds (1.5 by default); longer
            // spans raise a tracker event with the whole seconds and return null.
            if (dT < TimeSpan.FromSeconds(m_IdrBeyond))
            {
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    // h here is the transition matrix for dT. The predicted covariance is h·P·hᵀ,
                    // with no process noise added, and the predicted states are h·x; neither is
                    // stored back into the filter.
                    DoubleMatrix h = this.ComputePHI(dT);
                    DoubleMatrix temp1 = NMathFunctions2.Product(h, m_P, h.Transpose());
                    DoubleVector temp2 = NMathFunctions.Product(h, m_x);
                    Double unscaledVarianceScaleFactor = 0;
                    // GetReferenceFrameGridPositionState builds the frame's position from the
                    // predicted vectors; a false OK discards the result.
                    GetReferenceFrameGridPositionState(rfuid, prediction_qpc, ref unscaledVarianceScaleFactor, out bool OK, out interpolation, temp2, temp1, true);
                    if (!OK)
                        interpolation = null;
                }
            }
            else
            {
                // Log missing the prediction time.
                m_tracker.RaiseEvent(40021, new string[] { dT.TotalSeconds.ToString("0") });
            }
            return interpolation;
        }

        /// <summary>
        /// Skips stale-position removal in cycles where ProcessData stopped at the
        /// heading-or-depth-only check.
        /// </summary>
        internal override void RemoveStalePositions(ITimeConverter timeConverter)
        {
            if (m_DataPropogator)
                base.RemoveStalePositions(timeConverter);
        }

        /// <summary>
        /// Process a time epoch's worth of observations. 
        /// </summary>
        /// <param name="referenceFrameStates"></param>
        internal override void ProcessData(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> referenceFrameStates)
        {
            bool filterUpdateOk = false;

            // Cleared first so that any early return leaves the last update marked as failed.
            m_bLastUpdateOK = false;

            // The write lock is held for the whole update, so state-set changes that take the same
            // lock wait until the frame rules have run.
            using (m_FilterChangeLock.EnterWrite(33000ul))
            {
                // With no observation equations or no states there is nothing to update; the state
                // change event and frame updates at the end are skipped as well.
                if ((m_ObservationEquations.Length == 0) || (m_x.Length == 0))
                    return;

                m_DataPropogator = true;
                // If only heading or depth observations arrived at a filter not limited to those,
                // the epoch is skipped and flagged so that RemoveStalePositions does nothing.
                if (HeadingOrDepthObsOnlyInNonHeadingOrDepthOnlyFilter())
                {
                    m_DataPropogator = false;
                    return;
                }

                DualRedundantState redundancyState = Redundancy.State;
                // On a dual-redundant product that is running or becoming hot standby, a filter
                // with any offset state takes over the parent's handed-over covariances before it
                // propagates.
                if (ProductSettings.SupportsDualRedundancy())
                {
                    if (redundancyState == DualRedundantState.BecomingHotStandby ||
                        redundancyState == DualRedundantState.Running)
                    {
                        bool aFilterState = false;
                        foreach (StateInfo info in m_StateInfo)
                        {
                            if (IsHorizontalPosition(info.Type))
                            {
                                aFilterState = true;
                                break;
                            }
                        }
                        if (aFilterState)
                            SetSystemNoiseCovariance();
                    }
                }
                // Runs before propagation. It may invalidate all states for lack of updates and
                // re-seeds invalid ones, resetting m_lastTimeUpdated so that this cycle propagates
                // over zero time.
                ManageDownWeightCounters();

                Dictionary<ReferenceFrameUID, PosVel> utilisedPosVels = new Dictionary<ReferenceFrameUID, PosVel>();
                try
                {
                    // The span ta is the latest observation time minus the last update, clamped at
                    // zero; a last update at 10.0 s with observations at 11.5 s gives ta = 1.5 s.
                    // With no previous update ta is zero, so PHI is the identity and every Q
                    // entry, being T to a positive power, is zero.
                    TimeSpan ta = TimeSpan.Zero;
                    if (m_lastTimeUpdated != PCInstrumentTime.MinValue)
                    {
                        ta = m_LatestObsTime - m_lastTimeUpdated;
                        if (ta < TimeSpan.Zero)
                            ta = TimeSpan.Zero;
                    }
                    using (var aRead = m_tracker.NMathRWLock.EnterRead())
                    {
                        // Q and PHI depend only on ta and the state layout. P becomes PHI·P·PHIᵀ +
                        // Q and x becomes PHI·x, and then the velocity integration built from the
                        // parent's latest velocities is subtracted from x.
                        DoubleMatrix Q = ComputeQ(ta);
                        DoubleMatrix PHI = ComputePHI(ta);

                        // Propogate the covariance matrix.
                        m_P = NMathFunctions2.Product(PHI, m_P, PHI.Transpose()) + Q;

                        // Propogate the states.
                        m_x = NMathFunctions.Product(PHI, m_x);

                        // Obtain latest observation velocities and positions.
                        utilisedPosVels = m_ParentFilter.GetPrimaryVelocitiesAndPositions();

                        // Account for velocity observations to still integrate position states between updates.
                        m_x = m_x - ComputeVelocityStateIntegration(ta, utilisedPosVels);

                        // Compute H, Z and R
                        DoubleMatrix H;
                        DoubleVector Z;
                        DoubleMatrix R;
                        // ComputeHZR gets utilisedPosVels by reference; a false result ends the
                        // cycle after propagation, with no update and none of the end-of-cycle
                        // calls.
                        if (!ComputeHZR(out H, out Z, out R, ref utilisedPosVels, true, true))
                            return;

                        // Compute the prefit residuals chi squared.
                        Double residualChiSquared = NMathFunctions.Dot(Z, NMathFunctions.Product(NMathExtensions.Inverse(R), Z));

                        // Compute the Kalman gain matrix.
                        DoubleMatrix HT = H.Transpose();
                        // The prefit chi-squared just above is zᵀR⁻¹z, kept for ChiSquaredTest
                        // after the update; PHT is P·Hᵀ.
                        DoubleMatrix PHT = NMathFunctions.Product(m_P, HT);
                        // K here is H·P·Hᵀ + R. Its inverse times P·Hᵀ gives RK, the gain applied
                        // to P and x below. If K cannot be inverted, the cycle ends after
                        // propagation and an event names the filter.
                        DoubleMatrix K = NMathFunctions.Product(H, PHT) + R;
                        if (!K.Invertable())
                        {
                            m_tracker.RaiseEvent(40000, m_sName, "");
                            return;
                        }
                        DoubleMatrix Kinv = K.Inverse();
                        DoubleMatrix RK = NMathFunctions.Product(PHT, Kinv);

                        // Filter rule checking.
                        if (m_bFirstTimeFilterUpdated)
                        {
                            // After the first update, the outlier test removes observations from
                            // H, Z and R in place, by association, taking each residual's variance
                            // from the diagonal of K.
                            bool observationsSupressed = TestObservationsInData(K, H, Z, R);
                            // If every observation was rejected, the cycle ends without an update.
                            if (Z.Length == 0)
                                return;

                            if (observationsSupressed)
                            {
                                // With rows removed, the gain is rebuilt from the reduced H and R,
                                // since the K, Kinv and RK above still have the old dimensions.
                                HT = H.Transpose();
                                PHT = NMathFunctions.Product(m_P, HT);
                                K = NMathFunctions.Product(H, PHT) + R;
                                if (!K.Invertable())
                                {
                                    m_tracker.RaiseEvent(40000, m_sName, "");
                                    return;
                                }

                                Kinv = K.Inverse();
                                RK = NMathFunctions.Product(PHT, Kinv);
                            }
                        }

                        // Update the covariance matrix.
                        m_P = NMathFunctions.Product(DoubleMatrix.Identity(m_P.Rows) - NMathFunctions.Product(RK, H), m_P);

                        // Update the state vector.
                        DoubleVector Z_Hx = NMathFunctions.Product(RK, Z);
                        // Z is added through the gain as it stands, so it serves as the residual
                        // of the observations against the propagated states, as the prefit
                        // chi-squared treats it. The covariance was updated just before as (I −
                        // RK·H)·P.
                        m_x = m_x + Z_Hx;

                        // Test states for validity. Set states invalid if test fails.
                        TestForValidityOfStates();

                        // m_StateSquare keeps Hᵀ·H of the observations used in this update.
                        m_StateSquare = NMathFunctions.Product(HT, H);

                        H = null;
                        Z = null;
                        R = null;
                        utilisedPosVels = null;

                        // From the next cycle on, the outlier test runs.
                        m_bFirstTimeFilterUpdated = true;

                        // The chi-squared check below recomputes residuals against the updated
                        // states and can still invalidate every state; the update itself still
                        // counts as done.
                        filterUpdateOk = true;

                        // Save the time at which we were last updated successfully.
                        if (filterUpdateOk)
                        {
                            // Only a completed update moves this time forward, and
                            // ManageDownWeightCounters measures the gap between updates against
                            // it.
                            m_lastTimeUpdateSuccesful = m_LatestObsTime;
                        }

                        // Check the residuals' Chi Squared (vector of normalised residuals).
                        if (this.m_ChiSquaredThresholding)
                            ChiSquaredTest(residualChiSquared, ref utilisedPosVels);
                    }

                    // Set only after the whole update ran; the heading wrap below runs on every
                    // cycle that got this far.
                    m_bLastUpdateOK = filterUpdateOk;

                    // Perform non heading tests now instead of when states are read.
                    for (int i = 0; i < m_x.Length; i++)
                    {
                        // Constant heading states are passed through HeadingMod2PI after each
                        // update.
                        StateInfo info = m_StateInfo[i];
                        if (info.Type == StateTypes.HEADING)
                        {
                            if (StateTimeDependency.SCALAR == info.TimeDependency)
                            {
                                m_x[i] = Filters.FilterBase.HeadingMod2PI(m_x[i]);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception in the update is logged and reported. The cycle then ends
                    // before the frame rules, before m_lastTimeUpdated is set and before the
                    // end-of-cycle calls.
                    WindowsEvent.Log(ex, "", 41005);
                    m_tracker.RaiseEvent(40000, m_sName, "Dead Reckoning");
                    return;
                }

                // Update all reference frame states.
                if (m_FilterRuleUseFilterRules)
                    ProcessObservationEquationComponents(ref referenceFrameStates);

                // Recorded only after the rules ran; the next cycle propagates from this time.
                m_lastTimeUpdated = m_LatestObsTime;
            }

            // These calls run outside the write lock and only for cycles that reached the end of
            // the locked section.
            FireFilterStateChangeEvent((int)FilterStateChangeModifier.StateDataUpdate, filterUpdateOk);
            UpdateCalibration();
            UpdateReferenceFrameLatestStates(ref referenceFrameStates, filterUpdateOk, true);
        }

        /// <summary>
        /// Any change of the state set stamps the time, clears the stored matrices and rebuilds
        /// m_hTH as a zero matrix sized to the new state count.
        /// </summary>
        protected override void StatesHaveChanged()
        {
            m_lastStateChange = PCInstrumentTime.Now;
            m_hTHPreviousResiduals.Clear();
            m_hTH = new DoubleMatrix(m_x.Length, m_x.Length, 0.0);
            return;
        }

        /// <summary>
        /// Apply the reference frame filter rules to all reference frames present in the filter.
        /// </summary>
        private void ProcessObservationEquationComponents(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> referenceFrameStates)
        {
            // The rules for each frame run only when a secondary filter exists. They compare this
            // filter's new position with its previous one and with the secondary filter's current
            // and stored positions.
            foreach (ReferenceFrameUID rfUid in m_ReferenceFramesPresent.Keys)
            {
                FilterBase parentFilter = m_tracker.FilterManagerInterface.SecondaryFilterInterface as FilterBase;
                if (parentFilter != null)
                {
                    IPositionXYZ pXYZ = parentFilter.GetReferenceFrameCurrentPosition(rfUid);
                    IPositionXYZ storedSecPos = parentFilter.GetStoredReferenceFramePosition(rfUid, out PCInstrumentTime timeStored);

                    IPositionXYZ currentPXYZ = GetParentOffsetFromState(rfUid);
                    IPositionXYZ lastPXYZ = PredictPosition(rfUid, ref referenceFrameStates, out PCInstrumentTime lastTime);

                    if (pXYZ != null && currentPXYZ != null)
                        CheckReferenceFrameRangeRate(rfUid, pXYZ, currentPXYZ, lastPXYZ, lastTime);

                    if (currentPXYZ != null && lastPXYZ != null)
                        CheckReferenceFrameStraightLineSpeed(rfUid, currentPXYZ, lastPXYZ, lastTime);

                    // A missing stored position turns the stored time into MinValue before the
                    // stale-data rule sees it. A filter holding a single heading state skips that
                    // rule.
                    if (storedSecPos == null)
                        timeStored = PCInstrumentTime.MinValue;

                    // Velocity integration.
                    if ((m_StateInfo.Count > 1) ||
                        ((m_StateInfo.Count == 1) &&
                         (m_StateInfo[0].Type != StateTypes.HEADING)))
                        PositionStateIntegrationFilterRule(rfUid, timeStored);
                }
            }
        }

        private void CheckReferenceFrameRangeRate(ReferenceFrameUID rfUid, IPositionXYZ parentFilterPosition, IPositionXYZ currentPosition, IPositionXYZ lastPosition, PCInstrumentTime lastTime)
        {
            // apriorRangeRate is the distance this filter's position moved since its last stored
            // position, divided by the elapsed seconds. It is taken only when at least 0.1 s
            // passed and stays 0 otherwise.
            double dT = (m_LatestObsTime - lastTime).TotalSeconds;
            double apriorRangeRate = 0.0;
            if ((dT >= 0.1) && (lastPosition != null))
            {
                double apriorRange = CalculateRangeBestAsPossible(currentPosition, lastPosition);
                if (!Double.IsNaN(apriorRange))
                {
                    apriorRangeRate = apriorRange / dT;
                }
            }

            bool setInvalid = false;
            // aposterioriRange is the distance between the secondary filter's position and this
            // filter's position; NaN ends the check with nothing stored.
            double aposterioriRange = CalculateRangeBestAsPossible(parentFilterPosition, currentPosition);
            if (Double.IsNaN(aposterioriRange))
                return;
            // The first distance for a frame is only stored; counting starts on the next cycle.
            if (m_reference_range_rate.ContainsKey(rfUid))
            {
                double lastKnownRange = m_reference_range_rate[rfUid];

                for (int i = 0; i < m_x.Length; i++)
                {
                    StateInfo si = m_StateInfo[i];

                    // Status doubles as a counter here: -1 is invalid and skipped, 0 is good, and
                    // each cycle with a growing distance adds one.
                    if (si.Status > -1)
                    {
                        if (si.referenceFrameUID == rfUid)
                        {
                            if (StateTimeDependency.SCALAR == si.TimeDependency)
                            {
                                // A cycle counts when the distance grew by more than 0.01 since
                                // the last cycle and is above both half the a priori rate and 1.0;
                                // any other cycle resets the count to 0. For example, distances of
                                // 1.2, 1.3, 1.4, 1.5 and 1.6 on five cycles bring Status to 5,
                                // which meets the default limit of 5.
                                if ((aposterioriRange > (lastKnownRange + 0.01)) &&
                                    (aposterioriRange > (apriorRangeRate * 0.5)) &&
                                    (aposterioriRange > 1.0))
                                {
                                    si.Status++;
                                    // At the limit the state is invalidated only outside the
                                    // protection window. Inside it, Status keeps climbing, and the
                                    // state is invalidated on the first counting cycle after the
                                    // window closes.
                                    if (si.Status >= m_integratedStateRuleCountsToSpeed)
                                    {
                                        if (FilterRuleAreWePastDeepestExcess())
                                        {
                                            si.Status = -1;
                                            setInvalid = true;
                                        }
                                    }
                                }
                                else
                                {
                                    si.Status = 0;
                                }
                            }
                        }
                    }
                }

                if (setInvalid)
                {
                    IReferenceFrame referenceFrame = m_IReferenceFrameManager.GetReferenceFrame(rfUid);
                    m_tracker.RaiseEvent(40007, m_sName + " Range Rate " + aposterioriRange.ToString(CultureInfo.InvariantCulture), referenceFrame.GetName());
                }

                // The new distance always replaces the old one, whether or not states were
                // invalidated.
                m_reference_range_rate[rfUid] = aposterioriRange;
            }
            else
            {
                m_reference_range_rate.Add(rfUid, aposterioriRange);
            }
        }

        private void PositionStateIntegrationFilterRule(ReferenceFrameUID rfUid, PCInstrumentTime TimeStored)
        {
            bool setInvalid = false;
            // If the secondary filter's stored position is at least m_interpolationLimitTimeSpan
            // (30 s by default) older than the latest observation, every constant state of the
            // frame is invalidated and an event names the frame. Invalid times skip the rule, and
            // this rule ignores the protection window.
            TimeSpan sinceLastObs = m_LatestObsTime - TimeStored;

            if (!TimeStored.IsValid || !m_LatestObsTime.IsValid)
                return;

            if (sinceLastObs < m_interpolationLimitTimeSpan)
                return;

            for (int i = 0; i < m_x.Length; i++)
            {
                StateInfo si = m_StateInfo[i];

                if (si.referenceFrameUID == rfUid)
                {
                    if (StateTimeDependency.SCALAR == si.TimeDependency)
                    {
                        si.Status = -1;
                        setInvalid = true;
                    }
                }
            }

            if (setInvalid)
            {
                IReferenceFrame referenceFrame = m_IReferenceFrameManager.GetReferenceFrame(rfUid);
                m_tracker.RaiseEvent(40023, m_sName, referenceFrame.GetName());
            }
        }

        private void CheckReferenceFrameStraightLineSpeed(ReferenceFrameUID rfUid, IPositionXYZ currentPosition, IPositionXYZ lastPosition, PCInstrumentTime lastTime)
        {
            bool setInvalid = false;
            double dT = (m_LatestObsTime - lastTime).TotalSeconds;
            if (dT < 0.1)
                return;

            // Needs at least 0.1 s since the last position. For example, 25 units moved in 2 s
            // gives 12.5 per second, above the default limit of 10, so outside the protection
            // window all constant states of the frame are invalidated and an event names it.
            double range = CalculateRangeBestAsPossible(currentPosition, lastPosition);
            if (Double.IsNaN(range))
                return;

            // Only act on speeds above the allowed maximum once past the excess protection.
            if ((range / dT <= m_FilterRuleMaxAllowedSpeed) || !FilterRuleAreWePastDeepestExcess())
                return;

            for (int i = 0; i < m_x.Length; i++)
            {
                StateInfo si = m_StateInfo[i];

                if ((si.referenceFrameUID == rfUid) && (StateTimeDependency.SCALAR == si.TimeDependency))
                {
                    si.Status = -1;
                    setInvalid = true;
                }
            }

            if (setInvalid)
            {
                IReferenceFrame referenceFrame = m_IReferenceFrameManager.GetReferenceFrame(rfUid);
                m_tracker.RaiseEvent(40009, m_sName, referenceFrame.GetName());
            }
        }

        private CenterSpace.NMath.Core.DoubleVector ComputeVelocityStateIntegration(TimeSpan timeUpToInteg, IDictionary<ReferenceFrameUID, PosVel> utilisedPosVels)
        {
            // Starts at zeros. For each constant easting, northing or height state whose WRT frame
            // has a velocity observation valid on that axis, it adds velocity times the span;
            // ProcessData subtracts the result from x. For example, a Y velocity of 0.5 per second
            // over 2 s gives 1.0 for the northing state.
            CenterSpace.NMath.Core.DoubleVector result = new CenterSpace.NMath.Core.DoubleVector(m_x.Length);

            // A filter named "1" gets the zero vector, so velocities never move its states.
            if (m_sName == "1") // disable velocity integration in the primary filter.
                return result;

            double timeSeconds = timeUpToInteg.TotalSeconds;

            for (int i = 0; i < m_x.Length; i++)
            {
                StateInfo info = m_StateInfo[i];

                if (StateTimeDependency.SCALAR == info.TimeDependency)
                {
                    ReferenceFrameUID wrtUid = info.WRTReferenceFrameUID;
                    PosVel posVel = null;
                    if (!(wrtUid == null))
                    {
                        if (utilisedPosVels.TryGetValue(wrtUid, out posVel))
                        {
                            if (posVel.VelocityObservation != null)
                            {
                                var velObs = posVel.VelocityObservation;
                                if (StateTypes.EASTING == info.Type)
                                {
                                    if (velObs.XValid)
                                        result[i] += posVel.VelocityObservation.X * timeSeconds;
                                }
                                else if (StateTypes.NORTHING == info.Type)
                                {
                                    if (velObs.YValid)
                                        result[i] += posVel.VelocityObservation.Y * timeSeconds;
                                }
                                else if (StateTypes.HEIGHT == info.Type)
                                {
                                    if (velObs.ZValid)
                                        result[i] += posVel.VelocityObservation.Z * timeSeconds;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Test the observations within the filter vitals. Rejected observations are removed from H, Z and R.
        /// </summary>
        /// <param name="K"></param>
        /// <param name="HMatrix"></param>
        /// <param name="zVector"></param>
        /// <param name="RMatrix"></param>
        private bool TestObservationsInData(DoubleMatrix K, DoubleMatrix HMatrix, DoubleVector zVector, DoubleMatrix RMatrix)
        {
            // Inside the protection window nothing is rejected and false is returned.
            if (!FilterRuleAreWePastDeepestExcess())
                return false;

            int supppressedObs = 0;
            bool bSupressObservation = false;
            bool[] supressed = new bool[zVector.Length];
            HashSet<AssociationUID> associations = new HashSet<AssociationUID>();

            List<string> obsStringList = new List<string>();

            for (int i = 0; i < zVector.Length; i++)
                supressed[i] = false;

            // Row i of Z, H and R is taken to match m_ObservationEquations[i]. Every association
            // seen counts towards the percentage test below, whether rejected or not.
            for (int i = 0; i < zVector.Length; i++)
            {
                double threshold;
                associations.Add(m_ObservationEquations[i].AssociationUID);
                // Rows whose K diagonal is negative are never tested.
                if (!(K[i, i] < 0.0))
                {
                    if (supressed[i] == false)
                    {
                        // The threshold is three standard deviations from K's diagonal, floored by
                        // the observation type's error budget. For example, K[i,i] = 0.0001 gives
                        // 0.03, which beats the two-way budget of 0.002, so a two-way residual of
                        // 0.05 is rejected.
                        threshold = 3.0 * Math.Sqrt(K[i, i]);
                        ObservationEquation oE = m_ObservationEquations[i];
                        threshold = Math.Max(threshold, CalculateObservationErrorBudget(oE.ObsType));
                        if (Math.Abs(zVector[i]) > threshold)
                        {
                            // A rejectable outlier takes every not-yet-suppressed row of its
                            // association with it, so later rows of that association are not
                            // tested again, and supppressedObs counts rejected associations rather
                            // than rows. The report lists the descriptions joined by "--", with
                            // the trailing pair cut.
                            if (oE.Rejectable)
                            {
                                var violatingOEAssociationUID = m_ObservationEquations[i].AssociationUID;
                                bSupressObservation = true;
                                supppressedObs++;

                                string obsString = m_ObservationEquations[i].Description + "--";
                                for (int j = 0; j < zVector.Length; j++)
                                {
                                    if ((m_ObservationEquations[j].AssociationUID == violatingOEAssociationUID) &&
                                        (supressed[j] == false))
                                    {
                                        supressed[j] = true;
                                        if (i != j) obsString = obsString + m_ObservationEquations[j].Description + "--";
                                    }
                                }
                                obsString = obsString.Substring(0, obsString.Length - 2);
                                obsStringList.Add(obsString);
                            }
                        }
                    }
                }
            }

            // The warning arms when rejected associations reach the configured share of all
            // associations; with 4 associations and 50 percent, 2 rejections are enough. If the
            // previous cycle armed it, this cycle's rejections are dropped and all observations
            // kept. The warning is then cleared, and it is armed again only if rejections go
            // ahead.
            double percThreshold = m_FilterRuleExcessProtectionPercentageThreshold / 100.0;
            var allowExcessException = ((double)supppressedObs >= ((double)associations.Count * percThreshold));

            if ((allowExcessException) && (m_excessProtectionWarning))
            {
                bSupressObservation = false;
            }
            m_excessProtectionWarning = false;

            if (bSupressObservation)
            {
                foreach (var v in obsStringList)
                {
                    m_tracker.RaiseEvent(40002, v);
                }
                if (allowExcessException)
                {
                    m_excessProtectionWarning = true;
                }

                // Rows are removed from the last index down, so removing one row does not shift
                // rows not yet visited.
                for (int i = zVector.Length - 1; i >= 0; i--)
                {
                    if (supressed[i])
                    {
                        HMatrix.RemoveAt(i, -1);
                        zVector.RemoveAt(i);
                        RMatrix.RemoveAt(i, i);
                    }
                }
            }

            // True means rows were removed and the caller must rebuild the gain.
            return bSupressObservation;
        }

        private double CalculateObservationErrorBudget(ObsType thisObsType)
        {
            // Only one-way and two-way range observations have a floor; other types give 0,
            // leaving the pure three-sigma threshold.
            double errorThick = 0.0;

            switch (thisObsType)
            {
                case ObsType.Range1Way:
                    {
                        errorThick = this.m_OneWayTHObsErrorBudget;
                        break;
                    }
                case ObsType.Range2Way:
                    {
                        errorThick = this.m_TwoWayObsErrorBudget;
                        break;
                    }
                default:
                    {
                        errorThick = 0.0;
                        break;
                    }
            }

            return errorThick;
        }

        private bool FilterRuleAreWePastDeepestExcess()
        {
            // True once more than m_FilterRuleExcessProtectionTime cycles have run since the last
            // re-seed, or once observations pass the window's end. Before any re-seed the end is
            // MinValue, so it is true. With defaults, after a re-seed at 100 s it turns true on
            // the 11th cycle or after 130 s, whichever comes first.
            bool result = false;
            if ((m_timeUpdateSuccesfulCycleCountExcess > m_FilterRuleExcessProtectionTime) || (m_LatestObsTime > m_excessProtectionEndTime))
            {
                result = true;
            }
            return result;
        }

        public override void ResetWorldStates()
        {
            // Marks constant easting and northing states relative to the world frame invalid; the
            // next ManageDownWeightCounters call re-seeds them from the secondary filter.
            for (int i = 0; i < m_x.Length; i++)
            {
                StateInfo info = m_StateInfo[i];
                if (info.WRTReferenceFrameUID is WorldReferenceFrameUID)
                {
                    if (StateTimeDependency.SCALAR == info.TimeDependency)
                    {
                        if ((StateTypes.EASTING == info.Type) || (StateTypes.NORTHING == info.Type))
                        {
                            info.Status = -1;
                        }
                    }
                }
            }
        }

        private void TestForValidityOfStates()
        {
            // If TestForUnreasonableStates reports true, every state is invalidated, not just
            // particular ones.
            if (TestForUnreasonableStates())
            {
                for (int i = 0; i < m_x.Length; i++)
                    m_StateInfo[i].Status = -1;
            }
        }

        private void ChiSquaredTest(double preResidualsThreshold, ref Dictionary<ReferenceFrameUID, PosVel> utilisedPosVels)
        {
            DoubleMatrix H;
            DoubleVector Z;
            DoubleMatrix R;

            // Rebuilds the residuals against the updated states with different ComputeHZR flags.
            // If the post-fit zᵀR⁻¹z exceeds the prefit value plus the tolerance, all states are
            // invalidated and the excess is reported; prefit 4.0 with post-fit 4.5 reports 0.5. If
            // ComputeHZR fails, nothing is checked.
            if (ComputeHZR(out H, out Z, out R, ref utilisedPosVels, false, false))
            {
                double postResidualsChiSquared = NMathFunctions.Dot(Z, NMathFunctions.Product(NMathExtensions.Inverse(R), Z));

                // Test the post fit residuals chi squared against pre fit residuals chi squared.
                if (postResidualsChiSquared > (preResidualsThreshold + m_chiSquaredTolerance))
                {
                    for (int i = 0; i < m_x.Length; i++)
                        m_StateInfo[i].Status = -1;

                    var excessOnPrevious = postResidualsChiSquared - preResidualsThreshold;
                    m_tracker.RaiseEvent(40024, m_sName, excessOnPrevious.ToString());
                }
            }
        }

        /// <summary>
        /// reference frame filter rules - 
        /// Works out the time allowed between updates so that stalled filter updates can be detected
        /// and the states treated as invalid.
        /// Re-initialises invalid states from the secondary filter.
        /// </summary>
        private void ManageDownWeightCounters()
        {
            // The allowed gap is 2.5 times the slowest update rate among the filter's frames, but
            // at least m_filterResetTime. Rates of 2 s and 4 s give 10 s, raised to the 30 s
            // default, while a 20 s rate gives 50 s. Frames the manager cannot find are skipped.
            double maxUpdateRateSeconds = 0.0;

            foreach (ReferenceFrameUID rfuid in m_ReferenceFramesPresent.Keys)
            {
                IReferenceFrame rf = m_IReferenceFrameManager.GetReferenceFrame(rfuid);

                if (rf != null)
                {
                    double rfUpdateRate = rf.GetUpdateRateSeconds();
                    if (rfUpdateRate > maxUpdateRateSeconds)
                    {
                        maxUpdateRateSeconds = rfUpdateRate;
                    }
                }
            }

            TimeSpan timeBetweenPositions = TimeSpan.FromSeconds(maxUpdateRateSeconds * 2.5);
            if (timeBetweenPositions < m_filterResetTime)
            {
                timeBetweenPositions = m_filterResetTime;
            }

            // The protection cycle counter advances on every call, before any re-seed below resets
            // it.
            m_timeUpdateSuccesfulCycleCountExcess++;

            // A gap beyond the limit, outside the protection window, invalidates every state,
            // raises an event and restarts the gap timer.
            if ((m_LatestObsTime - m_lastTimeUpdateSuccesful) > timeBetweenPositions)
            {
                if (FilterRuleAreWePastDeepestExcess())
                {
                    m_tracker.RaiseEvent(40008, m_sName);

                    for (int i = 0; i < m_x.Length; i++)
                    {
                        m_StateInfo[i].Status = -1;
                    }
                    m_lastTimeUpdateSuccesful = m_LatestObsTime;
                }
            }

            // Without a secondary filter, invalid states stay at -1 and are not re-seeded.
            var parent = m_tracker.FilterManagerInterface.SecondaryFilterInterface as FilterBase;
            for (int i = 0; i < m_x.Length; i++)
            {
                StateInfo info = m_StateInfo[i];

                // Re-Initialise any invalid state from the relevant 2ndary Filter.
                if ((info.Status == -1) && (parent != null))
                {
                    // Any invalid state restarts the whole filter. The next update propagates over
                    // zero time and skips the outlier test, and a new protection window of
                    // m_FilterRuleResetTime opens from the latest observation.
                    m_lastTimeUpdated = PCInstrumentTime.MinValue;
                    m_bFirstTimeFilterUpdated = false;
                    m_lastTimeUpdateSuccesful = PCInstrumentTime.MinValue;
                    m_excessProtectionWarning = false;
                    m_timeUpdateSuccesfulCycleCountExcess = 0;
                    m_excessProtectionEndTime = m_LatestObsTime + m_FilterRuleResetTime;

                    double uncertainty;
                    // The state takes the secondary filter's value, with its row and column of P
                    // cleared and its variance set to the returned uncertainty. A NaN value keeps
                    // the current value and sets the variance to 1000000 so that observations
                    // outweigh it. Status returns to 0 in either case.
                    double initValue = parent.GetStateValue(info, out uncertainty);

                    // Return to default state.
                    info.Status = 0;
                    if (!double.IsNaN(initValue))
                    {
                        m_x[i] = initValue;
                        for (int k = 0; k < m_x.Length; k++)
                        {
                            m_P[i, k] = 0.0;
                            m_P[k, i] = 0.0;
                        }
                        m_P[i, i] = uncertainty;
                    }
                    else
                    {
                        for (int k = 0; k < m_x.Length; k++)
                        {
                            m_P[i, k] = 0.0;
                            m_P[k, i] = 0.0;
                        }
                        m_P[i, i] = 1000000;
                    }

                    // Reset the higher time dependency states of the same type.
                    for (int j = 0; j < m_x.Length; j++)
                    {
                        StateInfo higher = m_StateInfo[j];
                        // States of the same frame and type with a higher TimeDependency are
                        // zeroed, have their cross-covariances cleared and get their initial
                        // uncertainty.
                        if (higher.RefFrameStateType == info.RefFrameStateType)
                        {
                            if ((int)higher.TimeDependency > (int)info.TimeDependency)
                            {
                                m_x[j] = 0.0;
                                for (int k = 0; k < m_x.Length; k++)
                                {
                                    m_P[j, k] = 0.0;
                                    m_P[k, j] = 0.0;
                                }
                                m_P[j, j] = CalculateInitialUncertainty(higher.SecondaryReferenceFrameUID, higher);
                            }
                        }
                    }
                }
            }
        }

        private DoubleMatrix ComputePHI(TimeSpan timeUpToQ)
        {
            // Starts from the identity. For each pair of states sharing frame and type, it puts
            // T^d/d! in the row of the lower TimeDependency and the column of the higher, where d
            // is their difference. For T = 2 s, one order apart gives 2 and two orders apart gives
            // 4/2 = 2, so a position gains velocity·T plus acceleration·T²/2.
            DoubleMatrix PHI = DoubleMatrix.Identity(m_P.Rows);
            double T = timeUpToQ.TotalSeconds;

            for (int i = 0; i < m_P.Rows; i++)
            {
                StateInfo info = m_StateInfo[i];
                // Only j > i is visited, and the check below writes either the upper or lower
                // triangle, so each pair is set once.
                for (int j = i + 1; j < m_P.Rows; j++)       // Off diagonal singularity elements.
                {
                    StateInfo info2 = m_StateInfo[j];
                    if (info.RefFrameStateType == info2.RefFrameStateType)
                    {
                        int iTimeDependency = (int)info.TimeDependency;
                        int jTimeDependency = (int)info2.TimeDependency;

                        int absDiffTimeDependency = Math.Abs(iTimeDependency - jTimeDependency);
                        double qT = 1.0;
                        if (absDiffTimeDependency > 0)
                        {
                            qT = Math.Pow(T, absDiffTimeDependency) / Factorial(absDiffTimeDependency);
                        }

                        if (jTimeDependency >= iTimeDependency)
                        {
                            PHI[i, j] = qT;
                        }
                        else
                        {
                            PHI[j, i] = qT;
                        }
                    }
                }
            }

            return PHI;
        }

        private static int Factorial(int num)
        {
            // Callers pass only positive differences, so the 0 for num < 1 is never reached from
            // this class.
            if (num < 1)
                return 0;

            int res = 1;

            for (int i = num; i > 0; i--)
                res *= i;

            return res;
        }

        private DoubleMatrix ComputeQ(TimeSpan timeUpToQ)
        {
            // Q has one column per entry of the time dependency register. A state of that pair
            // whose order lies k below the register's highest plus one gets T^k/k!, and the result
            // is Q·D·Qᵀ with D holding each pair's noise value. For a position and velocity pair
            // at T = 2, the entries are 2 and 2, so the block is q·[[4,4],[4,4]].
            DoubleMatrix Q = new DoubleMatrix(m_P.Rows, m_stateTimeDependencies.Count);
            DoubleMatrix D = DoubleMatrix.Identity(m_stateTimeDependencies.Count);

            double T = timeUpToQ.TotalSeconds;

            int index = 0;
            foreach (var item in m_stateTimeDependencies)
            {
                for (int i = 0; i < m_P.Rows; i++)
                {
                    StateInfo info = m_StateInfo[i];
                    if (info.RefFrameStateType == item.Key)
                    {
                        int maxTT = (int)item.Value + 1;
                        int infoTT = (int)info.TimeDependency;

                        int diffTT = maxTT - infoTT;

                        // Since diffTT is positive, every entry is zero at T = 0.
                        if (diffTT > 0)
                            Q[i, index] = Math.Pow(T, diffTT) / Factorial(diffTT);
                    }
                }
                D[index, index] = CalculateUncertainty(item.Key);
                ++index;
            }

            DoubleMatrix QT = Q.Transpose();
            return NMathFunctions2.Product(Q, D, QT);
        }

        private double CalculateUncertainty(RefFrameStateTypePair pair)
        {
            // The three offsets share ReferenceFramePosQ. The world frame's heading gets 0, so its
            // covariance gains nothing over time, and other headings use StationHeadingQ. Height
            // has its own value, and every other type, easting and northing included, uses
            // StationPosQ.
            switch (pair.Type)
            {
                case StateTypes.X_OFFSET:
                case StateTypes.Y_OFFSET:
                case StateTypes.Z_OFFSET:
                    {
                        return m_ReferenceFramePosQ;
                    }
                case StateTypes.HEADING:
                    {
                        WorldReferenceFrameUID world = WorldReferenceFrameUID.WorldUID;

                        if (pair.referenceFrameUID == world)
                            return 0.0;

                        return m_HeadingQ;
                    }
                case StateTypes.HEIGHT:
                    {
                        return m_HeightQ;
                    }
                default:
                    {
                        return m_PositionQ;
                    }
            }
        }

        // Holder of a time stamped HTH matrix.
        private class StateStorage
        {
            PCInstrumentTime m_time;
            DoubleMatrix m_matrix;

            public StateStorage(PCInstrumentTime time, DoubleMatrix matrix)
            {
                Time = time;
                HTH = matrix;
            }

            public PCInstrumentTime Time
            {
                get
                {
                    return m_time;
                }
                set
                {
                    m_time = value;
                }
            }

            public DoubleMatrix HTH
            {
                get
                {
                    return m_matrix;
                }
                set
                {
                    m_matrix = value;
                }
            }
        }

        /// <summary>
        /// Called when a reference frame is removed from the filter.
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveReferenceFrameFilterSpecific(int index)
        {
            // Drops the register entry for the removed state's frame and type outright, so
            // ComputeQ adds no noise for that pair afterwards; the first-update flag is cleared
            // when m_x holds one state.
            StateInfo state = m_StateInfo[index];
            m_stateTimeDependencies.Remove(state.RefFrameStateType);

            if (m_x.Length == 1)
                m_bFirstTimeFilterUpdated = false;
        }

        private void AddnsertStateTimeDependency(StateInfo state)
        {
            // The register keeps the highest TimeDependency per pair, which sets ComputeQ's
            // exponents; an equal or lower one leaves it unchanged.
            StateTimeDependency regCtime;
            if (m_stateTimeDependencies.TryGetValue(state.RefFrameStateType, out regCtime))
            {
                // check to see if we need to elevating the stored dynamic requirement of this state type.
                if (regCtime < state.TimeDependency)
                    m_stateTimeDependencies[state.RefFrameStateType] = state.TimeDependency;
            }
            else
            {
                m_stateTimeDependencies.Add(state.RefFrameStateType, state.TimeDependency);
            }
        }

        /// <summary>
        /// Called when an existing reference frame is to be added to the filter.
        /// </summary>
        /// <param name="RefFrameUID"></param>
        /// <param name="state"></param>
        /// <param name="index"></param>
        protected override void AddReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index)
        {
            // Registers the state's order and sets only its variance in P, leaving the rest of the
            // row as it is. The first-update flag is cleared, so the outlier test waits for a full
            // update.
            AddnsertStateTimeDependency(state);
            m_P[index, index] = CalculateInitialUncertainty(state.SecondaryReferenceFrameUID, state);

            m_bFirstTimeFilterUpdated = false;
        }

        /// <summary>
        /// Called when an existing reference frame is to be reset in the filter.
        /// </summary>
        /// <param name="RefFrameUID"></param>
        /// <param name="state"></param>
        /// <param name="index"></param>
        protected override void ResetReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index)
        {
            // Same as adding, except that the first-update flag is kept, so the outlier test keeps
            // running.
            AddnsertStateTimeDependency(state);
            m_P[index, index] = CalculateInitialUncertainty(state.SecondaryReferenceFrameUID, state);
        }

        /// <summary>
        /// Called when a state is being removed from the filter
        /// </summary>
        /// <param name="stateInfo"></param>
        protected override void RemoveStateFilterSpecific(StateInfo stateInfo)
        {
            StateTimeDependency regCtime;
            // The entry is dropped only when the removed state held the highest order, and it is
            // then rebuilt from the remaining states of the same pair; if none remain, the pair
            // leaves the register.
            if (m_stateTimeDependencies.TryGetValue(stateInfo.RefFrameStateType, out regCtime) == true)
            {
                // check we are to remove it.
                if (stateInfo.TimeDependency == regCtime)
                {
                    // Remove the state from the register and check the remaining states for a new setting of the mode register.
                    m_stateTimeDependencies.Remove(stateInfo.RefFrameStateType);

                    foreach (StateInfo info in this.m_StateInfo)
                    {
                        if (info != stateInfo)
                        {
                            if (info.RefFrameStateType == stateInfo.RefFrameStateType)
                            {
                                AddnsertStateTimeDependency(info);
                            }
                        }
                    }
                }
            }

            // Flag the filter as 'new' once no states remain.
            if (m_x.Length == 0)
                m_bFirstTimeFilterUpdated = false;
        }

        private double CalculateInitialUncertainty(ReferenceFrameUID uid, StateInfo state)
        {
            // Variances start at 1e-07 unless a rule below applies. For a beacon device, constant
            // offset states start at 10, replaced per axis by the frame's variance where that is
            // not NaN. Constant heading starts at π², and constant easting, northing and height at
            // 500² = 250000, a 500 m standard deviation.
            double defaultUncertainty = 1e-07;

            if (uid is BeaconDeviceUID)
            {
                if (StateTypes.X_OFFSET == state.Type ||
                    StateTypes.Y_OFFSET == state.Type ||
                    StateTypes.Z_OFFSET == state.Type)
                {
                    if (StateTimeDependency.SCALAR == state.TimeDependency)
                    {
                        defaultUncertainty = 10;
                        if (uid != null)
                        {
                            IReferenceFrame RF = m_IReferenceFrameManager.GetReferenceFrame(uid);
                            if (RF != null)
                            {
                                IPositionXYZ variances = RF.GetVariance();
                                if (StateTypes.X_OFFSET == state.Type)
                                {
                                    if (!Double.IsNaN(variances.X))
                                        defaultUncertainty = variances.X;
                                }
                                if (StateTypes.Y_OFFSET == state.Type)
                                {
                                    if (!Double.IsNaN(variances.Y))
                                        defaultUncertainty = variances.Y;
                                }
                                if (StateTypes.Z_OFFSET == state.Type)
                                {
                                    if (!Double.IsNaN(variances.Z))
                                        defaultUncertainty = variances.Z;
                                }
                            }
                    }
                    }
                }
            }

            // This rule applies for any uid; it covers types other than the offsets, so it never
            // overrides the beacon rule.
            if (StateTimeDependency.SCALAR == state.TimeDependency)
            {
                if (StateTypes.HEADING == state.Type)
                {
                    defaultUncertainty = Math.PI * Math.PI;
                }
                else if (StateTypes.EASTING == state.Type ||
                    StateTypes.NORTHING == state.Type ||
                    StateTypes.HEIGHT == state.Type)
                {
                    defaultUncertainty = 500.0 * 500.0;     // 500 Metres
                }

            }
            return defaultUncertainty;
        }

        /// <summary>
        /// Called when a new state has been added to the filter.
        /// </summary>
        /// <param name="state"></param>
        protected override void AddStateFilterSpecific(StateInfo state)
        {
            // The new state is taken to occupy the last row and column of P.
            AddnsertStateTimeDependency(state);

            // Calculate uncertainty of the new state.
            m_P[m_P.Rows - 1, m_P.Cols - 1] = CalculateInitialUncertainty(state.SecondaryReferenceFrameUID, state);

            m_bFirstTimeFilterUpdated = false;
        }

        protected override string FilterType
        {
            get { return "Kalman"; }
        }

        protected override void MoveReferenceFrameToThisFilter_FilterSpecific(List<StateInfo> states)
        {
            // Moving frames in only registers their orders; P is not changed here.
            foreach (StateInfo info in states)
                AddnsertStateTimeDependency(info);
        }

        internal override void SaveSettings(ref XmlDocument xmlDoc, ref XmlElement filterSettingsNode)
        {
            // Writes the base settings first, then the tuning values under the same key names the
            // constructor reads, with the two reset times as total seconds.
            base.SaveSettings(ref xmlDoc, ref filterSettingsNode);

            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "FilterResetS", m_filterResetTime.TotalSeconds);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "FilterRuleCountsToMaxAllowedSpeed", this.m_integratedStateRuleCountsToSpeed);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "FilterRuleMaxAllowedSpeed", this.m_FilterRuleMaxAllowedSpeed);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "previousResidualThresholdPercentage", this.m_FilterRuleExcessProtectionPercentageThreshold);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "FilterRuleResetS", this.m_FilterRuleResetTime.TotalSeconds);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "FilterRuleExcessProtectionTime", this.m_FilterRuleExcessProtectionTime);

            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "OneWayTHObsErrorBudget", this.m_OneWayTHObsErrorBudget);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "TwoWayObsErrorBudget", this.m_TwoWayObsErrorBudget);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "ReferenceFramePosQ", this.m_ReferenceFramePosQ);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "StationHeadingQ", this.m_HeadingQ);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "StationHeightQ", this.m_HeightQ);
            XMLHelper.SaveAttribute(ref xmlDoc, ref filterSettingsNode, "StationPosQ", this.m_PositionQ);
        }
    }
}
