/*
 * Holds one block of PageSize rows for the cache. The rows are either read from the event query at
 * a given start row or filled one at a time with live events from the bottom slot upward. Each
 * event becomes a list item with a formatted timestamp, an image index chosen by event type or
 * alarm severity, and message text. Each item's selection change is passed upward after the item
 * is stamped with its row number. The owner sets the start index and moves it as live events
 * arrive; row numbers are always computed as start index plus slot.
 */
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.UITools
{
  public class ListViewPage
  {
    /// <summary>
    /// Size of every page; the cache aligns on-demand pages to multiples of this value.
    /// </summary>
    public const int     PageSize                         = 100;

    /// <summary>
    /// Image indexes given to each row by CreateListViewItemForEvent.
    /// </summary>
    const int            IMAGE_ALARM_CRITICAL             = 0;
    const int            IMAGE_ALARM_HIGH                 = 1;
    const int            IMAGE_ALARM_LOW                  = 2;
    const int            IMAGE_SYSTEM_WARNING             = 3;
    const int            IMAGE_SYSTEM_INFO                = 4;
    const int            IMAGE_USER_TRANSACTION           = 5;
    const int            IMAGE_DEBUG_TRACE                = 6;
    const int            IMAGE_ACOUSTIC_INFO              = 7;

    private ITimeProvider        m_TimeProvider;
    private IDataBaseProxy       m_DB;
    /// <summary>
    /// Slot i shows list row ListViewPageStartIndex + i; unused slots stay null.
    /// </summary>
    private VirtualListViewItem[] m_ListViewItems            = new VirtualListViewItem[PageSize];

    /// <summary>
    /// Number of slots filled by the database read or by live events; a value of PageSize marks the
    /// page as full for AddLiveEvent.
    /// </summary>
    private int          m_ResidentItemCount              = 0;
    private bool         m_bSticky;
    /// <summary>
    /// Age counts lookups since this page last served a row; only the cache resets and raises it.
    /// </summary>
    private int          m_ListViewPageStartIndex         = 0,
                         m_Age                            = 0;

    public  event EventHandler SelectionChangeEvent;

    public int Age
    {
      get { return m_Age; }
      set { m_Age = value; }
    }

    public int ListViewPageStartIndex
    {
      get { return m_ListViewPageStartIndex; }
      set { m_ListViewPageStartIndex = value; }
    }

    public int ResidentItemCount
    {
      get { return m_ResidentItemCount; }
      set { m_ResidentItemCount = value; }
    }


    /// <summary>  a sticky page has to stay where you add a new event, above any other events added later</summary>
    public bool Sticky
    {
      get { return m_bSticky; }
      set { m_bSticky = value; }
    }

    /// <summary>
    /// Has no bounds check beyond the array's own, so an index outside 0 to PageSize - 1 throws.
    /// </summary>
    public VirtualListViewItem this[int nCachedItemIndex]
    {
      get {
        return m_ListViewItems[nCachedItemIndex];
      }
      set {
        m_ListViewItems[nCachedItemIndex] = value;
      }
    }

    public IDataBaseProxy DB
    {
      get { return m_DB; }
      set { m_DB = value; }
    }

    /// <summary>
    /// Reads its rows during construction, so the proxy's current query must be set before a page
    /// is created.
    /// </summary>
    public ListViewPage(int nListViewPageStartIndex, IDataBaseProxy db, ITimeProvider itp)
    {      
      m_TimeProvider = itp;
      DB = db;
      ListViewPageStartIndex = nListViewPageStartIndex;
      Age = 0;

      for (int i=0; i<m_ListViewItems.Length; i++)
      {
        m_ListViewItems[i] = null;
      }
      RefreshPageFromDB();
    }

    /// <summary>
    /// Use to add event at the top of the list, the events from the database will start at Page Index 0 onwards.
    /// For new events generated live, the index is -ve and also the sticky flag would be set for the Page.
    /// </summary>
    public bool AddLiveEvent(IEvent iEvent)
    {
      if (m_ResidentItemCount == PageSize)
        return false; // this is not the right page to add the item, it is full.

      // A page read from the database at start 0 with any rows is refused here, so it never takes
      // live events.
      if (m_ListViewItems[0] != null)
        return false; // new items would not be added if the top item in the page is not there

      // Fills from the bottom: with 0 resident items the event goes into slot 99, and with 5 into
      // slot 94. Because the owner raises the start index after each add, the newest event always
      // lands at list row 0.
      int insertIndex = PageSize - m_ResidentItemCount - 1;

      if (insertIndex >= 0) 
      {
        // A null event is refused and the count is left unchanged.
        if (iEvent != null) 
        {          
          // A live event's display time is converted from its own timestamp, while database rows
          // use the common time stored with them.
          CommonTime newEventTimestamp_Common = m_TimeProvider.ConvertToCommonTime(iEvent.TimeStamp);     
          VirtualListViewItem lvItem = CreateListViewItemForEvent(iEvent, newEventTimestamp_Common);          
          m_ListViewItems[insertIndex] = lvItem;
          m_ResidentItemCount++;
          return true;
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// Sets the selection regardless of it's value (null always returns false)
    /// </summary>
    /// <param name="bState">true to select, false to de-select</param>
    public void SetSelectionState(bool bState)
    {
      // Changes every non-null item in the page, not only the rows currently shown.
      for(int i=0; i<m_ListViewItems.Length; i++)
      {
        VirtualListViewItem  virtualListViewItem = m_ListViewItems[i];
        if (virtualListViewItem  != null) {
          virtualListViewItem.Selected = bState;
        }
      }
    }


    /// <summary>
    /// Both ends are inclusive absolute row numbers; with start 200, from 250 and to 260 selects
    /// slots 50 to 60. Items outside the range are left as they are.
    /// </summary>
    public void SelectFromTo(int from, int to)
    {
      if(from > to) throw new ArgumentException();

      for(int cacheIndex=0; cacheIndex<m_ListViewItems.Length; cacheIndex++)
      {
        VirtualListViewItem virtualListViewItem = m_ListViewItems[cacheIndex];
        if (virtualListViewItem != null)
        {
          int listViewIndex = m_ListViewPageStartIndex + cacheIndex;
          if (from <= listViewIndex && listViewIndex <= to) {
            virtualListViewItem.Selected = true;
          }
        }
      }
    }


    public bool AtLeastOneItemSelected()
    {      
      bool bAtLeastOneSelected = false;
      for(int i=0; i<m_ListViewItems.Length; i++)
      {
        VirtualListViewItem item = m_ListViewItems[i];
        if (item != null && item.Selected)
        {
          bAtLeastOneSelected = true;
          break;
        }
      }
      return bAtLeastOneSelected;
    }

    /// <summary>Returns items from the page in sequential order along with their recorded index</summary>
    public List<VirtualListViewItem> GetSelectedItems() 
    {
      // this will return the items in sequential order along with their recorded index      
      List<VirtualListViewItem> selectedItems = new List<VirtualListViewItem>();
      for(int i=0; i<m_ListViewItems.Length; i++)
      {
        VirtualListViewItem item = m_ListViewItems[i];
        if (item != null && item.Selected)
        {          
          // Recomputes the row number on each call, because the owner moves the start index
          // whenever a live event arrives and an earlier stamp would be out of date.
          item.SelectionUseOnlyIndex = m_ListViewPageStartIndex + i;
          selectedItems.Add(item);
        }      
      }  
      return selectedItems;
    }


    /// <summary>
    /// Does nothing when no one has subscribed. Otherwise it finds the sender's slot to stamp its
    /// row number, then forwards the item as sender with the same event args.
    /// </summary>
    void VirtualListViewItem_SelectionChangeEvent(object sender, EventArgs e)
    {
      if (SelectionChangeEvent != null)
      {        
        VirtualListViewItem selectedItem = sender as VirtualListViewItem;
        for(int i=0; i<m_ListViewItems.Length; i++) {
          VirtualListViewItem item  = m_ListViewItems[i];
          if (item != null && selectedItem == item) {
            selectedItem.SelectionUseOnlyIndex = m_ListViewPageStartIndex + i;
            break;
          }
        }
        SelectionChangeEvent(selectedItem, e);
      }
    }

    private void RefreshPageFromDB()
    {
      // This method is invoked everytime the page index crosses a page boundary. 
      // GetEventsForCurrentQuery() Base and Range are used to return the sequence of Events needed. 
      // For cases where the starting index is < 0 (that is for live events that happened after the start of the query)
      // we get the starting point to grab the events from index zero now and +ve Range value

      try {
        // Trace for a negative start: start -30 asks for 70 rows from query offset 0, and start
        // -100 or lower asks for none, which is how a new live page starts empty.
        m_ResidentItemCount = 0;
        int modPageBase = ListViewPageStartIndex; 
        int modPageSize = PageSize;
        if (ListViewPageStartIndex < 0) {
          modPageBase  = 0;
          modPageSize += ListViewPageStartIndex;
          if (modPageSize < 0) {
            modPageSize = 0;
          }
        }

        if (modPageSize > 0) {
          List<ILoggerDataItem> loggerItems = m_DB.GetEventsForCurrentQuery(modPageBase, modPageSize);
          // Slots past the returned rows are cleared. A returned entry that is null or not an
          // IEvent leaves its slot as it was and is not counted. When no rows are requested, this
          // loop is skipped and every slot keeps its value.
          for(int i=0; i<m_ListViewItems.Length; i++)
          {
            if (loggerItems != null && i < loggerItems.Count)
            { 
              ILoggerDataItem loggerItem = loggerItems[i];              
              if (loggerItem != null)
              {                   
                IEvent iEvent = loggerItem.DataItem as IEvent;
                if (iEvent != null)
                { // libopen event type or other database edited events
                  m_ListViewItems[i] = CreateListViewItemForEvent(iEvent, loggerItem.CommonTime);
                  m_ResidentItemCount++;
                }
              }
            }
            else
            {
              m_ListViewItems[i] = null;
            }
          }
        }
      }
      catch(Exception ex) {
        // A failed read is logged, and the page keeps the slots filled so far, with
        // ResidentItemCount matching them.
        WindowsEvent.Log(ex);        
      }      
    }

    VirtualListViewItem CreateListViewItemForEvent(IEvent iEvent, CommonTime commonTime)
    {
      // Returns null for a null event.
      if (iEvent == null) return null;

      InstrumentTime itimestamp           = iEvent.TimeStamp;
      // The text is the year, the abbreviated month name from the current culture, the day, four
      // spaces, then the 24-hour time.
      string         stimestamp           = commonTime.ToString("yyyy' 'MMM' 'dd    HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.CurrentInfo);
      int            imageIndex           = -1;
      string         rowColumn2Field      = iEvent.Message;
      eEventType     eventType            = iEvent.EventType;
      switch (eventType)
      {
        case eEventType.alarm:
          eSeverity severity = new eSeverity();
          eState    state    = new eState();
          // An alarm row shows its message with the leading code removed when the code parses; an
          // alarm of any severity other than Critical or High gets the low-severity image.
          rowColumn2Field    = ParseAlarmEvent(iEvent, ref severity, ref state);
          switch (severity)
          {
            case eSeverity.Critical:
              imageIndex = IMAGE_ALARM_CRITICAL;
              break;
            case eSeverity.High:
              imageIndex = IMAGE_ALARM_HIGH;
              break;
            case eSeverity.Low:
            default:
              imageIndex = IMAGE_ALARM_LOW;
              break;
          }
          break;

        case eEventType.warning:
          imageIndex = IMAGE_SYSTEM_WARNING;
          break;

        case eEventType.information:
          imageIndex = IMAGE_SYSTEM_INFO;
          break;

        case eEventType.transaction:
          imageIndex = IMAGE_USER_TRANSACTION;
          break;

        case eEventType.acoustic:
          imageIndex = IMAGE_ACOUSTIC_INFO;
          break;

        // Any other event type gets the debug trace image.
        default:
          imageIndex = IMAGE_DEBUG_TRACE;
          break;
      }      

      VirtualListViewItem lvItem = new VirtualListViewItem(stimestamp, imageIndex) { SubItems = { rowColumn2Field } };
      lvItem.SelectionChangeEvent += VirtualListViewItem_SelectionChangeEvent;
      
      return lvItem;
    }   
    
    
    // "[^0-9]" matches any character that is NOT a digit. 
    // The "^" symbol after the left bracket says "don't match anything to my right"
    private static Regex s_NumPattern = new Regex("[^0-9]", RegexOptions.Compiled);

    /// <summary>
    /// Accepts only messages longer than 6 characters whose characters at positions 2 and 5 are
    /// both digits. For "AB3CD1rest", severity becomes 3, state becomes 1, and "rest" is returned.
    /// Otherwise the whole message is returned, and severity and state keep the values passed in.
    /// </summary>
    string ParseAlarmEvent(IEvent alarmEvent, ref eSeverity severity, ref eState state)
    {
      string message   = alarmEvent.Message;

      if (message.Length > 6)
      {
        if (!s_NumPattern.IsMatch(message[2].ToString()))
        {
          if (!s_NumPattern.IsMatch(message[5].ToString()))
          {
            int iSeverity = Convert.ToInt32(message[2].ToString());
            int iState    = Convert.ToInt32(message[5].ToString());

            severity = (eSeverity)iSeverity;
            state    = (eState)iState;
            message  = alarmEvent.Message.Substring(6);
          }
        }
      }
      return message;
    }
  }
}
