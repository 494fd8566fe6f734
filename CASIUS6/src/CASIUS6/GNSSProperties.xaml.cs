/*
 * Edits a GNSS antenna's name and its forward, starboard and height offsets. The constructor loads
 * the four controls from the instrument and wires their change events to enable Apply. Apply
 * validates all four controls, writes them back, renames the tree item and disables Apply again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using Ixmebex.WpfControls;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for GNSSProperties.xaml
    /// </summary>
    public partial class GNSSProperties : UserControl, IAdvancedModeUserControl
    {
        /// <summary>
        /// Instrument being edited; its name is reached through the Casius2XMLInstrument cast and
        /// the offsets directly.
        /// </summary>
        Casius2XMLFileGNSSs m_GNSS;
        private readonly CheckableTreeViewItem m_treeItem;

        public GNSSProperties()
        {
            InitializeComponent();
        }

        public GNSSProperties(Casius2XMLFileGNSSs tcvr, CheckableTreeViewItem treeItem)
        {
            try
            {
                m_GNSS = tcvr;
                m_treeItem = treeItem;

                this.DataContext = tcvr;

                InitializeComponent();

                m_Name.Text = (tcvr as Casius2XMLInstrument).Name;
                m_ForwardOffset.Value = tcvr.ForwardOffset;
                m_StarboardOffset.Value = tcvr.StarboardOffset;
                m_HeightOffset.Value = tcvr.HeightOffset;

                m_Name.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_ForwardOffset.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_StarboardOffset.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_HeightOffset.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;

                // Disabled after the values are loaded and the handlers attached, so the panel
                // opens with nothing to apply.
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            m_ApplyButton.IsEnabled = true;
        }

        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            try
            {
                {
                    // All four controls are validated before the instrument is changed.
                    m_Name.Validate();
                    m_ForwardOffset.Validate();
                    m_StarboardOffset.Validate();
                    m_HeightOffset.Validate();

                    Casius2XMLFileGNSSs tcvr = m_GNSS;

                    (tcvr as Casius2XMLInstrument).Name = m_Name.Text;
                    tcvr.ForwardOffset = m_ForwardOffset.Value;
                    tcvr.StarboardOffset = m_StarboardOffset.Value;
                    tcvr.HeightOffset = m_HeightOffset.Value;

                    m_Name.UserModified = false;
                    m_ForwardOffset.UserModified = false;
                    m_StarboardOffset.UserModified = false;
                    m_HeightOffset.UserModified = false;

                    // The tree item takes the applied name, so the tree shows a rename only after
                    // Apply, not while the user is typing.
                    m_treeItem.Text = m_Name.Text;
                    m_ApplyButton.IsEnabled = false; 
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Empty: nothing in this panel changes with advanced mode, and the method exists only
        /// because IAdvancedModeUserControl requires it.
        /// </summary>
        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
        }
    }
}
