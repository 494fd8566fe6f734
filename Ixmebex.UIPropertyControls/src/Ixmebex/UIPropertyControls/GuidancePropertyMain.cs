/*
 * Main page of a guidance output device (RMB/BWC telegrams): the device's name and the serial
 * settings of its primary port. Frame changes refresh the name; device property and instance-ready
 * events refill the port, baud rate and data/parity/stop lists from the device's current port.
 * ApplyChangedUISettings writes the name and, when edited, the serial settings.
 */
using System.Drawing;
using System.Windows.Forms.Integration;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    public class GuidancePropertyMain : PropertyBase
    {
        private readonly StandardTextBox m_Name = new StandardTextBox();
        private readonly ProteusCombo m_PortCombo = new ProteusCombo();
        private readonly ProteusCombo m_BaudRateComboBox = new ProteusCombo();
        private readonly ProteusCombo m_DataParityStopComboBox = new ProteusCombo();

        public GuidancePropertyMain()
        {
            StandardGroupBox generalGroupBox = new StandardGroupBox { Text = "General", Location = new Point(3, 3), Size = new Size(230, 60) };
            generalGroupBox.Controls.Add(new StandardLabel { Text = "Name", Location = new Point(6, 26), Size = new Size(50, 20) });
            m_Name.Location = new Point(60, 22);
            m_Name.Size = new Size(150, 28);
            m_Name.MaxLength = 16;
            m_Name.HighlightOnUserModify = true;
            generalGroupBox.Controls.Add(m_Name);

            StandardGroupBox rs232GroupBox = new StandardGroupBox { Text = "RS232", Location = new Point(3, 70), Size = new Size(230, 125) };
            AddComboRow(rs232GroupBox, "Port", m_PortCombo, 24);
            AddComboRow(rs232GroupBox, "Baud", m_BaudRateComboBox, 56);
            AddComboRow(rs232GroupBox, "D/P/S", m_DataParityStopComboBox, 88);

            Controls.Add(generalGroupBox);
            Controls.Add(rs232GroupBox);
            Size = new Size(240, 200);

            SettingDayTimeColorsChanged();
            CanApplyRegardlessOfUILock = true;
        }

        private static void AddComboRow(StandardGroupBox groupBox, string sLabel, ProteusCombo combo, int nTop)
        {
            groupBox.Controls.Add(new StandardLabel { Text = sLabel, Location = new Point(6, nTop + 4), Size = new Size(80, 20) });
            groupBox.Controls.Add(new ElementHost { Location = new Point(100, nTop), Size = new Size(105, 26), Child = combo });
        }

        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            if ((referenceFrame != null) && (args != null) && ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0))
            {
                UpdateName(m_Name, referenceFrame);
            }
        }

        public override void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            UpdateUIAfterReferenceFrameChanged(new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.All));
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            UpdatePortSettings();
        }

        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            UpdatePortSettings();
        }

        private void UpdatePortSettings()
        {
            IDevice device = PropertyContainer.LookupDevice();
            if (device is IGuidance)
            {
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            if ((referenceFrame == null) || !(device is IGuidance))
            {
                return false;
            }

            ApplyName(m_Name, referenceFrame);
            ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            return true;
        }
    }
}
