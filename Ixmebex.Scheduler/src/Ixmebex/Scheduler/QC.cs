/*
 * Plans a cycle that checks mobile transponders, building on ProgrammerBase. It picks at most six
 * targets and sets each receiver's LBL mode from the cycle's range-prediction override.
 * FindTargets prefers unlocked transponders that have a travel time and fewer than four missed
 * replies, and falls back to any unlocked ones when fewer than three qualify. The static
 * AreDevicesLocked reports whether such a check can run at all. RC derives from this class and
 * changes only the target list.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using System.Runtime.CompilerServices;

using Ixmebex.Helpers;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Scheduler
{
  class QC : ProgrammerBase
  {
    #region Member vaiables
    /// <summary>
    /// Stays false, so every receiver is stored as using LBL mode, until OverrideRangePredictions
    /// has run.
    /// </summary>
    bool m_bLBLMode;
    #endregion

    #region Construction
    public QC(AcousticCycle pAcousticCycle, ISystemInterface pISystem, Registers pRegisters, FilterStatus oFilterStatus)
      : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
    {
      m_bLBLMode = false;
    }//QC
    #endregion

    #region Program Nodes
    protected override void PrintPlannerTitle()
    {
    }//PrintPlannerTitle

    /// <summary>
    /// Always asks the base planner to wait for acoustics to clear.
    /// </summary>
    protected override bool DoWaitForAcousticsToClear()
    {
      return true;
    }//DoWaitForAcousticClear

    protected override void SetCanPredictRange()
    {
      m_pNodeListBuilder.CanPredict = true;
    }//SetCanPredictRange

    /// <summary>
    /// Hook that RC overrides to plan against reference transponders instead of mobiles.
    /// </summary>
    protected virtual List<DeviceUID> GetCorrectTransponderList()
    {
      return m_ISystem.GetMobileTransponders(true, true);
    }

    /// <summary>
    /// First pass: a transponder on a VLCT channel is added only when the next VLCT interrogate
    /// time falls before the cycle start. The six-target cap is checked even when a transponder was
    /// not added.
    /// </summary>
    protected override void FindTargets()
    {
      List<DeviceUID> mobiles = GetCorrectTransponderList();
      foreach(DeviceUID transponderUID in mobiles) // only get 6
      {
        if(!m_pFilterStatus.IsFilterLocked(transponderUID)) // veh mtn may change during algorithm - this is acceptable
        {
          if(m_pRegisters.GetTravelTime(transponderUID) != TimeSpan.MinValue)
          {
            if(m_pRegisters.GetNoReplyCount(transponderUID) < 4)
            {
              if(!(m_ISystem.GetInterrogateChannel(transponderUID) is VLCTChannel) || 
                m_pRegisters.NextVlctInterrogateTime < m_pAcousticCycle.CycleStartTime)
              {
                m_pCycleNodes.Transponders.Add(transponderUID);
              }
              if(m_pCycleNodes.Transponders.Count >= 6)
              {
                break;
              }
            }
            else
            {
              // Four or more missed replies clear the travel time and reset the count, so this
              // transponder drops out of the first pass until it gets a travel time again.
              m_pRegisters.SetTravelTime(transponderUID, TimeSpan.MinValue); // mark as unlocked
              m_pRegisters.SetNoReplyCount(transponderUID, 0);
            }
          }
        }
      }

      // Fewer than three targets is not enough, so the list is rebuilt from the first six unlocked
      // transponders, ignoring travel time, missed replies and VLCT timing.
      if(m_pCycleNodes.Transponders.Count < 3)
      {
        m_pCycleNodes.Transponders.Clear();
        foreach(DeviceUID transponderUID in mobiles) // only get 6
        {
          if(!m_pFilterStatus.IsFilterLocked(transponderUID)) // lock on time may change during the algorithm - this is acceptable (i.e. it will catch up next time)
          {
            m_pCycleNodes.Transponders.Add(transponderUID);
            if(m_pCycleNodes.Transponders.Count >= 6)
            {
              break;
            }
          }
        }
      }
    }//FindTargets

    /// <summary>
    /// The stored mode is the inverse of m_bLBLMode: an override result of true stores false for
    /// every receiver.
    /// </summary>
    protected override void CalculateTcvrLBLModes()
    {
      foreach(DeviceUID rxUID in m_pCycleNodes.Receivers)
      {
        if (m_bLBLMode)
        {
          m_ISystem.StoreUsingLBLMode(rxUID, false);
        }
        else
        {
          m_ISystem.StoreUsingLBLMode(rxUID, true);
        }
      }
    }//CalculateTcvrLBLModes
    #endregion

    #region Static Methods

    /// <summary>
    /// True only when there is at most one transceiver and more than two unlocked mobiles, all
    /// sharing one interrogation channel. The reference channel is taken from the first unlocked
    /// mobile, and channels are compared as Channel values.
    /// </summary>
    public static bool AreDevicesLocked(ISystemInterface pISystem, FilterStatus pFilterStatus)
    {
      bool Result = false;

      List<DeviceUID> oTCVRs = pISystem.GetTransceivers(true);
      
      if(oTCVRs.Count <= 1) // now all instruments must be one a single transceiver system
      {
        List<DeviceUID> mobiles = pISystem.GetMobileTransponders(true, false);

        List<DeviceUID> oNonLockedMobiles = new List<DeviceUID>();
        foreach(DeviceUID oMobile in mobiles)
        {
          if(!pFilterStatus.IsFilterLocked(oMobile)) // veh mtn may change during algorithm - this is acceptable
          {
            oNonLockedMobiles.Add(oMobile);
          }
        }

        if(oNonLockedMobiles.Count > 2)
        {
          bool bSameChannels = true;
          IChannel oICH0 = pISystem.GetInterrogateChannel(oNonLockedMobiles[0]);
          foreach(DeviceUID oMobile in oNonLockedMobiles)
          {
            IChannel pIChannel = pISystem.GetInterrogateChannel(oMobile);
            if((Channel)pIChannel != (Channel)oICH0)
            {
              bSameChannels = false;
            }
          }

          if(bSameChannels)
          {
            Result = true;
          }
        }
      }

      return Result;
    }//AreDevicesLocked
    #endregion

    protected override void OverrideRangePredictions()
    {
      m_bLBLMode = m_pAcousticCycle.OverrideRangePredictions();
    }//OverrideRangePredictions
  }//QC
}//Ixmebex.Scheduler
