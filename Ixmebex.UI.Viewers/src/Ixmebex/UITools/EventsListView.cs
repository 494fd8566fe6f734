/*
 * Shows the rows of a database event query in a virtual, owner-drawn details list and keeps it in
 * step with live events. SetCurrentQuery builds a ListViewCache, and the list size comes from its
 * count. RetrieveVirtualItem then pulls each row from the cache on demand, and AddLiveEvent grows
 * the list while live updates are allowed. One static lock guards every cache access, including
 * the summary-column sizing that reads Items. A left click on a row turns live updates off and
 * raises PausePlayEvent, and the owner turns them back on through AllowLiveEvents.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.EventModel;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
  public class EventsListView : ListView
  {
    /// <summary>
    /// Raised with null event data when a left click on a row's image or label pauses live updates.
    /// </summary>
    public event EventHandler PausePlayEvent;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int Param);

    private const int LVM_FIRST = 0x1000;
    private const int LVM_GETCOUNTPERPAGE = (LVM_FIRST + 40);

    /// <summary>
    /// LVM_GETCOUNTPERPAGE returns how many rows fit fully in the visible area of the details view,
    /// so a partly shown last row is not counted.
    /// </summary>
    private int GetVisibleCount()
    {
      return SendMessage(Handle, LVM_GETCOUNTPERPAGE, 0, 0);
    }

    private Color m_ForeColor = Color.SteelBlue;
    private Color m_BackColor = Color.Black;
    private Color m_HeaderLineColor = Color.DimGray;
    private Color m_SelectedRowColor = Color.FromArgb(0, 0, 99);
    private Color m_GridColor = Color.FromArgb(48, 48, 48);

    public Color HeaderLineColor
    {
      set
      {
        m_HeaderLineColor = value;
      }

      get
      {
        return m_HeaderLineColor;
      }
    }

    public Color GridColor
    {
      set
      {
        m_GridColor = value;
      }

      get
      {
        return m_GridColor;
      }
    }

    public Color SelectedRowColor
    {
      set
      {
        m_SelectedRowColor = value;
      }

      get
      {
        return m_SelectedRowColor;
      }
    }

    /// <summary>
    /// The date column is clamped to this range when the control is resized, and
    /// MIN_SUMMARY_COLUMN_WIDTH is the width held back for the summary column when the date
    /// column's width is worked out.
    /// </summary>
    public const int MIN_DATE_TIME_COLUMN_WIDTH = 100;
    public const int MAX_DATE_TIME_COLUMN_WIDTH = 200;
    public const int MIN_SUMMARY_COLUMN_WIDTH = 600;

    /// <summary>
    /// Read by AddLiveEvent, and cleared directly by OnMouseDown without going through the
    /// property, so pausing does not trigger a repaint.
    /// </summary>
    private bool m_bAllowLiveEvents = true;
    public bool AllowLiveEvents
    {
      set
      {
        // Only turning live updates back on repaints the list, so rows that arrived while it was
        // paused can be shown.
        m_bAllowLiveEvents = value;
        if(m_bAllowLiveEvents)
          Invalidate();
      }

      get
      {
        return m_bAllowLiveEvents;
      }
    }

    /// <summary>
    /// Applied on both sides of every cell and around the row image, in both header and row drawing
    /// and in the summary width sum.
    /// </summary>
    private int m_nHorizontalPadding = 2;
    public int HorizontalPadding
    {
      set
      {
        m_nHorizontalPadding = value;
      }

      get
      {
        return m_nHorizontalPadding;
      }
    }

    private ToolStripMenuItem m_CopyToClipboardMenuItem;
    private ToolStripMenuItem m_ExportToCSVMenuItem;
    private ContextMenuStrip m_ContextMenu;
    private ColumnHeader m_DateTimeColumnHeader;
    private ColumnHeader m_SummaryColumnHeader;

    private ListViewCache m_Cache;

    private IContainer components;

    /// <summary>
    /// Static, so every EventsListView shares one lock, and cache access in one list waits for
    /// cache access in any other.
    /// </summary>
    private static LevelledReaderWriterLockSlim m_ViewerLockObject = new LevelledReaderWriterLockSlim(2, "m_ViewerLockObject");

    /// <summary>
    /// Track the item index most recently asked for by RetrieveVirtualItem and how many times in a
    /// row it has been asked for.
    /// </summary>
    private int m_nLastRetrieveVirtualItemIndex = -1;
    private int m_nLastRetrieveVirtualItemRepeatCount = 0;

    /// <summary>
    /// Constructor
    /// </summary>
    public EventsListView()
    {
      // In virtual mode the control holds no items of its own, and every row is supplied by
      // EventsListView_RetrieveVirtualItem.
      VirtualMode = true;
      VirtualListSize = 0;

      DoubleBuffered = true;
      ShowItemToolTips = false;
      HideSelection = false;
      FullRowSelect = true;
      MultiSelect = false;

      m_DateTimeColumnHeader = new ColumnHeader();
      m_SummaryColumnHeader = new ColumnHeader();

      m_DateTimeColumnHeader.Text = "Date              Time";
      m_DateTimeColumnHeader.Width = MAX_DATE_TIME_COLUMN_WIDTH;
      m_SummaryColumnHeader.Text = "Summary";
      m_SummaryColumnHeader.Width = 500;

      ForeColor = Color.SteelBlue;
      BackColor = Color.Black;

      this.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.EventsListView_RetrieveVirtualItem);

      BorderStyle = BorderStyle.FixedSingle;
      Columns.AddRange(new ColumnHeader[] { m_DateTimeColumnHeader, m_SummaryColumnHeader });
      Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      Scrollable = true;
      Name = "EventsListView";
      // With OwnerDraw set, the header, items and subitems are painted by the OnDraw overrides
      // below instead of by the system.
      OwnerDraw = true;
      UseCompatibleStateImageBehavior = false;
      View = View.Details;

      SmallImageList = ImageProvider.GetEventsListImages(ImageProvider.ImageSize.Size20);

      //Need to re-assign imagelist to force change below is not reflected until it is assigned in Imagelst editor here
      SmallImageList.ImageSize = SmallImageList.Images[0].Size;

      //
      //ContextMenuStrip
      //
      m_ContextMenu = new ContextMenuStrip();
      m_CopyToClipboardMenuItem = new ToolStripMenuItem();
      m_ExportToCSVMenuItem = new ToolStripMenuItem();
      m_ContextMenu.Items.AddRange(new ToolStripItem[] { m_CopyToClipboardMenuItem });
      m_ContextMenu.Name = "m_ContextMenu";
      m_ContextMenu.Size = new System.Drawing.Size(172, 70);
      m_ContextMenu.Font = new Font("Tahoma", 12);
      //
      //CopyToClipboardMenuItem
      //
      m_CopyToClipboardMenuItem.Name = "m_CopyToClipboardMenuItem";
      m_CopyToClipboardMenuItem.Size = new System.Drawing.Size(171, 22);
      m_CopyToClipboardMenuItem.Text = "Copy to Clipboard";
      m_CopyToClipboardMenuItem.Click += new EventHandler(this.CopyToClipboardMenuItem_Click);
      //
      //ExportToCSVMenuItem
      //
      m_ExportToCSVMenuItem.Name = "m_ExportToCSVMenuItem";
      m_ExportToCSVMenuItem.Size = new System.Drawing.Size(171, 22);
      m_ExportToCSVMenuItem.Text = "Export to CSV";
      m_ExportToCSVMenuItem.Click += new EventHandler(this.ExportToCSVMenuItem_Click);

      // Sets the first column widths straight away, through the same path used on a later resize.
      OnResize(null);
    }

    /// <summary>
    /// Replaces the whole cache with one for the new query under the write lock, then sizes the
    /// virtual list to that query's event count. Any exception is logged and swallowed, so if
    /// building the cache throws, the previous cache and list size stay in place.
    /// </summary>
    public void SetCurrentQuery(IDataBaseProxy iDB, ITimeProvider itp, List<eEventType> eventTypes, string sQuery)
    {
      try
      {
        using (m_ViewerLockObject.EnterWrite(33000))
        {
          m_Cache = new ListViewCache(iDB, itp, eventTypes, sQuery);
          VirtualListSize = m_Cache.GetEventCountForCurrentQuery();
        }
      }
      catch (Exception exc)
      {
        WindowsEvent.Log(exc);
      }
    }
    /// <summary>
    /// Returns the list size last taken from the cache in SetCurrentQuery or AddLiveEvent, not a
    /// fresh count from the database.
    /// </summary>
    public int GetEventCountForCurrentQuery()
    {
      return VirtualListSize;
    }

    /// <summary>
    /// Null events are ignored, and while live updates are paused the event is dropped rather than
    /// queued. When the cache accepts the event, the list size is refreshed and row 0 is scrolled
    /// into view.
    /// </summary>
    public void AddLiveEvent(IEvent iEvent)
    {
      if(iEvent == null)
        return;

      if(m_bAllowLiveEvents)
      {
        using (m_ViewerLockObject.EnterWrite(33000))
        {
          if (m_Cache.AddLiveEvent(iEvent))
          {
            VirtualListSize = m_Cache.GetEventCountForCurrentQuery();
            EnsureVisible(0);
          }
        }
      }
    }

    /// <summary>
    /// Builds one "timestamp, summary" string per selected row from subitems 0 and 1, in the order
    /// the cache returns the selected items.
    /// </summary>
    public List<string> GetSelectedEvents()
    {
      List<string> lsEvents = new List<string>();

      List<VirtualListViewItem> lsSelectedItems = m_Cache.GetOrderedSelectedItems();
      foreach (VirtualListViewItem viewItem in lsSelectedItems)
      {
        string sEvent = viewItem.SubItems[0].Text + ", " + viewItem.SubItems[1].Text;
        lsEvents.Add(sEvent);
      }

      return lsEvents;
    }

    /// <summary>
    /// Forces the event screen to redraw itself entirely e.g. after user settings have been changed 
    /// using the time control.
    /// </summary>
    public void ForceRepaint()
    {
      Invalidate(true);
    }

    /// <summary>
    /// A left click on a row's image or label passes the click to that item and pauses live
    /// updates. A click elsewhere in the row leaves live updates running. A right click shows the
    /// context menu only when the cache reports at least one selected item.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        ListViewHitTestInfo hitTest = null;
        try
        {
          hitTest = this.HitTest(e.X, e.Y);
        }
        catch (System.Exception)
        {
          // If the hit test throws, the click is dropped and the base handler is skipped as well.
          return;
        }

        if(hitTest != null)
        {
          if(hitTest.Location == ListViewHitTestLocations.Image || hitTest.Location == ListViewHitTestLocations.Label)
          {
            VirtualListViewItem mouseE = hitTest.Item as VirtualListViewItem;
            if(mouseE != null)
            {
              mouseE.OnMouseDown();
              Invalidate();
            }

            m_bAllowLiveEvents = false;

            //Raise the associated event to say that the pause button was
            //just pressed to stop things being redrawn at live speed. When
            //the user presses the play button, m_bAllowLiveEvents will be
            //set to true and live updates can resume.
            if (PausePlayEvent != null)
              PausePlayEvent(this, null);
          }
        }
      }
      else if(e.Button == MouseButtons.Right && m_Cache != null && m_Cache.AtLeastOneItemSelected())
      {
        m_ContextMenu.Show(this, new Point(e.X, e.Y));
      }

      // Reached after both left and right clicks, so the ListView's own mouse handling still runs.
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Paints the header as a background fill, a 1-pixel line along the bottom and a 2-pixel
    /// divider on the left of every column after the first. The header text is then placed with the
    /// same alignment rules used in OnDrawSubItem.
    /// </summary>
    protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
    {
      try
      {
        e.DrawDefault = false;

        using (SolidBrush back = new SolidBrush(BackColor))
        {
          e.Graphics.FillRectangle(back, e.Bounds);
        }

        using (Pen head = new Pen(HeaderLineColor, 2))
        using (Pen headMinor = new Pen(HeaderLineColor, 1))
        {
          e.Graphics.DrawLine(headMinor, new Point(e.Bounds.Left, e.Bounds.Bottom - 1), new Point(e.Bounds.Right, e.Bounds.Bottom - 1));

          if (e.ColumnIndex > 0)
            e.Graphics.DrawLine(head, new Point(e.Bounds.Left, e.Bounds.Top), new Point(e.Bounds.Left, e.Bounds.Bottom));

          //Check for left shifting before drawing text
          string text = e.Header.Text;
          Font font = e.Font;
          SizeF size = e.Graphics.MeasureString(text, font);

          //Calculate region for text
          Size textSize = new Size(e.Bounds.Width - (2 * m_nHorizontalPadding), e.Bounds.Height);
          int x = e.Bounds.Left + m_nHorizontalPadding;
          int y = e.Bounds.Top;
          int left = 0;

          if (e.ColumnIndex == 0)
          {
            //Subtract image indent
            if (SmallImageList != null)
            {
              Size imageSize = SmallImageList.ImageSize;
              int indent = imageSize.Width + (2 * m_nHorizontalPadding);

              textSize.Width -= indent;
              x += indent;
            }

            // Column 0 text is right-aligned against its measured width, inside the space left
            // after the image indent.
            left = (e.Bounds.Right - m_nHorizontalPadding) - (int)size.Width;
          }
          else
          {
            // Here textSize.Width equals Bounds.Width minus twice the padding, so left works out
            // to Bounds.Left plus padding, which is the same as x. The text is therefore
            // left-aligned.
            left = (e.Bounds.Right - m_nHorizontalPadding) - textSize.Width;
          }

          int top = e.Bounds.Top + (e.Bounds.Height - textSize.Height) / 2;
          Rectangle rect = new Rectangle(x, y, textSize.Width, textSize.Height);
          e.Graphics.SetClip(rect);

          using (SolidBrush fore = new SolidBrush(ForeColor))
          {
            e.Graphics.DrawString(text, font, fore, left, top);
          }
        }
      }
      catch(System.Exception exc)
      {
        WindowsEvent.Log(exc);
      }
    }

    protected override void OnDrawItem(DrawListViewItemEventArgs e)
    {
      // Rows are drawn only through OnDrawSubItem, so nothing is painted per item here.
      e.DrawDefault = false;
    }

    /// <summary>
    /// Paints one cell: the background (selected or normal), dotted grid lines on the bottom and
    /// left edges, the item image in column 0, and then the text, clipped to the cell's text area.
    /// </summary>
    protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
    {
      // These are equality tests, so only these exact single states are skipped, and a state that
      // combines them with other flags is still drawn.
      if (e.ItemState == 0 || e.ItemState == ListViewItemStates.Hot || e.ItemState == ListViewItemStates.Checked || e.ItemState == ListViewItemStates.Marked)
          return;

      if (e.Item == null)
        return;

      e.DrawDefault = false;

      try
      {
        // Selection is read from the item itself and not from e.ItemState, so the highlight
        // follows whatever the cache's items report.
        bool bItemIsSelected = (e.Item as VirtualListViewItem).Selected;

        if (bItemIsSelected)
        {
          using (SolidBrush back = new SolidBrush(SelectedRowColor))
          {
            e.Graphics.FillRectangle(back, e.Bounds);
          }
        }
        else
        {
          using (SolidBrush back = new SolidBrush(BackColor))
          {
            e.Graphics.FillRectangle(back, e.Bounds);
          }
        }

        using (Pen pLinePen = new Pen(GridColor, 1))
        {
          pLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
          e.Graphics.DrawLine(pLinePen, new Point(e.Bounds.Left, e.Bounds.Bottom - 1), new Point(e.Bounds.Right, e.Bounds.Bottom - 1));
          e.Graphics.DrawLine(pLinePen, new Point(e.Bounds.Left, e.Bounds.Top), new Point(e.Bounds.Left, e.Bounds.Bottom));
        }

        // Draw subitem text
        string text = string.Empty;
        Font font = null;
        Image image = null;

        if (e.ColumnIndex == 0)
        {
          text = e.Item.Text;
          font = e.Item.Font;

          //Get image
          if (e.Item.ImageList != null && e.Item.ImageList.Images != null && e.Item.ImageIndex >= 0)
            image = e.Item.ImageList.Images[e.Item.ImageIndex];
        }
        else
        {
          text = e.SubItem.Text;
          font = e.SubItem.Font;
          image = null;
        }
        SizeF size = e.Graphics.MeasureString(text, font);

        //Calculate region for text and image
        Size textSize = new Size(e.Bounds.Width - (2 * m_nHorizontalPadding), e.Bounds.Height);
        int x = e.Bounds.Left + m_nHorizontalPadding;
        int y = e.Bounds.Top;
        int left = 0;

        if (e.ColumnIndex == 0)
        {
          //Subtract image indent
          Size imageSize = SmallImageList.ImageSize;
          int indent = imageSize.Width + (2 * m_nHorizontalPadding);

          textSize.Width -= indent;
          x += indent;

          //Draw image
          if (image != null)
          {
            int leftImage = e.Bounds.Left + m_nHorizontalPadding;
            int topImage = e.Bounds.Top + (e.Bounds.Height - imageSize.Height) / 2;
            e.Graphics.DrawImageUnscaled(image, new Point(leftImage, topImage));
          }

          // Example with bounds 0 to 150, padding 2 and a 20-pixel image: indent is 24, x is 26
          // and the clip width is 122. A 110-pixel label then starts at 148 - 110 = 38, which puts
          // it flush right.
          left = (e.Bounds.Right - m_nHorizontalPadding) - (int)size.Width;
        }
        else
        {
          // Example with bounds starting at 150, width 600 and padding 2: left = 750 - 2 - 596 =
          // 152, which is x, so the text is left-aligned.
          left = (e.Bounds.Right - m_nHorizontalPadding) - textSize.Width;
        }

        int top = e.Bounds.Top + (e.Bounds.Height - textSize.Height) / 2;
        Rectangle rect = new Rectangle(x, y, textSize.Width, textSize.Height);
        e.Graphics.SetClip(rect);

        //Check for left shifting before drawing text
        Color ActualForeColor = ForeColor;

        // Text in row 0, the row that AddLiveEvent scrolls into view, is drawn in a lighter shade
        // of the fore colour.
        if (e.Item.Index == 0)
        {
          ActualForeColor = ControlPaint.Light(ActualForeColor);
        }

        using (SolidBrush fore = new SolidBrush(ActualForeColor))
        {
          e.Graphics.DrawString(text, font, fore, left, top);
        }
      }
      catch (System.Exception exc)
      {
        WindowsEvent.Log(exc);
      }
    }

    protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
    {
      // Only a change to column 0 recomputes the summary width. The summary width set there is a
      // column 1 change, so it does not start another recompute.
      if (e.ColumnIndex == 0)
        SetSummaryColumnWidth();

      base.OnColumnWidthChanged(e);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      SetColumnWidths();
    }

    private void CopyToClipboardMenuItem_Click(object sender, EventArgs e)
    {
      List<string> lsSelectedEvents = GetSelectedEvents();

      string sEventsForPaste = String.Empty;
      foreach (string sEventForPaste in lsSelectedEvents)
        sEventsForPaste += sEventForPaste + "\r\n";

      Clipboard.SetText(sEventsForPaste);
    }

    private void ExportToCSVMenuItem_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Supplies row e.ItemIndex from the cache under the shared lock. When the cache returns null,
    /// a placeholder row is handed back instead, because the control needs an item for every index
    /// it asks for. The repeat counter counts back-to-back requests: index 5 asked for three times
    /// in a row gives count 3, and a request for index 6 resets it to 1.
    /// </summary>
    private void EventsListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
    {
      //Record quantities for the most recent RetrieveItem
      if (m_nLastRetrieveVirtualItemIndex != e.ItemIndex)
      {
        m_nLastRetrieveVirtualItemIndex = e.ItemIndex;
        m_nLastRetrieveVirtualItemRepeatCount = 1;
      }
      else
      {
        m_nLastRetrieveVirtualItemRepeatCount++;
      }

      using (m_ViewerLockObject.EnterWrite(33000))
      {
        VirtualListViewItem viewItem = m_Cache.GetListViewItem(e.ItemIndex);
        if (viewItem == null)
        {
          viewItem = new VirtualListViewItem("Time out", 0);
          viewItem.SubItems.Add("Timed out waiting for record");
        }
        e.Item = viewItem;
      }
    }

    private void EventsListView_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
    {
    }

    /// <summary>
    /// The date column goes first because the summary width is worked out from the date column's
    /// final width.
    /// </summary>
    public void SetColumnWidths()
    {
      SetDateTimeColumnWidth();
      SetSummaryColumnWidth();
    }

    /// <summary>
    /// Gives the date column whatever the control width leaves after the reserved summary width,
    /// clamped to the date range. Width 750 gives 150, width 650 gives 50, raised to 100, and width
    /// 900 gives 300, cut to 200.
    /// </summary>
    public void SetDateTimeColumnWidth()
    {
      if (Columns.Count > 0)
      {
        int nWidth = this.Width - MIN_SUMMARY_COLUMN_WIDTH;
        if (nWidth < MIN_DATE_TIME_COLUMN_WIDTH) nWidth = MIN_DATE_TIME_COLUMN_WIDTH;
        if (nWidth > MAX_DATE_TIME_COLUMN_WIDTH) nWidth = MAX_DATE_TIME_COLUMN_WIDTH;
        Columns[0].Width = nWidth;
      }
    }

    /// <summary>
    /// Makes the summary column fill the rest of the control, but never narrower than the widest
    /// summary text among the rows now shown.
    /// </summary>
    public void SetSummaryColumnWidth()
    {
      //Critical, SetSummaryColumnWidth accesses Items
      using (m_ViewerLockObject.EnterWrite(33000))
      {
        if (Columns.Count > 0)
        {
          int nVisibleCount = GetVisibleCount();
          int nMaxWidth = 0;

          using (Graphics g = this.CreateGraphics())
          {
            if (nVisibleCount > 0)
            {
              try
              {
                VirtualListViewItem topD = TopItem as VirtualListViewItem;
                if (topD != null)
                {
                  int nFirstItemIndex = topD.Index;
                  // Reading Items[i] in virtual mode raises RetrieveVirtualItem, which enters the
                  // same lock again while this method holds it.
                  for (int i = nFirstItemIndex; i < nFirstItemIndex + nVisibleCount && i < Items.Count; i++)
                  {
                    VirtualListViewItem viewItem = Items[i] as VirtualListViewItem;
                    string sText = viewItem.SubItems[1].Text;
                    SizeF size = g.MeasureString(sText, viewItem.SubItems[1].Font);
                    int nWidth = (int)Math.Ceiling(size.Width);

                    if (nWidth > nMaxWidth)
                      nMaxWidth = nWidth;
                  }
                }
              }
              catch (System.Exception exc)
              {
                WindowsEvent.Log(exc);
              }
            }
          }

          ColumnHeader dcolumn = Columns[0];
          ColumnHeader scolumn = Columns[1];

          // The width taken by everything but the summary is the date column plus padding on both
          // sides, plus a vertical scroll bar when there are more rows than fit.
          int nNonSummaryWidth = dcolumn.Width + m_nHorizontalPadding + m_nHorizontalPadding;

          if (Items.Count > GetVisibleCount())
            nNonSummaryWidth += SystemInformation.VerticalScrollBarWidth;

          // Example: width 800, date column 150, padding 2, 40 rows with 20 visible and a 17-pixel
          // scroll bar gives 800 - 171 = 629. A widest visible summary of 700 widens that to 700.
          int nSumWidth = this.Width - nNonSummaryWidth;
          if (nMaxWidth > nSumWidth)
            nSumWidth = nMaxWidth;

          scolumn.Width = nSumWidth;
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only components is disposed here. Fonts, image lists and menus built in the constructor
      // are left to the base class and to their own lifetimes.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
  }
}
