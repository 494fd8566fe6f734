/*
 * Holds one job's name, its open and close times, and the ranges over which its data and events
 * are available, as plain read-write properties with no checks. Every time starts at
 * CommonTime.MinValue. Only the name and the two job times can be passed to a constructor; the
 * four range bounds are set afterwards through their properties.
 */
using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.DAT;

namespace Ixmebex.DAT
{
  class JobHistory
  {
    string m_JobName                  = "";
    CommonTime m_Opened               = CommonTime.MinValue;
    CommonTime m_Closed               = CommonTime.MinValue;
    CommonTime m_DataAvailableFrom    = CommonTime.MinValue;
    CommonTime m_DataAvailableTo      = CommonTime.MinValue;
    CommonTime m_EventsAvailableFrom  = CommonTime.MinValue;
    CommonTime m_EventsAvailableTo    = CommonTime.MinValue;

    /// <summary>
    /// Repeats the field initialisers, so a new instance has an empty name and every time at
    /// CommonTime.MinValue.
    /// </summary>
    public JobHistory()
    {
      Name = "";
      Opened = CommonTime.MinValue;
      Closed = CommonTime.MinValue;
      m_DataAvailableFrom   = CommonTime.MinValue;
      m_DataAvailableTo     = CommonTime.MinValue;
      m_EventsAvailableFrom = CommonTime.MinValue;
      m_EventsAvailableTo   = CommonTime.MinValue;
    }

    /// <summary>
    /// Stores the arguments as given: a null name, or a close time before the open time, is
    /// accepted unchanged.
    /// </summary>
    public JobHistory( string sName, CommonTime dtOpened, CommonTime dtClosed )
    {
      Name = sName;
      Opened = dtOpened;
      Closed = dtClosed;      
      // The range bounds are not derived from the open and close times passed in.
      m_DataAvailableFrom   = CommonTime.MinValue;
      m_DataAvailableTo     = CommonTime.MinValue;
      m_EventsAvailableFrom = CommonTime.MinValue;
      m_EventsAvailableTo   = CommonTime.MinValue;
    }

    public string Name
    {
      get  { return m_JobName; }
      set  { m_JobName = value; }
    }
    public CommonTime Opened
    {
      get  { return m_Opened; }
      set  { m_Opened = value; }
    }
    public CommonTime Closed
    {
      get  { return m_Closed; }
      set  { m_Closed = value; }
    }
    public CommonTime DataFrom
    {
      get  { return m_DataAvailableFrom; }
      set  { m_DataAvailableFrom = value; }
    }
    public CommonTime DataTo
    {
      get  { return m_DataAvailableTo; }
      set  { m_DataAvailableTo = value; }
    }
    public CommonTime EventsFrom
    {
      get  { return m_EventsAvailableFrom; }
      set  { m_EventsAvailableFrom = value; }
    }
    public CommonTime EventsTo
    {
      get  { return m_EventsAvailableTo; }
      set  { m_EventsAvailableTo = value; }
    }
  }
}
