/*
 * Forwards the list's query to an IEventUI. SetCurrentQuery stores the event types and text
 * filter, and every count or page read turns them into a ReadDataLimits with minimum times,
 * backwards direction and the same query instance UID. SetCurrentQuery must run first, since the
 * other calls read the stored type list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ixmebex.EventModel;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Threading;
using Ixmebex.Helpers;

namespace Ixmebex.UITools
{
  public class DataBaseProxy : IDataBaseProxy
  {
    private List<eEventType>              m_EventTypes                  = null;    
    private IEventUI                      m_EventUI                     = null;
    private string                        m_sLike                       = string.Empty;
    private ManualResetEvent              m_QueryCompleteEvent          = new ManualResetEvent(false);
    private DataObjectUID                 m_EventQueryInstanceUID       = new DataObjectUID();


    public DataBaseProxy(IEventUI eventUI)
    {      
      m_EventUI  = eventUI;
    }

    #region IDataBaseProxy Members

    public void SetCurrentQuery(List<eEventType> eventTypes, string sLike)
    {
      m_EventTypes   = eventTypes;
      m_sLike        = sLike;
    }

    public void GetCurrentQuery(out List<eEventType> eventTypes, out string sLike)
    {
      eventTypes   = m_EventTypes;
      sLike        = m_sLike;
    }

    /// <summary>
    /// With an empty type list no request is made and 0 is returned; the offset and limit are
    /// passed as 0 because only the count is wanted.
    /// </summary>
    public int GetEventCountForCurrentQuery()
    {
      int queryCount = 0;
      if(m_EventTypes.Count > 0)
      {
        List<eEventType> eventTypes = m_EventTypes;
        string sLike = m_sLike;
        ReadDataLimits dataLimits = new ReadDataLimits(CommonTime.MinValue, CommonTime.MinValue, eDirection.Descending, eventTypes, sLike, 0, 0, m_EventQueryInstanceUID, 0);
        queryCount = m_EventUI.GetEventsCount(null, null, null, dataLimits);
      }
      return queryCount;
    }

    /// <summary>
    /// pageBase and pageSize become the offset and row limit of the request; an empty type list
    /// returns an empty list without a request.
    /// </summary>
    public List<ILoggerDataItem> GetEventsForCurrentQuery(int pageBase, int pageSize)
    {      
      List<ILoggerDataItem> items = new List<ILoggerDataItem>();
      if(m_EventTypes.Count > 0)
      {
        List<eEventType> eventTypes   = m_EventTypes;
        string           sLike        = m_sLike;
        ReadDataLimits dataLimits     = new ReadDataLimits(CommonTime.MinValue, CommonTime.MinValue, eDirection.Descending, eventTypes, sLike, pageBase, pageSize, m_EventQueryInstanceUID, 0);

        items = m_EventUI.GetEvents(null, null, null, dataLimits);        
      }      
      return items;
    }

    /// <summary>
    /// Sends a count request bounded at the current UTC time with no text filter, and drops the
    /// returned count.
    /// </summary>
    public void ClearCachedEvents()
    {
      CommonTime        now        = new CommonTime(DateTime.UtcNow);
      List<eEventType>  eventTypes = m_EventTypes;
      string            sLike      = string.Empty;
      ReadDataLimits    dataLimits = new ReadDataLimits(now, now, eDirection.Descending, eventTypes, sLike, 0, 0, m_EventQueryInstanceUID, 0);
      m_EventUI.GetEventsCount(null, null, null, dataLimits);      
    }
    #endregion
  }
}
