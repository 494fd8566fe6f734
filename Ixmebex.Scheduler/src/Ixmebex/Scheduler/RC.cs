/*
 * Plans a reference cycle by reusing the QC planner with reference transponders as targets.
 * FindTargets, the LBL-mode handling and the predictor setting all come from QC unchanged. The
 * static AreDevicesLocked repeats the QC test for references.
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
  class RC : QC
  {
    #region Member vaiables
    ReferenceFrameUID m_ReferenceFrameUID;
    #endregion

    #region Construction
    public RC(AcousticCycle pAcousticCycle, ISystemInterface pISystem, Registers pRegisters, FilterStatus oFilterStatus, ReferenceFrameUID referenceFrameUID)
      : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
    {
      m_ReferenceFrameUID = referenceFrameUID;
    }//RC
    #endregion

    #region Program Nodes
    protected override void PrintPlannerTitle()
    {
    }//PrintPlannerTitle

    #endregion

    /// <summary>
    /// The inherited FindTargets applies its filtering, six-target cap and fallback to this list.
    /// </summary>
    protected override List<DeviceUID> GetCorrectTransponderList()
    {
      return m_ISystem.GetReferenceTransponders(true);
    }

    #region Static Methods
    /// <summary>
    /// True only when there is at most one transceiver and at least three reference transponders,
    /// all on the same interrogation channel as the first. Every reference counts, whether
    /// filter-locked or not, unlike the QC test, which counts only unlocked mobiles.
    /// </summary>
    public static bool AreDevicesLocked(ISystemInterface pISystem, FilterStatus pFilterStatus, Registers pRegisters)
    {
      bool Result = false;

      List<DeviceUID> oTCVRs = pISystem.GetTransceivers(true);

      if(oTCVRs.Count <= 1) // now all instruments must be one a single transceiver system
      {
        List<DeviceUID> references = pISystem.GetReferenceTransponders(true);

        List<DeviceUID> oNonLockedReferences = new List<DeviceUID>();
        foreach(DeviceUID oReference in references)
        {
          oNonLockedReferences.Add(oReference);
        }

        if(oNonLockedReferences.Count >= 3)
        {
          bool bSameChannels = true;
          IChannel oICH0 = pISystem.GetInterrogateChannel(references[0]);
          foreach(DeviceUID oReference in oNonLockedReferences)
          {
            IChannel pIChannel = pISystem.GetInterrogateChannel(oReference);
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
  }//RC
}//Ixmebex.Scheduler
