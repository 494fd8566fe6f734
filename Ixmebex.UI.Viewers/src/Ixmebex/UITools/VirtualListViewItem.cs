/*
 * A list view item that keeps its own selection flag and a selection index, rather than using the
 * base item's state. It raises SelectionChangeEvent whenever OnMouseDown is called.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;


namespace Ixmebex.UITools
{
    public class VirtualListViewItem : System.Windows.Forms.ListViewItem
    {
        /// <summary>
        /// Changed only through the Selected property below; it has no tie to the underlying
        /// ListView's selection.
        /// </summary>
        private bool m_bSelected = false;
        /// <summary>
        /// Stays -1 until a caller assigns an index.
        /// </summary>
        int m_nSelectionUseOnlyIndex = -1;
        public event EventHandler SelectionChangeEvent;

        /// <summary>
        /// Listeners are notified with no payload; they read Selected or SelectionUseOnlyIndex
        /// themselves.
        /// </summary>
        public void OnMouseDown()
        {
            if (SelectionChangeEvent != null)
            {
                SelectionChangeEvent(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Reads and writes only m_bSelected; setting it raises no event.
        /// </summary>
        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                if (m_bSelected != value)
                    m_bSelected = value;
            }
        }


        /// <summary>
        /// This is provided as a non-locking method to keep track of the selected index for anyone who cares (only EventListView.cs uses this).
        /// It would probably be better to have a locking method of keeping track of this that is synchronized with the other VirtualListViewItem members
        /// </summary>
        public int SelectionUseOnlyIndex
        {
            get { return m_nSelectionUseOnlyIndex; }
            set { m_nSelectionUseOnlyIndex = value; }
        }

        public VirtualListViewItem()
        {
        }

        /// <summary>
        /// Passes the text and image-list index straight to the base ListViewItem.
        /// </summary>
        public VirtualListViewItem(string text, int imageIndex)
            : base(text, imageIndex)
        {

        }

    }
}
