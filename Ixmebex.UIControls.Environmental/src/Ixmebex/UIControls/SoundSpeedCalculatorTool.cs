/*
 * Loads the environmental manager's current formula and its mean salinity, temperature and depth
 * into the form, and limits each input to the range the formula allows. A speed is computed only
 * when Calculate is pressed. Editing any input or picking another formula clears the speed to NaN
 * and disables Apply, so Apply can only commit a speed computed from the values on screen. Picking
 * a formula writes it to the manager straight away. Apply copies the speed and inputs into the
 * fields behind the public properties, logs and stores the formula, and closes with OK. The combo
 * handler is attached on Load and detached on FormClosing.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ixmebex;
using Ixmebex.Environmental;
using Ixmebex.Helpers;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{
    public partial class SoundSpeedCalculatorTool : BaseForm
    {
        /// <summary>
        /// The public properties return these starting values until Apply overwrites all four from
        /// the controls. Cancel leaves them as they are.
        /// </summary>
        private double m_dSoundSpeed = 1485;
        private double m_dDepth = 2000;
        private double m_dSalinity = 35;
        private double m_dTemperature = 4;

        public double SoundSpeed
        {
            get { return m_dSoundSpeed; }
        }

        public double Depth
        {
            get { return m_dDepth; }
        }

        public double Salinity
        {
            get { return m_dSalinity; }
        }

        public double Temperature
        {
            get { return m_dTemperature; }
        }

        private IEnvironmentalManager m_iEnvironmentalManager;
        private IUserTransactionLog m_iUserTransactionLog;
        private EnvironmentalHelpers.SoundSpeedComputationFormula m_LoadedFormula;

        /// <summary>
        /// Apply starts disabled because no speed has been calculated yet. Temperature and depth
        /// get unit types so they follow the display units. Salinity keeps no unit type and is
        /// always shown in ppt.
        /// </summary>
        public SoundSpeedCalculatorTool(IEnvironmentalManager iEnvironmentalManager, IUserTransactionLog iUserTransactionLog)
        {
            InitializeComponent();
            m_iEnvironmentalManager = iEnvironmentalManager;
            m_iUserTransactionLog = iUserTransactionLog;

            m_ApplyButton.Enabled = false;
            m_ApplyButton.Image = ImageProvider.GetTickImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();

            m_TemperatureTextBox.UnitType = UnitType.Temperature;
            m_DepthTextBox.UnitType = UnitType.Metres;
        }

        /// <summary>
        /// The bounds arrive in internal units and are converted before they become the box limits,
        /// so the limits match the unit the operator types in. The label rounds with Math.Round, so
        /// a converted limit of -2.4 shows as -2 while the box still enforces -2.4.
        /// </summary>
        private void SetTemperatureMinMax(double dMinTemp, double dMaxTemp)
        {
            dMinTemp = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, dMinTemp);
            dMaxTemp = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, dMaxTemp);

            m_TemperatureTextBox.MinValue = dMinTemp;
            m_TemperatureTextBox.MaxValue = dMaxTemp;
            m_TemperatureUnitLabel.Text = $"{DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature)}     ({Math.Round(dMinTemp, 0)} {DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature)} - {Math.Round(dMaxTemp, 0)} {DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature)})";
        }

        /// <summary>
        /// The cap is applied in internal metres, before conversion. A formula maximum of 12000
        /// becomes 11000. The minimum is never capped.
        /// </summary>
        private void SetDepthMinMax(double dMinDepth, double dMaxDepth)
        {
            var maxSupportedDepth = 11000;

            // Cap max depth to supported depth
            if (dMaxDepth > maxSupportedDepth)
                dMaxDepth = maxSupportedDepth;
            
            dMinDepth = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, dMinDepth);
            dMaxDepth = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, dMaxDepth);

            m_DepthTextBox.MinValue = dMinDepth;
            m_DepthTextBox.MaxValue = dMaxDepth;
            m_DepthUnitLabel.Text = $"{DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Metres)}     ({Math.Round(dMinDepth, 0)} {DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Metres)} - {Math.Round(dMaxDepth, 0)} {DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Metres)})";
        }

        /// <summary>
        /// Salinity bounds are used unconverted, because this dialog always shows salinity in ppt.
        /// </summary>
        private void SetSalinityMinMax(double dMinSalinity, double dMaxSalinity)
        {
            m_SalinityTextBox.MinValue = dMinSalinity;
            m_SalinityTextBox.MaxValue = dMaxSalinity;
            m_SalinityUnitLabel.Text = $"ppt   ({Math.Round(dMinSalinity, 0)} ppt - {Math.Round(dMaxSalinity, 0)} ppt)";
        }

        /// <summary>
        /// Runs from the Load handler, after the combo's selection handler has been attached.
        /// </summary>
        private void LoadExistingSettings()
        {
            m_LoadedFormula = m_iEnvironmentalManager.SoundSpeedComputationFormula;

            // Load avaiable sound speed fomulas to UI control
            var availableFormulas = EnumSupport.GetDescriptionAttributesFromEnumType(typeof(EnvironmentalHelpers.SoundSpeedComputationFormula));
            m_FormulaCombo.AddRange(availableFormulas);

            // Find the system applied SVC formula and set it as current selection
            string systemAppliedFormula = EnumSupport.GetDescriptionAttributeFromEnumValue(m_iEnvironmentalManager.SoundSpeedComputationFormula);
            // Matches by description string. It returns -1 when the manager's formula has no
            // matching entry, and then no index is selected.
            int index = m_FormulaCombo.Items.IndexOf(systemAppliedFormula);

            // If we have found it select it in the UI control
            if (index >= 0)
                m_FormulaCombo.SelectedIndex = index;

            // Load settings
            m_FormulaCombo.SelectedItem = m_iEnvironmentalManager.SoundSpeedComputationFormula;
            // The values are set before the limits below. The limits therefore constrain later
            // edits, not these loaded values.
            m_SalinityTextBox.Value = m_iEnvironmentalManager.MeanSoundSpeedSalinity;
            m_TemperatureTextBox.Value = m_iEnvironmentalManager.MeanSoundSpeedTemperature;
            m_DepthTextBox.Value = m_iEnvironmentalManager.MeanSoundSpeedDepth;

            // Display boundaries for each value
            double dTempMin, dTempMax, dDepthMin, dDepthMax, dSalinityMin, dSalinityMax;
            // Uses the manager's formula, which is the one just selected, so the limits match the
            // selection.
            EnvironmentalHelpers.SoundVelocityComputations.GetSvCalculationBoundaryValues(m_iEnvironmentalManager.SoundSpeedComputationFormula, out dTempMin, out dTempMax, out dDepthMin, out dDepthMax, out dSalinityMin, out dSalinityMax);
            SetSalinityMinMax(dSalinityMin, dSalinityMax);
            SetDepthMinMax(dDepthMin, dDepthMax);
            SetTemperatureMinMax(dTempMin, dTempMax);
        }

        #region UI Events

        /// <summary>
        /// Apply is enabled only after a successful Calculate with no edits since, so
        /// m_SoundSpeed.Speed holds a computed value here.
        /// </summary>
        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            m_dSoundSpeed = m_SoundSpeed.Speed;
            m_dDepth = m_DepthTextBox.Value;
            m_dSalinity = m_SalinityTextBox.Value;
            m_dTemperature = m_TemperatureTextBox.Value;

            // This is null when nothing is selected or the item is not a string. In that case the
            // formula is neither logged nor stored, but the four values above are still kept.
            var newFormula = m_FormulaCombo.SelectedItem as string;
            EnvironmentalHelpers.SoundSpeedComputationFormula newFormulaEnum = default(EnvironmentalHelpers.SoundSpeedComputationFormula);

            // The log entry records the manager's formula as it stood when the dialog loaded as
            // the old value.
            if (newFormula != null && EnumSupport.TryParse(newFormula, out newFormulaEnum))
            {
                // Log current formula transaction
                m_iUserTransactionLog.LogUserTransaction("Change Environmental", "SoundSpeedComputationFormula",
                    m_LoadedFormula.ToString(), newFormula);

                m_iEnvironmentalManager.SoundSpeedComputationFormula = newFormulaEnum;
            }

            // DialogResult is set before Close so the caller sees OK when the modal call returns.
            DialogResult = DialogResult.OK;
            Close();

            // Any exception from Dispose is swallowed, so the handler always returns normally
            // after closing.
            try
            {
                Dispose();
            }
            catch
            {
            }
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();

            try
            {
                Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the manager's formula, which the selection handler keeps equal to the combo's
        /// choice, along with the manager's AutoLatitude.
        /// </summary>
        private void m_CalculateButton_Click(object sender, EventArgs e)
        {
            // Get Sound speed using chosen formula within here
            double computedSoundSpeed = EnvironmentalHelpers.SoundVelocityComputations.ComputeSoundSpeed(m_iEnvironmentalManager.SoundSpeedComputationFormula,
                m_SalinityTextBox.Value, m_DepthTextBox.Value, m_TemperatureTextBox.Value,
                m_iEnvironmentalManager.AutoLatitude);

            // If computed sound speed is a valid value put it in the Sound Speed text box and set it as user modified
            if (!double.IsNaN(computedSoundSpeed))
            {
                // A NaN result skips this block. The speed box and the Apply button then keep
                // their current state, which after any edit is NaN and disabled.
                m_SoundSpeed.Speed = computedSoundSpeed;
                // The designer sets HighlightOnUserModify on this box, so marking it user-modified
                // highlights the new result.
                m_SoundSpeed.UserModified = true;
                m_ApplyButton.Enabled = true;
            }
        }

        /// <summary>
        /// The handler is attached here rather than in the constructor, and is paired with the
        /// removal in FormClosing.
        /// </summary>
        private void SoundSpeedCalculatorTool_Load(object sender, EventArgs e)
        {
            m_FormulaCombo.SelectionChangedEvent += m_ComputationFormulaComboOnSelectionChangedEvent;
            LoadExistingSettings();
        }

        /// <summary>
        /// Only the first added item is used. A change that adds no item, such as a pure
        /// deselection, is ignored.
        /// </summary>
        private void m_ComputationFormulaComboOnSelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // If the added set of items is greater than zero
            if (selectionChangedEventArgs.AddedItems.Count > 0)
            {
                // Turn the description attribute found in these items into the enum we need and use that value to refresh the combo
                var description = selectionChangedEventArgs.AddedItems[0] as string;
                // Turns the description back into the enum and stores it on the manager at once,
                // before Apply. Calculate reads the formula from the manager.
                var formulaEnum = (EnvironmentalHelpers.SoundSpeedComputationFormula)EnumSupport.GetEnumFromDescriptionAttribute(typeof(EnvironmentalHelpers.SoundSpeedComputationFormula), description);
                m_iEnvironmentalManager.SoundSpeedComputationFormula = formulaEnum;

                // Set UI component boundaries for selected formula
                double dTempMin, dTempMax, dDepthMin, dDepthMax, dSalinityMin, dSalinityMax;
                EnvironmentalHelpers.SoundVelocityComputations.GetSvCalculationBoundaryValues(m_iEnvironmentalManager.SoundSpeedComputationFormula, out dTempMin, out dTempMax, out dDepthMin, out dDepthMax, out dSalinityMin, out dSalinityMax);
                SetSalinityMinMax(dSalinityMin, dSalinityMax);
                SetDepthMinMax(dDepthMin, dDepthMax);
                SetTemperatureMinMax(dTempMin, dTempMax);

                // Set the Apply button to disabled as the user will have to hit calculate with the new values
                m_ApplyButton.Enabled = false;
                // Limits and formula have changed, so any earlier result is cleared. A fresh
                // Calculate is needed before Apply.
                m_SoundSpeed.Speed = double.NaN;
            }
        }

        /// <summary>
        /// Unsubscribing keeps the hosted combo from calling back into this form after it closes.
        /// </summary>
        private void SoundSpeedCalculatorTool_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_FormulaCombo.SelectionChangedEvent -= m_ComputationFormulaComboOnSelectionChangedEvent;
        }
        #endregion

        /// <summary>
        /// Any keystroke makes the shown speed stale, so it is cleared and Apply is disabled until
        /// Calculate runs again. The depth and temperature handlers below do the same.
        /// </summary>
        private void m_SalinityTextBox_TextChanged(object sender, EventArgs e)
        {
            m_ApplyButton.Enabled = false;
            m_SoundSpeed.Speed = double.NaN;
        }

        private void m_DepthTextBox_TextChanged(object sender, EventArgs e)
        {
            m_ApplyButton.Enabled = false;
            m_SoundSpeed.Speed = double.NaN;
        }

        private void m_TemperatureTextBox_TextChanged(object sender, EventArgs e)
        {
            m_ApplyButton.Enabled = false;
            m_SoundSpeed.Speed = double.NaN;
        }

    }
}
