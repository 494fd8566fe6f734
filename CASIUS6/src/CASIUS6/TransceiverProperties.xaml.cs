/*
 * Edits one transceiver's name, device number, forward, starboard and depth offsets, offset
 * errors, and pitch, roll and heading corrections, writing them to the transceiver object only
 * when Apply is pressed. The constructor copies each property into its control and then attaches a
 * shared change handler to all ten controls, so the initial fill reaches no handler and Apply
 * starts disabled. Apply validates every control, saves each value, clears the modified flags,
 * renames the tree node to the new name and disables itself. The transceiver object and the tree
 * node are both handed in by the caller, and Apply updates both of them.
 */
#region Using directives
using System;
using System.Windows;
using System.Windows.Controls;

using Ixmebex.Helpers;
using Ixmebex.WpfControls;
using Ixmebex.UIControls;
using Ixmebex.Casius;

#endregion

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for TransceiverProperties.xaml.
    /// </summary>
    public partial class TransceiverProperties : UserControl, IAdvancedModeUserControl
    {
        #region Private member variables
        //----------------------------------------------------------------------
        // Private member variables
        //----------------------------------------------------------------------
        private Casius2XMLFileTransceiver m_Transceiver;        // Holds transceiver offset values
        /// <summary>
        /// Apply sets this node's Text to the saved name, so the tree shows the new name at once.
        /// </summary>
        private readonly CheckableTreeViewItem m_treeItem;  // The node in the tree view associated with the transceiver
        #endregion

        #region Constructor
        //----------------------------------------------------------------------
        // Constructor.
        //----------------------------------------------------------------------
        /// <summary>
        /// Default constructor
        /// </summary>
        public TransceiverProperties()
        {
            // Builds the controls only: no transceiver is loaded, and both fields stay null.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that takes a transceiver and the related tree view item.
        /// </summary>
        public TransceiverProperties(Casius2XMLFileTransceiver tcvr, CheckableTreeViewItem treeItem)
        {
            // Any exception here is logged and swallowed, which can leave some controls unfilled
            // and without a change handler.
            try
            {
                // The data context is set before InitializeComponent, so the transceiver is
                // already in place when the markup is loaded.
                this.m_Transceiver = tcvr;
                this.m_treeItem = treeItem;
                this.DataContext = this.m_Transceiver;

                InitializeComponent();

                // The name is read through the Casius2XMLInstrument cast, and Apply writes it
                // through the same cast, so both sides use the same member.
                m_Name.Text = ((Casius2XMLInstrument)tcvr).Name;
                m_DUID.Text = tcvr.DeviceNumber;
                m_ForwardOffset.Value = tcvr.ForwardOffset;
                m_StarboardOffset.Value = tcvr.StarboardOffset;
                m_DepthOffset.Value = tcvr.DepthOffset;
                m_XYOffsetError.Value = tcvr.OffsetError;
                m_DepthOffsetError.Value = tcvr.DepthError;
                // The three angle corrections go in and out as decimal degrees through
                // DecimalDegrees, not Value, both here and in Apply.
                m_PitchOffset.DecimalDegrees = tcvr.TransceiverToShipPitchCorrection;
                m_RollOffset.DecimalDegrees = tcvr.TransceiverToShipRollCorrection;
                m_HeadingOffset.DecimalDegrees = tcvr.TransceiverToShipHeadingCorrection;

                // Listen for change events
                m_Name.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                // One handler serves all ten controls, including the two text boxes.
                m_DUID.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_ForwardOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_StarboardOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_DepthOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_XYOffsetError.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_DepthOffsetError.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_PitchOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_RollOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_HeadingOffset.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);

                // Apply button is disabled to start with
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception except)
            {
                // Log the exception
                WindowsEvent.Log(except);
            }
        }
        #endregion

        #region UI event handlers
        //----------------------------------------------------------------------
        // UI event handlers
        //----------------------------------------------------------------------
        /// <summary>
        /// Deal with a change in values.
        /// </summary>
        private void UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // Enabled by any change; undoing the change does not disable it again.
            this.m_ApplyButton.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for when the 'Apply' button is pressed.
        /// </summary>
        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            // If a Validate call throws, the catch below logs it before any value is saved, so the
            // transceiver and the tree title keep their old values and Apply stays enabled.
            try
            {
                // Validate all controls
                m_Name.Validate();
                m_DUID.Validate();
                m_ForwardOffset.Validate();
                m_StarboardOffset.Validate();
                m_DepthOffset.Validate();
                m_XYOffsetError.Validate();
                m_DepthOffsetError.Validate();
                m_PitchOffset.Validate();
                m_RollOffset.Validate();
                m_HeadingOffset.Validate();

                // Save all
                ((Casius2XMLInstrument)m_Transceiver).Name = m_Name.Text;
                // The device number is copied from the text box as it stands, just like the name.
                m_Transceiver.DeviceNumber = m_DUID.Text;
                m_Transceiver.ForwardOffset = m_ForwardOffset.Value;
                m_Transceiver.StarboardOffset = m_StarboardOffset.Value;
                m_Transceiver.DepthOffset = m_DepthOffset.Value;
                m_Transceiver.OffsetError = m_XYOffsetError.Value;
                m_Transceiver.DepthError = m_DepthOffsetError.Value;
                // Angle corrections are saved through DecimalDegrees, matching how the constructor
                // loaded them.
                m_Transceiver.TransceiverToShipPitchCorrection = m_PitchOffset.DecimalDegrees;
                m_Transceiver.TransceiverToShipRollCorrection = m_RollOffset.DecimalDegrees;
                m_Transceiver.TransceiverToShipHeadingCorrection = m_HeadingOffset.DecimalDegrees;

                // Reset the user modified flag
                m_Name.UserModified = false;
                // Every modified flag is cleared only after all values have been saved, and the
                // tree node is renamed after that, so a failure in the saves leaves the flags and
                // the title unchanged.
                m_DUID.UserModified = false;
                m_ForwardOffset.UserModified = false;
                m_StarboardOffset.UserModified = false;
                m_DepthOffset.UserModified = false;
                m_XYOffsetError.UserModified = false;
                m_DepthOffsetError.UserModified = false;
                m_PitchOffset.UserModified = false;
                m_RollOffset.UserModified = false;
                m_HeadingOffset.UserModified = false;

                // Change the title in the tree
                this.m_treeItem.Text = m_Name.Text;

                // Disable Apply
                this.m_ApplyButton.IsEnabled = false;
            }
            catch (Exception except)
            {
                // Log the exception
                WindowsEvent.Log(except);
            }
        }        
        #endregion

        #region IAdvancedModeUserControl
        //----------------------------------------------------------------------
        // IAdvancedModeUserControl
        //----------------------------------------------------------------------          
        /// <summary>
        /// Application advanced mode has changed.
        /// </summary>
        /// <param name="bNewState">New advanced mode state</param>
        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
            // No advanced mode controls on this page.
        }
        #endregion                   
    }
}
