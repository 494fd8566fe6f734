/*
 * Wraps the TableElement in a user control and passes the band, active beacon, cell assignment,
 * selection query and selection-change subscription straight through to it. On load it gives the
 * table the Grid that hosts its editing combo, then focuses the table and finally moves keyboard
 * focus to this control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.WpfControls;
using Ixmebex.UIControls;

namespace WpfControlGrid
{
    /// <summary>
    /// Interaction logic for WpfNAVInterrogateReplyTable.xaml
    /// </summary>
    public partial class WpfNAVInterrogateReplyTable : UserControl
    {
        public WpfNAVInterrogateReplyTable()
        {
            InitializeComponent();
        }

        public string ActiveBeacon
        {
            get { return m_WpfSignalTable.ActiveBeacon; }
            set { m_WpfSignalTable.ActiveBeacon = value; }
        }

        public NavSignalType NavSignalType
        {
            get
            {
                return m_WpfSignalTable.NavSignalType;
            }
            set
            {
                // Setting the band rebuilds every cell of the table, dropping earlier assignments.
                m_WpfSignalTable.NavSignalType = value;
            }
        }

        public List<SignalCell> GetSelectedActiveInterrogateReplyCells()
        {
            return m_WpfSignalTable.GetSelectedActiveInterrogateReplyCells();
        }

        public bool AssignCellState(string sSignal, string sAssignedBeacon, Status state)
        {
            // Returns false when the current band has no cell for the signal.
            return m_WpfSignalTable.AssignCellState(sSignal, sAssignedBeacon, state);
        }

        public void SubscribeToSelectionChanged(SignalCell.SelectionChangedDelegate del)
        {
            m_WpfSignalTable.SubscribeToSelectionChanged(del);
        }

        public void UnSubscribeToSelectionChanged(SignalCell.SelectionChangedDelegate del)
        {
            m_WpfSignalTable.UnSubscribeToSelectionChanged(del);
        }

        /// <summary>
        /// Grid is needed to host the combo box for cell editing 
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            m_WpfSignalTable.Grid = m_Grid;
            m_WpfSignalTable.Focus();

            // Keyboard focus ends on the control itself, after the table has been focused.
            Keyboard.Focus(this);
        }
    }
}
