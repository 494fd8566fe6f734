/*
 * Pages a filtered event query into a fixed array of ListViewPage objects, so a virtual list can
 * ask for any row by index while only a few hundred rows stay in memory. Slot 0 always holds the
 * sticky live page, which collects matching new events at the top. The other slots hold pages read
 * on demand and are replaced by age. Each accepted event raises every page's start index by one,
 * so stored rows keep their row numbers as new rows enter at the top. Item selection changes pass
 * through their page to one handler here, which applies plain, Ctrl and Shift click rules across
 * all held pages.
 */
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixmebex.UITools
{
  public class ListViewCache
  {    
    public const int MaxCachePages = 11; // performance depends on total cache page count being 9,11,21,41...

    /// <summary>
    /// The same proxy is handed to every page created here, and its current query decides both the
    /// row count and which live events are kept.
    /// </summary>
    private IDataBaseProxy m_DB;
    public IDataBaseProxy  DB
    {
      get { return m_DB; }
      set { m_DB = value; }
    }
    
    /// <summary>
    /// Row count for the query, read once at construction and then raised by one for each accepted
    /// live event.
    /// </summary>
    private int                    m_nEventCountForCurrentQuery            = 0;
    /// <summary>
    /// Anchor for Shift range selection. It is set by plain clicks, by Ctrl clicks that turn an
    /// item on, and by SelectAll, and it is cleared whenever nothing is left selected.
    /// </summary>
    private VirtualListViewItem    m_InitialSelectedItem                   = null;
    private ITimeProvider          m_TimeProvider;
    private VirtualListViewItemComparer m_ItemComparer                     = new VirtualListViewItemComparer();

    /// <summary> NOTE: The first element of the array will ALWAYS be the sticky Live Page. CachePage[0] </summary>
    private ListViewPage[] m_CachePages                                    = new ListViewPage[MaxCachePages];

    /// <summary>
    /// The query must be set on the proxy before the count is read and before the first page is
    /// built, because a page loads its rows from that query in its constructor.
    /// </summary>
    public ListViewCache(IDataBaseProxy iDB, ITimeProvider itp, List<eEventType> eventTypes, string sQuery)
    {            
      m_TimeProvider = itp;
      DB = iDB;
      DB.SetCurrentQuery(eventTypes, sQuery);

      m_nEventCountForCurrentQuery = DB.GetEventCountForCurrentQuery();

      // This first live page starts at row 0, so it is filled from the database; the first live
      // event will find it unsuitable and replace it (see AddLiveEvent).
      ListViewPage sAge = new ListViewPage(0, m_DB, m_TimeProvider);
      sAge.Sticky = true;
      sAge.SelectionChangeEvent += VirtualListViewItem_SelectionChangeEvent;
      m_CachePages[0] = sAge;            
    }

    /// <summary>
    /// Each page stamps the item's SelectionUseOnlyIndex with its current row number before
    /// forwarding it here. Shift takes priority when both Shift and Ctrl are held.
    /// </summary>
    void VirtualListViewItem_SelectionChangeEvent(object sender, EventArgs e)
    {
      VirtualListViewItem LVitem = sender as VirtualListViewItem;      

      if (!CtrlKeyIsDown() && !ShiftKeyIsDown())
      {
        ClearAll();
        LVitem.Selected     = true;
        m_InitialSelectedItem = LVitem;
      }
      else if (ShiftKeyIsDown())
      {
        // This call also refreshes SelectionUseOnlyIndex on every selected item, including the
        // anchor if it is still selected, so the range below uses current row numbers.
        if (GetOrderedSelectedItems().Count > 0)
        {
          // clear all the selected items before re-selecting based on the shift key.
          for (int i=0; i<m_CachePages.Length; i++) {
            ListViewPage page = m_CachePages[i];
            if (page != null)
              page.SetSelectionState(false);
          }

          // The range ends are ordered here because SelectFromTo throws when from is greater than
          // to. Both ends are inclusive: an anchor at row 40 and a click at row 12 select rows 12
          // to 40 in every held page.
          if (LVitem.SelectionUseOnlyIndex <= m_InitialSelectedItem.SelectionUseOnlyIndex) {
            SelectFromTo(LVitem.SelectionUseOnlyIndex, m_InitialSelectedItem.SelectionUseOnlyIndex);
          }
          else {
            SelectFromTo(m_InitialSelectedItem.SelectionUseOnlyIndex, LVitem.SelectionUseOnlyIndex);
          }
        }
        else
        {
          LVitem.Selected = true;
          m_InitialSelectedItem = LVitem;
        }        
      }
      else if (CtrlKeyIsDown())
      {
        // Ctrl toggles only the clicked item; the anchor moves to it only when it becomes
        // selected.
        LVitem.Selected = !LVitem.Selected;
        if (LVitem.Selected) {
          m_InitialSelectedItem = LVitem;
        }
      }

      if (!AtLeastOneItemSelected()) {
        m_InitialSelectedItem = null;
      }
    }

    public int GetEventCountForCurrentQuery()
    {
      return m_nEventCountForCurrentQuery;
    }


    /// <summary>
    /// Returns false and leaves the cache untouched when the event's type is not in the query or
    /// its message lacks the query text. The text test is a case-insensitive substring match, so a
    /// filter of "pump" accepts "Pump 3 stopped".
    /// </summary>
    public bool AddLiveEvent(IEvent iEvent)
    {
      const string NoCondition = ""; 
      List<eEventType> eventTypes;
      string sLike             = NoCondition;
      bool bEventMatchesCurrentQuery;

      m_DB.GetCurrentQuery(out eventTypes, out sLike);

      if (sLike == null) {
        sLike = NoCondition;
      }

      // A null message is replaced on the event object itself, so later readers of this event see
      // an empty string.
      if (iEvent.Message == null) {
        iEvent.Message = NoCondition;
      }

      if (eventTypes.Contains(iEvent.EventType))
      {
        if (sLike.Length > 0) 
        {
          string sEventMessage = iEvent.Message.ToUpper();
          string sUpperLike    = sLike.ToUpper();
          if (sEventMessage.Contains(sUpperLike)) {
            bEventMatchesCurrentQuery = true;            
          }
          else {
            bEventMatchesCurrentQuery = false;            
          }
        }
        else  {
          bEventMatchesCurrentQuery = true;          
        }		       
      }
      else {
        bEventMatchesCurrentQuery = false;
      }                    
      if (!bEventMatchesCurrentQuery) {
        return false;
      }

      ListViewPage liveCachePage = m_CachePages[0];      
      // A zero count covers the first page built at row 0 over an empty query. That page must
      // still be replaced, because a page starting at 0 would put the event in its bottom slot,
      // row 99, instead of at the top.
      if (liveCachePage.ResidentItemCount == 0 || !liveCachePage.AddLiveEvent(iEvent)) 
      {
        // we get here either at init (resident item count is zero), or when the live page is already full        
        // thus we need to move the current live page into the cache as a non-sticky page
        // and insert a new page, and factor it in as sticky
        ListViewPage oldLiveCachePage = liveCachePage;        
        oldLiveCachePage.Sticky   = false;
						
				// Make a new live (sticky) page...     
        liveCachePage = new ListViewPage(-100, m_DB, m_TimeProvider);
        liveCachePage.Sticky = true;
        liveCachePage.SelectionChangeEvent += VirtualListViewItem_SelectionChangeEvent;
        // Trace: the page starts at -100 with nothing read; the event goes into slot 99, row -1,
        // and the shift below moves the page to -99, so the event shows as row 0. Each later event
        // fills the next slot up until the page reaches start 0 holding 100 rows, and the event
        // after that makes a new page.
        liveCachePage.AddLiveEvent(iEvent);

        // The new live cache page will always be in the first slot of the array.
        m_CachePages[0] = liveCachePage;

        // The new live page is placed in slot 0 first, so the search skips it as sticky and finds
        // a slot for the old page among the others; an empty slot is used before the oldest page
        // is dropped.
        int iCachePageForOldLivePage = GetOptimalListViewPageToReplace();
        m_CachePages[iCachePageForOldLivePage] = oldLiveCachePage;
      }
      // Counted on both paths, whether the event joined the current live page or started a new
      // one.
      m_nEventCountForCurrentQuery++;
      for (int i=0; i<m_CachePages.Length; i++) {
        ListViewPage page = m_CachePages[i];
        if (page != null) {
          page.ListViewPageStartIndex++; // Factor an extra item in every page
        }
      }
      return true;
    }    

    /// <summary>
    /// Clears selection in all held pages and forgets the anchor.
    /// </summary>
    public void ClearAll()
    {      
      m_InitialSelectedItem = null;
      for(int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if (page != null) {
          page.SetSelectionState(false);
        }        
      }
    }

    public void SelectAll()
    {
      for(int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if (page != null)
          page.SetSelectionState(true);
      }

      // The first item after sorting by Index becomes the anchor.
      List<VirtualListViewItem> selectedItems = GetOrderedSelectedItems();
      if (selectedItems.Count > 0) {
        m_InitialSelectedItem = selectedItems[0];
        m_InitialSelectedItem.SelectionUseOnlyIndex = 0;
      }
      else {
        m_InitialSelectedItem = null;
      }
    }


    public void SelectFromTo(int from, int to)
    { 
      // Callers must pass from no greater than to. Only rows in pages held in the array are
      // selected, and rows outside the range keep their state.
      if(from>to) throw new ArgumentException();
      for(int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if (page != null)
          page.SelectFromTo(from, to);
      }
    }

    //This returns the SelectedItems in Sequential order and check the Index in order to build the list...sorting may not be necessary
    public List<VirtualListViewItem> GetOrderedSelectedItems()
    {
      // Gathers selected items page by page, which also refreshes each item's
      // SelectionUseOnlyIndex, then sorts them by Index with the comparer below.
      List<VirtualListViewItem> orderedSelectedItems = new List<VirtualListViewItem>();
      for(int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if (page != null) {
          List<VirtualListViewItem> pagesSelectedItems = page.GetSelectedItems();

          orderedSelectedItems.AddRange(pagesSelectedItems);
        }
      }
      orderedSelectedItems.Sort(m_ItemComparer);

      return orderedSelectedItems;
    }
  

    public bool AtLeastOneItemSelected()
    {
      bool bAtLeastOneSelected = false;
      for(int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if (page != null)
        {
          // Stops at the first page that reports a selection; empty slots are skipped.
          bAtLeastOneSelected = page.AtLeastOneItemSelected();
          if (bAtLeastOneSelected)
            break;
        }
      }
      return bAtLeastOneSelected;
    }
    
    /// <summary> 
    ///   intelligently get the right virtualListViewItem for the index using caching,
    ///   might have to be retrieved from the database and packaged onto a new ListViewItem
    /// </summary>
    public VirtualListViewItem GetListViewItem(int nListViewRowIndex)
    { 
       // Returns null when an exception is logged during lookup or load.
       VirtualListViewItem listViewItem = null;
      try {
        ListViewPage   cacheHit    = null;
        foreach (ListViewPage cachePage in m_CachePages) {
          if (cachePage != null) {
            // A page covers rows from its start index up to start plus PageSize minus one, so
            // start -40 covers -40 to 59. Every page is tested, so when held pages overlap, the
            // last matching slot in the array decides the result.
            bool cacheHit_onPage = (cachePage.ListViewPageStartIndex <= nListViewRowIndex && nListViewRowIndex < (cachePage.ListViewPageStartIndex + ListViewPage.PageSize));
            if(cacheHit_onPage) {
              cacheHit     = cachePage;            
              int relativeCacheIndex = nListViewRowIndex - cachePage.ListViewPageStartIndex;
              listViewItem = cachePage[relativeCacheIndex];
              // Only a page that actually returns an item has its age reset; every page that
              // misses ages by one per lookup, and these ages drive replacement.
              if(listViewItem != null){
                cachePage.Age = 0;            
              }
            }
            else {
              cachePage.Age++;
            }
          }
        }

        if (listViewItem == null) {
          if (cacheHit != null) {
            // A row inside a held page whose slot is empty gets a placeholder item rather than a
            // load, so that page is not read again.
            listViewItem = new VirtualListViewItem("null", 0);
            listViewItem.SubItems.Add("Cache Miss");          
          }
          else {
            // New pages start at the row rounded down to a multiple of PageSize; row 257 gives a
            // page at 200 and relative slot 57. The page reads its rows in its constructor.
            ListViewPage newCachePage = new ListViewPage(nListViewRowIndex / ListViewPage.PageSize * ListViewPage.PageSize, m_DB, m_TimeProvider);
            newCachePage.Sticky = false;
            newCachePage.SelectionChangeEvent += VirtualListViewItem_SelectionChangeEvent;

            int iOldestCachePageToReplace = GetOptimalListViewPageToReplace();
            m_CachePages[iOldestCachePageToReplace] = newCachePage;

            int nRelativeCacheIndex = nListViewRowIndex - newCachePage.ListViewPageStartIndex;
            listViewItem = newCachePage[nRelativeCacheIndex];
          }       
        }
      }
      catch(Exception ex) {
        WindowsEvent.Log(ex);        
      }            

      return listViewItem;
    }

    /// <summary> 
    ///   Optimal is the oldest AND not sticky, debating whether to have heurustic for page replacement here or not, ie measure how much
    ///   each page is used and use it as factor. 
    /// </summary>
    int GetOptimalListViewPageToReplace()
    {      
      // Returns the first empty slot if there is one; otherwise it returns the non-sticky page
      // with the largest age, with ties going to the later slot because of the >= test. Only slot
      // 0 is ever made sticky in this class, so a slot from 1 up is always found.
      int    iMaxOldness             = 0;
      int    iReturnIndex            = -1;
      
      for (int i=0; i<m_CachePages.Length; i++)
      {
        ListViewPage page = m_CachePages[i];
        if(page == null) {
          iReturnIndex = i;
          break;
        }
        else if (page.Sticky == true) {
          continue; // live page
        }
        else if (page.Age >= iMaxOldness) {
          iMaxOldness  = page.Age;
          iReturnIndex = i;
        }
      }
      return iReturnIndex;    
    }

    /// <summary>
    /// Reads the modifier keys held at the moment of the call rather than from the click's event
    /// data.
    /// </summary>
    bool ShiftKeyIsDown()
    {      
      bool isDown = false;
      if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift){
        isDown = true;
      }
      return isDown;
    }

    bool CtrlKeyIsDown()
    {
      bool isDown = false;
      if ((Control.ModifierKeys & Keys.Control) == Keys.Control){
        isDown = true;
      }
      return isDown;
    }

    class VirtualListViewItemComparer : IComparer<VirtualListViewItem>
    {
      public int Compare(VirtualListViewItem x, VirtualListViewItem y)
      {
        // Orders by the items' Index property, ascending; a null item throws.
        if (x==null || y==null) throw new ArgumentException();

        if(x.Index < y.Index){
          return -1;
        }
        else if(x.Index > y.Index){
          return +1;
        }
        return 0;
      }
    }
  }
}
