/*
 * The connection settings dialog of the attitude-sensor tools: it chooses between a serial link
 * (port and baud rate, picked from the lists it is given) and an Ethernet link (IP address and
 * port), seeded from the current settings by Initialise. OK closes it with DialogResult.OK and the
 * caller reads the chosen link back through the Get methods; Cancel leaves everything as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace XSensUI
{
    public class ConnectionSettings : BaseForm
    {
        private readonly RadioButton m_SerialRadioButton = new RadioButton();
        private readonly RadioButton m_EthernetRadioButton = new RadioButton();
        private readonly ComboBox m_PortComboBox = new ComboBox();
        private readonly ComboBox m_BaudRateComboBox = new ComboBox();
        private readonly TextBox m_IPAddressTextBox = new TextBox();
        private readonly NumericUpDown m_EthernetPortUpDown = new NumericUpDown();

        public ConnectionSettings()
        {
            Text = "Connection Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 210);

            m_SerialRadioButton.Text = "Serial";
            m_SerialRadioButton.SetBounds(12, 12, 120, 24);
            m_PortComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_BaudRateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_EthernetRadioButton.Text = "Ethernet";
            m_EthernetRadioButton.SetBounds(12, 96, 120, 24);
            m_EthernetPortUpDown.Maximum = ushort.MaxValue;
            m_SerialRadioButton.CheckedChanged += (s, e) => UpdateEnabledFields();

            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            okButton.SetBounds(150, 172, 80, 26);
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelButton.SetBounds(238, 172, 80, 26);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.AddRange(new Control[] { m_SerialRadioButton, m_EthernetRadioButton, okButton, cancelButton });
            AddField("Port", m_PortComboBox, 40);
            AddField("Baud rate", m_BaudRateComboBox, 66);
            AddField("IP address", m_IPAddressTextBox, 124);
            AddField("Port", m_EthernetPortUpDown, 150);
        }

        /// <summary>
        /// Fills the lists and fields from the current settings; a current port or rate that is
        /// not in its list is added to it so it can stay selected.
        /// </summary>
        public void Initialise(string sSerialPort, int nBaudRate, List<string> aSerialPorts, object[] aBaudRates, string sIPAddress,
                               int nEthernetPort, bool bUsingEthernet)
        {
            SelectItem(m_PortComboBox, aSerialPorts != null ? aSerialPorts.ToArray() : new object[0], sSerialPort);
            SelectItem(m_BaudRateComboBox, aBaudRates ?? new object[0], nBaudRate);
            m_IPAddressTextBox.Text = sIPAddress;
            m_EthernetPortUpDown.Value = Math.Max(0, Math.Min(ushort.MaxValue, nEthernetPort));
            m_EthernetRadioButton.Checked = bUsingEthernet;
            m_SerialRadioButton.Checked = !bUsingEthernet;
            UpdateEnabledFields();
        }

        public bool IsEthernetSettingsSeleted()
        {
            return m_EthernetRadioButton.Checked;
        }

        public string GetIPAddress()
        {
            return m_IPAddressTextBox.Text.Trim();
        }

        public int GetEthernetPort()
        {
            return (int)m_EthernetPortUpDown.Value;
        }

        public string GetPort()
        {
            return m_PortComboBox.SelectedItem as string;
        }

        public int GetBaudRate()
        {
            return m_BaudRateComboBox.SelectedItem is int nBaudRate ? nBaudRate : 0;
        }

        private void AddField(string sLabel, Control field, int nTop)
        {
            Label label = new Label { Text = sLabel, AutoSize = true };
            label.Location = new Point(36, nTop + 4);
            field.SetBounds(130, nTop, 188, 22);
            Controls.Add(label);
            Controls.Add(field);
        }

        private static void SelectItem(ComboBox comboBox, object[] items, object current)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items);
            if (current != null && !comboBox.Items.Contains(current))
            {
                comboBox.Items.Add(current);
            }
            comboBox.SelectedItem = current;
        }

        private void UpdateEnabledFields()
        {
            bool bSerial = m_SerialRadioButton.Checked;
            m_PortComboBox.Enabled = bSerial;
            m_BaudRateComboBox.Enabled = bSerial;
            m_IPAddressTextBox.Enabled = !bSerial;
            m_EthernetPortUpDown.Enabled = !bSerial;
        }
    }
}
