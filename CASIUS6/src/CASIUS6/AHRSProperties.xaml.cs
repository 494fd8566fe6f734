/*
 * Edits one Casius2XMLFileAHRS record's name and its pitch, roll and heading offsets. The
 * constructor copies the record's values into the controls and subscribes every control to one
 * shared handler, which enables Apply on any edit. Apply validates the controls, writes them back
 * into the same record object, clears each control's UserModified flag and renames the tree node.
 * It then disables itself until the next edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex;
using Ixmebex.Casius;
using Ixmebex.Helpers;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for AHRSProperties.xaml
    /// </summary>
    public partial class AHRSProperties : UserControl, IAdvancedModeUserControl
    {
        private readonly Casius2XMLFileAHRS m_AHRS;
        private readonly CheckableTreeViewItem m_treeItem;

        /// <summary>
        /// Leaves m_AHRS and m_treeItem null and wires no change events.
        /// </summary>
        public AHRSProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is set before InitializeComponent, so bindings in the markup see the record
        /// from the start. Any exception is only logged, leaving the panel as far as it got.
        /// </summary>
        public AHRSProperties(Casius2XMLFileAHRS ahrs, CheckableTreeViewItem treeItem)
        {
            try
            {
                m_AHRS = ahrs;
                m_treeItem = treeItem;
                DataContext = ahrs;

                InitializeComponent();

                m_Name.Text = ahrs.Name;
                m_PitchOffset.DecimalDegrees = ahrs.PitchOffset;
                m_RollOffset.DecimalDegrees = ahrs.RollOffset;
                m_HeadingOffset.DecimalDegrees = ahrs.HeadingOffset;

                // Wire up events
                m_Name.UnitAwareControlChangeEvent            += UnitAwareControlChangeEvent;
                m_PitchOffset.UnitAwareControlChangeEvent     += UnitAwareControlChangeEvent;
                m_RollOffset.UnitAwareControlChangeEvent      += UnitAwareControlChangeEvent;
                m_HeadingOffset.UnitAwareControlChangeEvent   += UnitAwareControlChangeEvent;

                // Values are loaded before the handlers are attached, so filling the controls
                // never enables Apply. It stays disabled until a user edit raises a change event.
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void UnitAwareControlChangeEvent(object sender, Ixmebex.WpfControls.WpfUnitAwareControlChangeEventArgs args)
        {
            m_ApplyButton.IsEnabled = true;
        }

        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_Name.Validate();
                m_PitchOffset.Validate();
                m_RollOffset.Validate();
                m_HeadingOffset.Validate();

                // hpr refers to the same object as m_AHRS, so these writes change the shared
                // record directly. If any Validate call above throws, none of these writes happen,
                // the exception is logged and Apply stays enabled.
                var hpr = m_AHRS;
                hpr.Name = m_Name.Text;
                hpr.PitchOffset = m_PitchOffset.DecimalDegrees;
                hpr.RollOffset = m_RollOffset.DecimalDegrees;
                hpr.HeadingOffset = m_HeadingOffset.DecimalDegrees;

                // Resetting the flags means later edits are tracked from this applied state.
                m_Name.UserModified = false;
                m_PitchOffset.UserModified = false;
                m_RollOffset.UserModified = false;
                m_HeadingOffset.UserModified = false;

                m_treeItem.Text = m_Name.Text;
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Required by IAdvancedModeUserControl; switching advanced mode changes nothing on this
        /// panel.
        /// </summary>
        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
        }
    }
}
