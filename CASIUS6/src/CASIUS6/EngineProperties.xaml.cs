/*
 * Edits a set of solver settings through a WPF panel. The constructor copies each setting into its
 * control, wires every control's change event to enable Apply, and disables Apply last so the
 * panel opens unchanged. Apply validates the numeric fields, writes every control back to the
 * settings object, derives the two height-correction flags and the calculation mode from the radio
 * buttons, and disables Apply again. The four height-correction buttons and the two box-in mode
 * buttons keep their own exclusivity in code. An advanced-mode switch shows or hides the
 * blunder-correction option.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for EngineProperties.xaml
    /// </summary>
    public partial class EngineProperties : UserControl, IAdvancedModeUserControl
    {
        /// <summary>
        /// Settings the panel was opened with; they are read once in the constructor and written
        /// back on each Apply.
        /// </summary>
        EngineSettings m_engineSettings;
        private readonly CASIUSTreeViewItem m_treeItem;

        public EngineProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The transceiver count only decides whether height offset estimation is offered. Any
        /// exception while building the panel is logged, and the panel is left partly filled.
        /// </summary>
        public EngineProperties(EngineSettings engineSettings, CASIUSTreeViewItem treeItem, int nTransceiverCount)
        {
            try
            {
                m_engineSettings = engineSettings;
                m_treeItem = treeItem;

                // The data context is set before InitializeComponent so bindings in the markup
                // find the settings as soon as they are created.
                this.DataContext = engineSettings;

                InitializeComponent();

                m_maxIterations.Value = engineSettings.m_Max_Iterations;
                m_converganceThreshold.Value = engineSettings.m_Conv_Threshold;
                m_madThreshold.Value = engineSettings.m_MAD_Threshold;
                m_excludeOutliers.IsChecked = engineSettings.m_ExcludeOutlier;
                m_usePriors.IsChecked = engineSettings.m_use_priors;
                m_plotRejectedPoints.IsChecked = engineSettings.m_plotRejectedPoints;
                // Turns the two stored height flags into one checked radio button, using the same
                // mapping as UpdateDepthCorrectionSettings.
                UpdateDepthCorrectionUISettingsFromEngineSettings(engineSettings.m_tide_aiding, engineSettings.m_fix_gps_height);

                // Height offset estimation needs at least two transceivers. With one, the box is
                // disabled and forced unchecked, so Apply will store false whatever the stored
                // value was.
                if (nTransceiverCount > 1)
                {
                    m_estimateHeightOffset.IsEnabled = true;
                    m_estimateHeightOffset.IsChecked = engineSettings.m_est_height_offset;
                    m_EstimateHeightOffsetLabel.Foreground = System.Windows.Media.Brushes.SteelBlue;
                    m_EstimateHeightOffsetLabel.ToolTip = string.Empty;
                    m_estimateHeightOffset.ToolTipVisible = false;
                }
                else
                {
                    m_estimateHeightOffset.IsEnabled = false;
                    m_estimateHeightOffset.IsChecked = false;
                    m_EstimateHeightOffsetLabel.Foreground = System.Windows.Media.Brushes.Gray;
                    m_EstimateHeightOffsetLabel.ToolTip = "Only available with 2 or more transceivers";
                    m_estimateHeightOffset.ToolTip = "Only available with 2 or more transceivers";
                    m_estimateHeightOffset.ToolTipVisible = true;
                }

                m_separateCalculationsCheckBox.IsChecked = engineSettings.m_two_step;
                m_blunderCorrect.IsChecked = engineSettings.m_blunder_correct;
                m_refractionCorrect.IsChecked = engineSettings.m_refraction_correct;
                m_deweightAngle.Value = engineSettings.m_DeWeightAngle;

                EnumSupport.GetDescriptionAttributeFromEnumValue(engineSettings.m_Mode);

                // Only Boxin selects box-in only; every other stored mode, not just FullNoRefract,
                // shows as box-in with attitude.
                if (engineSettings.m_Mode == EngMode.Boxin)
                {
                    m_BoxInOnlyRadioButton.IsChecked = true;
                    m_BoxInAttitudeRadioButton.IsChecked = false;
                }
                else
                {
                    m_BoxInAttitudeRadioButton.IsChecked = true;
                    m_BoxInOnlyRadioButton.IsChecked = false;
                }

                // Handlers are attached after the controls hold their stored values, so loading
                // those values does not count as a user change.
                m_maxIterations.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_converganceThreshold.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_madThreshold.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;

                m_excludeOutliers.CheckChangedEvent += OnCheckChangedEvent;
                m_usePriors.CheckChangedEvent += OnCheckChangedEvent;
                m_estimateHeightOffset.CheckChangedEvent += OnCheckChangedEvent;
                m_separateCalculationsCheckBox.CheckChangedEvent += OnCheckChangedEvent;
                m_blunderCorrect.CheckChangedEvent += OnCheckChangedEvent;
                m_refractionCorrect.CheckChangedEvent += OnCheckChangedEvent;
                m_deweightAngle.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_plotRejectedPoints.CheckChangedEvent += OnCheckChangedEvent;

                m_BoxInOnlyRadioButton.CheckChangedEvent += CheckChangedEvent;
                m_BoxInAttitudeRadioButton.CheckChangedEvent += CheckChangedEvent;

                m_maxIterations.ToolTip = "Max Iterations value should only be changed under advisement from Ixmebex Support";
                m_converganceThreshold.ToolTip = "Convergence Threshold value should only be changed under advisement from Ixmebex Support";
                // Disabled last, so a change event raised while the controls were being filled in
                // cannot leave Apply enabled before the user edits anything.
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Any check box change makes the panel dirty. The new state is not needed here because
        /// Apply reads every control.
        /// </summary>
        private void OnCheckChangedEvent(object sender, Boolean bNewState)
        {
            m_ApplyButton.IsEnabled = true;
        }

        private void CheckChangedEvent(object sender, Boolean bChecked)
        {
            m_ApplyButton.IsEnabled = true;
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
                    // All four numeric fields are validated before any setting is written.
                    m_maxIterations.Validate();
                    m_converganceThreshold.Validate();
                    m_madThreshold.Validate();
                    m_deweightAngle.Validate();

                    EngineSettings engineSettings = m_engineSettings;

                    // The cast drops any fraction, so a value of 12.7 is stored as 12.
                    engineSettings.m_Max_Iterations = (int)m_maxIterations.Value;
                    engineSettings.m_Conv_Threshold = m_converganceThreshold.Value;
                    engineSettings.m_MAD_Threshold = m_madThreshold.Value;
                    engineSettings.m_ExcludeOutlier = m_excludeOutliers.IsChecked;
                    engineSettings.m_plotRejectedPoints = m_plotRejectedPoints.IsChecked;
                    engineSettings.m_use_priors = m_usePriors.IsChecked;
                    engineSettings.m_est_height_offset = m_estimateHeightOffset.IsChecked;
                    engineSettings.m_two_step = m_separateCalculationsCheckBox.IsChecked;
                    engineSettings.m_blunder_correct = m_blunderCorrect.IsChecked;
                    engineSettings.m_refraction_correct = m_refractionCorrect.IsChecked;
                    engineSettings.m_DeWeightAngle = m_deweightAngle.Value;

                    // Writes the two height flags straight to the settings field, based on which
                    // height button is checked.
                    UpdateDepthCorrectionSettings();

                    // The mode comes from the box-in only button alone, so any other state stores
                    // FullNoRefract.
                    if (m_BoxInOnlyRadioButton.IsChecked)
                    {
                        engineSettings.m_Mode = EngMode.Boxin;
                    }
                    else
                    {
                        engineSettings.m_Mode = EngMode.FullNoRefract;
                    }
                    
                    // Clearing each control's UserModified flag and disabling Apply make the
                    // values just written the new unchanged state.
                    m_maxIterations.UserModified = false;
                    m_converganceThreshold.UserModified = false;
                    m_madThreshold.UserModified = false;
                    m_excludeOutliers.UserModified = false;
                    m_plotRejectedPoints.UserModified = false;
                    m_usePriors.UserModified = false;
                    m_estimateHeightOffset.UserModified = false;
                    m_separateCalculationsCheckBox.UserModified = false;
                    m_blunderCorrect.UserModified = false;
                    m_refractionCorrect.UserModified = false;
                    m_deweightAngle.UserModified = false;
                    m_ApplyButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Keeps the two mode buttons opposite, so unchecking attitude mode selects box-in only.
        /// The separate-calculations check box is editable only while attitude mode is checked.
        /// </summary>
        private void m_BoxInAttitudeRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            try
            {
                if(m_BoxInAttitudeRadioButton.IsChecked)
                {
                    m_BoxInOnlyRadioButton.IsChecked = false;
                    m_separateCalculationsCheckBox.IsEnabled = true;
                }
                else
                {
                    m_BoxInOnlyRadioButton.IsChecked = true;
                    m_separateCalculationsCheckBox.IsEnabled = false;
                }
                m_ApplyButton.IsEnabled = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Mirror of the attitude handler. Checking box-in only unchecks attitude mode and disables
        /// the separate-calculations box, and unchecking it selects attitude mode again, so one
        /// mode always stays selected.
        /// </summary>
        private void m_BoxInOnlyRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            try
            {
                if (m_BoxInOnlyRadioButton.IsChecked)
                {
                    m_BoxInAttitudeRadioButton.IsChecked = false;
                    m_separateCalculationsCheckBox.IsEnabled = false;
                }
                else
                {
                    m_BoxInAttitudeRadioButton.IsChecked = true;
                    m_separateCalculationsCheckBox.IsEnabled = true;
                }
                m_ApplyButton.IsEnabled = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Maps the checked button to the pair (tide aiding, fix GNSS height). GNSS and tide gives
        /// (true, false), GNSS height gives (false, false), tidal model gives (true, true), and
        /// anything else, including no button checked, gives (false, true). For example, picking
        /// the tidal model stores both flags as true.
        /// </summary>
        private void UpdateDepthCorrectionSettings()
        {
            try
            {
                if (m_GNSSAndTideRadioButton.IsChecked)
                {
                    m_engineSettings.m_tide_aiding = true;
                    m_engineSettings.m_fix_gps_height = false;
                }
                else if (m_GNSSHeightRadioButton.IsChecked)
                {
                    m_engineSettings.m_tide_aiding = false;
                    m_engineSettings.m_fix_gps_height = false;
                }
                else if (m_TidalModelRadioButton.IsChecked)
                {
                    m_engineSettings.m_tide_aiding = true;
                    m_engineSettings.m_fix_gps_height = true;
                }
                else //m_NoHeightCorrectionRadioButton
                {
                    m_engineSettings.m_tide_aiding = false;
                    m_engineSettings.m_fix_gps_height = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Inverse of UpdateDepthCorrectionSettings: each of the four flag pairs checks exactly one
        /// button, so a stored (false, true) checks no height correction. The other buttons are
        /// left as they are.
        /// </summary>
        private void UpdateDepthCorrectionUISettingsFromEngineSettings(bool bUseTidalModel, bool bFixGpsHeight)
        {
            try
            {
                if (bUseTidalModel)
                {
                    if (bFixGpsHeight)
                    {
                        m_TidalModelRadioButton.IsChecked = true;
                    }
                    else
                    {
                        m_GNSSAndTideRadioButton.IsChecked = true;
                    }
                }
                else
                {
                    if (bFixGpsHeight)
                    {
                        m_NoHeightCorrectionRadioButton.IsChecked = true;
                    }
                    else
                    {
                        m_GNSSHeightRadioButton.IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Shared by the four height-correction buttons to make them act as one group: when a
        /// button becomes checked, the other three are unchecked. Unchecking events do nothing, so
        /// the unchecks issued here cause no further clearing and do not enable Apply. A null or
        /// unrecognised sender matches no branch but still enables Apply.
        /// </summary>
        private void UpdateDepthCorrectionUISettings(SimpleRadioButton sender, Boolean bNewState)
        {
            try
            {
                if (bNewState)
                {
                    // The casts to object force a reference comparison, bypassing any equality
                    // operator the control type defines.
                    if ((object)sender == (object)m_GNSSHeightRadioButton)
                    {
                        m_GNSSAndTideRadioButton.IsChecked = false;
                        m_TidalModelRadioButton.IsChecked = false;
                        m_NoHeightCorrectionRadioButton.IsChecked = false;
                    }
                    else if ((object)sender == (object)m_GNSSAndTideRadioButton)
                    {
                        m_GNSSHeightRadioButton.IsChecked = false;
                        m_TidalModelRadioButton.IsChecked = false;
                        m_NoHeightCorrectionRadioButton.IsChecked = false;
                    }
                    else if ((object)sender == (object)m_TidalModelRadioButton)
                    {
                        m_GNSSAndTideRadioButton.IsChecked = false;
                        m_GNSSHeightRadioButton.IsChecked = false;
                        m_NoHeightCorrectionRadioButton.IsChecked = false;
                    }
                    else if ((object)sender == (object)m_NoHeightCorrectionRadioButton)
                    {
                        m_GNSSAndTideRadioButton.IsChecked = false;
                        m_TidalModelRadioButton.IsChecked = false;
                        m_GNSSHeightRadioButton.IsChecked = false;
                    }

                    m_ApplyButton.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_GNSSAndTideRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            // GNSS And Tide Model
            UpdateDepthCorrectionUISettings(sender as SimpleRadioButton, bNewState);
        }

        private void m_GNSSHeightRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            // GNSS Height Only
            UpdateDepthCorrectionUISettings(sender as SimpleRadioButton, bNewState);
        }

        private void m_TidalModelRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            // Tidal Model Height Only
            UpdateDepthCorrectionUISettings(sender as SimpleRadioButton, bNewState);
        }

        private void m_NoHeightCorrectionRadioButton_CheckChangedEvent(object sender, Boolean bNewState)
        {
            // No Height Correction
            UpdateDepthCorrectionUISettings(sender as SimpleRadioButton, bNewState);
        }

        /// <summary>
        /// Shows the blunder-correction label and check box in advanced mode and hides them
        /// otherwise; the WPF converter maps true to Visible and false to Collapsed. A hidden check
        /// box keeps its value, and Apply still writes it.
        /// </summary>
        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
            try
            {
                var col = new BooleanToVisibilityConverter();
                m_BlunderLabel.Visibility = (Visibility)col.Convert(bNewState, null, null, null);
                m_blunderCorrect.Visibility = (Visibility)col.Convert(bNewState, null, null, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
