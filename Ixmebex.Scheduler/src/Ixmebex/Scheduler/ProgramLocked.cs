/*
 * Declares the locked-cycle planner, which takes all of its planning from ProgrammerBase and
 * overrides only the planner title.
 */
using Ixmebex.UID;
using Ixmebex.Acoustics;
using System.Runtime.CompilerServices;

using Ixmebex.Helpers;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Scheduler
{
  public class ProgramLocked : ProgrammerBase
  {
    #region Construction
    public ProgramLocked(AcousticCycle pAcousticCycle, ISystemInterface pISystem, Registers pRegisters, FilterStatus oFilterStatus)
      : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
    {
    }//ProgramLocked
    #endregion

    #region Program Nodes
    /// <summary>
    /// Left empty, so this planner writes no title.
    /// </summary>
    protected override void PrintPlannerTitle()
    {
    }//PrintPlannerTitle
    #endregion
  }//ProgramLocked
}//Ixmebex.Scheduler
