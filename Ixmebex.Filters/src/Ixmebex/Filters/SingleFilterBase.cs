/*
 * Keeps the state vector, covariance and per-state descriptions shared by a family of position
 * estimators, and turns position, range, acoustic direction, heading and depth observations into
 * observation equations over those states. Observations are first buffered by the short
 * Add...ObservationToFilter overloads. ProcessObservations then fixes m_LatestObsTime and converts
 * the buffers into m_ObservationEquations, which ComputeHZR evaluates into residuals, a Jacobian
 * and a noise matrix for the derived filter's update. After an update,
 * UpdateReferenceFrameLatestStates publishes per-frame positions, headings and velocities, and
 * UpdateCalibration folds estimated array offsets back into the reference frames. m_x, m_P,
 * m_StateSquare and m_StateInfo are indexed in parallel by state, are resized as frames and states
 * are added, transferred, cloaked or removed, and are mostly touched under m_FilterChangeLock;
 * derived classes do their own bookkeeping through the abstract hooks at the end.
 */
namespace Ixmebex.Filters;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using CenterSpace.NMath.Core;
using Generic.DataTypes.Primitives;
using ApplicationSettings;
using Data.Tracker;
using FilterMgr;
using Helpers;
using MathExpr;
using Node = MathExpr.Node;
using NReferenceFrame;
using NTracker;
using Observations;
using Ixmebex.Time;
using SystemManager;
using TrackerObservations;
using UID;

public abstract class SingleFilterBase
{
    /// <summary>
    /// Per-frame settings stored in m_ReferenceFramesPresent. CanRejectHeading is passed as the
    /// rejectable flag of that frame's heading observation equations, so false makes every heading
    /// observation for the frame unrejectable.
    /// </summary>
    protected class ReferenceFrameParameters
    {
        public bool CanRejectHeading;

        public ReferenceFrameParameters(bool bCanRejectHeading)
        {
            CanRejectHeading = bCanRejectHeading;
        }
    }

    /// <summary>
    /// Buffered grid position observation, with the pitch/roll used to rotate its lever arm and the
    /// heading seen with it. It waits in m_FilterGridPositions until ProcessObservations turns it
    /// into equations.
    /// </summary>
    protected class FilterGridPositionObs
    {
        public IGridPositionObs   GridPositionObs;
        public ReferenceFrameUID  ReferenceFrameUID;
        public IPitchRollObs      PitchRollObs;
        public IHeadingObs        HeadingObs;
        
        public FilterGridPositionObs(IGridPositionObs iGridPositionObs, ReferenceFrameUID RefFrameUID, IPitchRollObs iPitchRollObs, IHeadingObs iHeadingObs)
        {
            GridPositionObs   = iGridPositionObs;
            ReferenceFrameUID = RefFrameUID;
            PitchRollObs      = iPitchRollObs;
            HeadingObs        = iHeadingObs;
        }
    }

    /// <summary>
    /// Buffered range observation paired with the tracker's processed form, which supplies travel
    /// time, turnaround time, sound velocities, per-node attitude and the rejection flags used when
    /// equations are built.
    /// </summary>
    protected class FilterRangeObs
    {
        public IRangeObs            RangeObs;
        public ReferenceFrameUID    ReferenceFrameUID;
        public TrackerRangeObservation TrackerRangeObservation;

        public FilterRangeObs(IRangeObs iRangeObs, ReferenceFrameUID RefFrameUID, TrackerRangeObservation trackerRangeObs)
        {
            RangeObs           = iRangeObs;
            ReferenceFrameUID  = RefFrameUID;
            TrackerRangeObservation = trackerRangeObs;
        }
    }

    /// <summary>
    /// ThisFilter records whether the heading was visible to this filter; the buffering overload of
    /// AddHeadingObservationToFilter ranks a visible heading above a non-visible one whatever their
    /// timestamps.
    /// </summary>
    protected class FilterHeadingObs
    {
        public IHeadingObs       HeadingObs;
        public ReferenceFrameUID ReferenceFrameUID;
        public bool              ThisFilter;

        public FilterHeadingObs(IHeadingObs iHeadingObs, ReferenceFrameUID RefFrameUID, bool bThisFilter)
        {
            HeadingObs        = iHeadingObs;
            ReferenceFrameUID = RefFrameUID;
            ThisFilter        = bThisFilter;
        }
    }

    /// <summary>
    /// Buffered depth observation; m_FilterDepth holds at most one per frame, the newest seen.
    /// </summary>
    protected class FilterDepthObs
    {
        public IDepthObs         DepthObs;
        public ReferenceFrameUID ReferenceFrameUID;

        public FilterDepthObs(IDepthObs iDepthObs, ReferenceFrameUID RefFrameUID)
        {
            DepthObs = iDepthObs;
            ReferenceFrameUID = RefFrameUID;
        }
    }

    /// <summary>
    /// Set in the constructor, and only when the parent filter's ID value is 2.
    /// </summary>
    protected bool                            bIsKalman = false;
    /// <summary>
    /// State vector; element i belongs to m_StateInfo[i]. Heading states hold the negated heading
    /// in radians (see HeadingToStateRadians), and offset states hold corrections that
    /// UpdateCalibration folds into the frames and then zeroes.
    /// </summary>
    protected DoubleVector                    m_x       = new DoubleVector(0);
    /// <summary>
    /// Covariance of m_x, same ordering. Its diagonal gives the offset variances written by
    /// UpdateCalibration and the SDs attached to published positions.
    /// </summary>
    protected DoubleMatrix                    m_P       = new DoubleMatrix(0,0);
    /// <summary>
    /// Only the diagonal is read in this class: m_StateSquare[i,i] is added into the state sums
    /// that decide whether a published position/velocity or a calibration offset counts as changed.
    /// Its values come from derived classes.
    /// </summary>
    protected DoubleMatrix                    m_StateSquare = new DoubleMatrix(0,0);
    /// <summary>
    /// Equations for the current batch; AddGenericObservation appends one at a time, ResetFilter
    /// empties the array and ComputeHZR turns it into one row per equation.
    /// </summary>
    protected ObservationEquation[]           m_ObservationEquations = new ObservationEquation[0];
    /// <summary>
    /// Descriptions of the states in m_x order. Observation equations find the index of a symbol's
    /// state by StateInfo equality against this list, so a symbol whose StateInfo has no match gets
    /// no substitution and a zero Jacobian column.
    /// </summary>
    protected List<StateInfo>                 m_StateInfo = new List<StateInfo>();
    /// <summary>
    /// Top-level frames that received a grid position observation in this batch. A published
    /// position is flagged PositionAided when its frame is in this set; cleared by ResetFilter.
    /// </summary>
    protected HashSet<ReferenceFrameUID>      m_PositionAidedReferenceFrames = new HashSet<ReferenceFrameUID>();
    protected ITracker                        m_tracker;
    protected IReferenceFrameManager          m_IReferenceFrameManager;
    protected ObservationEquationTemplates    m_ObservationEquationTemplates;
    /// <summary>
    /// Frames that own states in this filter. AddState, SetReferenceFrame and
    /// TransferStateFromExistingFilter add entries; CloakReferenceFrame removes one, and
    /// RemoveState removes one when its last state goes.
    /// </summary>
    protected Dictionary<ReferenceFrameUID, ReferenceFrameParameters> m_ReferenceFramesPresent = new Dictionary<ReferenceFrameUID, ReferenceFrameParameters>();
    protected Ixmebex.Generic.DataTypes.Primitives.SuperDelegate  m_FilterStatesChange_Fire = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("FilterStatesChange");
    /// <summary>
    /// When false UpdateCalibration does nothing, so offset states are never folded into the
    /// frames.
    /// </summary>
    protected bool                            m_bCanUpdateCalibration;
    /// <summary>
    /// GetStateValue and GetParentOffsetFromState return no values unless this is true; it is not
    /// set anywhere in this class.
    /// </summary>
    protected bool                            m_bLastUpdateOK;
    protected string                          m_sName = "";
    /// <summary>
    /// Lock supplied by the owner and used for every change to equations, states and the frame
    /// table in this class.
    /// </summary>
    protected LevelledReaderWriterLockSlim    m_FilterChangeLock;
    protected IFilters                        m_ParentFilter;
    /// <summary>
    /// Time every equation of a batch is referred to. ProcessObservations sets it before building
    /// equations, because each equation's age constant under deltaT is m_LatestObsTime minus the
    /// observation's own time.
    /// </summary>
    protected PCInstrumentTime                m_LatestObsTime = PCInstrumentTime.MinValue;
    /// <summary>
    /// Records the one-way travel time of the only ranging device seen in the batch; set to null as
    /// soon as a second device contributes and then stays null until ResetFilter.
    /// </summary>
    protected SingleRangeObs                  m_SingleRangeObs;
    /// <summary>
    /// Same idea for depth: the depth and source of the only depth device seen this batch, or null
    /// once another device contributes.
    /// </summary>
    protected SingleDepthObs                  m_SingleDepthObs;
    /// <summary>
    /// Flags OR-ed by ProcessObservations for vehicle and manual depth, copied onto every published
    /// position; reset to None by ResetFilter.
    /// </summary>
    protected DepthAidingModes                m_DepthAidingMode;
    /// <summary>
    /// The value -1 means no heading observation has been processed yet, so
    /// GetReferenceFrameHeadingState falls back to the geodesy heading mode.
    /// </summary>
    private HeadingType                       m_OutputHeadingType = (HeadingType) (-1);
    /// <summary>
    /// Count of range observations that produced a range equation, counted whichever filter name is
    /// in use; zero means the next one seeds m_SingleRangeObs.
    /// </summary>
    protected int                             m_nRangeObsCount;
    /// <summary>
    /// Count of depth observations processed; zero means the next one seeds m_SingleDepthObs.
    /// Incremented before the timestamp check, so it also counts depths that end up with no
    /// equation.
    /// </summary>
    protected int                             m_nDepthObsCount;
    /// <summary>
    /// Buffers filled between ResetFilter and ProcessObservations; grid positions and ranges keep
    /// every observation, while headings and depths keep one per frame.
    /// </summary>
    protected List<FilterGridPositionObs>     m_FilterGridPositions = new List<FilterGridPositionObs>();
    protected List<FilterRangeObs>            m_FilterRanges        = new List<FilterRangeObs>();
    protected Dictionary<ReferenceFrameUID, FilterHeadingObs> m_FilterHeading = new Dictionary<ReferenceFrameUID, FilterHeadingObs>();
    protected Dictionary<ReferenceFrameUID, FilterDepthObs> m_FilterDepth = new Dictionary<ReferenceFrameUID, FilterDepthObs>();
    /// <summary>
    /// SDs given to manual depth (metres) and manual heading (degrees) observations; 0.1 stays only
    /// when settings cannot be opened.
    /// </summary>
    private double                             m_fltObsNominalSDMetres = 0.1;
    private double                             m_fltObsNominalSDDegrees = 0.1;

    protected abstract string FilterType { get; }
    /// <summary>
    /// Settings section of the concrete filter, named after its class.
    /// </summary>
    protected string CtorFunctionName()
    {
        return GetType().Name;
    }

    /// <summary>
    /// Subscribes the state-change delegate to del and reads the nominal SDs from the "Filters"
    /// settings section. Parsing with the invariant culture makes "0.25" read the same on every
    /// system locale.
    /// </summary>
    protected SingleFilterBase(IReferenceFrameManager irfm, ITracker itracker, IFilters ParentFilter, string sName, ObservationEquationTemplates observationEquationTemplates, Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate del, bool bCanUpdateCalibration, LevelledReaderWriterLockSlim FilterChangeLock)
    {
        m_IReferenceFrameManager = irfm;
        m_tracker                = itracker;
        m_ParentFilter           = ParentFilter;
        m_FilterChangeLock       = FilterChangeLock;
        if (ParentFilter.ID.Value == 2)
        {
            bIsKalman = true;
        }
        m_sName                  = sName;
        m_bCanUpdateCalibration  = bCanUpdateCalibration;
        m_ObservationEquationTemplates = observationEquationTemplates;
        m_FilterStatesChange_Fire.SubscribeTo(del);
        ApplicationSerializer s = ApplicationSerializer.Open(false);
        if (s != null)
        {
            m_fltObsNominalSDMetres = double.Parse(s.GetSettingsData("Filters", "NominalObsSDMetres"), CultureInfo.InvariantCulture);
            m_fltObsNominalSDDegrees = double.Parse(s.GetSettingsData("Filters", "NominalObsSDDegrees"), CultureInfo.InvariantCulture);
        }
    }
    /// <summary>
    /// Writes the two nominal SDs as attributes of filterElement, under the same names the
    /// constructor reads from settings.
    /// </summary>
    internal virtual void SaveSettings(ref XmlDocument xmlDoc, ref XmlElement filterElement)
    {
        XMLHelper.SaveAttribute(ref xmlDoc, ref filterElement, "NominalObsSDMetres", m_fltObsNominalSDMetres);
        XMLHelper.SaveAttribute(ref xmlDoc, ref filterElement, "NominalObsSDDegrees", m_fltObsNominalSDDegrees);
    }
    /// <summary>
    /// Example: with only heading equations and states {easting, northing, heading}, the third test
    /// fires because easting and northing have nothing to constrain them. With no equations at all,
    /// any easting, northing, heading or height state makes it true. With no states it returns
    /// false.
    /// </summary>
    protected bool HeadingOrDepthObsOnlyInNonHeadingOrDepthOnlyFilter()
    {
        //Checks whether the observations present can only support part of the states in the filter

        //Check to see what observations are have
        bool bOnlyHeadingObs = false;
        bool bOnlyDepthObs = false;
        bool bHeadingDepthAndOthers = false;
        // Despite their names, the Only flags mean "at least one": bOnlyHeadingObs is true as soon
        // as any heading equation exists, and bHeadingDepthAndOthers means any equation that is
        // neither heading nor depth.
        using (m_FilterChangeLock.EnterWrite())
        {
            foreach (ObservationEquation obsEqn in m_ObservationEquations)
            {
                if (obsEqn.ObsIsHeading)
                {

                    bOnlyHeadingObs = true;
                }
                else if (obsEqn.ObsIsDepth)
                {
                    bOnlyDepthObs = true;
                }
                else
                {
                    bHeadingDepthAndOthers = true;
                }
            }
        }
        //Check to see what states are in the filter
        bool bOnlyHeadingState = false;
        bool bOnlyHeightState  = false;
        bool bHeadingHeightAndOthers = false;
        // The state list is scanned after the lock has been released.
        foreach (StateInfo stateInfo in m_StateInfo)
        {
            if (stateInfo.Type == StateTypes.HEADING)
            {
                bOnlyHeadingState = true;
            }
            else if (stateInfo.Type == StateTypes.HEIGHT)
            {
                bOnlyHeightState = true;
            }
            else
            {
                bHeadingHeightAndOthers = true;
            }
        }
        //Compare and return
        bool bReturn = false;
        // Covers height and other states left without depth or other observations, for example
        // depth-only equations plus easting states.
        if (bOnlyDepthObs == false && bHeadingDepthAndOthers == false && (bOnlyHeightState || bHeadingHeightAndOthers))
        {
            //No depth or other observations, but the filter has height or other states
            bReturn = true;
        }
        // Same rule for heading: no heading and no other equations while heading or other states
        // exist. Example: depth-only equations with states {height, heading}.
        if (bOnlyHeadingObs == false && bHeadingDepthAndOthers == false && (bOnlyHeadingState || bHeadingHeightAndOthers))
        {
            //No heading or other observations, but the filter has heading or other states
            bReturn = true;
        }
        if (bHeadingDepthAndOthers == false && bHeadingHeightAndOthers == true)
        {
            //No other observations, but the filter has other states
            bReturn = true;
        }

        return bReturn;
    }
    internal abstract void ProcessData(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> LatestStates);
    /// <summary>
    /// Folds each frame's estimated X/Y/Z offset states into its distance from parent, zeroes those
    /// states, optionally sends the covariance to the redundant unit, and logs the new offsets so
    /// the array layout survives a restart.
    /// </summary>
    protected void UpdateCalibration()
    {
        if (m_bCanUpdateCalibration)
        {
            // The redundancy state is read once. The whole update is skipped when dual redundancy
            // is supported and this unit is running or static as slave.
            DualRedundantState rs = Redundancy.State;
            //For systems with dual redundancy, the slave receives the relative array RefFrame positions from the master
            if (!ProductSettings.SupportsDualRedundancy() || (rs != DualRedundantState.SlaveRunning && rs != DualRedundantState.SlaveStatic))
            {
                //First up, update the reference frame offsets
                bool bSentToSlave = false;
                // One entry per calibrated frame. It starts from the frame's current distance from
                // parent with NaN variances, so an axis with no offset state keeps its old value
                // and a NaN variance.
                Dictionary<ReferenceFrameUID, PositionAndVariance> offsetUpdates = new Dictionary<ReferenceFrameUID, PositionAndVariance>();
                using (m_FilterChangeLock.EnterWrite())
                {
                    for (int i = 0; i < m_StateInfo.Count; i++)
                    {

                        if (m_StateInfo[i].Type == StateTypes.X_OFFSET || m_StateInfo[i].Type == StateTypes.Y_OFFSET || m_StateInfo[i].Type == StateTypes.Z_OFFSET)
                        {
                            // Set as soon as any offset state exists, even one whose frame is no
                            // longer found.
                            bSentToSlave = true;
                            ReferenceFrameUID rUID = m_StateInfo[i].SecondaryReferenceFrameUID;
                            var rf = m_IReferenceFrameManager.GetReferenceFrame(rUID);
                            if (rf != null)
                            {
                                PositionXYZ vectorOffset;
                                PositionXYZ invalidVariance;
                                // The first of a frame's X/Y/Z offset states creates its entry;
                                // later axes of the same frame reuse the stored position and
                                // variance objects and add to them.
                                if (!offsetUpdates.ContainsKey(rUID))
                                {
                                    invalidVariance = new PositionXYZ(Double.NaN, Double.NaN, Double.NaN);
                                    vectorOffset = new PositionXYZ(rf.GetDistanceFromParent());
                                    offsetUpdates.Add(rUID, new PositionAndVariance(vectorOffset, invalidVariance));
                                }
                                else
                                {
                                    invalidVariance = offsetUpdates[rUID].Variance;
                                    vectorOffset = offsetUpdates[rUID].Position;
                                }
                                if (m_StateInfo[i].Type == StateTypes.X_OFFSET)
                                {
                                    // Example: the frame sits 1.20 m from its parent in X and the
                                    // state holds 0.03, so the offset becomes 1.23 and the state
                                    // is set to 0. Zeroing stops the same correction being applied
                                    // again on the next call; the state's variance is kept as the
                                    // offset variance.
                                    vectorOffset.X += m_x[i];
                                    invalidVariance.X = m_P[i, i];
                                    m_x[i] = 0;
                                    // The state-square diagonal is summed per frame. A total below
                                    // 1e-6 later means the frame's offset is not treated as a
                                    // fresh calibration.
                                    offsetUpdates[rUID].StateSumAdd(m_StateSquare[i, i]);
                                }
                                if (m_StateInfo[i].Type == StateTypes.Y_OFFSET)
                                {
                                    vectorOffset.Y += m_x[i];
                                    invalidVariance.Y = m_P[i, i];
                                    m_x[i] = 0;
                                    offsetUpdates[rUID].StateSumAdd(m_StateSquare[i, i]);
                                }
                                if (m_StateInfo[i].Type == StateTypes.Z_OFFSET)
                                {
                                    vectorOffset.Z += m_x[i];
                                    invalidVariance.Z = m_P[i, i];
                                    m_x[i] = 0;
                                    offsetUpdates[rUID].StateSumAdd(m_StateSquare[i, i]);
                                }
                            }
                        }
                    }
                }
                if (ProductSettings.SupportsDualRedundancy() & bSentToSlave){
                    // The covariance and state list are wrapped, serialised with BinaryFormatter,
                    // Base64-encoded and handed to the redundant manager; nothing is sent when the
                    // tracker has no such manager.
                    CovarianceMatrix covMatrix = new CovarianceMatrix(m_sName, m_P, m_StateInfo);
                    var dualRedundantManager = m_tracker.DualRedundantManagerInterface;
                    if (dualRedundantManager != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        BinaryFormatter b = new BinaryFormatter();
                        b.Serialize(ms, covMatrix);
                        string str1 = Convert.ToBase64String(ms.ToArray());
                        dualRedundantManager.SendMasterCoVarianceMatrix(str1); 
                    }
                }

                //Now log them to the disk, so in the case of a restart, we can rebuild the array arrangement
                List<IDataItem> dataItems = new List<IDataItem>();
                bool bAnyChanged = false;
                // Only frames collected above are written back; frames that disappeared meanwhile
                // are skipped and not logged.
                foreach (var kvp in offsetUpdates)
                {
                    PositionXYZ vectorOffset = kvp.Value.Position;
                    PositionXYZ invalidVariance = kvp.Value.Variance;
                    var rf = m_IReferenceFrameManager.GetReferenceFrame(kvp.Key);
                    if (rf != null)
                    {
                        //Set the reference frame's internal RelativeXYZ field
                        PCInstrumentTime validityTime = m_LatestObsTime;
                        // Example: if every offset state of the frame had a zero state-square
                        // diagonal, the sum is 0, so the frame keeps its old validity time while
                        // still taking the new offset and variances.
                        if(kvp.Value.StateSum < 1e-6)
                        {
                            //For invalid "calibration" values, we copy the invalidity time to the reference frame, and don't update the timestamp
                            validityTime = rf.DistanceFromParentValidityTime;
                        }
                        rf.SetDistanceFromParent(vectorOffset, invalidVariance, validityTime);
                        // The new offset is logged as a grid position observation from the frame
                        // to its parent, stamped with the batch time and the parent filter's ID.
                        GridPositionObs xyzOffset = new GridPositionObs()
                        {
                            SourceUID = kvp.Key,
                            ParentUID = rf.GetParentUID(),
                            Vector = vectorOffset,
                            TimeStamp = m_LatestObsTime,
                            FilterUID = m_ParentFilter.ID
                        };
                        IGridPositionObs vectorOffsetInterface = xyzOffset;
                        dataItems.Add(vectorOffsetInterface);
                        bAnyChanged = true;

                        //Need to log the "observation" that the estimate was created with, for post-analysis
                        EstimateTrackerMetrics estimateObs = new EstimateTrackerMetrics
                        {
                            SourceUID = m_ParentFilter.ID,
                            EstimateUID = vectorOffsetInterface.ObsUID,
                            FilterUID = m_ParentFilter.ID,
                            TimeStamp = m_LatestObsTime
                        };
                        // The metrics record links back to the offset just created through its
                        // ObsUID, so post-analysis can tell which filter produced the estimate.
                        dataItems.Add(estimateObs);
                    }
                }
                // A job save is requested only when at least one frame changed, but LogAsync is
                // called even with an empty list.
                if (bAnyChanged)
                {
                    m_IReferenceFrameManager.FireJobSave(false, "Array calibration changed");
                }
                m_tracker.LogAsync(dataItems);
            }
        }
    }
    protected void PrintFilterDiagnostics(ref DoubleMatrix H, ref DoubleVector Z, ref DoubleMatrix R)
    {
    }

    public virtual void ResetWorldStates()
    {
    }
    /// <summary>
    /// For each frame in this filter that has an entry in LatestStates, clears the updated flags
    /// and, when bOKForPrediction is true, extracts and publishes position, heading and velocity
    /// from m_x and m_P. With bIfReseedingSupressPublish set, states still marked RESEEDING are
    /// left out.
    /// </summary>
    protected void UpdateReferenceFrameLatestStates(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> LatestStates, bool bOKForPrediction, bool bIfReseedingSupressPublish)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            foreach (ReferenceFrameUID rfuid in m_ReferenceFramesPresent.Keys)
            {
                {
                    if (LatestStates.TryGetValue(rfuid, out var rfStates))
                    {
                        // Flags are cleared first so consumers see false for anything not
                        // published this cycle, including every frame when bOKForPrediction is
                        // false.
                        rfStates.PositionUpdated = false;
                        rfStates.HeadingUpdated = false;
                        rfStates.VelocityUpdated = false;
                        rfStates.OKForPrediction = bOKForPrediction;
                        if (bOKForPrediction)
                        {
                            // One sum is shared by the position, heading and velocity extraction
                            // for this frame, so all of them together decide the threshold below.
                            double dStateSum = 0;
                            bool bDoPositionUpdate;
                            GridPositionObs gridObs;
                            GetReferenceFrameGridPositionState(rfuid, m_LatestObsTime, ref dStateSum, out bDoPositionUpdate, out gridObs, m_x, m_P, bIfReseedingSupressPublish);
                            // Derived classes get the position through CacheGridObs whenever its
                            // timestamp is valid, even when the threshold below stops it from
                            // being published.
                            if (gridObs.TimeStamp.IsValid)
                            {
                                CacheGridObs(gridObs);
                            }
                            bool bDoHeadingUpdate;
                            HeadingObs headingObs;
                            GetReferenceFrameHeadingState(rfuid, m_LatestObsTime, ref dStateSum, out bDoHeadingUpdate, out headingObs, m_x, bIfReseedingSupressPublish);

                            bool bDoVelocityUpdate;
                            VelocityObs velObs;
                            GetReferenceFrameVelocityState(rfuid, m_LatestObsTime, ref dStateSum, out bDoVelocityUpdate, out velObs, m_x, bIfReseedingSupressPublish);
                            // Heading is published whenever a heading state was read, without
                            // regard to the state sum.
                            if (bDoHeadingUpdate)
                            {
                                rfStates.HeadingUpdated = true;
                                rfStates.Heading = headingObs;
                            }
                            // Example: if every state-square diagonal entry of the frame is zero,
                            // the sum is 0 and neither position nor velocity is published,
                            // although a heading may still be.
                            if (dStateSum > 0.0000001)
                            {
                                if (bDoPositionUpdate)
                                {
                                    // Depth aiding mode and position-aided flag describe the whole
                                    // batch. The tag carries the single-depth record if there is
                                    // one, otherwise the single-range record.
                                    gridObs.DepthAidingMode = m_DepthAidingMode;
                                    gridObs.PositionAided   = m_PositionAidedReferenceFrames.Contains(rfuid);
                                    if (m_SingleDepthObs != null)
                                    {
                                        gridObs.Tag = m_SingleDepthObs;
                                    }
                                    else if (m_SingleRangeObs != null)
                                    {
                                        gridObs.Tag = m_SingleRangeObs;
                                    }
                                    rfStates.PositionUpdated = true;
                                    rfStates.SetPosition(gridObs);
                                }
                                if (bDoVelocityUpdate)
                                {
                                    rfStates.VelocityUpdated = true;
                                    rfStates.SetVelocity(velObs);
                                    //Let everyone know a velocity has been updated
                                    velObs.FilterUID = m_ParentFilter.ID;
                                    VelocityUpdateEventArgs velArgs = new VelocityUpdateEventArgs(velObs);
                                    m_ParentFilter.FireVelocityUpdate(velArgs);
                                }
                                if (bDoPositionUpdate || bDoVelocityUpdate)
                                {
                                    // Called only when a position or velocity was written into
                                    // rfStates in this pass.
                                    rfStates.SwapReadWrite();
                                }
                            }

                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hook for derived classes, called with every position whose timestamp is valid; empty here.
    /// </summary>
    protected virtual void CacheGridObs(GridPositionObs gridObs)
    {

    }
    /// <summary>
    /// Builds a heading observation for rfuid from its scalar HEADING state. The heading type is
    /// the last type processed, or the geodesy mode if none. A NaN state gives a null observation
    /// and no update.
    /// </summary>
    protected void GetReferenceFrameHeadingState(ReferenceFrameUID rfuid, PCInstrumentTime instrTime, ref double dStateSum, out bool bDoHeadingUpdate, out HeadingObs headingObs, DoubleVector x, bool bDontPublishIfReseeding)
    {
        headingObs = new HeadingObs()
        {
            SourceUID = rfuid,
            ParentUID = rfuid,
            TimeStamp = instrTime
        };
        bDoHeadingUpdate = false;
        if ((int) m_OutputHeadingType == -1)
        {
            //None configured, default to geodesy setup
            headingObs.HeadingType = m_tracker.GeodesyManagerInterface.HeadingMode;
        }
        else
        {
            //Use last-seen obs type
            headingObs.HeadingType = m_OutputHeadingType;
        }
        headingObs.FilterUID = m_ParentFilter.ID;
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == rfuid)
            {
                if (state.TimeDependency == StateTimeDependency.SCALAR)
                {
                    if(bDontPublishIfReseeding && state.Status == StateInfo.STATETRACKINGSTATUS.RESEEDING)
                    {
                        continue;
                    }
                    if (state.Type == StateTypes.HEADING)
                    {

                        if (double.IsNaN(x[i]))
                        {
                            // The observation is nulled, and the caller never reads it because
                            // bDoHeadingUpdate is false.
                            headingObs = null;
                            bDoHeadingUpdate = false;
                        }
                        else
                        {
                            // The state is the negated heading in radians. Example: x = -π/2 gives
                            // HeadingMod2PI(π/2) = π/2, so 90.0 degrees is published.
                            headingObs.Heading = FilterBase.HeadingMod2PI(-1.0 * x[i]) * 180.0 / Math.PI;
                            headingObs.HeadingValid = true;
                            bDoHeadingUpdate = true;
                            dStateSum += m_StateSquare[i, i];
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Collects the frame's velocity states into one observation; each axis found sets its valid
    /// flag, sets the parent to the state's WRT frame and adds to the shared state sum.
    /// </summary>
    private void GetReferenceFrameVelocityState(ReferenceFrameUID rfuid, PCInstrumentTime instrTime, ref double dStateSum, out bool bDoVelocityUpdate, out VelocityObs velObs, DoubleVector x, bool bDontPublishIfReseeding)
    {
        velObs = new VelocityObs
        {
            SourceUID = rfuid,
            TimeStamp = instrTime
        };
        bDoVelocityUpdate = false;
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == rfuid)
            {
                if (state.TimeDependency == StateTimeDependency.VELOCITY)
                {
                    if(bDontPublishIfReseeding && state.Status == StateInfo.STATETRACKINGSTATUS.RESEEDING)
                    {
                        continue;
                    }
                    if (state.Type == StateTypes.EASTING)
                    {
                        velObs.X = x[i];
                        velObs.XValid = true;
                        velObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoVelocityUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                    if (state.Type == StateTypes.NORTHING)
                    {
                        velObs.Y = x[i];
                        velObs.YValid = true;
                        velObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoVelocityUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                    if (state.Type == StateTypes.HEIGHT)
                    {
                        velObs.Z = x[i];
                        velObs.ZValid = true;
                        velObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoVelocityUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                }
            }
        }
    }
    /// <summary>
    /// Base version predicts nothing; derived filters override it.
    /// </summary>
    public virtual IGridPositionObs PredictPosition(PCInstrumentTime qpcPredictionTime, ReferenceFrameUID rfuid, ReferenceFrameUID wrtRefFrameUID)
    {
        return null;
    }
    /// <summary>
    /// Collects the frame's scalar position states into one grid observation. Horizontal SD
    /// combines the easting and northing variances, and vertical SD comes from the height variance.
    /// </summary>
    protected void GetReferenceFrameGridPositionState(ReferenceFrameUID rfuid, PCInstrumentTime instrTime, ref double dStateSum, out bool bDoPositionUpdate, out GridPositionObs gridObs, DoubleVector x, DoubleMatrix P, bool bIfReseedingSupressPublish)
    {
        gridObs = new GridPositionObs
        {
            SourceUID = rfuid,
            HorizontalPositionSD = 0,
            VerticalPositionSD = 0,
            TimeStamp = instrTime
        };
        bDoPositionUpdate = false;
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == rfuid)
            {
                if (state.TimeDependency == StateTimeDependency.SCALAR)
                {
                    if(bIfReseedingSupressPublish && state.Status == StateInfo.STATETRACKINGSTATUS.RESEEDING)
                    {
                        continue;
                    }

                    if (state.Type == StateTypes.EASTING)
                    {
                        gridObs.X = x[i];
                        gridObs.XValid = true;
                        // Easting and northing each fold their variance into the running SD as
                        // sqrt(|P| + SD²). Example: P_ee = 4 and P_nn = 9 give sqrt(4) = 2, then
                        // sqrt(9 + 4) ≈ 3.61 m.
                        gridObs.HorizontalPositionSD = Math.Sqrt(Math.Abs(P[i, i]) + Math.Pow(gridObs.HorizontalPositionSD, 2));
                        gridObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoPositionUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                    else if (state.Type == StateTypes.NORTHING)
                    {
                        gridObs.Y = x[i];
                        gridObs.YValid = true;
                        gridObs.HorizontalPositionSD = Math.Sqrt(Math.Abs(P[i, i]) + Math.Pow(gridObs.HorizontalPositionSD, 2));
                        gridObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoPositionUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                    else if (state.Type == StateTypes.HEIGHT)
                    {
                        gridObs.Z = x[i];
                        gridObs.ZValid = true;
                        gridObs.VerticalPositionSD = Math.Sqrt(Math.Abs(P[i, i]));
                        gridObs.ParentUID = m_StateInfo[i].WRTReferenceFrameUID;
                        bDoPositionUpdate = true;
                        dStateSum += m_StateSquare[i, i];
                    }
                }
            }
        }
        // Example: P_ee = P_nn = 600000 gives SD ≈ 1095 m, so the horizontal axes are marked
        // invalid and no position is published; the height value stays in the observation.
        if (gridObs.HorizontalPositionSD > 1000)
        {
            gridObs.XValid = false;
            gridObs.YValid = false;
            bDoPositionUpdate = false;
        }
    }
    /// <summary>
    /// Returns the latest published position and velocity of each frame in this filter. A frame
    /// with neither is left out, and a frame with only one of them gets an entry with the other
    /// null.
    /// </summary>
    internal Dictionary<ReferenceFrameUID, PosVel> GetPosVels(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> LatestStates)
    {
        Dictionary<ReferenceFrameUID, PosVel> PrimaryPosVels = new Dictionary<ReferenceFrameUID, PosVel>();
        foreach (var rfuid in m_ReferenceFramesPresent.Keys)
        {
            if (LatestStates.TryGetValue(rfuid, out ReferenceFrameStates rfStates))
            {
                IVelocityObs velObs = rfStates.GetVelocity();
                IGridPositionObs gridObs = rfStates.GetPosition();
                if (velObs == null && gridObs == null)
                {
                    continue;
                }
                PrimaryPosVels.Add(rfuid, new PosVel(gridObs, velObs));
            }
        }
        return PrimaryPosVels;
    }
    /// <summary>
    /// Degrees to the negated-radian form used by heading states. Example: 90° becomes -π/2 ≈
    /// -1.5708.
    /// </summary>
    private static double HeadingToStateRadians(double heading)
    {
        return -1.0 * heading * Math.PI / 180.0;
    }
    /// <summary>
    /// The state vector is cloned so subscribers get a snapshot, but the state list is passed as
    /// the live list.
    /// </summary>
    protected void FireFilterStateChangeEvent(int nFilterId, bool bOK)
    {
        if (m_FilterStatesChange_Fire.SubscriberCount > 0)
        {
            DoubleVector cX = m_x.Clone();
            FilterXUpdateEventArgs evArgs = new FilterXUpdateEventArgs(m_StateInfo, cX, nFilterId, bOK);
            m_FilterStatesChange_Fire.Fire(this, evArgs);
        }
    }
    /// <summary>
    /// Discards the batch (equations, buffered observations, single-device records, aiding flags
    /// and counts) but leaves states and covariance untouched.
    /// </summary>
    internal virtual void ResetFilter(ITimeConverter timeConverter)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            ResizeObservationEquationArray(ref m_ObservationEquations, 0);
            m_SingleRangeObs = null;
            m_SingleDepthObs = null;
            m_DepthAidingMode = DepthAidingModes.None;
            m_PositionAidedReferenceFrames.Clear();
            m_nRangeObsCount = 0;
            m_nDepthObsCount = 0;
            m_FilterGridPositions.Clear();
            m_FilterRanges.Clear();
            m_FilterHeading.Clear();
            m_FilterDepth.Clear();
        }
    }
    /// <summary>
    /// After an update the processed batch is stale: its equations and buffered observations are
    /// dropped so the next cycle starts from new data.
    /// </summary>
    internal virtual void RemoveStalePositions(ITimeConverter timeConverter)
    {
        ResetFilter(timeConverter);
    }
    /// <summary>
    /// Array.Resize allocates a new array and copies the kept elements, so the caller's reference
    /// is replaced.
    /// </summary>
    protected static void ResizeObservationEquationArray(ref ObservationEquation[] original, int rows)
    {
        Array.Resize(ref original, rows);
    }
    /// <summary>
    /// Buffers the newest depth per frame. An observation with the same timestamp as the stored one
    /// is ignored.
    /// </summary>
    internal void AddDepthObservation(IDepthObs depth, ReferenceFrameUID ThisFilter)
    {
        FilterDepthObs existing = null;
        m_FilterDepth.TryGetValue(ThisFilter, out existing);
        //If there is no existing, or we are newer, add us
        if (existing == null || existing.DepthObs.TimeStamp < depth.TimeStamp)
        {
            m_FilterDepth[ThisFilter] = new FilterDepthObs(depth, ThisFilter);
        }
        //Otherwise, ignore
    }
    /// <summary>
    /// Builds one POSITION_Z equation from a depth observation against the frame's scalar HEIGHT
    /// state. Nothing is added when the source frame, its transformation to referenceFrameUID, a
    /// valid timestamp or a HEIGHT state is missing.
    /// </summary>
    internal void AddDepthObservationToFilter(IDepthObs depthObs, ReferenceFrameUID referenceFrameUID, bool bInserted, ITimeConverter timeConverter)
    {
        if (depthObs == null)
        {
            return;
        }
        // The source UID is read as a reference frame here and as a device UID below.
        ReferenceFrameUID refUID = depthObs.SourceUID as ReferenceFrameUID;
        IReferenceFrame refFrame = m_IReferenceFrameManager.GetReferenceFrame(refUID);
        if (refFrame == null)
        {
            return;
        }
        string refName = refFrame.GetName();
        TransformationHomogeneous transform = default;
        if (!m_IReferenceFrameManager.GetTransformation(refUID, referenceFrameUID, out transform))
        {
            return;
        }
        double depth = depthObs.Depth;
        //Add the offset of the depth source from its top level parent
        DeviceUID depthObsSource_vehicleMechanism = depthObs.SourceUID as DeviceUID;
        var topLevelDepthSource = m_IReferenceFrameManager.GetTopLevelParent(depthObsSource_vehicleMechanism);
        TransformationHomogeneous depthObsSourceToProjector = default;
        if (m_IReferenceFrameManager.GetTransformation(depthObsSource_vehicleMechanism, topLevelDepthSource, out depthObsSourceToProjector))
        {
            IPositionXYZ bs2projector = depthObsSourceToProjector.GetXYZOffset();
            if (bs2projector.ZValid)
            {
                // The depth source's vertical offset from its top-level parent is added here. This
                // adjusted depth feeds only m_SingleDepthObs; the equation below is built from
                // depthObs.Depth.
                depth += bs2projector.Z;
            }
        }

        if (m_sName != "FullDoubleFilter")
        {
            //Single filter should not use this for reliable aiding
            if (m_nDepthObsCount == 0)
            {
                // The first depth of the batch seeds the single-depth record.
                m_SingleDepthObs = new SingleDepthObs(depth, depthObs.TimeStamp, depthObsSource_vehicleMechanism);
            }
            else if (m_SingleDepthObs != null)
            //As long as its the same, keep replacing it
            {
                // A newer depth from the same device replaces the record, while a depth from any
                // other device clears it, and it stays null for the rest of the batch.
                if (m_SingleDepthObs.DeviceUID == depthObs.SourceUID)
                {
                    if (depthObs.TimeStamp > m_SingleDepthObs.ValidityTime)
                    {
                        m_SingleDepthObs = new SingleDepthObs(depth, depthObs.TimeStamp, depthObsSource_vehicleMechanism);
                    }
                }
                else
                {
                    m_SingleDepthObs = null;
                }
            }
        }
        m_nDepthObsCount++;

        // Only the vertical offset of the transformation is used, stored under dz.
        double fDx0f = 0, fDy0f = 0, fDz0f = 0;
        transform.GetXYZOffset(out fDx0f, out fDy0f, out fDz0f);
        var stateInfoLookup = new Dictionary<SymbolIndex, StateInfo>();
        // Symbols z0, z2, vz0 and vz2 are all bound to this frame's height states, so whichever
        // the POSITION_Z template uses resolves to the same frame.
        stateInfoLookup.Add(SymbolIndex.z0, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.z2, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.vz0, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.vz2, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));
        
        var constants = new ConstantsDictionary();
        constants.Add((int)SymbolIndex.dz, (Node)fDz0f);

        PCInstrumentTime depthObs_Timestamp = timeConverter.ConvertToPCInstrumentTime(depthObs.TimeStamp);
        if (!depthObs_Timestamp.IsValid)
        {
            return;
        }
        // Age of the observation relative to the batch time. Example: batch at 12.5 s and depth at
        // 12.0 s give 0.5.
        constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - depthObs_Timestamp).TotalSeconds);

        AssociationUID assoc = new AssociationUID();
        // Only the first scalar HEIGHT state of the frame is used, and the method returns after
        // adding its single equation.
        foreach (var s in m_StateInfo)
        {
            if (s.referenceFrameUID != referenceFrameUID)
            {
                continue;
            }
            if (s.Type == StateTypes.HEIGHT)
            {
                if (s.TimeDependency == StateTimeDependency.SCALAR)
                {
                    
                    double correctionValue = double.NaN;
                    if (s.WRTReferenceFrameUID is WorldReferenceFrameUID)
                    {
                        // A world-referred height is minus the depth. For a height relative to a
                        // parent the parent's predicted height is subtracted. Example: depth 150 m
                        // with parent predicted at -20 m gives -150 - (-20) = -130.
                        correctionValue = -depthObs.Depth;
                    }
                    else
                    {
                        var predictedParentHeight = m_ParentFilter.PredictHeight(s.WRTReferenceFrameUID);
                        if (double.IsNaN(predictedParentHeight))
                        {
                            correctionValue = -depthObs.Depth;
                        }
                        else
                        {
                            correctionValue = -depthObs.Depth - predictedParentHeight;
                        }
                    }

                    //If correctionValue is not a number, don't process this, otherwise we can end up with a filter full of NaNs, which is unrecoverable.
                    if (double.IsNaN(correctionValue))
                    {
                        // Leaves the loop without adding an equation.
                        break;
                    }

                    var obsEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.POSITION_Z);
                    // bInserted becomes the rejectable flag: buffered depths from
                    // ProcessObservations can be rejected, manual depths cannot.
                    AddGenericObservation(stateInfoLookup, correctionValue, depthObs.SD, ObsType.Depth, obsEqn, constants, assoc, refName + "/Depth", depthObs, default, bInserted);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Converts the buffered batch into equations. The batch time is fixed first because every
    /// equation's age constant depends on it, and then equations are added for positions, ranges,
    /// headings, depths and finally manual depths and headings.
    /// </summary>
    internal void ProcessObservations(ITimeConverter timeConverter)
    {
        PCInstrumentTime latestPositionObsTime = PCInstrumentTime.MinValue;
        PCInstrumentTime latestVelocityObsTime = PCInstrumentTime.MinValue;
        PCInstrumentTime latestOtherObsTime    = PCInstrumentTime.MinValue;
        foreach (var filterGridPosObs in m_FilterGridPositions)
        {
            // Grid position and range timestamps go into separate maxima, and heading and depth
            // share a third.
            ProcessTimestamp(filterGridPosObs.GridPositionObs, timeConverter, ref latestVelocityObsTime);
        }
        foreach (var filterRangeObs in m_FilterRanges)
        {
            ProcessTimestamp(filterRangeObs.RangeObs, timeConverter, ref latestPositionObsTime);
        }
        foreach (var filterHeadingObs in m_FilterHeading)
        {
            ProcessTimestamp(filterHeadingObs.Value.HeadingObs, timeConverter, ref latestOtherObsTime);
        }
        foreach (var kvp in m_FilterDepth)
        {
            ProcessTimestamp(kvp.Value.DepthObs, timeConverter, ref latestOtherObsTime);
        }

        // The latest range time wins, then the latest grid position time, then heading/depth.
        // Example: ranges at 10.2 s and a grid position at 10.9 s give 10.2 s. With no valid
        // timestamps the previous batch time stays.
        if (latestPositionObsTime != PCInstrumentTime.MinValue)
        {
            m_LatestObsTime = latestPositionObsTime;
        }
        else if(latestVelocityObsTime != PCInstrumentTime.MinValue)
        {
            m_LatestObsTime = latestVelocityObsTime;
        }
        else if (latestOtherObsTime != PCInstrumentTime.MinValue)
        {
            m_LatestObsTime = latestOtherObsTime;
        }

        foreach (var filterGridPosObs in m_FilterGridPositions)
        {
            AddGridPositionObservationToFilter(filterGridPosObs.GridPositionObs, filterGridPosObs.ReferenceFrameUID, filterGridPosObs.PitchRollObs, filterGridPosObs.HeadingObs, timeConverter);
            var refUID = filterGridPosObs.GridPositionObs.SourceUID as ReferenceFrameUID;
            ReferenceFrameUID tlpUID = m_IReferenceFrameManager.GetTopLevelParent(refUID);
            if (tlpUID != null)
            { 
                // The top-level parent, not the observed frame itself, is marked as position
                // aided.
                m_PositionAidedReferenceFrames.Add(tlpUID);
            }
        }
        foreach (var filterRangeObs in m_FilterRanges)
        {
            AddRangeObservationToFilter(filterRangeObs.RangeObs, filterRangeObs.ReferenceFrameUID, filterRangeObs.TrackerRangeObservation, timeConverter);
        }
        foreach (var filterHeadingObs in m_FilterHeading)
        {
            AddHeadingObservationToFilter(filterHeadingObs.Value.HeadingObs, filterHeadingObs.Value.ReferenceFrameUID, true, timeConverter);
        }
        foreach (var kvp in m_FilterDepth)
        {
            AddDepthObservationToFilter(kvp.Value.DepthObs, kvp.Value.ReferenceFrameUID, true, timeConverter);
            // VehicleDepth is OR-ed once for each buffered depth, whether or not an equation
            // resulted.
            m_DepthAidingMode |= DepthAidingModes.Measurement;
        }
        //NB: This allows the manual depth/heading to continually suppress any actual observations
        //Manual observations may appear out of sync with the messaging, resulting in different bSelectedAsBetter values
        foreach (var kvp in m_ReferenceFramesPresent)
        {
            ReferenceFrameUID refUID = kvp.Key;
            var refFrame = m_IReferenceFrameManager.GetReferenceFrame(refUID);
            if (refFrame == null)
            {
                continue;
            }

            // A NaN manual value means none is set. Manual values are stamped with the batch time
            // and given the nominal SDs from settings.
            double thisDepth = refFrame.GetManualDepth();
            if (!double.IsNaN(thisDepth))
            {
                IDepthObs depthObs = new DepthObs()
                {
                    Depth = thisDepth,
                    ParentUID = refUID,
                    SourceUID = refUID,
                    SD = m_fltObsNominalSDMetres,
                    TimeStamp = m_LatestObsTime
                };
                AddDepthObservationToFilter(depthObs, refUID, false, timeConverter);
                m_DepthAidingMode |= DepthAidingModes.Manual;
            }

            double thisHeading = refFrame.GetManualHeading();
            if (!double.IsNaN(thisHeading))
            {
                IHeadingObs manualHeading = new HeadingObs()
                {
                    Heading = thisHeading,
                    ParentUID = refUID,
                    SourceUID = refUID,
                    HeadingSD = m_fltObsNominalSDDegrees,
                    HeadingType = HeadingType.True,
                    TimeStamp = m_LatestObsTime
                };
                // Manual headings are taken as geographical true and converted to the geodesy
                // heading mode before use.
                manualHeading = m_tracker.ObservationManagerInterface.ConvertHeading(manualHeading, m_tracker.GeodesyManagerInterface.HeadingMode);
                AddHeadingObservationToFilter(manualHeading, refUID, false, timeConverter);
            }
        }
    }
    /// <summary>
    /// Buffering overload: queues the observation for ProcessObservations without building
    /// anything.
    /// </summary>
    internal void AddGridPositionObservationToFilter(IGridPositionObs gridPositionObs, ReferenceFrameUID ThisFilter, IPitchRollObs pitchRollObs, IHeadingObs headingObs)
    {
        m_FilterGridPositions.Add(new FilterGridPositionObs(gridPositionObs, ThisFilter, pitchRollObs, headingObs));
    }
    /// <summary>
    /// Builds easting and northing equations (and height for subsea vehicles) from a grid position,
    /// using the lever arm from the observed device to referenceFrameUID rotated by pitch and roll.
    /// </summary>
    internal virtual void AddGridPositionObservationToFilter(IGridPositionObs gridPositionObs, ReferenceFrameUID referenceFrameUID, IPitchRollObs pitchRollObs, IHeadingObs headingObs, ITimeConverter timeConverter)
    {
        // The source must resolve to a known frame with a transformation to referenceFrameUID;
        // otherwise the observation is dropped.
        ReferenceFrameUID refUID = gridPositionObs.SourceUID as DeviceUID;
        IReferenceFrame refFrame = m_IReferenceFrameManager.GetReferenceFrame(refUID);
        if (refFrame == null)
        {
            return;
        }
        string refName = refFrame.GetName();

        TransformationHomogeneous transform = default;
        if (!m_IReferenceFrameManager.GetTransformation(refUID, referenceFrameUID, out transform))
        {
            return;
        }

        if (pitchRollObs != null)
        {
            // A rotation from pitch and roll with zero heading is applied to the lever arm, so the
            // horizontal offset is levelled before heading is applied by the equation.
            TransformationHomogeneous cbn = TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(pitchRollObs.Pitch, pitchRollObs.Roll, 0);
            using (m_tracker.NMathRWLock.EnterRead())
            {
                transform = TransformationHomogeneous.Product(cbn, transform);
            }
        }
        double fDx0f = 0, fDy0f = 0, fDz0f = 0;
        transform.GetXYZOffset(out fDx0f, out fDy0f, out fDz0f);

        // Symbols with suffixes 0 and 2 are both bound to this frame's states, so templates
        // written with either suffix resolve here.
        var stateInfoLookup = new Dictionary<SymbolIndex, StateInfo>();
        stateInfoLookup.Add(SymbolIndex.e0, new StateInfo(referenceFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.n0, new StateInfo(referenceFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.z0, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.h0, new StateInfo(referenceFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.e2, new StateInfo(referenceFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.n2, new StateInfo(referenceFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.z2, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.h2, new StateInfo(referenceFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
        stateInfoLookup.Add(SymbolIndex.ve0, new StateInfo(referenceFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.vn0, new StateInfo(referenceFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.vz0, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.ve2, new StateInfo(referenceFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.vn2, new StateInfo(referenceFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY));
        stateInfoLookup.Add(SymbolIndex.vz2, new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));

        var constants = new ConstantsDictionary();


        // The horizontal lever arm goes to dx and dy only when the frame's heading is
        // estimated. Otherwise dx, dy and h0 are set to zero.
        if (m_StateInfo.Contains(new StateInfo(referenceFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR)))
        {
            constants.Add((int)SymbolIndex.dx, (Node)fDx0f);
            constants.Add((int)SymbolIndex.dy, (Node)fDy0f);
        }
        else
        {
            //If heading not in the function, just make them a straight offset
            constants.Add((int)SymbolIndex.dx, (Node)0.0);
            constants.Add((int)SymbolIndex.dy, (Node)0.0);
            constants.Add((int)SymbolIndex.h0, (Node)0.0);
        }

        //Only for vehicles that are not surface vessels
        if (referenceFrameUID is VehicleReferenceFrameUID and not SurfaceVesselReferenceFrameUID)
        {
            // The vertical lever arm (dz) is supplied only for vehicles that are not surface
            // vessels, matching the height equation below.
            constants.Add((int)SymbolIndex.dz, (Node)fDz0f);
        }

        PCInstrumentTime gridObs_Timestamp = timeConverter.ConvertToPCInstrumentTime(gridPositionObs.TimeStamp);
        if (!gridObs_Timestamp.IsValid)
        {
            return;
        }
        constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - gridObs_Timestamp).TotalSeconds);

        // One association UID is shared by the easting, northing and height equations of this
        // observation.
        AssociationUID assoc = new AssociationUID();
        if (m_StateInfo.Contains(new StateInfo(referenceFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR)))
        {
            var obsEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.POSITION_E);
            // Each axis gets an equation only when the matching scalar state exists, and grid
            // equations are always rejectable.
            AddGenericObservation(stateInfoLookup, gridPositionObs.X, gridPositionObs.HorizontalPositionSD, ObsType.Eastings, obsEqn, constants, assoc, refName + "/Easting", gridPositionObs, default, true);
            
        }
        if (m_StateInfo.Contains(new StateInfo(referenceFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR)))
        {
            var obsEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.POSITION_N);
            AddGenericObservation(stateInfoLookup, gridPositionObs.Y, gridPositionObs.HorizontalPositionSD, ObsType.Northings, obsEqn, constants, assoc, refName + "/Northing", gridPositionObs, default, true);
        }
        
        //Height state should be vertical position
        if (referenceFrameUID is VehicleReferenceFrameUID and not SurfaceVesselReferenceFrameUID)
        {
            // For surface vessels and non-vehicle frames no height equation is added, even when a
            // height state exists.
            if (m_StateInfo.Contains(new StateInfo(referenceFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR)))
            {
                var obsEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.POSITION_Z);
                AddGenericObservation(stateInfoLookup, gridPositionObs.Z, gridPositionObs.VerticalPositionSD, ObsType.Depth, obsEqn, constants, assoc, refName + "/Height", gridPositionObs, default, true);
            }
        }
    }
    /// <summary>
    /// Buffering overload. A stored heading is replaced when none exists, when the new one is
    /// visible to this filter and the stored one is not, or when it is newer with the same
    /// visibility. Example: stored visible at 5 s, new non-visible at 9 s is ignored.
    /// </summary>
    internal void AddHeadingObservationToFilter(IHeadingObs headingObs, ReferenceFrameUID ThisFilter, bool bVisibleToThisFilter)
    {
        FilterHeadingObs existing = null;
        bool exists = m_FilterHeading.TryGetValue(ThisFilter, out existing);
        //If there is no existing, or we are a higher priority, add us
        if (existing == null || (bVisibleToThisFilter && !existing.ThisFilter) || (existing.HeadingObs.TimeStamp < headingObs.TimeStamp && bVisibleToThisFilter == existing.ThisFilter))
        {
            m_FilterHeading[ThisFilter] = new FilterHeadingObs(headingObs, ThisFilter, bVisibleToThisFilter);
        }
        //Otherwise, ignore
    }
    /// <summary>
    /// Builds one HEADING equation from a heading observation for the frame's scalar heading state,
    /// rejectable according to that frame's CanRejectHeading.
    /// </summary>
    internal virtual void AddHeadingObservationToFilter(IHeadingObs headingObs, ReferenceFrameUID referenceFrameUID, bool bInserted, ITimeConverter timeConverter)
    {
        ReferenceFrameUID refUID = headingObs.SourceUID as ReferenceFrameUID;
        IReferenceFrame refFrame = m_IReferenceFrameManager.GetReferenceFrame(refUID);
        if (refFrame == null)
        {
            return;
        }
        string refName = refFrame.GetName();

        TransformationHomogeneous transform = default;
        if (!m_IReferenceFrameManager.GetTransformation(refUID, referenceFrameUID, out transform))
        {
            return;
        }
 
        var stateInfoLookup = new Dictionary<SymbolIndex, StateInfo>();
        stateInfoLookup.Add(SymbolIndex.h2, new StateInfo(referenceFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));

        // The heading type is recorded from every heading reaching this point, even one that adds
        // no equation, and publishing uses the last one.
        m_OutputHeadingType = headingObs.HeadingType;

        if (m_StateInfo.Contains(new StateInfo(referenceFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR)))
        {
            // Heading is rejectable unless the frame's parameters say otherwise.
            bool bCanReject = true;
            if (m_ReferenceFramesPresent.TryGetValue(referenceFrameUID, out ReferenceFrameParameters rfParams))
            {
                if (rfParams != null)
                {
                    bCanReject = rfParams.CanRejectHeading;
                }
            }
            if (headingObs != null && headingObs.HeadingValid)
            {                   
                ConstantsDictionary constants = new ConstantsDictionary();
                var obsEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.HEADING);
                AssociationUID assoc = new AssociationUID();
                // Heading and its SD become radians. Example: 30° with SD 0.1° becomes -0.5236 rad
                // with SD ≈ 0.001745 rad.
                AddGenericObservation(stateInfoLookup, HeadingToStateRadians(headingObs.Heading), headingObs.HeadingSD * Math.PI / 180.0, ObsType.Heading, obsEqn, constants, assoc, refName + "/Heading", headingObs, default, bCanReject);
            }
                
        }
    }

    /// <summary>
    /// Raises latestObsTime to this item's converted time. Invalid original or converted timestamps
    /// are skipped.
    /// </summary>
    internal void ProcessTimestamp(IDataItem dataItem, ITimeConverter timeConverter, ref PCInstrumentTime latestObsTime)
    {
        if (dataItem.TimeStamp.IsValid)
        {
            PCInstrumentTime timestamp = timeConverter.ConvertToPCInstrumentTime(dataItem.TimeStamp);
            if (timestamp.IsValid)
            {
                if (timestamp > latestObsTime)
                {
                    latestObsTime = timestamp;
                }
            }
        }
    }

    /// <summary>
    /// True when some state of either frame is referred to the other, in either direction.
    /// </summary>
    internal bool AreReferenceFramesRelated(ReferenceFrameUID referenceFrameA, ReferenceFrameUID referenceFrameB)
    {
        bool bRelated = false;
        foreach (StateInfo state in m_StateInfo)
        {
            if (state.referenceFrameUID == referenceFrameA && state.WRTReferenceFrameUID == referenceFrameB)
            {
                bRelated = true;
                break;
            }
            if (state.referenceFrameUID == referenceFrameB && state.WRTReferenceFrameUID == referenceFrameA)
            {
                bRelated = true;
                break;
            }
        }
        return bRelated;
    }

    /// <summary>
    /// Buffering overload: queues the range for ProcessObservations.
    /// </summary>
    internal void AddRangeObservationToFilter(IRangeObs rangeObs, ReferenceFrameUID ThisFilter, TrackerRangeObservation trackerRangeObs)
    {
        m_FilterRanges.Add(new FilterRangeObs(rangeObs, ThisFilter, trackerRangeObs));
    }
    /// <summary>
    /// Routes by node count: three nodes take the three-node model and two nodes the two-node
    /// model, and any other count is ignored.
    /// </summary>
    internal virtual void AddRangeObservationToFilter(IRangeObs rangeObs, ReferenceFrameUID referenceFrameUID, TrackerRangeObservation trackerRangeObs, ITimeConverter timeConverter)
    {
        if (rangeObs.Nodes.Count == 3)
        {
            AddThreeNodeRangeObservationToFilter(rangeObs, referenceFrameUID, trackerRangeObs, timeConverter);
            return;
        }
        if (rangeObs.Nodes.Count == 2)
        {
            AddTwoNodeRangeObservationToFilter(rangeObs, referenceFrameUID, trackerRangeObs, timeConverter);
        }
    }
    /// <summary>
    /// Builds a two-way range equation and, where available, beacon-vector or USBL direction
    /// equations for a three-node observation. Node 0 provides the transmit side, node 1 the
    /// turnaround side with calibratable offsets, and node 2 the receive side.
    /// </summary>
    private void AddThreeNodeRangeObservationToFilter(IRangeObs rangeObs, ReferenceFrameUID referenceFrameUID, TrackerRangeObservation trackerRangeObs, ITimeConverter timeConverter)
    {
        double dx = 0, dy = 0, dz = 0;
        TransformationHomogeneous nodeTransform = default;
        PCInstrumentTime obsTime = timeConverter.ConvertToPCInstrumentTime(rangeObs.TimeStamp);
        if (!obsTime.IsValid)
        {
            return;
        }
        IFilterManager filterManager = m_tracker.FilterManagerInterface;
        ReferenceFrameUID[] nodeUIDs = new ReferenceFrameUID[3];
        double[,] offsetX = new double[3, 2];
        double[,] offsetY = new double[3, 2];
        double[,] offsetZ = new double[3, 2];
        bool[] headingInFilter = new bool[3];
        IHeadingObs[] headings = new IHeadingObs[3];
        ReferenceFrameUID[] topNodes = new ReferenceFrameUID[3];
        string sNodeNames = "";
        // For each node, gathers its name, top-level parent, heading, and transmit and receive
        // lever arms to the top-level parent.
        for (int node = 0; node < 3; node++)
        {
            nodeUIDs[node] = rangeObs.Nodes[node].NodeID;
            IReferenceFrame nodeFrame = m_IReferenceFrameManager.GetReferenceFrame(nodeUIDs[node]);
            string sNodeName = "Unknown";
            if (nodeFrame != null)
            {
                sNodeName = nodeFrame.GetName();
            }
            sNodeNames = sNodeNames + "," + sNodeName.Replace(",", "_");
            ReferenceFrameUID topLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]);
            topNodes[node] = topLevel;
            // Node 0 uses its transmit heading and node 2 its receive heading, while node 1 always
            // asks for a prediction.
            if (node == 0)
            {
                headings[node] = trackerRangeObs.Nodes[node].TxHeadingObs;
            }
            else if (node == 2)
            {
                headings[node] = trackerRangeObs.Nodes[node].RxHeadingObs;
            }
            //No heading with the observation, so ask for a prediction
            if (headings[node] == null || !headings[node].HeadingValid)
            {
                // The prediction request names the node's top-level parent at the observation
                // time; a null or non-HeadingObs result leaves the heading missing.
                HeadingObs predictRequest = new HeadingObs
                {
                    SourceUID = topLevel,
                    TimeStamp = rangeObs.TimeStamp
                };
                headings[node] = filterManager.Predict(predictRequest) as HeadingObs;
            }
            // Nodes whose top-level heading is a state here get it from the state vector; the
            // others get a fixed constant below.
            headingInFilter[node] = m_StateInfo.Contains(new StateInfo(topLevel, StateTypes.HEADING, StateTimeDependency.SCALAR));
            if (!m_IReferenceFrameManager.GetTransformation(nodeUIDs[node], m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]), out nodeTransform))
            {
                // A missing transformation for any node drops the whole observation, including
                // direction equations.
                return;
            }
            //Transmit offsets
            TransformationHomogeneous rotated = nodeTransform;
            if (trackerRangeObs.Nodes[node].TxPitchRollObs != null)
            {
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    rotated = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerRangeObs.Nodes[node].TxPitchRollObs.Pitch, trackerRangeObs.Nodes[node].TxPitchRollObs.Roll, 0), nodeTransform);
                }
            }
            // Column 0 holds the transmit lever arm, rotated by the transmit pitch/roll when
            // present. Column 1 holds the receive lever arm, rotated by the receive pitch/roll.
            rotated.GetXYZOffset(out dx, out dy, out dz);
            offsetX[node, 0] = dx;
            offsetY[node, 0] = dy;
            offsetZ[node, 0] = dz;
            //Receive offsets
            rotated = nodeTransform;
            if (trackerRangeObs.Nodes[node].RxPitchRollObs != null)
            {
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    rotated = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerRangeObs.Nodes[node].RxPitchRollObs.Pitch, trackerRangeObs.Nodes[node].RxPitchRollObs.Roll, 0), nodeTransform);
                }
            }
            rotated.GetXYZOffset(out dx, out dy, out dz);
            offsetX[node, 1] = dx;
            offsetY[node, 1] = dy;
            offsetZ[node, 1] = dz;
        }
        // Builds a label such as "[Tx,Bcn,Rx]"; commas inside names become underscores so the list
        // stays readable.
        sNodeNames = "[" + sNodeNames.Substring(1) + "]";

        // Each node's symbols are bound to its top-level parent's position, heading and velocity
        // states.
        var stateInfoLookup = new Dictionary<SymbolIndex, StateInfo>();
        ReferenceFrameUID nodeTopLevel;
        for (int node = 0; node < 3; node++)
        {
            nodeTopLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]);
            stateInfoLookup.Add(SymbolIndexer.e(node), new StateInfo(nodeTopLevel, StateTypes.EASTING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.n(node), new StateInfo(nodeTopLevel, StateTypes.NORTHING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.z(node), new StateInfo(nodeTopLevel, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.h(node), new StateInfo(nodeTopLevel, StateTypes.HEADING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.ve(node), new StateInfo(nodeTopLevel, StateTypes.EASTING, StateTimeDependency.VELOCITY));
            stateInfoLookup.Add(SymbolIndexer.vn(node), new StateInfo(nodeTopLevel, StateTypes.NORTHING, StateTimeDependency.VELOCITY));
            stateInfoLookup.Add(SymbolIndexer.vz(node), new StateInfo(nodeTopLevel, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));
        }
        nodeTopLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[1]);
        // Offset symbols are bound to node 1's top-level parent and also carry node 1's own UID,
        // so a state with these keys lets the range calibrate node 1's position.
        stateInfoLookup.Add(SymbolIndex.dx1c, new StateInfo(nodeTopLevel, StateTypes.X_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[1]));
        stateInfoLookup.Add(SymbolIndex.dy1c, new StateInfo(nodeTopLevel, StateTypes.Y_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[1]));
        stateInfoLookup.Add(SymbolIndex.dz1c, new StateInfo(nodeTopLevel, StateTypes.Z_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[1]));

        // Outward and return times are each half of travel time minus turnaround, in 100 ns ticks.
        // Example: Range_s 2.010 s and TotalTat_s 0.010 s give 1.0 s each way.
        TimeSpan outwardTime = new TimeSpan((long)((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 2.0 * 1e7));
        TimeSpan returnTime = outwardTime;

        // The range equation needs a valid, unrejected travel time longer than the turnaround
        // time; the direction equations below are built either way.
        if (rangeObs.TravelTimeValid && !trackerRangeObs.RejectRange)
        {
            if (trackerRangeObs.Range_s > trackerRangeObs.TotalTat_s)
            {
                ConstantsDictionary constants = new ConstantsDictionary();
                // Lever arms go in sets of keys: node 0 transmit (dx0t–dz0t), node 1 receive (dx1r–dz1r),
                // node 1 transmit (dx1t–dz1t) and node 2 receive (dx2r–dz2r). Sound velocities of nodes 1
                // and 2 are stored under sv1 and sv2.
                constants.Add((int)SymbolIndex.dx0t, (Node)offsetX[0, 0]);
                constants.Add((int)SymbolIndex.dy0t, (Node)offsetY[0, 0]);
                constants.Add((int)SymbolIndex.dz0t, (Node)offsetZ[0, 0]);
                constants.Add((int)SymbolIndex.dx1r, (Node)offsetX[1, 1]);
                constants.Add((int)SymbolIndex.dy1r, (Node)offsetY[1, 1]);
                constants.Add((int)SymbolIndex.dz1r, (Node)offsetZ[1, 1]);
                constants.Add((int)SymbolIndex.dx1t, (Node)offsetX[1, 0]);
                constants.Add((int)SymbolIndex.dy1t, (Node)offsetY[1, 0]);
                constants.Add((int)SymbolIndex.dz1t, (Node)offsetZ[1, 0]);
                constants.Add((int)SymbolIndex.dx2r, (Node)offsetX[2, 1]);
                constants.Add((int)SymbolIndex.dy2r, (Node)offsetY[2, 1]);
                constants.Add((int)SymbolIndex.dz2r, (Node)offsetZ[2, 1]);
                constants.Add((int)SymbolIndex.sv1, (Node)trackerRangeObs.Nodes[1].SV);
                constants.Add((int)SymbolIndex.sv2, (Node)trackerRangeObs.Nodes[2].SV);
                constants.Add((int)SymbolIndex.tat, (Node)trackerRangeObs.TotalTat_s);
                constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - obsTime).TotalSeconds);
                constants.Add((int)SymbolIndex.dt1, (Node)outwardTime.TotalSeconds);
                constants.Add((int)SymbolIndex.dt2, (Node)returnTime.TotalSeconds);
                //Headings not estimated by this filter are fixed
                for (int node = 0; node < 3; node++)
                {
                    // A heading not estimated here is fixed to the observed or predicted value, or
                    // to 0 rad when none is valid.
                    if (!headingInFilter[node])
                    {
                        if (headings[node] != null && headings[node].HeadingValid)
                        {
                            constants.Add((int)SymbolIndexer.h(node), (Node)HeadingToStateRadians(headings[node].Heading));
                        }
                        else
                        {
                            constants.Add((int)SymbolIndexer.h(node), (Node)0.0);
                        }
                    }
                }
                if (m_sName != "FullDoubleFilter")
                {
                    // The first range equation of the batch seeds the single-range record with the
                    // one-way time and the turnaround device. Later ranges replace it when newer
                    // from the same device, or clear it when from another device.
                    if (m_nRangeObsCount == 0)
                    {
                        IRangeObs observation = trackerRangeObs.Observation as IRangeObs;
                        if (observation != null)
                        {
                            m_SingleRangeObs = new SingleRangeObs((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 2.0, observation.TimeStamp, observation.Nodes[1].NodeID);
                        }
                    }
                    else if (m_SingleRangeObs != null)
                    {
                        IRangeObs observation = trackerRangeObs.Observation as IRangeObs;
                        if (m_SingleRangeObs.DeviceUID == observation.Nodes[1].NodeID)
                        {
                            if (observation.TimeStamp > m_SingleRangeObs.ValidityTime)
                            {
                                m_SingleRangeObs = new SingleRangeObs((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 2.0, observation.TimeStamp, observation.Nodes[1].NodeID);
                            }
                        }
                        else
                        {
                            m_SingleRangeObs = null;
                        }
                    }
                }
                m_nRangeObsCount++;
                var rangeEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.THREE_NODE_RANGE);
                AssociationUID rangeAssoc = new AssociationUID();
                // The observation value is the full Range_s and its SD is in seconds, so the
                // residual is in seconds of two-way time.
                AddGenericObservation(stateInfoLookup, trackerRangeObs.Range_s, rangeObs.RangeSD.TotalSeconds, ObsType.Range2Way, rangeEqn, constants, rangeAssoc, sNodeNames + "/Range", rangeObs, topNodes, true);
            }
        }

        IUSBLRangeObs usblObs = rangeObs as IUSBLRangeObs;
        TrackerUSBLRangeObservation trackerUsblObs = trackerRangeObs as TrackerUSBLRangeObservation;
        // A beacon vector counts only when calibrated with valid Jx/Jy. USBL counts only when both
        // observation forms are USBL, Jx/Jy are valid and direction was not rejected.
        bool bBeaconVectorValid = rangeObs.BeaconVectorObs != null && rangeObs.BeaconVectorObs.Vector.JxJyValid && rangeObs.BeaconVectorObs.Calibrated;
        bool bUSBLValid = usblObs != null && trackerUsblObs != null && usblObs.USBLVector.JxJyValid && !trackerUsblObs.RejectDirection;
        if (bUSBLValid || bBeaconVectorValid)
        {
            // With no valid heading for node 2, a heading of 0 is assumed, so the direction
            // equations are still built.
            if (headings[2] == null || !headings[2].HeadingValid)
            {
                headings[2] = new HeadingObs
                {
                    Heading = 0,
                    HeadingValid = true
                };
            }
            if ((bUSBLValid && headings[2] != null && headings[2].HeadingValid) || bBeaconVectorValid)
            {
                ConstantsDictionary constants = new ConstantsDictionary();
                constants.Add((int)SymbolIndex.dx0t, (Node)offsetX[0, 0]);
                constants.Add((int)SymbolIndex.dy0t, (Node)offsetY[0, 0]);
                constants.Add((int)SymbolIndex.dz0t, (Node)offsetZ[0, 0]);
                constants.Add((int)SymbolIndex.dx1r, (Node)offsetX[1, 1]);
                constants.Add((int)SymbolIndex.dy1r, (Node)offsetY[1, 1]);
                constants.Add((int)SymbolIndex.dz1r, (Node)offsetZ[1, 1]);
                constants.Add((int)SymbolIndex.dx1t, (Node)offsetX[1, 0]);
                constants.Add((int)SymbolIndex.dy1t, (Node)offsetY[1, 0]);
                constants.Add((int)SymbolIndex.dz1t, (Node)offsetZ[1, 0]);
                constants.Add((int)SymbolIndex.dx2r, (Node)offsetX[2, 1]);
                constants.Add((int)SymbolIndex.dy2r, (Node)offsetY[2, 1]);
                constants.Add((int)SymbolIndex.dz2r, (Node)offsetZ[2, 1]);
                constants.Add((int)SymbolIndex.tat, (Node)trackerRangeObs.TotalTat_s);
                constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - obsTime).TotalSeconds);
                constants.Add((int)SymbolIndex.dt1, (Node)outwardTime.TotalSeconds);
                constants.Add((int)SymbolIndex.dt2, (Node)returnTime.TotalSeconds);
                // The beacon-vector equations use nodes 0 and 1 and the USBL equations nodes 1
                // and 2, so every node's heading is fixed here.
                for (int node = 0; node < 3; node++)
                {
                    if (!headingInFilter[node])
                    {
                        if (headings[node] != null && headings[node].HeadingValid)
                        {
                            constants.Add((int)SymbolIndexer.h(node), (Node)HeadingToStateRadians(headings[node].Heading));
                        }
                        else
                        {
                            constants.Add((int)SymbolIndexer.h(node), (Node)0.0);
                        }
                    }
                }
                AssociationUID assoc = new AssociationUID();
                if (bBeaconVectorValid)
                {
                    double soundVelocity = trackerRangeObs.Nodes[1].SV;
                    double directionSD = rangeObs.BeaconVectorObs.Vector.DirectionSD;
                    var eastEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.BEACON_USBL_East);
                    // Jx and Jy are scaled by node 1's sound velocity, and all three beacon
                    // components share the vector's direction SD.
                    AddGenericObservation(stateInfoLookup, rangeObs.BeaconVectorObs.Vector.Jx * soundVelocity, directionSD, ObsType.BEACON_USBL_East, eastEqn, constants, assoc, sNodeNames + "/BeaconEast", rangeObs, topNodes, true);
                    var northEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.BEACON_USBL_North);
                    AddGenericObservation(stateInfoLookup, rangeObs.BeaconVectorObs.Vector.Jy * soundVelocity, directionSD, ObsType.BEACON_USBL_North, northEqn, constants, assoc, sNodeNames + "/BeaconNorth", rangeObs, topNodes, true);
                    var nEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.BEACON_USBL_N);
                    // The third direction cosine completes a unit vector. Example: scaled
                    // components 0.3 and 0.4 give sqrt(1 - 0.09 - 0.16) ≈ 0.866; components whose
                    // squares sum above 1 clamp to 0.
                    double dNSquared = 1.0 - Math.Pow(rangeObs.BeaconVectorObs.Vector.Jx * soundVelocity, 2) - Math.Pow(rangeObs.BeaconVectorObs.Vector.Jy * soundVelocity, 2);
                    dNSquared = Math.Max(dNSquared, 0);
                    AddGenericObservation(stateInfoLookup, Math.Sqrt(dNSquared), directionSD, ObsType.BEACON_USBL_N, nEqn, constants, assoc, sNodeNames + "/BeaconN", rangeObs, topNodes, true);
                }
                if (trackerUsblObs != null && trackerUsblObs.LMN.AllValid)
                {
                    if (bUSBLValid && headings[2] != null && headings[2].HeadingValid)
                    {
                        double directionSD = usblObs.USBLVector.DirectionSD;
                        // The floor keeps the noise variance above zero. Example: a reported SD of
                        // 0 becomes 1e-6, so R = 1e-12.
                        directionSD = Math.Max(directionSD, 1e-6);
                        // With external attitude and a heading, the first two LMN components are
                        // fitted as east/north; otherwise they are fitted as L/M. The third
                        // component always uses the N equation.
                        if (usblObs is IUSBLRangeObsExternalAttitude && trackerUsblObs.USBLAttitude.HeadingObs != null)
                        {
                            var eastEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_East);
                            AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[0], directionSD, ObsType.USBL_East, eastEqn, constants, assoc, sNodeNames + "/USBLEast", usblObs, topNodes, true);
                            var northEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_North);
                            AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[1], directionSD, ObsType.USBL_North, northEqn, constants, assoc, sNodeNames + "/USBLNorth", usblObs, topNodes, true);
                        }
                        else
                        {
                            var lEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_L);
                            AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[0], directionSD, ObsType.L, lEqn, constants, assoc, sNodeNames + "/L", usblObs, topNodes, true);
                            var mEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_M);
                            AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[1], directionSD, ObsType.M, mEqn, constants, assoc, sNodeNames + "/M", usblObs, topNodes, true);
                        }
                        var usblNEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_N);
                        AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[2], directionSD, ObsType.N, usblNEqn, constants, assoc, sNodeNames + "/N", usblObs, topNodes, true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Two-node form of the range model. Node 0 is the transceiver whose top-level parent carries
    /// the calibratable offsets, node 1 the responder, and the equation uses one-way travel time.
    /// </summary>
    private void AddTwoNodeRangeObservationToFilter(IRangeObs rangeObs, ReferenceFrameUID referenceFrameUID, TrackerRangeObservation trackerRangeObs, ITimeConverter timeConverter)
    {
        double dx = 0, dy = 0, dz = 0;
        TransformationHomogeneous nodeTransform = default;
        PCInstrumentTime obsTime = timeConverter.ConvertToPCInstrumentTime(rangeObs.TimeStamp);
        if (!obsTime.IsValid)
        {
            return;
        }
        IFilterManager filterManager = m_tracker.FilterManagerInterface;
        ReferenceFrameUID[] nodeUIDs = new ReferenceFrameUID[2];
        double[,] offsetX = new double[2, 2];
        double[,] offsetY = new double[2, 2];
        double[,] offsetZ = new double[2, 2];
        bool[] headingInFilter = new bool[2];
        IHeadingObs[] headings = new IHeadingObs[2];
        ReferenceFrameUID[] topNodes = new ReferenceFrameUID[2];
        string sNodeNames = "";
        for (int node = 0; node < 2; node++)
        {
            nodeUIDs[node] = rangeObs.Nodes[node].NodeID;
            // An unknown node frame is named "Unknown".
            IReferenceFrame nodeFrame = m_IReferenceFrameManager.GetReferenceFrame(nodeUIDs[node]);
            string sNodeName = nodeFrame != null ? nodeFrame.GetName() : "Unknown";
            sNodeNames = sNodeNames + "," + sNodeName.Replace(",", "_");
            ReferenceFrameUID topLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]);
            topNodes[node] = topLevel;
            // Only node 1 takes a heading from the observation; node 0 always asks for a
            // prediction.
            if (node == 1)
            {
                headings[node] = trackerRangeObs.Nodes[node].RxHeadingObs;
            }
            //No heading with the observation, so ask for a prediction
            if (headings[node] == null || !headings[node].HeadingValid)
            {
                HeadingObs predictRequest = new HeadingObs
                {
                    SourceUID = topLevel,
                    TimeStamp = rangeObs.TimeStamp
                };
                headings[node] = filterManager.Predict(predictRequest) as HeadingObs;
            }
            headingInFilter[node] = m_StateInfo.Contains(new StateInfo(topLevel, StateTypes.HEADING, StateTimeDependency.SCALAR));
            if (!m_IReferenceFrameManager.GetTransformation(nodeUIDs[node], m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]), out nodeTransform))
            {
                return;
            }
            //Transmit offsets
            TransformationHomogeneous rotated = nodeTransform;
            if (trackerRangeObs.Nodes[node].TxPitchRollObs != null)
            {
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    rotated = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerRangeObs.Nodes[node].TxPitchRollObs.Pitch, trackerRangeObs.Nodes[node].TxPitchRollObs.Roll, 0), nodeTransform);
                }
            }
            rotated.GetXYZOffset(out dx, out dy, out dz);
            offsetX[node, 0] = dx;
            offsetY[node, 0] = dy;
            offsetZ[node, 0] = dz;
            //Receive offsets
            rotated = nodeTransform;
            if (trackerRangeObs.Nodes[node].RxPitchRollObs != null)
            {
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    rotated = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerRangeObs.Nodes[node].RxPitchRollObs.Pitch, trackerRangeObs.Nodes[node].RxPitchRollObs.Roll, 0), nodeTransform);
                }
            }
            rotated.GetXYZOffset(out dx, out dy, out dz);
            offsetX[node, 1] = dx;
            offsetY[node, 1] = dy;
            offsetZ[node, 1] = dz;
        }
        sNodeNames = "[" + sNodeNames.Substring(1) + "]";

        var stateInfoLookup = new Dictionary<SymbolIndex, StateInfo>();
        ReferenceFrameUID nodeTopLevel;
        for (int node = 0; node < 2; node++)
        {
            nodeTopLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[node]);
            // Symbols are indexed node + 1, so the two nodes map to symbol sets 1 and 2 of the
            // shared templates.
            stateInfoLookup.Add(SymbolIndexer.e(node + 1), new StateInfo(nodeTopLevel, StateTypes.EASTING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.n(node + 1), new StateInfo(nodeTopLevel, StateTypes.NORTHING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.z(node + 1), new StateInfo(nodeTopLevel, StateTypes.HEIGHT, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.h(node + 1), new StateInfo(nodeTopLevel, StateTypes.HEADING, StateTimeDependency.SCALAR));
            stateInfoLookup.Add(SymbolIndexer.ve(node + 1), new StateInfo(nodeTopLevel, StateTypes.EASTING, StateTimeDependency.VELOCITY));
            stateInfoLookup.Add(SymbolIndexer.vn(node + 1), new StateInfo(nodeTopLevel, StateTypes.NORTHING, StateTimeDependency.VELOCITY));
            stateInfoLookup.Add(SymbolIndexer.vz(node + 1), new StateInfo(nodeTopLevel, StateTypes.HEIGHT, StateTimeDependency.VELOCITY));
        }
        nodeTopLevel = m_IReferenceFrameManager.GetTopLevelParent(nodeUIDs[0]);
        // Calibration offsets belong to node 0's top-level parent and carry node 0's own UID.
        stateInfoLookup.Add(SymbolIndex.dx1c, new StateInfo(nodeTopLevel, StateTypes.X_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[0]));
        stateInfoLookup.Add(SymbolIndex.dy1c, new StateInfo(nodeTopLevel, StateTypes.Y_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[0]));
        stateInfoLookup.Add(SymbolIndex.dz1c, new StateInfo(nodeTopLevel, StateTypes.Z_OFFSET, StateTimeDependency.SCALAR, nodeUIDs[0]));

        // The whole of travel time minus turnaround is used. Example: Range_s 1.010 s and
        // TotalTat_s 0.010 s give 1.0 s under dt2.
        TimeSpan travelTime = new TimeSpan((long)((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 1.0 * 1e7));

        if (rangeObs.TravelTimeValid && !trackerRangeObs.RejectRange)
        {
            if (trackerRangeObs.Range_s > trackerRangeObs.TotalTat_s)
            {
                ConstantsDictionary constants = new ConstantsDictionary();
                // Node 0's transmit lever arm goes under dx1t–dz1t and node 1's receive lever arm
                // under dx2r–dz2r, with node 1's sound velocity under sv2.
                constants.Add((int)SymbolIndex.dx1t, (Node)offsetX[0, 0]);
                constants.Add((int)SymbolIndex.dy1t, (Node)offsetY[0, 0]);
                constants.Add((int)SymbolIndex.dz1t, (Node)offsetZ[0, 0]);
                constants.Add((int)SymbolIndex.dx2r, (Node)offsetX[1, 1]);
                constants.Add((int)SymbolIndex.dy2r, (Node)offsetY[1, 1]);
                constants.Add((int)SymbolIndex.dz2r, (Node)offsetZ[1, 1]);
                constants.Add((int)SymbolIndex.sv2, (Node)trackerRangeObs.Nodes[1].SV);
                constants.Add((int)SymbolIndex.tat, (Node)trackerRangeObs.TotalTat_s);
                constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - obsTime).TotalSeconds);
                constants.Add((int)SymbolIndex.dt2, (Node)travelTime.TotalSeconds);
                //Headings not estimated by this filter are fixed
                for (int node = 0; node < 2; node++)
                {
                    if (!headingInFilter[node])
                    {
                        if (headings[node] != null && headings[node].HeadingValid)
                        {
                            constants.Add((int)SymbolIndexer.h(node + 1), (Node)HeadingToStateRadians(headings[node].Heading));
                        }
                        else
                        {
                            constants.Add((int)SymbolIndexer.h(node + 1), (Node)0.0);
                        }
                    }
                }
                if (m_sName != "FullDoubleFilter")
                {
                    if (m_nRangeObsCount == 0)
                    {
                        IRangeObs observation = trackerRangeObs.Observation as IRangeObs;
                        if (observation != null)
                        {
                            // The single-range record stores the full one-way time and names node
                            // 0 as its device.
                            m_SingleRangeObs = new SingleRangeObs((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 1.0, observation.TimeStamp, observation.Nodes[0].NodeID);
                        }
                    }
                    else if (m_SingleRangeObs != null)
                    {
                        IRangeObs observation = trackerRangeObs.Observation as IRangeObs;
                        if (m_SingleRangeObs.DeviceUID == observation.Nodes[0].NodeID)
                        {
                            if (observation.TimeStamp > m_SingleRangeObs.ValidityTime)
                            {
                                m_SingleRangeObs = new SingleRangeObs((trackerRangeObs.Range_s - trackerRangeObs.TotalTat_s) / 1.0, observation.TimeStamp, observation.Nodes[0].NodeID);
                            }
                        }
                        else
                        {
                            m_SingleRangeObs = null;
                        }
                    }
                }
                m_nRangeObsCount++;
                var rangeEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.TWO_NODE_RANGE);
                AssociationUID rangeAssoc = new AssociationUID();
                // Recorded as a one-way range with the full Range_s as observed value.
                AddGenericObservation(stateInfoLookup, trackerRangeObs.Range_s, rangeObs.RangeSD.TotalSeconds, ObsType.Range1Way, rangeEqn, constants, rangeAssoc, sNodeNames + "/Range", rangeObs, topNodes, true);
            }
        }

        IUSBLRangeObs usblObs = rangeObs as IUSBLRangeObs;
        TrackerUSBLRangeObservation trackerUsblObs = trackerRangeObs as TrackerUSBLRangeObservation;
        // The USBL direction equations use the same node and heading conventions as the three-node
        // form, with a heading of 0 assumed for node 1 when none is valid.
        if (usblObs != null && trackerUsblObs != null && usblObs.USBLVector.JxJyValid && !trackerUsblObs.RejectDirection)
        {
            if (headings[1] == null || !headings[1].HeadingValid)
            {
                headings[1] = new HeadingObs
                {
                    Heading = 0,
                    HeadingValid = true
                };
            }
            ConstantsDictionary constants = new ConstantsDictionary();
            constants.Add((int)SymbolIndex.dx1t, (Node)offsetX[0, 0]);
            constants.Add((int)SymbolIndex.dy1t, (Node)offsetY[0, 0]);
            constants.Add((int)SymbolIndex.dz1t, (Node)offsetZ[0, 0]);
            constants.Add((int)SymbolIndex.dx2r, (Node)offsetX[1, 1]);
            constants.Add((int)SymbolIndex.dy2r, (Node)offsetY[1, 1]);
            constants.Add((int)SymbolIndex.dz2r, (Node)offsetZ[1, 1]);
            constants.Add((int)SymbolIndex.deltaT, (Node)(m_LatestObsTime - obsTime).TotalSeconds);
            constants.Add((int)SymbolIndex.dt2, (Node)travelTime.TotalSeconds);
            for (int node = 0; node < 2; node++)
            {
                if (!headingInFilter[node])
                {
                    if (headings[node] != null && headings[node].HeadingValid)
                    {
                        constants.Add((int)SymbolIndexer.h(node + 1), (Node)HeadingToStateRadians(headings[node].Heading));
                    }
                    else
                    {
                        constants.Add((int)SymbolIndexer.h(node + 1), (Node)0.0);
                    }
                }
            }
            double directionSD = usblObs.USBLVector.DirectionSD;
            directionSD = Math.Max(directionSD, 1e-6);
            AssociationUID assoc = new AssociationUID();
            if (usblObs is IUSBLRangeObsExternalAttitude && trackerUsblObs.USBLAttitude.HeadingObs != null)
            {
                var eastEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_East);
                AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[0], directionSD, ObsType.USBL_East, eastEqn, constants, assoc, sNodeNames + "/USBLEast", usblObs, topNodes, true);
                var northEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_North);
                AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[1], directionSD, ObsType.USBL_North, northEqn, constants, assoc, sNodeNames + "/USBLNorth", usblObs, topNodes, true);
            }
            else
            {
                var lEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_L);
                AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[0], directionSD, ObsType.L, lEqn, constants, assoc, sNodeNames + "/L", usblObs, topNodes, true);
                var mEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_M);
                AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[1], directionSD, ObsType.M, mEqn, constants, assoc, sNodeNames + "/M", usblObs, topNodes, true);
            }
            var usblNEqn = m_ObservationEquationTemplates.GetEquation(ObservationEquationTypes.USBL_N);
            AddGenericObservation(stateInfoLookup, ((DoubleVector)trackerUsblObs.LMN)[2], directionSD, ObsType.N, usblNEqn, constants, assoc, sNodeNames + "/N", usblObs, topNodes, true);
        }
    }
    /// <summary>
    /// Appends one equation to m_ObservationEquations under the write lock. Literal constants are
    /// copied into the template's arguments by key first. Each step logs its exception instead of
    /// throwing, so one bad observation does not abort the batch.
    /// </summary>
    protected void AddGenericObservation(Dictionary<SymbolIndex, StateInfo> StateDictionary, double dObservation, double dStandardDeviation, ObsType eObsType, ObservationEquation2 observationEquation2, ConstantsDictionary ConstantValues, AssociationUID aUID, string sDescription, IDataItem Obs, ReferenceFrameUID[] TopNodes, bool bRejectable)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            try
            {
                ResizeObservationEquationArray(ref m_ObservationEquations, m_ObservationEquations.Length + 1);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Failed to resize the observation equations", 31025);
            }
            ObservationEquation2 equation = observationEquation2;
            try
            {
                // Only literal constants are copied, and each key overwrites the argument of the
                // same index.
                foreach (KeyValuePair<int, Node> constant in ConstantValues)
                {
                    if (constant.Value is LiteralNode literal)
                    {
                        equation.Arguments[constant.Key] = literal.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Failed to set the observation equation constants", 31025);
            }
            try
            {
                // The equation is stored in the slot just added; bRejectable is kept with it for
                // the derived filter's rejection logic.
                m_ObservationEquations[m_ObservationEquations.Length - 1] = new ObservationEquation(StateDictionary, dObservation, dStandardDeviation, equation, aUID, sDescription, Obs, eObsType, TopNodes, bRejectable);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Failed to add observation equation " + m_ObservationEquations.Length.ToString(), 31025);
            }
        }
    }
    /// <summary>
    /// Fills Z with residuals (observed minus predicted), R with variances on the diagonal, and H
    /// with partial derivatives of each equation for every state, evaluated at the current m_x.
    /// Rows follow m_ObservationEquations and columns follow m_StateInfo.
    /// </summary>
    protected bool ComputeHZR(out DoubleMatrix H, out DoubleVector Z, out DoubleMatrix R, ref Dictionary<ReferenceFrameUID, PosVel> PrimaryPosVels, bool bFirstTime, bool bCalculateH = true)
    {
        int nObs = m_ObservationEquations.Length;
        int nStates = m_StateInfo.Count;
        Z = new DoubleVector(nObs);
        R = new DoubleMatrix(nObs, nObs);
        if (bCalculateH)
        {
            H = new DoubleMatrix(nObs, nStates);
        }
        else
        {
            H = null;
        }
        for (int obsIndex = 0; obsIndex < nObs; obsIndex++)
        {
            ObservationEquation obsEqn = m_ObservationEquations[obsIndex];
            ObservationEquation2 equation = obsEqn.ObservationEquationObj;
            //Use the latest velocities of the top level nodes
            if (obsEqn.TopNodes != null && PrimaryPosVels != null)
            {
                // Latest published velocities of the equation's top-level nodes are written in as
                // constants. Horizontal velocity needs both X and Y valid, and a missing velocity
                // leaves the previous argument value.
                ConstantsDictionary velocityConstants = new ConstantsDictionary();
                // Two-node equations index their symbols node + 1.
                int symbolOffset = obsEqn.TopNodes.Length == 2 ? 1 : 0;
                for (int node = 0; node < obsEqn.TopNodes.Length; node++)
                {
                    if (PrimaryPosVels.TryGetValue(obsEqn.TopNodes[node], out PosVel posVel))
                    {
                        IVelocityObs velObs = posVel.VelocityObservation;
                        if (velObs != null)
                        {
                            if (velObs.XValid && velObs.YValid)
                            {
                                velocityConstants.Add((int)SymbolIndexer.ve(node + symbolOffset), (Node)velObs.X);
                                velocityConstants.Add((int)SymbolIndexer.vn(node + symbolOffset), (Node)velObs.Y);
                            }
                            if (velObs.ZValid)
                            {
                                velocityConstants.Add((int)SymbolIndexer.vz(node + symbolOffset), (Node)velObs.Z);
                            }
                        }
                    }
                }
                if (velocityConstants.Count > 0)
                {
                    foreach (KeyValuePair<int, Node> constant in velocityConstants)
                    {
                        if (constant.Value is LiteralNode literal)
                        {
                            equation.Arguments[constant.Key] = literal.Value;
                        }
                    }
                }
            }
            //Substitute the current states
            foreach (KeyValuePair<SymbolIndex, StateInfo> symbol in obsEqn.StateDictionary)
            {
                // Every symbol whose StateInfo matches a state takes that state's current value.
                for (int stateIndex = 0; stateIndex < nStates; stateIndex++)
                {
                    if (symbol.Value == m_StateInfo[stateIndex])
                    {
                        equation.Arguments[(int)symbol.Key] = m_x[stateIndex];
                    }
                }
            }
            double predicted = equation.EquationFunctor.evaluate(equation.Arguments);
            Z[obsIndex] = obsEqn.ObservationValue - predicted;
            if (obsEqn.ObsIsHeading)
            {
                // Heading residuals are wrapped before use: shifting by π before and after
                // HeadingMod2PI centres the result on zero, so an observed 359° against a
                // predicted 1° gives about -2°, not +358°.
                Z[obsIndex] = FilterBase.HeadingMod2PI(Z[obsIndex] + Math.PI) - Math.PI;
            }
            // R is diagonal, so observations are treated as independent. Example: SD 0.1 gives
            // 0.01.
            R[obsIndex, obsIndex] = obsEqn.StandardDeviation * obsEqn.StandardDeviation;
            if (bCalculateH)
            {
                // A state with no symbol in this equation, or no differential for its symbol, gets
                // 0 in H.
                for (int stateIndex = 0; stateIndex < nStates; stateIndex++)
                {
                    Functor differential = null;
                    StateInfo stateInfo = m_StateInfo[stateIndex];
                    foreach (KeyValuePair<SymbolIndex, StateInfo> symbol in obsEqn.StateDictionary)
                    {
                        if (symbol.Value == stateInfo)
                        {
                            differential = equation.GetDifferentialFunctor(symbol.Key);
                            if (differential != null)
                            {
                                break;
                            }
                        }
                    }
                    double dValue = 0;
                    if (differential != null)
                    {
                        dValue = differential.evaluate(equation.Arguments);
                    }
                    H[obsIndex, stateIndex] = dValue;
                    // NaN entries are logged with the equation and state names but left in H.
                    if (double.IsNaN(dValue))
                    {
                        string sMessage = m_sName + ": NaN in H for ";
                        if (obsEqn != null)
                        {
                            sMessage = sMessage + obsEqn.Description + ", ";
                        }
                        else
                        {
                            sMessage += "unknown observation, ";
                        }
                        if (stateInfo != null)
                        {
                            sMessage = sMessage + stateInfo.ToString() + ".";
                        }
                        else
                        {
                            sMessage += "unknown state.";
                        }
                        WindowsEvent.Log(sMessage, 41095, EventLogEntryType.Information);
                    }
                }
            }
        }
        // Returns true in every case.
        return true;
    }

    internal int GetStateCount()
    {
        return m_StateInfo.Count;
    }
    internal bool DoesReferenceFrameExist(ReferenceFrameUID uniqueID)
    {
        return m_ReferenceFramesPresent.ContainsKey(uniqueID);
    }

    /// <summary>
    /// Brings a frame's states to exactly the set given. Example: existing {E, N} and wanted {N, H}
    /// give a symmetric difference {E, H}, so E is removed and H added, while N keeps its value and
    /// covariance.
    /// </summary>
    internal void UpdateReferenceFrameStateSet(ReferenceFrameUID referenceFrameUID, HashSet<StateInfo> states, ReferenceFrameStates statesContainer)
    {
        var existingStates = GetReferenceFrameStateSet(referenceFrameUID);
        var changedStates = new HashSet<StateInfo>();
        changedStates.UnionWith(existingStates);
        changedStates.SymmetricExceptWith(states);
        foreach (var state in changedStates)
        {
            if (existingStates.Contains(state))
            {
                RemoveState(state, statesContainer);
            }
            else
            {
                AddState(state);
            }
        }
    }
    /// <summary>
    /// Copies out a frame's sub-vector and sub-covariance in filter order. Example: if states 1 and
    /// 4 belong to it, x = [x1, x4] and p = [[P11, P14], [P41, P44]]. Also returns its
    /// CanRejectHeading, defaulting to true.
    /// </summary>
    internal void GetReferenceFrameCloakedStates(ReferenceFrameUID refenceFrameUID, out DoubleVector x, out DoubleMatrix p, out List<StateInfo> infoValues, out bool canRejectHeading)
    {
        canRejectHeading = true;
        int rows = 0;
        using (m_FilterChangeLock.EnterWrite())
        {
            for (int i = m_StateInfo.Count - 1; i >= 0; i--)
            {
                if (m_StateInfo[i].referenceFrameUID == refenceFrameUID)
                {
                    rows++;
                }
            }


            x = new DoubleVector(rows);
            p = new DoubleMatrix(rows, rows);
            infoValues = new List<StateInfo>();
            rows = 0;
            for (int i = 0; i < m_StateInfo.Count; i++)
            {
                StateInfo state = m_StateInfo[i];
                if (state.referenceFrameUID == refenceFrameUID)
                {
                    x[rows] = m_x[i];
                    int colCount = 0;
                    for (int j = 0; j < m_StateInfo.Count; j++)
                    {
                        if (m_StateInfo[j].referenceFrameUID == refenceFrameUID)
                        {
                            p[rows, colCount] = m_P[i, j];
                            colCount++;
                        }
                    }
                    infoValues.Add(state);
                    rows++;
                }
            }
            //Return the heading rejection state
            if (m_ReferenceFramesPresent.TryGetValue(refenceFrameUID, out ReferenceFrameParameters rfParams))
            {
                if (rfParams != null)
                {
                    canRejectHeading = rfParams.CanRejectHeading;
                }
            }
        }
    }
    /// <summary>
    /// Replaces the frame manager used by every later lookup.
    /// </summary>
    internal IReferenceFrameManager ReferenceFrameManager
    {
        set
        {
            m_IReferenceFrameManager = value;
        }
    }
    /// <summary>
    /// Removes every state of a frame from this filter, clears its published states when a
    /// container is given, and forgets the frame.
    /// </summary>
    internal void CloakReferenceFrame(ReferenceFrameUID refenceFrameUID, ReferenceFrameStates statesContainer)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            // Walking backwards keeps unvisited indices valid while entries are removed. The
            // derived hook runs first so it still sees index i in place.
            for (int i = m_StateInfo.Count - 1; i >= 0; i--)
            {
                if (m_StateInfo[i].referenceFrameUID == refenceFrameUID)
                {
                    RemoveReferenceFrameFilterSpecific(i);
                    m_x.RemoveAt(i);
                    m_P.RemoveAt(i, i);
                    m_StateSquare.RemoveAt(i, i);
                    m_StateInfo.RemoveAt(i);
                }
            }
            if (statesContainer != null)
            {
                statesContainer.ClearAll();
            }
            m_ReferenceFramesPresent.Remove(refenceFrameUID);
            StatesHaveChanged();
        }
    }
    /// <summary>
    /// Appends the given states for a frame, seeding initial values and letting the derived filter
    /// set up each new row. Offset states start ORIGINAL and all other states start RESEEDING.
    /// </summary>
    internal void SetReferenceFrame(ReferenceFrameUID referenceFrameUID, HashSet<StateInfo> info)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            //Add breathing room
            m_x.Resize(m_x.Length + info.Count);
            m_P.Resize(m_P.Rows + info.Count, m_P.Cols + info.Count);
            m_StateSquare.Resize(m_StateSquare.Rows + info.Count, m_StateSquare.Cols + info.Count);
            //Set new states
            int nthNewState = 0;
            foreach (var state in info)
            {
                if (state.Type == StateTypes.X_OFFSET || state.Type == StateTypes.Y_OFFSET || state.Type == StateTypes.Z_OFFSET)
                {
                    state.Status = StateInfo.STATETRACKINGSTATUS.ORIGINAL;
                }
                else
                {
                    state.Status = StateInfo.STATETRACKINGSTATUS.RESEEDING;
                }

                m_StateInfo.Add(state);
                // Rows of the new states follow the old ones. Example: 6 existing states and 3 new
                // give rows 6, 7 and 8.
                int rowIndex = m_x.Length - info.Count + nthNewState;

                AddReferenceFrameFilterSpecific(referenceFrameUID, state, rowIndex);
                //Set initial state
                SetReferenceFrameStateInitialState(referenceFrameUID, state, rowIndex);
                nthNewState++;
            }
            // Registering the frame resets its CanRejectHeading to true.
            m_ReferenceFramesPresent[referenceFrameUID] = new ReferenceFrameParameters(true);
            StatesHaveChanged();
        }
    }
    /// <summary>
    /// Hook called after any change to the state set, inside the write lock; empty here.
    /// </summary>
    protected virtual void StatesHaveChanged()
    {

    }
    /// <summary>
    /// Affects only frames already present; the flag is read when heading equations are built and
    /// when states are handed over.
    /// </summary>
    public void SetCanRejectHeading(ReferenceFrameUID rfuid, bool bCanRejectHeading)
    {
        if (m_ReferenceFramesPresent.TryGetValue(rfuid, out ReferenceFrameParameters rfParams))
        {
            if (rfParams != null)
            {
                rfParams.CanRejectHeading = bCanRejectHeading;
            }
        }
    }
    /// <summary>
    /// Seeds starting values: a beacon's scalar height starts at -1000, and a surface vessel's
    /// easting and northing start at the array centre when one exists.
    /// </summary>
    private void SetReferenceFrameStateInitialState(ReferenceFrameUID referenceFrameUID, StateInfo state, int rowIndex)
    {
        if (referenceFrameUID is BeaconDeviceUID)
        {
            if (state.Type == StateTypes.HEIGHT)
            {
                if (state.TimeDependency == StateTimeDependency.SCALAR)
                {
                    m_x[rowIndex] = -1000.0;
                }
            }
        }
        PositionXYZ arrayCentre = GetArrayCentre();
        if (arrayCentre != null && referenceFrameUID is SurfaceVesselReferenceFrameUID)
        {
            if (state.TimeDependency == StateTimeDependency.SCALAR)
            {
                if (state.Type == StateTypes.EASTING)
                {
                    m_x[rowIndex] = arrayCentre.X;
                }
                if (state.Type == StateTypes.NORTHING)
                {
                    m_x[rowIndex] = arrayCentre.Y;
                }
            }
        }
    }
    /// <summary>
    /// Averages the offsets to their top-level parents of all uncloaked frames whose parent is an
    /// array frame. Example: offsets (2,0,0) and (4,2,0) give (3,1,0). Returns null when no frame
    /// has an array parent.
    /// </summary>
    protected PositionXYZ GetArrayCentre()
    {
        PositionXYZ xyz = null;
        int count = 0;
        TransformationHomogeneous temp = default;
        double tempX = 0, tempY = 0, tempZ = 0;
        foreach (var frame in m_IReferenceFrameManager.GetAllUncloakedReferenceFrames())
        {
            if (m_IReferenceFrameManager.GetReferenceFrame(frame).GetParentUID() is ArrayReferenceFrameUID)
            {
                if (xyz == null)
                {
                    xyz = new PositionXYZ(0, 0, 0);
                }
                ReferenceFrameUID topLevel = m_IReferenceFrameManager.GetTopLevelParent(frame);
                if (topLevel != null)
                { 
                    bool bOK = m_IReferenceFrameManager.GetTransformation(frame, topLevel, out temp);
                    temp.GetXYZOffset(out tempX, out tempY, out tempZ);
                    xyz.X += tempX;
                    xyz.Y += tempY;
                    xyz.Z += tempZ;
                    count++;
                }
            }
        }
        if (count > 0)
        {
            xyz.X /= count;
            xyz.Y /= count;
            xyz.Z /= count;
        }
        return xyz;
    }
    /// <summary>
    /// Re-seeds every state of a frame: zero, status back to ORIGINAL or RESEEDING, derived reset
    /// hook, then the same beacon-height and array-centre seeds as for a new frame.
    /// </summary>
    internal void SetReferenceFrameStateSetReseed(ReferenceFrameUID rfuid)
    {
        PositionXYZ arrayCentre = GetArrayCentre();
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == rfuid)
            {
                m_x[i] = 0;
                
                if (state.Type is StateTypes.X_OFFSET or StateTypes.Y_OFFSET or StateTypes.Z_OFFSET)
                {
                    state.Status = StateInfo.STATETRACKINGSTATUS.ORIGINAL;
                }
                else
                {
                    state.Status = StateInfo.STATETRACKINGSTATUS.RESEEDING;
                }
                ResetReferenceFrameFilterSpecific(rfuid, state, i);
                if (rfuid is BeaconDeviceUID)
                {
                    if (state.Type == StateTypes.HEIGHT)
                    {
                        if (state.TimeDependency == StateTimeDependency.SCALAR)
                        {
                            m_x[i] = -1000.0;
                        }
                    }
                }
                if (arrayCentre != null && rfuid is SurfaceVesselReferenceFrameUID)
                {
                    if (state.TimeDependency == StateTimeDependency.SCALAR)
                    {
                        if (state.Type == StateTypes.EASTING)
                        {
                            m_x[i] = arrayCentre.X;
                        }
                        if (state.Type == StateTypes.NORTHING)
                        {
                            m_x[i] = arrayCentre.Y;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Removes the last state equal to state from every parallel store, clears its published value,
    /// and forgets the frame once none of its states remain.
    /// </summary>
    internal void RemoveState(StateInfo state, ReferenceFrameStates statesContainer)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            for (int i = m_StateInfo.Count - 1; i >= 0; i--)
            {
                if (state == m_StateInfo[i])
                {
                    if (statesContainer != null)
                    {
                        statesContainer.ClearState(state);
                    }
                    m_StateInfo.RemoveAt(i);
                    m_x.RemoveAt(i);
                    m_P.RemoveAt(i, i);
                    m_StateSquare.RemoveAt(i, i);
                    //Only forget the reference frame once it has no states left
                    bool bAnyRemaining = false;
                    foreach (StateInfo remaining in m_StateInfo)
                    {
                        if (remaining.referenceFrameUID == state.referenceFrameUID)
                        {
                            bAnyRemaining = true;
                            break;
                        }
                    }
                    if (!bAnyRemaining)
                    {
                        m_ReferenceFramesPresent.Remove(state.referenceFrameUID);
                    }
                    RemoveStateFilterSpecific(state);
                    break;
                }
            }
            StatesHaveChanged();
        }
    }
    /// <summary>
    /// Appends one state with a fresh row and column, marks its frame present and seeds its initial
    /// value.
    /// </summary>
    internal void AddState(StateInfo state)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            m_x.Resize(m_x.Length + 1);
            m_P.Resize(m_P.Rows + 1, m_P.Cols + 1);
            m_StateSquare.Resize(m_StateSquare.Rows + 1, m_StateSquare.Cols + 1);
            if (state.Type == StateTypes.X_OFFSET || state.Type == StateTypes.Y_OFFSET || state.Type == StateTypes.Z_OFFSET)
            {
                state.Status = StateInfo.STATETRACKINGSTATUS.ORIGINAL;
            }
            else
            {
                state.Status = StateInfo.STATETRACKINGSTATUS.RESEEDING;
            }
            m_StateInfo.Add(state);
            // Registering the frame here also resets its CanRejectHeading to true, even when the
            // frame was already present.
            m_ReferenceFramesPresent[state.referenceFrameUID] = new ReferenceFrameParameters(true);
            AddStateFilterSpecific(state);
            int p = m_x.Length - 1;
            SetReferenceFrameStateInitialState(state.referenceFrameUID, state, p);
            StatesHaveChanged();
        }

        if (state.referenceFrameUID is BeaconDeviceUID && state.Type == StateTypes.HEIGHT)
        {
            if (state.TimeDependency == StateTimeDependency.SCALAR)
            {
                m_x[m_x.Length - 1] = -1000.0;
            }
        }
    }
    /// <summary>
    /// Moves a frame's states, values and covariance block from another filter into this one, keeps
    /// its CanRejectHeading, and then cloaks the frame in the other filter.
    /// </summary>
    internal void TransferStateFromExistingFilter(SingleFilterBase parentSingleFilter, ReferenceFrameUID referenceFrameUID)
    {
        using (m_FilterChangeLock.EnterWrite())
        {
            //Get all states matching desired refFrame
            parentSingleFilter.GetReferenceFrameCloakedStates(referenceFrameUID, out var transferX, out var transferP, out var transferInfo, out var rejectHeadingParam);
            //Transfer them over
            if (transferInfo.Count > 0)
            {
                m_x.Resize(m_x.Length + transferInfo.Count);
                m_P.Resize(m_P.Rows + transferInfo.Count, m_P.Cols + transferInfo.Count);
                // New rows are placed at the bottom of the vector and the bottom-right block of
                // the covariance. Example: 5 old plus 3 moved states fill indices 5 to 7.
                m_x[new Range(m_x.Length - transferInfo.Count, m_x.Length - 1)] = transferX;
                m_P[new Range(m_P.Rows - transferInfo.Count, m_P.Rows - 1), new Range(m_P.Cols - transferInfo.Count, m_P.Cols - 1)] = transferP;
                m_StateSquare.Resize(m_StateSquare.Rows + transferInfo.Count, m_StateSquare.Cols + transferInfo.Count);
                m_StateInfo.AddRange(transferInfo);
                MoveReferenceFrameToThisFilter_FilterSpecific(transferInfo);
            }
            m_ReferenceFramesPresent[referenceFrameUID] = new ReferenceFrameParameters(rejectHeadingParam);
            StatesHaveChanged();
        }
        // The source filter is cloaked after this filter's lock has been released; its
        // published-state container is not cleared.
        parentSingleFilter.CloakReferenceFrame(referenceFrameUID, null);
    }
    /// <summary>
    /// Set of a frame's states, used for diffing in UpdateReferenceFrameStateSet.
    /// </summary>
    internal HashSet<StateInfo> GetReferenceFrameStateSet(ReferenceFrameUID rfuid)
    {
        HashSet<StateInfo> stateSet = new HashSet<StateInfo>();
        for (int i = m_StateInfo.Count - 1; i >= 0; i--)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == rfuid)
            {
                stateSet.Add(state);
            }
        }
        return stateSet;
    }
    /// <summary>
    /// The returned state list is the live m_StateInfo, not a copy.
    /// </summary>
    internal FilterState GetState()
    {
        FilterState state = new FilterState
        {
            Name = m_sName,
            StateInfos = m_StateInfo
        };
        return state;
    }
    /// <summary>
    /// Value of a matching state after a successful update. stateSD receives the diagonal
    /// covariance entry. NaN is returned when no state matches or the last update failed.
    /// </summary>
    internal double GetStateValue(StateInfo info, out double stateSD)
    {
        stateSD = Double.NaN;
        if (m_bLastUpdateOK)
        {
            for (int i = 0; i < m_StateInfo.Count; i++)
            {
                StateInfo state = m_StateInfo[i];
                if (state == info)
                {
                    if (state.WRTReferenceFrameUID == info.WRTReferenceFrameUID)
                    {
                        stateSD = m_P[i, i];
                        return m_x[i];
                    }
                }
            }
        }
        return double.NaN;
    }
    /// <summary>
    /// Returns the frame's scalar easting/northing/height states as an offset with per-axis
    /// validity flags, or null when the last update failed.
    /// </summary>
    internal IPositionXYZ GetParentOffsetFromState(ReferenceFrameUID referenceFrameUID)
    {
        if (!m_bLastUpdateOK)
        {
            return null;
        }
        IPositionXYZ vectorOffset = new PositionXYZ();
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.referenceFrameUID == referenceFrameUID)
            {
                if (state.TimeDependency == StateTimeDependency.SCALAR)
                {
                    if (state.Type == StateTypes.EASTING)    { vectorOffset.X = m_x[i]; vectorOffset.XValid = true; }
                    else if (state.Type == StateTypes.NORTHING) { vectorOffset.Y = m_x[i]; vectorOffset.YValid = true; }
                    else if (state.Type == StateTypes.HEIGHT)   { vectorOffset.Z = m_x[i]; vectorOffset.ZValid = true; }
                }
            }
        }
        return vectorOffset;
    }
    /// <summary>
    /// Returns the cached position vector of a frame, and its time, only when the frame is marked
    /// OK for prediction and the position's timestamp has Originator 1; otherwise null with the
    /// time left at MinValue.
    /// </summary>
    internal IPositionXYZ PredictPosition(ReferenceFrameUID referenceFrameUID, ref ConcurrentDictionary<ReferenceFrameUID, 
        ReferenceFrameStates> cachedReferenceFrameStates, out PCInstrumentTime obsValidityTime)
    {
        obsValidityTime = PCInstrumentTime.MinValue;
        ReferenceFrameStates rfStates = null; 
        if(!cachedReferenceFrameStates.TryGetValue(referenceFrameUID, out rfStates))
        {
            return null;
        }
        if(!rfStates.OKForPrediction)
        {
            return null;
        }
        var position = rfStates.GetPosition();
        if (position != null)
        {
            if (((IDataItem)position).TimeStamp.Originator == 1)
            {
                obsValidityTime = (PCInstrumentTime)((IDataItem)position).TimeStamp;
                return position.Vector;
            }
        }
        return null;
    }
    /// <summary>
    /// Flags scalar position states outside fixed bounds (easting -20000 to 1e6, northing -20000 to
    /// 1e7, height -20000 to 100), velocities outside ±100, and NaN anywhere. Example: a height of
    /// 150 is flagged. Any flag raises event 40016 with the filter type, name and list.
    /// </summary>
    protected bool TestForUnreasonableStates()
    {
        bool bUnreasonable = false;
        string sBadStates = "";
        for (int i = 0; i < m_x.Length; i++)
        {
            StateInfo state = m_StateInfo[i];
            if (state.TimeDependency == StateTimeDependency.SCALAR)
            {
                if (state.Type == StateTypes.EASTING)
                {
                    if (m_x[i] < -20000 || m_x[i] > 1000000 || double.IsNaN(m_x[i]))
                    {
                        bUnreasonable = true;
                        sBadStates += "Heading";
                    }
                }
                else if (state.Type == StateTypes.NORTHING)
                {
                    if (m_x[i] < -20000 || m_x[i] > 10000000 || double.IsNaN(m_x[i]))
                    {
                        bUnreasonable = true;
                        sBadStates += "Northing";
                    }
                }
                else if (state.Type == StateTypes.HEIGHT)
                {
                    if (m_x[i] < -20000 || m_x[i] > 100 || double.IsNaN(m_x[i]))
                    {
                        bUnreasonable = true;
                        sBadStates += "Height";
                    }
                }
                else if (double.IsNaN(m_x[i]))
                {
                    bUnreasonable = true;
                    sBadStates += $"{state.Type} is NaN,";
                }
            }
            else if (state.TimeDependency == StateTimeDependency.VELOCITY)
            {
                if (m_x[i] < -100 || m_x[i] > 100 || double.IsNaN(m_x[i]))
                {
                    bUnreasonable = true;
                    if (state.Type == StateTypes.EASTING)
                    {
                        sBadStates += "East-velocity";
                    }
                    else if (state.Type == StateTypes.NORTHING)
                    {
                        sBadStates += "North-velocity";
                    }
                    else if (state.Type == StateTypes.HEIGHT)
                    {
                        sBadStates += "Z-Velocity";
                    }
                    else
                    {
                        sBadStates += $"{state.Type}-";
                    }
                    sBadStates += $" too high,";
                }
                
            }
            else if (double.IsNaN(m_x[i]))
            {
                bUnreasonable = true;
                sBadStates += $"{state.Type}-{state.TimeDependency} is NaN,";
            }
        }
        if (bUnreasonable)
        {
            ((IEventAndAlarm)m_tracker).RaiseEvent(40016, new string[]
            {
                FilterType,
                m_sName,
                sBadStates
            });
        }
        return bUnreasonable;
    }
    /// <summary>
    /// Distance between two positions over the axes valid in both. Example: (3,4) against (0,0)
    /// with Z invalid in both gives 5. Mismatched validity flags or no valid axis give NaN.
    /// </summary>
    protected static double CalculateRangeBestAsPossible(IPositionXYZ newPos, IPositionXYZ oldPos)
    {
        //If its not possible with the given filter, keep NaN - don't assume anything
        double dRange = double.NaN;
        if (newPos.XValid == oldPos.XValid)
        {
            if (newPos.YValid == oldPos.YValid)
            {
                if (newPos.ZValid == oldPos.ZValid)
                {
                    if (newPos.XValid || newPos.YValid || newPos.ZValid)
                    {
                        //Start calculating
                        dRange = 0;
                        if (newPos.XValid)
                        {
                            dRange += Math.Pow(newPos.X - oldPos.X, 2);
                        }
                        if (newPos.YValid)
                        {
                            dRange += Math.Pow(newPos.Y - oldPos.Y, 2);
                        }
                        if (newPos.ZValid)
                        {
                            dRange += Math.Pow(newPos.Z - oldPos.Z, 2);
                        }
                        dRange = Math.Sqrt(dRange);
                    }
                }
            }
        }
        return dRange;
    }
    /// <summary>
    /// Shifts every scalar heading state, not under the lock. Example: relativeHeading 10° adds
    /// 0.1745 rad, so a state of -1.0 becomes -0.8255 and the published heading drops from 57.3° to
    /// 47.3°.
    /// </summary>
    internal void OverrideHeading(double relativeHeading)
    {
        for (int i = 0; i < m_StateInfo.Count; i++)
        {
            if (m_StateInfo[i].Type == StateTypes.HEADING)
            {
                if (m_StateInfo[i].TimeDependency == StateTimeDependency.SCALAR)
                {
                    m_x[i] = m_x[i] - HeadingToStateRadians(relativeHeading);
                }
            }
        }
    }

    /// <summary>
    /// Derived-filter hooks. AddStateFilterSpecific runs after AddState has grown the arrays;
    /// AddReferenceFrameFilterSpecific and ResetReferenceFrameFilterSpecific receive the state's
    /// row index. RemoveStateFilterSpecific runs after a state's row has been removed, but
    /// RemoveReferenceFrameFilterSpecific runs before its row is removed.
    /// </summary>
    protected abstract void AddStateFilterSpecific(StateInfo state);
    protected abstract void ResetReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index);
    protected abstract void AddReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index);
    protected abstract void RemoveStateFilterSpecific(StateInfo stateInfo);
    protected abstract void RemoveReferenceFrameFilterSpecific(int index);
    protected abstract void MoveReferenceFrameToThisFilter_FilterSpecific(List<StateInfo> states);
}
