/*
 * Keeps this settings panel and a system-status device in step in both directions. When a device
 * property change arrives, UpdateUIAfterDevicePropertyChanged drops it unless it is for the
 * current target device, then copies only the fields flagged as modified into the checkboxes, the
 * position radio buttons, the period box and the ID box. ApplyChangedUISettings goes the other
 * way: it takes the device's current SystemStatusProperties, overwrites every field this panel
 * covers with the control values, and passes the result to the property controller. Both methods
 * look up the target through PropertyContainer on each call, so the panel keeps no device state of
 * its own beyond what its controls show.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.DeviceManager;

namespace Ixmebex.UIPropertyControls
{
    public partial class SystemStatusPropertyConfiguration : PropertyBase
    {
        public SystemStatusPropertyConfiguration()
            : base()
        {
            InitializeComponent();
            // Called after InitializeComponent so that the colour settings reach controls that
            // already exist.
            SettingDayTimeColorsChanged();
            this.CanApplyRegardlessOfUILock = true;
        }

        /// <summary>
        /// No control on this panel depends on the reference frame, so frame changes need no UI
        /// update.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            //update local UI control values only if
            //the update is pertinent to the target device
            IDevice target = this.PropertyContainer.LookupDevice();

            // Both tests are needed: an update for another device, or a target that has no
            // system-status interface, must leave these controls untouched.
            if ((target is ISystemStatus)
                && (target.UID == args.UpdatedDeviceUID))
            {
                // The "as" cast gives null for any other properties type, and the null check below
                // then skips every update.
                SystemStatusProperties Properties = args.UpdatedDeviceProperties as SystemStatusProperties;

                if (Properties != null)
                {

                    // Each field is checked on its own, so an update that changes one setting does
                    // not overwrite operator edits that are still pending in the other controls.
                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.SystemID }))
                    {
                        m_SystemID.Text = Properties.SystemID;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.HeadingOutputEnabled }))
                    {
                        m_EnableHeadingOutputCheckBox.Checked = Properties.HeadingOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.DeviceStatusOutputEnabled }))
                    {
                        m_EnableDeviceStatusOutputCheckBox.Checked = Properties.DeviceStatusOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.AlarmOutputEnabled }))
                    {
                        m_EnableAlarmOutputCheckBox.Checked = Properties.AlarmOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.EventOutputEnabled }))
                    {
                        m_EnableEventOutputCheckBox.Checked = Properties.EventOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.BatteryOutputEnabled }))
                    {
                        m_EnableBatteryStatusOutputCheckBox.Checked = Properties.BatteryOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.SystemResourceOutputEnabled }))
                    {
                        m_EnableSystemResourceOutputCheckBox.Checked = Properties.SystemResourceOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.TcvrDiagnosticsOutputEnabled }))
                    {
                        m_EnableTcvrDiagnosticsOutputCheckBox.Checked = Properties.TcvrDiagnosticsOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.DeploymentMachineOutputEnabled }))
                    {
                        m_EnableDeploymentMachineOutputCheckBox.Checked = Properties.DeploymentMachineOutputEnabled;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.PositionOutputMode }))
                    {
                        // At most one comparison is true for a given mode, so the three buttons
                        // act as one choice; a mode that matches none of the three leaves all of
                        // them unchecked.
                        m_RadioButtonPositionOutputOff.Checked = Properties.PositionOutputMode == Position_OutputMode.None;
                        m_RadioButtonPositionGeographic.Checked = Properties.PositionOutputMode == Position_OutputMode.Geographic;
                        m_RadioButtonPositionProjected.Checked = Properties.PositionOutputMode == Position_OutputMode.Projected;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.OutputPeriod }))
                    {
                        // The long period is widened to the box's double value, so 10 is shown as
                        // 10.
                        m_OutputPeriodNumericBox.Value = Properties.OutputPeriod;
                    }

                    if (Properties.ArePropertiesModified(new DevicePropertyModified[] { SystemStatusPropertyModified.ALSOutputEnabled }))
                    {
                        m_EnableALSOutputCheckBox.Checked = Properties.ALSOutputEnabled;
                    }
                }
            }
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // The target is looked up again on each apply, so the changes go to whichever device
            // the container points at now.
            IDevice target = this.PropertyContainer.LookupDevice();
            NReferenceFrame.IReferenceFrame rf = this.PropertyContainer.LookupReferenceFrame();

            //check that the target device will accept the property change - its a system status device
            ISystemStatus systemStatusInterfaceToDevice = target as ISystemStatus;
            if (systemStatusInterfaceToDevice != null)
            {
                // The device's current properties are used as the starting point, so any field
                // this panel does not set keeps its existing value when the object is sent back.
                SystemStatusProperties proposedProperties = systemStatusInterfaceToDevice.GetSystemStatusProperties();

                //read the setting from the UI controls and update the property object reflecting the device change
                if (proposedProperties != null)
                {
                    proposedProperties.DeviceStatusOutputEnabled = m_EnableDeviceStatusOutputCheckBox.Checked;
                    proposedProperties.HeadingOutputEnabled = m_EnableHeadingOutputCheckBox.Checked;
                    proposedProperties.AlarmOutputEnabled = m_EnableAlarmOutputCheckBox.Checked;
                    proposedProperties.EventOutputEnabled = m_EnableEventOutputCheckBox.Checked;
                    proposedProperties.BatteryOutputEnabled = m_EnableBatteryStatusOutputCheckBox.Checked;
                    proposedProperties.SystemResourceOutputEnabled = m_EnableSystemResourceOutputCheckBox.Checked;
                    proposedProperties.TcvrDiagnosticsOutputEnabled = m_EnableTcvrDiagnosticsOutputCheckBox.Checked;
                    proposedProperties.DeploymentMachineOutputEnabled = m_EnableDeploymentMachineOutputCheckBox.Checked;
                    proposedProperties.ALSOutputEnabled = m_EnableALSOutputCheckBox.Checked;

                    // The buttons are checked in a fixed order, and the first checked one decides
                    // the mode; if none is checked, PositionOutputMode keeps the value read from
                    // the device.
                    if (m_RadioButtonPositionOutputOff.Checked)
                    {
                        proposedProperties.PositionOutputMode = Position_OutputMode.None;
                    }
                    else if (m_RadioButtonPositionGeographic.Checked)
                    {
                        proposedProperties.PositionOutputMode = Position_OutputMode.Geographic;
                    }
                    else if (m_RadioButtonPositionProjected.Checked)
                    {
                        proposedProperties.PositionOutputMode = Position_OutputMode.Projected;
                    }

                    // The cast truncates toward zero, so 2.9 becomes 2; the designer gives the box
                    // zero decimal places and a range of 1 to 86400.
                    proposedProperties.OutputPeriod = (long)m_OutputPeriodNumericBox.Value;
                    proposedProperties.SystemID = m_SystemID.Text;
                }

                //apply the change to the target device
                if (proposedProperties != null)
                {
                    List<DeviceProperties> temp = new List<DeviceProperties>();
                    temp.Add(proposedProperties);
                    // The controller takes a list, so the single properties object is wrapped in a
                    // one-element list.
                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(temp);
                }
            }

            // True is returned on every path, including when the target is not a system-status
            // device and nothing is sent.
            return true;
        }
    }
}
