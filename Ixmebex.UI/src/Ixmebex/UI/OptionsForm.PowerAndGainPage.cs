/*
 * Builds the power-and-gain page of the options dialog, where transceiver power, gain, transmit
 * and receive telemetry, and telemetry wait are each offered in a combo box with a default already
 * selected. PopulatePowerAndGainPage reads the "OperatingRangePowerAndGain" setting to decide how
 * power and gain are filled. In range mode each combo gets a single value worked out from the
 * environmental maximum range. Otherwise they get full lists that depend on the device generation.
 * Both radio-button handlers route through PowerGainRadioChanged, which must save the setting
 * before it rebuilds the page, because the rebuild reads that setting back.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using Ixmebex.Environmental;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;


using Ixmebex.Helpers;


using Ixmebex.UIControls;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;

#endregion

namespace Ixmebex.UI
{
    /// <summary>
    /// This is the Form for the options dialog.
    /// </summary>
    public partial class OptionsForm : BaseForm
    {
        /// <summary>
        /// Every combo is cleared and refilled on each call, so calling it again never duplicates
        /// entries, and nothing is filled when the device provider has no acoustic configuration
        /// engine.
        /// </summary>
        private void PopulatePowerAndGainPage()
        {
            m_TransceiverGainCombo.Clear();
            m_TransceiverPowerCombo.Clear();
            m_TxTelemetryCombo.Clear();
            m_RxTelemetryCombo.Clear();
            m_TelemetryWaitCombo.Clear();

            IAcousticConfigurationEngine acousticConfigurationEngine = m_deviceProvider.GetAcousticConfigurationEngine();
            if (acousticConfigurationEngine != null)
            {
                // The setting must hold "true" or "false", ignoring case; any other text makes
                // bool.Parse throw.
                if (bool.Parse(s__ApplicationSerializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain")))
                {
                    int gain = 0;
                    Range_Power power = default(Range_Power);
                    // The engine writes the gain and power for the current maximum range into
                    // these ref locals, so each combo holds exactly one item, and index 0 selects
                    // it.
                    acousticConfigurationEngine.GetTransceiverPowerAndGainFromOperatingRange(m_environmentalManager.MaximumRange, out gain, out power);
                    m_TransceiverGainCombo.Add(gain);
                    m_TransceiverPowerCombo.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(power));
                    m_TransceiverGainCombo.SelectedIndex = 0;
                    m_TransceiverPowerCombo.SelectedIndex = 0;
                }
                else
                {
                    m_TransceiverPowerCombo.Clear();
                    DeviceGeneration deviceGeneration = acousticConfigurationEngine.GetTransceiverDeviceGeneration();
                    m_TransceiverGainCombo.Clear();
                    // DENOVO transceivers list every power except "Unknown" and put "Auto" first
                    // in the gain list; other generations also leave out "Ultra Low".
                    if (deviceGeneration == DeviceGeneration.DENOVO_TRANSCEIVER)
                    {
                        m_TransceiverPowerCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Range_Power), "Unknown").Cast<object>().ToArray());
                        m_TransceiverGainCombo.Add("Auto");
                    }
                    else
                    {
                        m_TransceiverPowerCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Range_Power), new List<string>()
                        {
                           "Unknown", "Ultra Low" // Not supported by Unit or transceiver.
                        }).Cast<object>().ToArray());
                    }
                    // The engine's default gains are appended after any "Auto" entry.
                    m_TransceiverGainCombo.AddRange(acousticConfigurationEngine.GetDefaultTransceiverGains().Cast<object>().ToArray());

                    int defaultGain = acousticConfigurationEngine.GetDefaultTransceiverGain();
                    Range_Power defaultPower = acousticConfigurationEngine.GetDefaultTransceiverPower();
                    // A gain of -1 means the engine has no default. Any other default missing from
                    // the list is added as text, so the lookup below can find it.
                    if ((m_TransceiverGainCombo.FindStringExact(defaultGain.ToString()) < 0) && (defaultGain != -1))
                    {
                        m_TransceiverGainCombo.Add(defaultGain.ToString());
                    }
                    string defaultGainStr = (deviceGeneration == DeviceGeneration.DENOVO_TRANSCEIVER) ? "Auto" : "30";
                    // For example, with a default of -1 on a non-DENOVO transceiver, the code
                    // looks for "30"; with a default of 45 it looks for "45".
                    m_TransceiverGainCombo.SelectedIndex = m_TransceiverGainCombo.FindStringExact(defaultGain == -1 ? defaultGainStr : defaultGain.ToString());
                    m_TransceiverPowerCombo.SelectedIndex = m_TransceiverPowerCombo.FindStringExact(EnumSupport.GetDescriptionAttributeFromEnumValue(defaultPower));
                }

                // DOU & Deprecated telemetries not defined
                m_TxTelemetryCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Transmit_Telemetry), new List<string>()
                {
                    "Unknown","Slow", "Slowx2", "Normal", "Normalx2", "Fast", "Fastx2",
                    "Pulse Pos", "Wideband", "100bps", "150bps", "750bps"
                }));
                Transmit_Telemetry defaultTxTelemetry = acousticConfigurationEngine.GetDefaultTransceiverTxTelemetry();
                // The default's description must be among the listed items, because the index from
                // FindStringExact is used directly to pick the item.
                m_TxTelemetryCombo.SelectedItem = m_TxTelemetryCombo[m_TxTelemetryCombo.FindStringExact(EnumSupport.GetDescriptionAttributeFromEnumValue(defaultTxTelemetry))];

                string[] rxTelemetrys = EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Receive_Telemetry), new List<string>()
                {
                    "Unknown", "Slow", "Normal", "Fast", "Wideband", "100bps", "750bps"
                });
                // Receive telemetries are ordered with NumericComparer before they are added.
                // Transmit telemetries keep the order EnumSupport returned.
                Array.Sort(rxTelemetrys, new NumericComparer());
                m_RxTelemetryCombo.AddRange(rxTelemetrys);
                Receive_Telemetry defaultRxTelemetry = acousticConfigurationEngine.GetDefaultTransceiverRxTelemetry();
                m_RxTelemetryCombo.SelectedItem = m_RxTelemetryCombo[m_RxTelemetryCombo.FindStringExact(EnumSupport.GetDescriptionAttributeFromEnumValue(defaultRxTelemetry))];

                // Only "Unknown" is removed here, so every other wait option is offered.
                m_TelemetryWaitCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Telemetry_Wait), string.Format("Unknown")));
                Telemetry_Wait defaultTelemetryWait = acousticConfigurationEngine.GetDefaultTransceiverTelemetryWait();
                m_TelemetryWaitCombo.SelectedItem = m_TelemetryWaitCombo[m_TelemetryWaitCombo.FindStringExact(EnumSupport.GetDescriptionAttributeFromEnumValue(defaultTelemetryWait))];
            }
        }
        /// <summary>
        /// The setting is written before the page is rebuilt, because PopulatePowerAndGainPage
        /// reads it to choose between the range-derived values and the full lists. The power and
        /// gain combos can be edited only in user-defined mode.
        /// </summary>
        private void PowerGainRadioChanged()
        {
            if (m_UseOperatingRangeRadioButton.Checked)
            {
                s__ApplicationSerializer.SetSettingsData("DeviceManager", "OperatingRangePowerAndGain", "true");
                m_TransceiverPowerCombo.IsEnabled = !m_UseOperatingRangeRadioButton.Checked;
                m_TransceiverGainCombo.IsEnabled = !m_UseOperatingRangeRadioButton.Checked;
            }
            else
            {
                s__ApplicationSerializer.SetSettingsData("DeviceManager", "OperatingRangePowerAndGain", "false");
                m_TransceiverPowerCombo.IsEnabled = !m_UseOperatingRangeRadioButton.Checked;
                m_TransceiverGainCombo.IsEnabled = !m_UseOperatingRangeRadioButton.Checked;
            }
            PopulatePowerAndGainPage();
        }

        /// <summary>
        /// Exceptions, including a failed settings parse, are logged and not rethrown, so a failure
        /// while rebuilding does not escape the event handler.
        /// </summary>
        private void m_UseOperatingRangeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                PowerGainRadioChanged();
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// If both radio buttons share a group, switching modes raises both handlers, and the page
        /// is rebuilt twice. Both runs read the same Checked state, so they give the same result.
        /// </summary>
        private void m_UserDefinedPowerGainRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                PowerGainRadioChanged();
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit dispose, and
            // only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
