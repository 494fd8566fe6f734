/*
 * Shows the stored manual sound speeds and their errors beside the automatically measured ones,
 * and lets the user pick between them; edits stay on screen until Apply writes them to the
 * settings object. The constructor copies every value into the controls and sets the checkbox, and
 * only then attaches the change handlers, so none of that filling reaches them. Any edit or
 * checkbox toggle enables Apply. Apply validates the four manual boxes, writes them and the auto
 * choice back, clears the modified flags and disables itself. UpdateSoundSpeedBoxesState is shared
 * by all three paths, so the manual boxes are read-only whenever auto is ticked.
 */
#region Using directives
using System;
using Ixmebex.Helpers;
using Ixmebex.WpfControls;
using Ixmebex.UIControls;
using Ixmebex.Casius;
#endregion

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for SoundSpeedProperties.xaml
    /// </summary>
    public partial class SoundSpeedProperties : System.Windows.Controls.UserControl, IAdvancedModeUserControl
    {
        #region Private member variables
        //----------------------------------------------------------------------
        // Private member variables
        //----------------------------------------------------------------------
        private readonly Casius2XMLFileSoundSpeed m_soundSpeedSettings;  // The speeds for display are held in here
        private readonly CASIUSTreeViewItem m_treeItem;                  // The node in the tree view associated with the sound speed settings
        #endregion

        #region Constructor
        //----------------------------------------------------------------------
        // Constructor.
        //----------------------------------------------------------------------
        /// <summary>
        /// Default constructor
        /// </summary>
        public SoundSpeedProperties()
        {
            // Builds the controls only: no settings are loaded, and both fields stay null.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that takes the sound speed settings and the related tree view item.
        /// </summary>
        public SoundSpeedProperties(Casius2XMLFileSoundSpeed soundSpeedSettings, CASIUSTreeViewItem treeItem)
        {
            // Any exception in this setup is logged and swallowed, which can leave the page only
            // partly filled.
            try
            {
                // The data context is set before InitializeComponent, so the settings object is
                // already in place when the markup is loaded.
                this.m_soundSpeedSettings = soundSpeedSettings;
                this.m_treeItem = treeItem;
                this.DataContext = this.m_soundSpeedSettings;

                InitializeComponent();

                // Fill in
                m_surfaceSoundSpeed.Value = soundSpeedSettings.SurfaceSoundSpeed;
                m_surfaceSoundSpeedError.Value = soundSpeedSettings.SurfaceSoundSpeedError;
                m_averageSoundSpeed.Value = soundSpeedSettings.AverageSoundSpeed;
                m_averageSoundSpeedError.Value = soundSpeedSettings.AverageSoundSpeedError;

                // The measured values are for display only: they get no change handler, and Apply
                // never writes them back.
                m_surfaceSoundSpeedAuto.Value = soundSpeedSettings.SurfaceSoundSpeedAuto;
                m_surfaceSoundSpeedErrorAuto.Value = soundSpeedSettings.SurfaceSoundSpeedErrorAuto;
                m_averageSoundSpeedAuto.Value = soundSpeedSettings.AverageSoundSpeedAuto;
                m_averageSoundSpeedErrorAuto.Value = soundSpeedSettings.AverageSoundSpeedErrorAuto;

                m_useAuto.IsChecked = soundSpeedSettings.UseAutoSoundSpeed;

                // Runs after IsChecked is set, so a stored auto choice opens with the four manual
                // boxes read-only.
                UpdateSoundSpeedBoxesState();

                // Listen for change events
                m_surfaceSoundSpeed.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                // All four manual boxes share one handler.
                m_surfaceSoundSpeedError.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_averageSoundSpeed.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);
                m_averageSoundSpeedError.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(this.UnitAwareControlChangeEvent);

				// For example, if the surface auto speed is 1500 but the average auto speed is
				// NaN, the box is cleared and disabled; both values must be numbers for auto to be
				// offered.
				if ((Double.IsNaN(soundSpeedSettings.SurfaceSoundSpeedAuto)) || (Double.IsNaN(soundSpeedSettings.AverageSoundSpeedAuto)))
				{
					//if there are no values for auto soundspeed, make sure the check box is unchecked and disabled.
					m_useAuto.IsChecked = false;
					m_useAuto.IsEnabled = false;
				}
				else
				{
					// The box is enabled whenever both measured values exist, even if the stored
					// choice is manual.
					m_useAuto.IsEnabled = true;
				}

                // Apply button is disabled to start with
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception except)
            {
                // Log the exception
                WindowsEvent.Log(except);
            }
        }

        /// <summary>
        /// Makes the four manual boxes follow the checkbox: read-only while it is ticked, editable
        /// when it is not. The measured-value boxes are never changed here. It is called from the
        /// constructor, the checkbox handler and Apply.
        /// </summary>
        private void UpdateSoundSpeedBoxesState()
        {
            try
            {
                m_surfaceSoundSpeed.ReadOnly = m_useAuto.IsChecked;
                m_surfaceSoundSpeedError.ReadOnly = m_useAuto.IsChecked;
                m_averageSoundSpeed.ReadOnly = m_useAuto.IsChecked;
                m_averageSoundSpeedError.ReadOnly = m_useAuto.IsChecked;
            }
            catch (Exception except)
            {
                // Log the exception
                WindowsEvent.Log(except);
            }
        }
        
        /// <summary>
        /// Deal with a change in values.
        /// </summary>
        private void UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // Any change to a manual box enables Apply; undoing the change does not disable it
            // again.
            this.m_ApplyButton.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for when the 'Apply' button is pressed.
        /// </summary>
        private void m_ApplyButton_Click(object sender, System.EventArgs e)
        {
            // If any Validate call throws, the catch below logs it, nothing is written, and Apply
            // stays enabled.
            try
            {
                // Validate all controls
                m_surfaceSoundSpeed.Validate();
                m_surfaceSoundSpeedError.Validate();
                m_averageSoundSpeed.Validate();
                m_averageSoundSpeedError.Validate();

                // Save all
                m_soundSpeedSettings.SurfaceSoundSpeed = m_surfaceSoundSpeed.Value;
                m_soundSpeedSettings.SurfaceSoundSpeedError = m_surfaceSoundSpeedError.Value;
                m_soundSpeedSettings.AverageSoundSpeed = m_averageSoundSpeed.Value;
                m_soundSpeedSettings.AverageSoundSpeedError = m_averageSoundSpeedError.Value;
				// This is the only place the auto choice reaches the settings; ticking the box
				// alone changes the screen, not the stored value.
				m_soundSpeedSettings.UseAutoSoundSpeed = m_useAuto.IsChecked;

                // Brings the read-only state back in line with the checkbox that was just saved.
                UpdateSoundSpeedBoxesState();

                // Reset the user modified flag
                m_surfaceSoundSpeed.UserModified = false;
                m_surfaceSoundSpeedError.UserModified = false;
                m_averageSoundSpeed.UserModified = false;
                m_averageSoundSpeedError.UserModified = false;
                // The checkbox flag is cleared along with the four manual boxes; the
                // measured-value controls are never flagged here.
                m_useAuto.UserModified = false;

                // Disable Apply
                this.m_ApplyButton.IsEnabled = false;
            }
            catch (Exception except)
            {
                // Log the exception
                WindowsEvent.Log(except);
            }
        }

        /// <summary>
        /// Wired up in the markup. It enables Apply and switches the manual boxes between read-only
        /// and editable at once, but the choice is stored only when Apply is pressed.
        /// </summary>
        private void m_useAuto_CheckChangedEvent(object sender, bool bNewState)
        {
            try
            {		
				// Enable apply
				this.m_ApplyButton.IsEnabled = true;

                UpdateSoundSpeedBoxesState();
            }
            catch (Exception exception)
            {
                // Log the exception
                WindowsEvent.Log(exception);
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
