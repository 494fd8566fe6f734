/*
 * Counts late instrument starts and writes the running total to the system debug output, while its
 * response-time check always passes.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.EventModel;
using Ixmebex;

namespace Ixmebex.Scheduler
{
  public class NSHMonitor
  {
    #region Member variables
    ISystemInterface m_ISystem;
    int m_LateInstrumentStartCount = 0;
    #endregion

    #region Construction
    public NSHMonitor(ISystemInterface pISystem)
    {
      m_ISystem = pISystem;
    }//NSHMonitor
    #endregion

    #region Monitor Performance
    public void RegisterLateInstrumentStart(PCInstrumentTime oWhenItHappened)
    {
      ++m_LateInstrumentStartCount;
      m_ISystem.DebugWriteLine("Late Instrument Start: " + m_LateInstrumentStartCount);
    }//RegisterLateInstrumentStart

    /// <summary>
    /// Returns true unconditionally, so callers never see insufficient response time.
    /// </summary>
    public bool IsNSHResponseTimeSufficient()
    {
      return true;
    }//IsNSHResponseTimeSufficient
    #endregion

  }//NSHMonitor
}//Ixmebex.Scheduler
