/*
 * Works out, at most twice a second, which tracking filters are locked by asking the system to
 * predict every range the current transceivers could measure. FilterStatus builds the candidate
 * ranges, fetches predictions and marks as invalid those through transponders that keep missing
 * replies. It then replaces the predictions of targets sharing a range gate with ones built from
 * the group's shortest travel time, and records one locked or unlocked entry per target or
 * vehicle. Every pass rebuilds all state from scratch, so Update must be called before reading the
 * counters, GetUnLockedVehicleUID, IsFilterLocked or GetPrediction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;

namespace Ixmebex.Scheduler
{
  /// <summary>
  /// Lock state of one object as seen in a single pass, where locked means its first prediction had
  /// a valid travel time; both values are fixed at construction.
  /// </summary>
  public abstract class FilterBaseStatus
  {
    private PhysicalObjectUID m_UID;
    private bool m_bIsLocked;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pUID"></param>
    /// <param name="bIsLocked"></param>
    protected FilterBaseStatus(PhysicalObjectUID pUID, bool bIsLocked)
    {
      m_UID = pUID;
      m_bIsLocked = bIsLocked;
    }

    public PhysicalObjectUID UID
    {
      get { return m_UID; }
    }

    public bool IsFilterLocked
    {
      get { return m_bIsLocked; }
    }
  }

  /// <summary>
  /// Recorded for the vehicle of a transceiver whose prediction ran through a reference beacon;
  /// GetUnLockedVehicleUID searches only these entries.
  /// </summary>
  public class FilterVehicleStatus : FilterBaseStatus
  {
    public FilterVehicleStatus(PhysicalObjectUID pUID, bool bIsLocked)
      : base(pUID, bIsLocked)
    {
    }
  }

  public class FilterStatus
  {
    private ISystemInterface m_ISystem;
    private Registers m_Registers;
    /// <summary>
    /// MinValue makes the first Update always recompute.
    /// </summary>
    private PCInstrumentTime m_LastPredictionTime = PCInstrumentTime.MinValue;
    private List< FilterBaseStatus > m_FilterStatus = new List< FilterBaseStatus >();
    /// <summary>
    /// Predictions left after trimming, in the order the system returned them plus any replacements
    /// appended at the end; UpdateFilterStatus and GetPrediction read them.
    /// </summary>
    private List< IDataItem > m_LastPredictions;

    /// <summary>
    /// Number of distinct targets, not vehicles, whose first prediction in the pass was valid.
    /// </summary>
    int m_nLockedMobiles = 0;
    /// <summary>
    /// Reset to true each pass and cleared by any unlocked target; vehicle entries never clear it.
    /// </summary>
    bool m_bAllAvailableMobilesLocked = true;

    public FilterStatus(ISystemInterface pISystem, Registers pRegisters)
    {
      m_ISystem = pISystem;
      m_Registers = pRegisters;
      m_LastPredictions = new List< IDataItem >();
    }

    public void Update()
    {
      // Recomputes when more than 500 ms separate now and the last pass, in either direction, so a
      // clock that steps back also triggers it. Calls at 10.0 s and then 10.3 s reuse the old
      // results, while one at 10.6 s recomputes.
      if(Math.Abs((PCInstrumentTime.Now - m_LastPredictionTime).TotalMilliseconds) > 500.0)
      {        
        ExperimentDsrcCalc();
        // Taken after the pass, so the 500 ms is counted from when the pass finished.
        m_LastPredictionTime = PCInstrumentTime.Now;
      }
    }

    /// <summary>
    /// Order matters. Missed-reply invalidation must run before the shared-gate step, which takes
    /// only valid travel times into its minimum but then swaps in valid built predictions for the
    /// whole group. The status step comes last because it reads the final validity flags.
    /// </summary>
    private void ExperimentDsrcCalc()
    {
      System.Diagnostics.Stopwatch oTime = new System.Diagnostics.Stopwatch();
      oTime.Reset();
      oTime.Start();
      m_nLockedMobiles = 0;
      m_bAllAvailableMobilesLocked = true;
      m_FilterStatus.Clear();
      m_LastPredictions.Clear();
      List<IDataItem> oPredictionsIn = CreateAllPossibleMeasurements();
      // With no candidate ranges the prediction list stays empty, so every status query reports
      // unlocked and GetAllMobilesLocked returns false.
      if (oPredictionsIn.Count > 0)
      {
        m_LastPredictions = m_ISystem.GetPrediction(oPredictionsIn);
      }
      TrimPredictionsForTarget();
      TrimPredictionsForTargets();
      UpdateFilterStatus();
      oTime.Stop();
    }

    /// <summary>
    /// For each UI category whose members share a range gate, replaces all their predictions with
    /// ones built from the shortest one-way travel time seen in the group, so every member gets
    /// that same time.
    /// </summary>
    private void TrimPredictionsForTargets()
    {
      IReferenceFrameManager oReferenceFrameManager = m_ISystem.ReferenceFrameManager;
      List<ReferenceFrameUID> oReferenceFrameUIDList = oReferenceFrameManager.GetAllReferenceFrames();
      Dictionary<long, List<DeviceUID>> oRefereceFramesByCategory = new Dictionary<long, List<DeviceUID>>();
      foreach (var oRefFrameUID in oReferenceFrameUIDList)
      {
        // Only frames whose UID is a device take part; other frames, and frames the manager cannot
        // resolve, are skipped.
        var oDeviceUID = oRefFrameUID as DeviceUID;
        if (oDeviceUID != null)
        {
          IReferenceFrame _frmReferenceFrame = oReferenceFrameManager.GetReferenceFrame(oRefFrameUID);
          if (_frmReferenceFrame != null)
          {
            long _nReferenceFrameUICategory = _frmReferenceFrame.GetUICategory();
            List<DeviceUID> _vecReferenceFrames = null;
            if (!oRefereceFramesByCategory.TryGetValue(_nReferenceFrameUICategory, out _vecReferenceFrames))
            {
              _vecReferenceFrames = new List<DeviceUID>();
              oRefereceFramesByCategory.Add(_nReferenceFrameUICategory, _vecReferenceFrames);
            }
            _vecReferenceFrames.Add(oRefFrameUID as DeviceUID);
          }
        }
      }  
      foreach (var _nReferenceFrameUICategory in oRefereceFramesByCategory.Keys)
      {
        if (oReferenceFrameManager.GetUICategorySharedRangeGate(_nReferenceFrameUICategory))
        {
          // Holds the smallest one-way time found; MaxValue marks that none has been found.
          TimeSpan oMaxTravelTime = TimeSpan.MaxValue;
          List< IDataItem > oCatagoryRanges = new List<IDataItem>();
          var oLocalTargetIDs = oRefereceFramesByCategory[_nReferenceFrameUICategory];
          foreach(IDataItem oDataItem in m_LastPredictions)
          {
            IRangeObs oPrediction = oDataItem as RangeObs;
            if(oPrediction != null)
            {
              DeviceUID oTargetID = null;
              int nNodes = oPrediction.Nodes.Count;
              // The target is node 0 on a two-node responder range and the middle node on a
              // three-node transceiver, target, receiver range; other node counts are ignored.
              if(nNodes == 2) 
              {
                oTargetID = oPrediction.Nodes[0].NodeID;
              }
              else if(nNodes == 3) 
              {
                oTargetID = oPrediction.Nodes[1].NodeID;
              }
              if(oTargetID != null) 
              {
                if (oLocalTargetIDs.Contains(oTargetID))
                {
                  // Collected even when invalid, so all of the group's predictions are replaced
                  // below.
                  oCatagoryRanges.Add(oPrediction);
                  if (oPrediction.TravelTimeValid)
                  {
                    // Strips the turnaround and splits the rest per leg. A three-node travel time
                    // of 2.010 s with 0.010 s turnaround gives 1.000 s each way, and a two-node
                    // 1.200 s with 0.200 s gives 1.000 s.
                    TimeSpan _tsMinTravelTime = new TimeSpan((oPrediction.TravelTime - oPrediction.GetTotalTaT()).Ticks / (nNodes - 1));
                    if (_tsMinTravelTime < oMaxTravelTime)
                    {
                      oMaxTravelTime = _tsMinTravelTime;
                    }
                  }
                }
              }
            }
          }
          // When no member had a valid travel time, the group's predictions are left as they were.
          if (oMaxTravelTime < TimeSpan.MaxValue)
          {
            foreach (var _predictionIn in oCatagoryRanges)
            {
              m_LastPredictions.Remove(_predictionIn);
            }
            // Replacements cover every transceiver for every member, including members that had no
            // prediction before.
            m_LastPredictions.AddRange(CreateMinimumTT(oLocalTargetIDs, oMaxTravelTime));
          }
        }
      }
    }

    /// <summary>
    /// Invalidates three-node predictions through transponders judged lost, raising
    /// eDiscardingPrediction with the device name unless the device is in covert mode. The event
    /// fires only when a prediction turns from valid to invalid.
    /// </summary>
    private void TrimPredictionsForTarget()
    {      
      List<DeviceUID> rgoMobileTransponders = m_ISystem.GetReferenceTransponders(true);
      bool bResLost = true;
      // Lost means no listed transponder has fewer than 5 missed replies; an empty or all-null
      // list also counts as lost. With counts of 7 and 3, the second one keeps bResLost false.
      foreach (var go in rgoMobileTransponders)
      {
        if (go != null)
          if (m_Registers.GetTotalNoReplyCount(go) < 5)
          {
            bResLost = false;
            break;
          }
      }

      if (bResLost)
      {
        // When all of them are lost, every range through a reference beacon is discarded too.
        for (int i = 0; i < m_LastPredictions.Count; ++i)
        {
          IRangeObs oPrediction = m_LastPredictions[i] as IRangeObs;
          if (oPrediction == null) continue;
          if (oPrediction.Nodes.Count != 3) continue;
          DeviceUID oID = oPrediction.Nodes[1].NodeID;
          if (!m_ISystem.IsReferenceBeacon(oID)) continue;
          if (oPrediction.TravelTimeValid)
          {
            oPrediction.TravelTimeValid = false;
            if (m_ISystem.GetCovertMode(oID) == false)
            {
              string deviceName = m_ISystem.GetDeviceName(oID);
              List<string> args = new List<string>();
              args.Add(deviceName);
              m_ISystem.RaiseEvent(oID, null, null, SysIntEventsEnum.eDiscardingPrediction, args);
            }
          }
        }
      }

      // Separately, ranges through each mobile transponder with 5 or more missed replies are
      // discarded.
      for (int i = 0; i < m_LastPredictions.Count; ++i)
      {
        IRangeObs oPrediction = m_LastPredictions[i] as IRangeObs;
        if (oPrediction == null) continue;
        if (oPrediction.Nodes.Count != 3) continue;
        DeviceUID oID = oPrediction.Nodes[1].NodeID;
        if (!m_ISystem.IsMobileTransponder(oID)) continue;
        if (m_Registers.GetTotalNoReplyCount(oID) >= 5)
        {
          if (oPrediction.TravelTimeValid)
          {
            oPrediction.TravelTimeValid = false;
            if (m_ISystem.GetCovertMode(oID) == false)
            {
              string deviceName = m_ISystem.GetDeviceName(oID);
              List<string> args = new List<string>();
              args.Add(deviceName);
              m_ISystem.RaiseEvent(oID, null, null, SysIntEventsEnum.eDiscardingPrediction, args);
            }
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds each leg from the one-way time and adds the turnaround back. With 1.000 s and 0.010
    /// s, a three-node range gets 2.010 s and a two-node one gets 1.010 s, and all are marked
    /// valid.
    /// </summary>
    private List<IDataItem> CreateMinimumTT(List<DeviceUID> pTargetList, TimeSpan pTravelTimeAdd)
    {
      List<DeviceUID> rgoTransceivers = m_ISystem.GetTransceivers(true);
      List<IDataItem> rgoMinimumPredictions = CreateTTPredictions(pTargetList, rgoTransceivers);  
      
      foreach (var _item in rgoMinimumPredictions)
      {
        IRangeObs _prediction = _item as IRangeObs;
        if (_prediction != null)
        {
          if (_prediction.Nodes.Count == 2)
          {
            _prediction.TravelTime = pTravelTimeAdd + _prediction.GetTotalTaT();
            _prediction.TravelTimeValid = true;
          }
          else if (_prediction.Nodes.Count == 3)
          {
            _prediction.TravelTime = pTravelTimeAdd + pTravelTimeAdd + _prediction.GetTotalTaT();
            _prediction.TravelTimeValid = true;
          }
        }
      }
      return rgoMinimumPredictions;
    }

    /// <summary>
    /// Candidates are every range from CreateTTPredictions plus a two-node range for each ordered
    /// pair of distinct transceivers, in both directions, so 3 transceivers add 6.
    /// </summary>
    private List< IDataItem > CreateAllPossibleMeasurements()
    {
      List< DeviceUID > oTestedTargets = m_ISystem.GetMobileAndRefTransponders(true);
      List< DeviceUID > oTestingTransceivers = m_ISystem.GetTransceivers(true);
      List< IDataItem > oPredictionsIn = CreateTTPredictions(oTestedTargets, oTestingTransceivers);
      foreach (var _transceiver in oTestingTransceivers)
      {
        foreach (var _transceiver2 in oTestingTransceivers)
        {
          if (_transceiver.Value != _transceiver2.Value)
          {
            oPredictionsIn.Add(new RangeObs(TimeSpan.FromMilliseconds(0), false, 0, 0, 0, TimeSpan.FromMilliseconds(4.0), _transceiver, TimeSpan.FromMilliseconds(0.0),
            _transceiver2, TimeSpan.FromMilliseconds(0.0)));
          }
        }
      }

      return oPredictionsIn;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pTargetList"></param>
    /// <param name="pTestingTransceivers"></param>
    /// <returns></returns>
    private List<IDataItem> CreateTTPredictions(List<DeviceUID> pTargetList, List<DeviceUID> pTestingTransceivers)
    {
      // Non-responders get a three-node range for every ordered pair of interrogating and
      // receiving transceiver, the same one included, so 2 transceivers and 3 targets give 12.
      // Responders and implied responders get one two-node range per transceiver, and an implied
      // responder that is not a responder gets both kinds.
      List<IDataItem> oRangePredictions = new List<IDataItem>();
      foreach (var oTransceiverUID in pTestingTransceivers)
      {
        foreach (var oTargetUID in pTargetList)
        {
          if (m_ISystem.IsResponder(oTargetUID) == false)
          {
            foreach (var oBaseUID in pTestingTransceivers)
            {
              oRangePredictions.Add(new RangeObs(TimeSpan.FromMilliseconds(0), false, 0, 0, 0,
                TimeSpan.FromMilliseconds(4.0), oTransceiverUID, TimeSpan.FromMilliseconds(0.0), oTargetUID, m_ISystem.GetTat(oTargetUID),
                oBaseUID, TimeSpan.FromMilliseconds(0.0)));
            }
          }
        }
      }
      foreach (var oID in pTargetList)
      {
        if (m_ISystem.IsResponder(oID) || (m_ISystem.IsImpliedResponder(oID)))
        {
          foreach (var Tcvr2 in pTestingTransceivers)
          {
            oRangePredictions.Add(new RangeObs(TimeSpan.FromMilliseconds(0), false, 0, 0, 0,
                TimeSpan.FromMilliseconds(4.0), oID, m_ISystem.GetTat(oID), Tcvr2, TimeSpan.FromMilliseconds(0.0)));
          }
        }
      }
      return oRangePredictions;
    }

    /// <summary>
    /// The first prediction met for an object decides its entry, because later ones for the same
    /// UID are skipped, so the result depends on prediction order.
    /// </summary>
    private void UpdateFilterStatus()
    {
      for (int i = 0; i < m_LastPredictions.Count; ++i)
      {
        IRangeObs oPrediction = m_LastPredictions[i] as IRangeObs;
        if (oPrediction == null) continue;
        if (oPrediction.Nodes.Count == 3)
        {
          bool bFiltersLocked = oPrediction.TravelTimeValid;
          DeviceUID oTransceverID = oPrediction.Nodes[0].NodeID;
          DeviceUID oTargetID = oPrediction.Nodes[1].NodeID;
          // A range through a reference beacon is booked against the transceiver's vehicle, not
          // the beacon; if no vehicle is found, nothing is recorded.
          if (m_ISystem.IsReferenceBeacon(oTargetID))
          {
            PhysicalObjectUID oVehicleID = m_ISystem.GetTcvrsVehicle(oTransceverID);
            if (oVehicleID != null)
            {
              if (IsStatusRegistered(oVehicleID) == false)
                m_FilterStatus.Add(new FilterVehicleStatus(oVehicleID, bFiltersLocked));
            }
          }
          else
          {
            //Add the filter for the target.
            if (IsStatusRegistered(oTargetID) == false)
            {
              m_FilterStatus.Add(new FilterTargetStatus(oTargetID, bFiltersLocked));
              if (bFiltersLocked)
              {
                m_nLockedMobiles++;
              }
              else
              {
                m_bAllAvailableMobilesLocked = false;
              }
            }
          }
        }
        else if (oPrediction.Nodes.Count == 2)
        {
          bool bFiltersLocked = oPrediction.TravelTimeValid;
          // Two-node ranges count only when node 0 is a responder that is not a reference beacon.
          if (m_ISystem.IsResponder(oPrediction.Nodes[0].NodeID))
          {
            if (!m_ISystem.IsReferenceBeacon(oPrediction.Nodes[0].NodeID))
            {
              DeviceUID oTargetID = oPrediction.Nodes[0].NodeID;
              //Add the filter for the target.
              if (IsStatusRegistered(oTargetID) == false)
              {
                m_FilterStatus.Add(new FilterTargetStatus(oTargetID, bFiltersLocked));
                if (bFiltersLocked)
                {
                  m_nLockedMobiles++;
                }
                else
                {
                  m_bAllAvailableMobilesLocked = false;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="oUID"></param>
    /// <returns></returns>
    private bool IsStatusRegistered(PhysicalObjectUID oUID)
    {
      bool bReturn = false;

      // Linear scan, so building the entry list costs time that grows with the square of the
      // number of objects.
      foreach (FilterBaseStatus oBaseStatus in m_FilterStatus)
      {
        if (oBaseStatus.UID == oUID)
        {
          bReturn = true;
          break;
        }
      }
      return bReturn;
    }

    public int LockedMobileCount
    {
      get 
      { 
        return m_nLockedMobiles; 
      }
    }

    /// <summary>
    /// Needs at least one entry, but vehicle entries count too, so a pass that found only vehicles
    /// returns true.
    /// </summary>
    public bool GetAllMobilesLocked()
    {
      return (m_bAllAvailableMobilesLocked && (m_FilterStatus.Count > 0));
    }

    /// <summary>
    /// Returns the first unlocked vehicle in prediction order. It returns null when all vehicles
    /// are locked, when none exist, or when the UID is not a ReferenceFrameUID.
    /// </summary>
    public ReferenceFrameUID GetUnLockedVehicleUID()
    {
      ReferenceFrameUID oUID = null;
      foreach (FilterBaseStatus oStatus in m_FilterStatus)
      {
        FilterVehicleStatus oFilter = oStatus as FilterVehicleStatus;
        if (oFilter != null)
        {
          if (oFilter.IsFilterLocked == false)
          {
            oUID = oStatus.UID as ReferenceFrameUID;
            break;
          }
        }
      }
      return oUID;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="oUID"></param>
    /// <returns></returns>
    public bool IsFilterLocked(PhysicalObjectUID oUID)
    {
      // Objects with no entry report false, the same as unlocked.
      bool bReturn = false;
      foreach (FilterBaseStatus oStatus in m_FilterStatus)
      {
        if (oStatus.UID == oUID)
        {
          bReturn = oStatus.IsFilterLocked;
          break;
        }
      }
      return bReturn;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pRangeObs"></param>
    /// <returns></returns>
    public bool GetPrediction(ref IRangeObs pRangeObs)
    {
      // Finds the stored prediction whose nodes match the given ones by UID value, in order, so A
      // to B and B to A differ. On a match, the caller's reference is replaced by the stored
      // object and its validity is returned; otherwise the reference is left unchanged and false
      // is returned. pRangeObs must not be null once any stored prediction has nodes.
      bool bReturn = false;
      if (m_ISystem != null)
      {        
        foreach(var dataItem in m_LastPredictions)
        {
          IRangeObs rangeObs = dataItem as IRangeObs;
          if (rangeObs != null)
          {
            if (rangeObs.Nodes.Count > 0)
            {
              if (rangeObs.Nodes.Count == pRangeObs.Nodes.Count)
              {
                bool bMatch = true;
                for (int i = 0; i < rangeObs.Nodes.Count; i++)
                {
                  // A null node UID on either side never matches.
                  if(rangeObs.Nodes[i].NodeID == null || pRangeObs.Nodes[i].NodeID == null)
                  {
                    bMatch = false;
                    break;              
                  }

                  if (rangeObs.Nodes[i].NodeID.Value != pRangeObs.Nodes[i].NodeID.Value)
                  {
                    bMatch = false;
                    break;
                  }
                }
                if(bMatch == true)
                {
                  pRangeObs = rangeObs;
                  bReturn = pRangeObs.TravelTimeValid;
                  break;
                }
              }
            }
          }
        }
      }
      return bReturn;
    }
  }

  /// <summary>
  /// Recorded for mobile or responder targets; only these entries feed the locked-mobile count and
  /// the all-locked flag.
  /// </summary>
  public class FilterTargetStatus : FilterBaseStatus
  {
    /// <summary>
    /// 
    /// </summary>
    /// <param name="pUID"></param>
    /// <param name="bIsLocked"></param>
    public FilterTargetStatus(DeviceUID pUID, bool bIsLocked)
      : base(pUID, bIsLocked)
    {
    }
  }
}
