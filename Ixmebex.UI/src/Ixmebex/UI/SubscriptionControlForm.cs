/*
 * Dialog that keeps a map from each listed subscription name to an on or off flag, in step with
 * its check boxes. Other code reads the map through SubscriptionControl. Every entry starts true.
 * Closing only hides the dialog, so the map and the checks keep their state when it is shown
 * again.
 */
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public partial class SubscriptionControlForm : Form
    {
        private SubscriptionControlDictionary m_SubscriptionControl = new SubscriptionControlDictionary();

        public SubscriptionControlForm()
        {
            InitializeComponent();
            // With CheckOnClick off, a click first selects an item, and only a further click on
            // the selected item changes its check.
            m_CheckedListBox.CheckOnClick = false;

            Initialize();
        }

        public SubscriptionControlDictionary SubscriptionControl
        {
            get
            {
                return m_SubscriptionControl;
            }
        }

        private void Initialize()
        {
            // Calls the Select All handler with null arguments, so every list item has a true
            // entry in the map from the start.
            m_SelectAllButton_Click( null, null );
        }

        private void SubscriptionControlForm_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Cancelling and hiding keeps this instance and its map alive for later reads.
            e.Cancel = true;

            Visible = false;
        }

        private void m_CheckedListBox_ItemCheck( object sender, ItemCheckEventArgs e )
        {
            string subscription = m_CheckedListBox.Items[ e.Index ].ToString();
            // ItemCheck fires before the check state changes, so the new state comes from
            // NewValue, not from the item itself.
            bool value = ( e.NewValue == CheckState.Checked );

            m_SubscriptionControl[ subscription ] = value;
        }

        private void m_SelectNoneButton_Click( object sender, System.EventArgs e )
        {
            for ( int itemIndex = 0; itemIndex < m_CheckedListBox.Items.Count; ++itemIndex )
            {
                string subscription = m_CheckedListBox.Items[ itemIndex ].ToString();

                m_SubscriptionControl[ subscription ] = false;

                // SetItemChecked raises ItemCheck when the state changes, and that handler writes
                // the same value to the map again.
                m_CheckedListBox.SetItemChecked( itemIndex, false );
            }
        }

        private void m_SelectAllButton_Click( object sender, System.EventArgs e )
        {
            for ( int itemIndex = 0; itemIndex < m_CheckedListBox.Items.Count; ++itemIndex )
            {
                string subscription = m_CheckedListBox.Items[ itemIndex ].ToString();

                m_SubscriptionControl[ subscription ] = true;

                m_CheckedListBox.SetItemChecked( itemIndex, true );
            }
        }
    }
}
