/*
 * Displays and operates a deployment machine device as a property panel that the PropertyBase
 * framework drives through its UpdateUI and Apply overrides. Device property updates come into
 * UpdateUIAfterDevicePropertyChanged, which copies the six input flags into fields and from them
 * drives the LEDs, the WPF machine graphic and which motion buttons are enabled. Hold-to-operate
 * buttons send a command with true on press and false on release, and they set the graphic to a
 * moving state. They share m_bUpdateButtonState with the update method, so a held button's moving
 * picture and enabled state survive updates that arrive while it is held. Every button action is
 * written to the user transaction log before its command is sent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using System;
using System.Windows;
using Ixmebex.DeviceManager.DeploymentMachineInterface;

namespace Ixmebex.UIPropertyControls {
    public partial class DeploymentMachinePropertyMain : PropertyBase {
        /// <summary>
        /// The six status fields are the input flags from the most recent inputs update,
        /// overwritten all together each time the Inputs flag is modified; only the update method
        /// reads them.
        /// </summary>
        private bool m_powerStatus;
        private bool m_faultStatus;
        private bool m_upStatus;
        private bool m_downStatus;
        private bool m_valveOpenStatus;
        private bool m_valveClosedStatus;
        /// <summary>
        /// True while no hold-to-operate button is pressed. A mouse-down handler clears it and the
        /// matching mouse-up handler sets it again. While it is false, property updates neither
        /// reset the graphic to a resting state nor rebuild the motion buttons' enabled state.
        /// </summary>
        private bool m_bUpdateButtonState = true;
        #region constructors/destructors
        //---------------------------------------------------------------------
        //! default constructor
        //---------------------------------------------------------------------
        public DeploymentMachinePropertyMain() {
            InitializeComponent();

            // Runs after InitializeComponent, because it works on controls that only exist once
            // the designer code has run.
            SettingDayTimeColorsChanged();

            this.CanApplyRegardlessOfUILock = true;

            // don't show all control initially until up is receieved
            UpdateDeploymentMachineControlVisibility(false);
        }

        //------------------------------------------------------------------------
        //! Toggle visibillity of selected controls so only basic information is shown
        /*!
            /param bShowControls - flag to indicate weather to show the controls or only display basic info
         */
        //------------------------------------------------------------------------
        private void UpdateDeploymentMachineControlVisibility(bool bShowControls){
            // The power and fault indicators and the hosted graphic are hidden together; the
            // hidden Up, Down and valve LEDs stay as the designer set them.
            m_FaultLabel.Visible  = bShowControls;
            m_PowerLabel.Visible = bShowControls;
            m_FaultLED.Visible = bShowControls;
            m_PowerLED.Visible = bShowControls;
            elementHost1.Visible = bShowControls;
            
            // user needs to know that the status isn't be received
            m_NoDataLabel.Visible = !bShowControls;
            // The colour is set on every call as well as in the designer, so the warning label is
            // always red whenever it is shown.
            m_NoDataLabel.ForeColor = Color.Red;
            
            // Power and reset buttons follow visibility directly, while the four motion buttons
            // are never enabled here; they can only be turned on by the allowed-actions check in
            // UpdateUIAfterDevicePropertyChanged.
            m_powerOnBtn.Enabled = bShowControls;
            m_powerOffBtn.Enabled = bShowControls;
            m_ResetButton.Enabled = bShowControls;

            // as the buttons are disable indep of device initialise status we need to disable if we are invisible
            if (!bShowControls){
                m_openValveButton.Enabled = false;
                m_closeValveButton.Enabled = false;
                m_upButton.Enabled = false;
                m_downButton.Enabled = false;

            }
        }

        /// <summary>
        /// Turns every status LED off, so no stale input state shows while the device is not
        /// initialised.
        /// </summary>
        private void ResetIndicators(){
            m_PowerLED.On = false;
            m_FaultLED.On = false;
            m_UpLED.On = false;
            m_DownLED.On = false;
            m_ValveOpenLED.On = false;
            m_ValveClosedLED.On = false;
        }
        #endregion
        #region overidden methods
        //------------------------------------------------------------------------
        //! update all reference frame properties
        //------------------------------------------------------------------------
        ///  \param  args  properties argument to update
        //------------------------------------------------------------------------

        public override void UpdateUIAfterReferenceFrameChanged(
            ReferenceFrameChangedEventArgs args) {
            // Nothing is updated if the control has no reference frame yet or the event carries no
            // arguments.
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();

            if (referenceFrame == null || args == null) {
                return;
            }

            // Only the Name field is shown here, so flags for any other field are ignored.
            if (args.ModifiedField.HasFlag(
                ReferenceFramePropertyField.Name)) {
                UpdateName(m_Name, referenceFrame);
            }
        }

        //------------------------------------------------------------------------
        //! update all device properties after changes to the reference frame
        //------------------------------------------------------------------------
        ///  \param  args  properties argument to update
        //------------------------------------------------------------------------

        public override void UpdateUIAfterReferenceFrameParentChanged(
            ReferenceFrameParentChangedEventArgs args) {
            // can rely on framechanged
            ReferenceFrameChangedEventArgs convargs =
                new ReferenceFrameChangedEventArgs(
                args.ChildUID, ReferenceFramePropertyField.All);
            // A parent change is turned into a change event carrying AllFields, which has the Name
            // flag set, so the name box is refreshed through the normal path.
            UpdateUIAfterReferenceFrameChanged(convargs);
        }

        //------------------------------------------------------------------------
        //! callback from when the device properties async call returns.
        /// Update the transponder fields.  
        //------------------------------------------------------------------------
        ///  \param  args  properties argument to update
        //------------------------------------------------------------------------
        public override void UpdateUIAfterDevicePropertyChanged(
            DevicePropertyUpdateEventArgs args) {
            // Returns without touching the UI if the device is missing or is not a deployment
            // machine, so later code can use DeploymentMachine without null checks.
            IDevice device = PropertyContainer.LookupDevice();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;

            if (args == null || device == null || DeploymentMachine == null) {
                return;
            }
            // An event with no property set only refreshes the serial combos; devProperties below
            // is then null, so the input and Initialised blocks are skipped.
            if (args.UpdatedDeviceProperties == null) {
                // update the primary serial
                PopulatePrimaryRS232Settings(device,
                m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);

            }
            // The 'as' casts give null for any other property type. devProperties is the change
            // just received; currentProps is a fresh copy of the device's full state.
            DeploymentMachineProperties devProperties =
                args.UpdatedDeviceProperties as DeploymentMachineProperties;
            DeploymentMachineProperties currentProps =
                device.GetPropertiesCopy() as DeploymentMachineProperties;

            // A device that is not initialised keeps the panel in its no-data state and stops
            // here, whatever the update contains. Because of this, the not-initialised branch
            // further down only runs when the received properties disagree with the current copy.
            if (currentProps != null && !currentProps.Initialised){
                UpdateDeploymentMachineControlVisibility(false);
                m_EnableCheckBox.Checked = false;
                ResetIndicators();
                return;
            }
            
            if (devProperties != null) {

                // if the inputs have changed then updated the appropriate UI components
                if (devProperties.ArePropertiesModified(
                    DeploymentMachinePropertyModified.Inputs)) {
                    // The first inputs update that arrives while the device is initialised
                    // replaces the red no-data label with the indicators and graphic.
                    UpdateDeploymentMachineControlVisibility(true);
                    m_powerStatus = devProperties.GetInputStatus(DeploymentMachineInputs.PowerEnable);
                    m_faultStatus = devProperties.GetInputStatus(DeploymentMachineInputs.HpuFault);
                    m_upStatus = devProperties.GetInputStatus(DeploymentMachineInputs.SonarIn);
                    m_downStatus = devProperties.GetInputStatus(DeploymentMachineInputs.SonarOut);
                    m_valveOpenStatus = devProperties.GetInputStatus(DeploymentMachineInputs.ValveOpen);
                    m_valveClosedStatus = devProperties.GetInputStatus(DeploymentMachineInputs.ValveClosed);

                    // Both limit inputs active at once is treated as a conflict. Example: Up=true
                    // and Down=true gives bSonarConflict=true, the operate-manually message is
                    // shown, and the fault LED lights even if the Fault input is false.
                    bool bSonarConflict = m_upStatus && m_downStatus;
                    bool bValveConflict = m_valveOpenStatus && m_valveClosedStatus;

                    // The non-short-circuit '|' on two bools gives the same result as '||'; the
                    // message is cleared again as soon as neither pair conflicts.
                    if (bSonarConflict | bValveConflict){
                        deploymentMachineGraphic1.ShowOperateManuallyMessage = true;
                    } else {
                        deploymentMachineGraphic1.ShowOperateManuallyMessage = false;
                    }

                    // The fault LED combines the device's fault input with both conflict checks;
                    // the other LEDs mirror single inputs.
                    m_PowerLED.On = m_powerStatus;
                    m_FaultLED.On = m_faultStatus | bSonarConflict | bValveConflict;
                    m_UpLED.On = m_upStatus;
                    m_DownLED.On = m_downStatus;
                    m_ValveOpenLED.On = m_valveOpenStatus;
                    m_ValveClosedLED.On = m_valveClosedStatus;

                    // The four ifs run in order and later assignments win. In a conflict the
                    // graphic first takes Down or Closed, and then the checks below replace that
                    // with the resting state unless a button is held.
                    if (m_upStatus){
                        deploymentMachineGraphic1.PoleState = PoleState.Up;
                    }
                    if (m_downStatus){
                        deploymentMachineGraphic1.PoleState = PoleState.Down;
                    }
                    if (m_valveOpenStatus){
                        deploymentMachineGraphic1.GateState = GateState.Open;
                    }
                    if (m_valveClosedStatus){
                        deploymentMachineGraphic1.GateState = GateState.Closed;
                    }
                    // The pole shows PreUpDown when neither limit is reached or both are. While a
                    // button is held, the Raising or Lowering state set by its mouse-down handler
                    // is kept. Example: pressing Up before the Up input arrives keeps Raising
                    // across updates.
                    if ( ((!m_upStatus && !m_downStatus) || bSonarConflict) && m_bUpdateButtonState)
                    {
                        deploymentMachineGraphic1.PoleState = PoleState.PreUpDown;
                    }       
                    // Same rule for the valve: neither or both position inputs give
                    // PrevOpenClosed, unless a valve button is held.
                    if ( ((!m_valveOpenStatus && !m_valveClosedStatus) || bValveConflict) && m_bUpdateButtonState)
                    {
                        deploymentMachineGraphic1.GateState = GateState.PrevOpenClosed;
                    }       
                }

                // Syncs the checkbox and the buttons with the Initialised flag when that flag
                // changed. The motion-button states set here are replaced right after by the
                // allowed-actions block whenever no button is held.
                if (devProperties.ArePropertiesModified(
                    DeploymentMachinePropertyModified.Initialised)) {
                    bool devInited = devProperties.Initialised;
                    m_EnableCheckBox.Checked = devInited;

                    m_openValveButton.Enabled = devInited;
                    m_closeValveButton.Enabled = devInited;
                    m_upButton.Enabled = devInited;
                    m_downButton.Enabled = devInited;
                    m_ResetButton.Enabled = devInited;
                    
                    // Clearing the LEDs hides stale input states once the device reports that it
                    // is not initialised.
                    if (!devInited){
                        ResetIndicators();
                    }
                }
                // Initially disable all buttons
                if (m_bUpdateButtonState){
                    m_openValveButton.Enabled = false;
                    m_closeValveButton.Enabled = false;
                    m_upButton.Enabled = false;
                    m_downButton.Enabled = false;

                    // add aftr so that if theres a filed command will still be disabled for one iteration ...
                    if ((currentProps != null) && (currentProps.Initialised)){
                        // Each allowed action enables one button. An empty list leaves all four
                        // disabled, as do actions missing from the list.
                        List<ActionAllowed> actions = DeploymentMachine.GetActionAllowed();
                        if (actions.Count > 0){
                            if (actions.Contains(ActionAllowed.PollUp)){
                                m_upButton.Enabled = true;
                            }
                            if (actions.Contains(ActionAllowed.Polldown)){
                                m_downButton.Enabled = true;
                            }
                            if (actions.Contains(ActionAllowed.OpenGate)){
                                m_openValveButton.Enabled = true;
                            }
                            if (actions.Contains(ActionAllowed.CloseGate)){
                                m_closeValveButton.Enabled = true;
                            }
                        }     
                    }
                }
            }
        }

        /// <summary>
        /// When the device instance becomes ready, the serial combos are filled from the device,
        /// but only if the event carries no property set; nothing else on the panel changes here.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;

            if (args == null || device == null || DeploymentMachine == null) {
                return;
            }
            if (args.DeviceProperties == null) {
                // update the primary serial
                PopulatePrimaryRS232Settings(device,
                m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);

            }
        }

        //! apply changes and send new properties to the physical device
        //------------------------------------------------------------------------
        //! Apply the manipulate changes
        //------------------------------------------------------------------------
        //! \param bDontApplyToPhysicalDevice Button check state
        //------------------------------------------------------------------------
        //! \return A bool indicating wether the settings were applied correctly.
        //------------------------------------------------------------------------
        public override bool ApplyChangedUISettings(
            bool bDontApplyToPhysicalDevice) {
            // Returns false before anything is written if the device, reference frame or
            // deployment machine interface is missing.
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || 
                DeploymentMachine == null) {
                return false;
            }
            // Name and serial settings are applied first, so the property copy taken below is read
            // after them.
            ApplyName(m_Name, referenceFrame);
            // update the rs232 settings
            ApplyPrimaryRS232Settings(device,
                m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);


            // can't do anything on the physical device.  Cache any property changes.
            DeploymentMachineProperties DeploymentMachineProperties =
                device.GetPropertiesCopy() as DeploymentMachineProperties;
            // A copy that is not DeploymentMachineProperties sends nothing, yet the method still
            // returns true. Otherwise the copy is passed to the property controller as a
            // one-element list.
            if (DeploymentMachineProperties != null) {
                m_DeviceProvider.GetPropertyController().
                UpdateDeviceProperties(new List<DeploymentMachineProperties>
                                        (new[] { DeploymentMachineProperties }));
            }

            return true;
        }
        #endregion
        #region hanlders

        /// <summary>
        /// Bound to the Up button's ClickDown. The same lookup guard in every handler means that no
        /// log entry and no command come from a panel without a device.
        /// </summary>
        private void UpButtonMouseDownHandler(object sender, EventArgs e)
            {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null){
                return;
            }

            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Sonar Up - ON");

            // Clearing the flag before the graphic is set makes later property updates keep
            // Raising and leave the button enabling alone until release.
            m_bUpdateButtonState = false;
            DeploymentMachine.SendUpCommand(true);
            deploymentMachineGraphic1.PoleState = PoleState.Raising;
        }
        /// <summary>
        /// Bound to the Up button's Click, which fires on release. It sends the matching false
        /// command and restores the flag so updates rebuild the button states again.
        /// </summary>
        private void UpButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null){
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Sonar Up - OFF");
            m_bUpdateButtonState = true;
            DeploymentMachine.SendUpCommand(false);
            // The device's current properties decide the picture on release. If the Up input is
            // not active yet, the pole returns to PreUpDown; if it is active, Raising stays until
            // the next inputs update sets Up.
            if (!DeploymentMachine.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.SonarIn)){
                deploymentMachineGraphic1.PoleState = PoleState.PreUpDown;
            }
        }
        /// <summary>
        /// Mirror of the Up press handler: the Down command is sent with true and the graphic shows
        /// Lowering.
        /// </summary>
        private void DownButtonMouseDownHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Sonar Down - ON");

            m_bUpdateButtonState = false;
            DeploymentMachine.SendDownCommand(true);
            deploymentMachineGraphic1.PoleState = PoleState.Lowering;

        }
        /// <summary>
        /// Release of the Down button. PreUpDown is shown only if the Down limit input is not
        /// active in the current properties.
        /// </summary>
        private void downButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null){
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Sonar Down - OFF");
            m_bUpdateButtonState = true;
            DeploymentMachine.SendDownCommand(false);
            if (!DeploymentMachine.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.SonarOut))
            {
                deploymentMachineGraphic1.PoleState = PoleState.PreUpDown;
            }
        }

        /// <summary>
        /// Release of Close Valve. It sends false and falls back to PrevOpenClosed unless the
        /// ValveClosed input is already active.
        /// </summary>
        private void CloseValveButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Close Valve - OFF");
            m_bUpdateButtonState = true;
            DeploymentMachine.SendCloseValveCommand(false);
            if (!DeploymentMachine.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.ValveClosed))
            {
                deploymentMachineGraphic1.GateState = GateState.PrevOpenClosed;
            }
        }
        /// <summary>
        /// Press of Close Valve. The flag is cleared so the Closing state survives updates while
        /// the button is held.
        /// </summary>
        private void CloseValveButtonMouseDownHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Close Valve - ON");

            m_bUpdateButtonState = false;
            DeploymentMachine.SendCloseValveCommand(true);
            deploymentMachineGraphic1.GateState = GateState.Closing;
        }
        /// <summary>
        /// Release of Open Valve. PrevOpenClosed is shown unless the ValveOpen input is already
        /// active.
        /// </summary>
        private void OpenValveButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Open Valve - OFF");
            m_bUpdateButtonState = true;
            DeploymentMachine.SendOpenValveCommand(false);
            if (!DeploymentMachine.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.ValveOpen))
            {
                deploymentMachineGraphic1.GateState = GateState.PrevOpenClosed;
            }
        }

        /// <summary>
        /// Press of Open Valve, which shows Opening until release or an inputs update.
        /// </summary>
        private void OpenValveButtonMouseDownHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "Open Valve - ON");

            m_bUpdateButtonState = false;
            DeploymentMachine.SendOpenValveCommand(true);
            deploymentMachineGraphic1.GateState = GateState.Opening;
        }
        
        /// <summary>
        /// Bound to the Reset button's Click. Unlike the hold buttons, it does not touch
        /// m_bUpdateButtonState or the graphic; the indicators change only through later property
        /// updates.
        /// </summary>
        private void StopButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "turn off all outputs");
            DeploymentMachine.StopCommand();
        }
        
        /// <summary>
        /// A single click that sends the power-on command. The power LED follows later, when an
        /// inputs update reports PowerOn.
        /// </summary>
        private void PowerOnButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "turn on power");
            DeploymentMachine.TurnPowerOnCommand();
        }
        /// <summary>
        /// A single click that sends the power-off command, with the same logging and guard as
        /// power on and no direct change to the indicators.
        /// </summary>
        private void PowerOffButtonMouseUpHandler(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame =
                PropertyContainer.LookupReferenceFrame();
            IDeploymentMachine DeploymentMachine = device as IDeploymentMachine;
            if (referenceFrame == null || device == null || DeploymentMachine == null) {
                return;
            }
            m_UserTransactionLog.LogUserTransaction("Deployment machine action", "turn off power");
            DeploymentMachine.TurnPowerOffCommand();
        }
        #endregion
    }
}
