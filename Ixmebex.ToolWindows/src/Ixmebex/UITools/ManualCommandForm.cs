/*
 * Lets an operator pick a manually commandable device, type a command, send it, and watch the
 * echoed commands and device replies in a read-only log. Subscribe stores the manager, provider,
 * scheduler and log, and hooks reference-frame events that rebuild the device combo box; a change
 * of selection rebinds m_ManualCommandInterface. The send handler routes transceivers through the
 * scheduler's transceiver command and INS units through the manual command interface, and
 * subscribes ManualCommandReplyHandler afresh on every send. Replies are marshalled to the UI
 * thread and appended in red under a lock, and a reply marked complete ends the subscription.
 * UnSubscribe detaches every handler that Subscribe and the send path attached.
 */
namespace Ixmebex.UITools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DeviceManager.Interface;
    using DeviceManager.ManualCommand;
    using DeviceManager.TransceiverInterface;
    using Generic.DataTypes.Primitives;
    using Helpers;
    using NReferenceFrame;
    using Scheduler;
    using System.Runtime.CompilerServices;
    using UI;
    using UI.Controls.Simple;
    using UI.Helpers;
    using UIControls;
    using UIControls.Properties;
    using UID;

    using System.Text.RegularExpressions;

    /// <summary>
    /// Manual command form
    /// </summary>
    public class ManualCommandForm : UIControls.PrintableForm
    {
        #region class data members

        /// <summary>
        /// The reference frame manager
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;

        /// <summary>
        /// The device provider
        /// </summary>
        private IDeviceProvider m_DeviceProvider;

        /// <summary>
        /// The m_ Scheduler
        /// </summary>
        private IScheduler m_Scheduler;

        /// <summary>
        /// Serialises the body of ManualCommandReplyHandler: each reply takes the write side for up
        /// to 33000 ms, so two batches of replies never interleave their appends to the log.
        /// </summary>
        private readonly LevelledReaderWriterLockSlim m_ManualCommandReplyHandlerLock = new
                                                              LevelledReaderWriterLockSlim(15d, "m_ManualCommandReplyHandlerLock");
        /// <summary>
        /// Set in Subscribe; every send writes one entry here with a "Manual Command (TCVR)" or
        /// "Manual Command (INS)" label, the combo box item text and the command text.
        /// </summary>
        private IUserTransactionLog m_iUserTransactionLog;

        /// <summary>
        /// The m_ manual command interface
        /// </summary>
        private IManualCommand m_ManualCommandInterface;

        /// <summary>
        /// The m_ b command in progress
        /// </summary>
        private bool m_bCommandInProgress;

        /// <summary>
        /// The m_ b exepecting reply
        /// </summary>
        private bool m_bExepectingReply;

        /// <summary>
        /// The commands address regular expression
        /// </summary>
        private static readonly Regex s_commandAddress = new Regex(
            @"(?<Command>[a-zA-Z]+:(?<Address>(\d+)))",
            RegexOptions.Multiline | RegexOptions.CultureInvariant |
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);

        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ManualCommandForm"/> class.
        /// </summary>
        public ManualCommandForm()
        {
            // Must run first, because every later line in the constructor touches controls that it
            // creates.
            InitializeComponent();

            // Warm-up the actions when the control selection changed
            m_TransceiverComboBox.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(M_TransceiverComboBox_SelectionChangedEvent);

            // Subscribe normally fills the combo box later, so this selection only applies when
            // items already exist at construction time.
            if (m_TransceiverComboBox.Count > 0)
                m_TransceiverComboBox.SelectedIndex = 0;

            // The image is replaced at runtime, overriding the one loaded from resources by
            // InitializeComponent.
            m_SendButton.Image = ImageProvider.GetManualCommandSendImage();
            // Raw mode is the default, so commands go out exactly as typed until the operator
            // clears the box.
            m_RawModeCheckBox.Checked = true;
            m_TransceiverComboBox.HighlightOnUserModified = false;
            // Applies the current colour scheme once at startup; the override below also runs
            // whenever the base class reports a day or night change.
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Recolours the combo boxes among this form's controls to the configured scheme before the
        /// base class does its own recolouring.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
           UACHelper.SetProteusComboColours(this.Controls, Settings.Default.ColourScheme);
           base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Returning null gives a remoting object an infinite lease, so it is not collected while
        /// remote references may still reach it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The combo box is a WPF control inside elementHost1, which is why it raises a WPF
        /// SelectionChangedEventArgs; every change rebinds the command interface and the raw-mode
        /// checkbox.
        /// </summary>
        private void M_TransceiverComboBox_SelectionChangedEvent(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateManualCommnandInterface();
        }
        
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the ManualCommandForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ManualCommandForm_Load(object sender, EventArgs e)
        {
            // Puts keyboard focus on the command box, so the operator can type as soon as the form
            // opens.
            this.ActiveControl = m_CommandTextBox;
        }

        /// <summary>
        /// Handles the FormClosing event of the ManualCommandForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void ManualCommandForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the m_SendButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void m_SendButton_Click(object sender, EventArgs e)
        {
            // Disabled for the whole send; the finally block re-enables it on every path,
            // including exceptions and unmatched device types.
            m_SendButton.Enabled = false;
            try
            {
                // Only IDeviceReferenceFrame items can be sent to; any other item falls through
                // both branches and only updates the auto-complete list.
                IDeviceReferenceFrame selectedReferenceFrame = m_TransceiverComboBox.SelectedItem as IDeviceReferenceFrame;

                if (selectedReferenceFrame != null &&
                    selectedReferenceFrame.GetUID() is TransceiverDeviceUID)
                {
                    // Transceiver commands go through the scheduler rather than the device
                    // interface; a null result skips the send silently.
                    ITcvrCommand tcvrCommand = m_Scheduler.GetIFTcvrCommand();

                    if (tcvrCommand != null)
                    {
                        // Set before sending so that replies arriving during the send are shown
                        // rather than discarded by the reply handler.
                        m_bExepectingReply = true;

                        // Get the command text
                        string commandText = this.m_CommandTextBox.Text;

                        // Work out if the UID is a device
                        IDevice device = m_ReferenceFrameManager.GetDevice(selectedReferenceFrame.GetUID() as DeviceUID);

                        // Work out if command is for a transducer or Rawmode checkbox is ticked by user
                        if (device is DeviceManager.TransceiverInterface.ITransceiver &&
                            !m_RawModeCheckBox.Checked)    // Not using raw mode
                        {
                            // Processed mode first pushes the default telemetry power, gain and
                            // wait into the device properties, then rewrites the command text.
                            CheckTransceiverProperties(device);

                            // Work out if there is a yaw mount pitch roll part
                            int iBarPos = commandText.IndexOf('|');

                            string orginalCommand;
                            string supplemental = null;

                            // Splits at the first '|'; the supplemental part keeps the bar itself,
                            // so it can be appended unchanged later.
                            if (iBarPos != -1)
                            {
                                // Example: "ABC:7|P1" gives orginalCommand "ABC:7" and
                                // supplemental "|P1".
                                orginalCommand = commandText.Substring(0, iBarPos);
                                supplemental = commandText.Substring(iBarPos);
                            }
                            else
                            {
                                // With no bar the whole text is treated as the command, and
                                // supplemental stays null.
                                orginalCommand = commandText;
                            }


                            // Match for command : address
                            if (s_commandAddress.IsMatch(orginalCommand))
                            {
                                var matches = s_commandAddress.Match(orginalCommand);

                                // Parameters are inserted only when the text holds letters, a
                                // colon and digits, such as "ABC:7"; other text is sent as typed
                                // even in processed mode.
                                orginalCommand += ";W1;W2";

                                // set Override params
                                int transmitV = (int)m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverTxTelemetry();
                                // Both defaults are enums sent as their numeric values. Example:
                                // tx 2 and rx 3 turn "ABC:7|P1" into "ABC:7;W1;W2;TS2;RTS3|P1".
                                int receiveV = (int)m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverRxTelemetry();
                                orginalCommand += string.Format(";TS{0};RTS{1}",transmitV,receiveV);

                                if (supplemental != null)
                                {
                                    orginalCommand += supplemental;
                                }

                                // The rewritten text replaces what is sent, echoed and logged, but
                                // the text box still holds the operator's original input.
                                commandText = orginalCommand;
                            }
                        }

                        // Removing before adding keeps exactly one subscription, even if the
                        // previous command never sent a complete reply to trigger its own removal.
                        if (m_ManualCommandInterface != null)
                        {
                            m_ManualCommandInterface.UnSubscribeTo_ManualCommandReply(ManualCommandReplyHandler);
                            m_ManualCommandInterface.SubscribeTo_ManualCommandReply(ManualCommandReplyHandler, 0L);
                        }

                        // The default telemetry wait's description attribute is parsed as seconds
                        // and passed on in milliseconds, so a description of "12" gives a 12000 ms
                        // timeout; one that is not a number, such as "Auto", keeps 12 s.
                        Telemetry_Wait telWait = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverTelemetryWait();
                        int iTelPause;
                        if (!Int32.TryParse(EnumSupport.GetDescriptionAttributeFromEnumValue(telWait), out iTelPause))
                        {
                            iTelPause = 12;
                        }

                        // The transceiver is addressed by the selected frame's UID; the reply
                        // arrives later through ManualCommandReplyHandler, not through this return
                        // value.
                        bool bSent = tcvrCommand.SendCommand(selectedReferenceFrame.GetUID() as DeviceUID, commandText, (iTelPause * 1000));

                        // Logged whether or not the send succeeded.
                        m_iUserTransactionLog.LogUserTransaction("Manual Command (TCVR)", m_TransceiverComboBox.SelectedItem.ToString(), commandText);

                        // Only records whether the send call succeeded; the reply handler clears
                        // it when any reply arrives.
                        m_bCommandInProgress = bSent;
                        // Echoes the sent text in white on black, so it stands apart from the red
                        // replies that follow.
                        m_ReplyTextRichBox.InsertTextAsRtf(commandText + "\r\n", this.m_ReplyTextRichBox.Font, RtfColor.White, RtfColor.Black);
                        // Moves the caret to the end so that ScrollToCaret below shows the newest
                        // line.
                        this.m_ReplyTextRichBox.SelectionStart = this.m_ReplyTextRichBox.Text.Length;
                        this.m_CommandTextBox.SelectAll();
                    }
                }
                else if (selectedReferenceFrame != null &&
                         selectedReferenceFrame.GetUID() is INSDeviceUID)
                {
                    // Attempt to get IManualCommand interface ( INS or TCVR )
                    if (m_ManualCommandInterface != null)
                    {
                        // INS units use the device's own manual command interface, with a fixed
                        // 30000 ms timeout and PCInstrumentTime.MinValue as the time argument.
                        m_ManualCommandInterface.UnSubscribeTo_ManualCommandReply(ManualCommandReplyHandler);
                        m_ManualCommandInterface.SubscribeTo_ManualCommandReply(ManualCommandReplyHandler, 0L);
                        m_ManualCommandInterface.SendCommand(this.m_CommandTextBox.Text, PCInstrumentTime.MinValue, 30000);
                        m_iUserTransactionLog.LogUserTransaction("Manual Command (INS)", m_TransceiverComboBox.SelectedItem.ToString(), this.m_CommandTextBox.Text);
                        // Here the reply flag is set only after the send, unlike the transceiver
                        // path.
                        m_bExepectingReply = true;
                    }
                }

                // Add for auto complete
                this.m_CommandTextBox.AutoCompleteCustomSource.Add(this.m_CommandTextBox.Text);
                // Runs after either branch, so the log always shows its newest text after a send
                // attempt.
                this.m_ReplyTextRichBox.ScrollToCaret();
                // Selecting the whole command lets the operator resend it with Enter or overwrite
                // it by typing.
                this.m_CommandTextBox.SelectAll();
            }
            catch (Exception ex)
            {
                // Any failure during a send is logged instead of being shown to the operator, and
                // the form stays usable.
                WindowsEvent.Log(ex);
            }
            finally
            {
                m_SendButton.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the m_HiddenSendButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void m_HiddenSendButton_Click(object sender, EventArgs e)
        {
            // Call m_SendButton_Click
            this.m_SendButton_Click(sender, e);
        }

        /// <summary>
        /// Handles the ReferenceFrameAdded event of the m_ReferenceFrameManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eaList">The <see cref="IList<EventArgs>"/> instance containing the event data.</param>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Reference frame events can fire on other threads; the call is re-queued on the
                // UI thread and this invocation returns, so the combo box is only rebuilt there.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameAddedHandler),
                                     new Object[] { sender, eaList });
                    return;
                }
                
                // Need to update the device list
                UpdateDevicesAvailable();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles the ReferenceFrameDeleted event of the m_ReferenceFrameManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eaList">The <see cref="IList<EventArgs>"/> instance containing the event data.</param>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Same marshalling as the added handler; a deleted device disappears from the
                // combo box on the rebuild.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameDeletedHandler),
                                     new Object[] { sender, eaList });
                    return;
                }
                
                // Need to update the device list
                UpdateDevicesAvailable();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles the ReferenceFrameChanged event of the m_ReferenceFrameManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eaList">The <see cref="IList<EventArgs>"/> instance containing the event data.</param>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameChangedHandler),
                                     new Object[] { sender, eaList });
                    return;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Handles the ManualCommandReply event of the m_ManualCommandInterface control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eaList">The <see cref="IList<EventArgs>"/> instance containing the event data.</param>
        public void ManualCommandReplyHandler(object sender, IList<EventArgs> eaList)
        {
            // Marshalling happens outside the try block, so only failures while appending replies
            // are caught and logged here.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new ManualCommandReplyHandlerDelegate(this.ManualCommandReplyHandler),
                                 new Object[] { sender, eaList });
                return;
            }

            try
            {
                foreach (var ea in eaList)
                {
                    // The lock is taken per event argument and released by the using block, even
                    // when an append throws.
                    using (m_ManualCommandReplyHandlerLock.EnterWrite(33000))
                    {
                        var args = ea as ManualCommandReplyEventArgs;

                        // Silently discard the data if we weren't expecting a reply
                        if (args != null && m_bExepectingReply)
                        {
                            // If the reply is longer than 5 characters and contains "CC;"
                            // anywhere, its first five characters are cut off. Example: "CC;W1
                            // DONE" becomes " DONE".
                            string newReply = args.Reply;

                            // Remove CC;W1;W2;TS-1;RTSD; tags
                            if (newReply.Length > 5 && newReply.Contains("CC;"))
                                newReply = newReply.Remove(0, 5);
                            
                            // A line break is added unless the reply already holds both '\r' and
                            // '\n'; "OK\n" therefore becomes "OK\n\r\n".
                            if (!newReply.Contains("\r") || !newReply.Contains("\n"))
                            {
                                m_ReplyTextRichBox.InsertTextAsRtf(newReply + "\r\n", this.m_ReplyTextRichBox.Font, RtfColor.Red, RtfColor.Black);
                            }
                            else
                            {
                                m_ReplyTextRichBox.InsertTextAsRtf(newReply, this.m_ReplyTextRichBox.Font, RtfColor.Red, RtfColor.Black);
                            }

                            this.m_ReplyTextRichBox.SelectionStart = this.m_ReplyTextRichBox.Text.Length;
                            m_ReplyTextRichBox.ScrollToCaret();

                            // Any reply, complete or partial, ends the in-progress state and
                            // re-enables the send button.
                            m_bCommandInProgress = false;
                            m_SendButton.Enabled = true;

                            // Partial replies keep the subscription open; a complete one removes
                            // it until the next send subscribes again.
                            if (args.IsComplete)
                            {
                                m_ManualCommandInterface.UnSubscribeTo_ManualCommandReply(ManualCommandReplyHandler);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            } 
        }

        #endregion

        #region class private functions

        /// <summary>
        /// Subscribes the specified IRFM.
        /// </summary>
        /// <param name="iRFM">The Reference Frame Manager.</param>
        /// <param name="iDP">The Device Provider.</param>
        /// <param name="iSch">The scheduler.</param>
        /// <param name="log">The user transaction log.</param>
        public void Subscribe(IReferenceFrameManager iRFM, IDeviceProvider iDP, IScheduler iSch, IUserTransactionLog log)
        {
            // All four services must be set before any send, because the send path dereferences
            // the scheduler, provider and log without null checks.
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_Scheduler = iSch;
            m_iUserTransactionLog = log;

            // Need to Subscribe to reference frame manager for our specific events
            if (m_ReferenceFrameManager != null)
            {
                // These three subscriptions are removed again in UnSubscribe; the handler methods
                // are public so the manager can call them.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0L);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0L);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
            }

            // Needs a non-null reference frame manager, because the device listing dereferences it
            // directly.
            UpdateDevicesAvailable();

            // Attempt to initialise the manual command interface
            if (m_TransceiverComboBox.Count > 0)
            {
                // Selects the first device and binds its command interface straight away, so a
                // send works before the operator touches the combo box.
                this.m_TransceiverComboBox.SelectedIndex = 0;
                UpdateManualCommnandInterface();
            }
        }

        /// <summary>
        /// UnSubscribe's this instance.
        /// </summary>
        public override void UnSubscribe()
        {
            // The reply subscription goes first, so no reply can reach the form after the
            // interface is dropped.
            if (m_ManualCommandInterface != null)
            {
                m_ManualCommandInterface.UnSubscribeTo_ManualCommandReply(ManualCommandReplyHandler);
                m_ManualCommandInterface = null;
            }

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            // The base class is called last, after this form's own subscriptions are gone.
            base.UnSubscribe();
        }

        /// <summary>
        /// Gets all manually commandable devices.
        /// </summary>
        /// <returns></returns>
        private List<DeviceUID> GetAllManuallyCommandableDevices()
        {
            // Keeps a device only if it implements IManualCommand, has a comms interface on the
            // default port, and is not a beacon.
            List<DeviceUID> List = new List<DeviceUID>();

            foreach (DeviceUID uniqueID in m_ReferenceFrameManager.GetDeviceUIDs())
            {
                IDevice iDevice = m_ReferenceFrameManager.GetDevice(uniqueID);

                // Filter out the beacons and any device that may not be physically present
                if (m_ReferenceFrameManager.GetDevice(uniqueID) is IManualCommand &&
                    iDevice.GetCommsInterface(PortAllocation.Primary) != null &&
                    !(uniqueID is BeaconDeviceUID))
                    List.Add(uniqueID);
            }
            return List;
        }

        /// <summary>
        /// Updates the devices available.
        /// </summary>
        private void UpdateDevicesAvailable()
        {
            // The list is rebuilt from scratch on every add or delete event, so the selection
            // always resets to the first item.
            m_TransceiverComboBox.Clear();

            // Get the reference frames
            List<DeviceUID> deviceList = GetAllManuallyCommandableDevices();

            // filter the framelist for transceiver ReferenceFrames in user controlled mode
            foreach (DeviceUID uniqueID in deviceList)
            {
                IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uniqueID);

                // Transceivers are listed only while their current TxRxMode is UserControl; every
                // other device that passed the filter, such as an INS unit, is listed
                // unconditionally.
                if (frame.GetUID() is TransceiverDeviceUID)
                {
                    ITransceiver transceiver = (m_DeviceProvider.GetDevice(frame.GetUID() as DeviceUID) as ITransceiver);

                    if ((transceiver != null) && (transceiver.GetCurrentSettings().TxRxMode == TxRxMode.UserControl))
                    {
                        m_TransceiverComboBox.Add(frame);
                    }

                }
                else
                {
                    m_TransceiverComboBox.Add(frame);
                }

            }

            // Choosing index 0 fires the selection event, which rebinds the command interface.
            // Clearing UserModified stops this programmatic choice from looking like an operator
            // edit.
            if (m_TransceiverComboBox.Count > 0)
            {
                m_TransceiverComboBox.SelectedIndex = 0;
                m_TransceiverComboBox.UserModified = false;
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the m_CommandTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void m_CommandTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return in the command box sends directly; sender and args are null, which the send
            // handler never reads.
            if (e.KeyCode == Keys.Return)
                m_SendButton_Click(null, null);
        }

        /// <summary>
        /// Handles the KeyDown event of the m_ReplyTextRichBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void m_ReplyTextRichBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return pressed while the read-only log has focus also resends the current command
            // text.
            if (e.KeyCode == Keys.Return)
                m_SendButton_Click(null, null);
        }

        /// <summary>
        /// Updates the manual command interface for the selected device.
        /// </summary>
        private void UpdateManualCommnandInterface()
        {
            // An empty combo box leaves the previous m_ManualCommandInterface in place.
            if (m_TransceiverComboBox.Count > 0)
            {
                IReferenceFrame selectedReferenceFrame = null;

                if (m_TransceiverComboBox.SelectedItem != null)
                {
                    selectedReferenceFrame = m_TransceiverComboBox.SelectedItem as IReferenceFrame;
                }
                else
                {
                    // Forces a selection when none exists, which also raises the selection event.
                    m_TransceiverComboBox.SelectedIndex = 0;
                    selectedReferenceFrame = m_TransceiverComboBox.SelectedItem as IReferenceFrame;
                }

                // Attempt to initialise the manual command interface
                if (selectedReferenceFrame != null)
                {
                    // Null when the selected device does not implement IManualCommand; the INS
                    // send path then does nothing.
                    m_ManualCommandInterface = (m_ReferenceFrameManager.GetDevice(selectedReferenceFrame.GetUID() as DeviceUID) as IManualCommand);
                    m_TransceiverComboBox.UserModified = false;
                    var transceiver = (m_ReferenceFrameManager.GetDevice(selectedReferenceFrame.GetUID() as DeviceUID) as ITransceiver);
                    try
                    {
                       // Proteus SM-S Specific features
                        if (transceiver != null)
                        {
                            // Raw mode can be switched only for transceivers; any other device is
                            // forced into raw mode with the box disabled, since processed mode
                            // applies only to ITransceiver devices.
                            this.m_RawModeCheckBox.Enabled = true;
                        }
                        else
                        {
                            this.m_RawModeCheckBox.Checked = true;
                            this.m_RawModeCheckBox.Enabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                       WindowsEvent.Log(ex);
                    } 
                }
            }
        }

        /// <summary>
        /// Starts from the device's default TransceiverProperties, overwrites the telemetry power,
        /// gain and wait with the acoustic configuration engine's defaults, and submits them
        /// through the property controller. It always returns false.
        /// </summary>
        private bool CheckTransceiverProperties(IDevice iDevice)
        {
            var returnValue = false;

            if (iDevice != null)
            {
                var transceiver = iDevice as ITransceiver;

                if (transceiver != null)
                {
                    var currentSettings = transceiver.GetCurrentSettings();
                    var defaultNewProperties = iDevice.GetDefaultProperties<TransceiverProperties>();

                    //Change default telemetry power to the master navigation power
                    Range_Power newPower = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverPower();
                    Telemetry_Power newTelemetryPower = Telemetry_Power.High;
                    // Telemetry power is derived from the default navigation power through the
                    // device's current settings; the out argument replaces the initial High value.
                    currentSettings.GetTelemetryPowerLevelFromNavPowerLevel(newPower, ref newTelemetryPower);
                    defaultNewProperties.TelemetryPower = newTelemetryPower;

                    var newgain = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverGain();
                    defaultNewProperties.TelemetryGain = newgain;

                    var newTelemetryWait = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverTelemetryWait();
                    defaultNewProperties.TelemetryWait = newTelemetryWait;

                    // Marks the telemetry wait as overriding, so the default wait set above
                    // applies to the device.
                    defaultNewProperties.TelemetryWaitOverride = true;

                    // Submitted as a one-item list, and only for a device that is an ITransceiver.
                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<DeviceProperties> { defaultNewProperties });

                }
            }

            return returnValue;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Matches ManualCommandReplyHandler's signature, so BeginInvoke can re-queue it on the UI
        /// thread with the same sender and list.
        /// </summary>
        public delegate void ManualCommandReplyHandlerDelegate(object sender, IList<EventArgs> eaList);

        #endregion

        /// <summary>
        /// Handles the CheckedChanged event of the m_RawModeCheckBox control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_UseTransceiverSettings_CheckedChanged(object sender, EventArgs e)
        {
             // Clearing UserModified on every change stops the checkbox from showing its
             // user-modified highlight, even though HighlightOnUserModify is true.
             this.m_RawModeCheckBox.UserModified = false;
        }

        #region "Windows Form Designer generated code"

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Ixmebex.UIControls.StandardButton m_SendButton;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        /// <summary>
        /// Set as the form's AcceptButton, so Enter anywhere on the form triggers a send through
        /// it.
        /// </summary>
        private System.Windows.Forms.Button m_HiddenSendButton;
        private System.Windows.Forms.TextBox m_CommandTextBox;
        private Ixmebex.UIControls.StandardTextBox m_CommandTextBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.ExRichTextBox m_ReplyTextRichBox;
        private Ixmebex.UIControls.StandardCheckBox m_RawModeCheckBox;
        /// <summary>
        /// Hosts the WPF combo box inside this Windows Forms window.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TransceiverComboBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's components container exists only when the designer adds components;
            // null means there is nothing of ours to release before the base class disposes.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualCommandForm));
            this.m_SendButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_HiddenSendButton = new System.Windows.Forms.Button();
            this.m_CommandTextBox = new System.Windows.Forms.TextBox();
            this.m_CommandTextBox1 = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ReplyTextRichBox = new Ixmebex.UIControls.ExRichTextBox();
            this.m_RawModeCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TransceiverComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(754, 411);
            this.m_PrintButton.TabIndex = 3;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(836, 411);
            this.m_CloseButton.TabIndex = 4;
            // 
            // m_SendButton
            // 
            this.m_SendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SendButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SendButton.BorderWidth = 2;
            this.m_SendButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SendButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_SendButton.Checked = false;
            this.m_SendButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_SendButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SendButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SendButton.HideImageWhenDisabled = false;
            this.m_SendButton.HorizontalImageOverlapWithText = 0;
            this.m_SendButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SendButton.Image")));
            this.m_SendButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SendButton.InsideBorderMargin = 2;
            this.m_SendButton.Label = "Send";
            this.m_SendButton.Location = new System.Drawing.Point(842, 9);
            this.m_SendButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_SendButton.Name = "m_SendButton";
            this.m_SendButton.OrangeLook = false;
            this.m_SendButton.PressShift = 2;
            this.m_SendButton.Size = new System.Drawing.Size(80, 68);
            this.m_SendButton.TabIndex = 2;
            this.m_SendButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SendButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.m_SendButton.Toggle = false;
            this.m_SendButton.UseButtonPressedBorderColour = true;
            this.m_SendButton.VerticalTextShift = 0;
            this.m_SendButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SendButton_Click);
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(12, 18);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(65, 15);
            this.standardLabel1.TabIndex = 7;
            this.standardLabel1.Text = "Command";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(7, 50);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(70, 15);
            this.standardLabel2.TabIndex = 7;
            this.standardLabel2.Text = "Transceiver";
            // 
            // m_HiddenSendButton
            // 
            this.m_HiddenSendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenSendButton.Location = new System.Drawing.Point(842, 30);
            this.m_HiddenSendButton.Name = "m_HiddenSendButton";
            this.m_HiddenSendButton.Size = new System.Drawing.Size(54, 23);
            this.m_HiddenSendButton.TabIndex = 10;
            this.m_HiddenSendButton.Text = "Send";
            this.m_HiddenSendButton.UseVisualStyleBackColor = true;
            this.m_HiddenSendButton.Click += new System.EventHandler(this.m_HiddenSendButton_Click);
            // 
            // m_CommandTextBox
            // 
            this.m_CommandTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CommandTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.m_CommandTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_CommandTextBox.BackColor = System.Drawing.Color.Black;
            this.m_CommandTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_CommandTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CommandTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_CommandTextBox.HideSelection = false;
            this.m_CommandTextBox.Location = new System.Drawing.Point(85, 12);
            this.m_CommandTextBox.Name = "m_CommandTextBox";
            this.m_CommandTextBox.Size = new System.Drawing.Size(749, 26);
            this.m_CommandTextBox.TabIndex = 11;
            this.m_CommandTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_CommandTextBox_KeyDown);
            // 
            // m_CommandTextBox1
            // 
            this.m_CommandTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CommandTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_CommandTextBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_CommandTextBox1.BackColor = System.Drawing.Color.Black;
            this.m_CommandTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_CommandTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_CommandTextBox1.ForeColor = System.Drawing.Color.LightBlue;
            this.m_CommandTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CommandTextBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CommandTextBox1.HighlightOnUserModify = false;
            this.m_CommandTextBox1.Location = new System.Drawing.Point(284, 400);
            this.m_CommandTextBox1.Margin = new System.Windows.Forms.Padding(5);
            this.m_CommandTextBox1.MultilineSupportsEnter = false;
            this.m_CommandTextBox1.Name = "m_CommandTextBox1";
            this.m_CommandTextBox1.Size = new System.Drawing.Size(614, 26);
            this.m_CommandTextBox1.TabIndex = 0;
            this.m_CommandTextBox1.UserModified = false;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_ReplyTextRichBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(15, 76);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBox1.Size = new System.Drawing.Size(902, 328);
            this.standardGroupBox1.TabIndex = 12;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Log";
            // 
            // m_ReplyTextRichBox
            // 
            this.m_ReplyTextRichBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ReplyTextRichBox.BackColor = System.Drawing.Color.Black;
            this.m_ReplyTextRichBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ReplyTextRichBox.DetectUrls = false;
            this.m_ReplyTextRichBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ReplyTextRichBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ReplyTextRichBox.HiglightColor = Ixmebex.UIControls.RtfColor.LightBlue;
            this.m_ReplyTextRichBox.Location = new System.Drawing.Point(6, 20);
            this.m_ReplyTextRichBox.MaxLength = 30000;
            this.m_ReplyTextRichBox.Name = "m_ReplyTextRichBox";
            this.m_ReplyTextRichBox.ReadOnly = true;
            this.m_ReplyTextRichBox.Size = new System.Drawing.Size(890, 298);
            this.m_ReplyTextRichBox.TabIndex = 0;
            this.m_ReplyTextRichBox.Text = "";
            this.m_ReplyTextRichBox.TextColor = Ixmebex.UIControls.RtfColor.Black;
            this.m_ReplyTextRichBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_ReplyTextRichBox_KeyDown);
            // 
            // m_RawModeCheckBox
            // 
            this.m_RawModeCheckBox.AutoSize = true;
            this.m_RawModeCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_RawModeCheckBox.Checked = true;
            this.m_RawModeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_RawModeCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RawModeCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RawModeCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_RawModeCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RawModeCheckBox.HighlightOnUserModify = true;
            this.m_RawModeCheckBox.Location = new System.Drawing.Point(732, 48);
            this.m_RawModeCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_RawModeCheckBox.Name = "m_RawModeCheckBox";
            this.m_RawModeCheckBox.Size = new System.Drawing.Size(50, 20);
            this.m_RawModeCheckBox.TabIndex = 44;
            this.m_RawModeCheckBox.Text = "Raw";
            this.m_RawModeCheckBox.UserModified = false;
            this.m_RawModeCheckBox.UseVisualStyleBackColor = false;
            this.m_RawModeCheckBox.CheckedChanged += new System.EventHandler(this.m_UseTransceiverSettings_CheckedChanged);
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(85, 46);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(639, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TransceiverComboBox;
            // 
            // ManualCommandForm
            // 
            this.AcceptButton = this.m_HiddenSendButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(926, 477);
            this.Controls.Add(this.m_RawModeCheckBox);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_CommandTextBox);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_SendButton);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_HiddenSendButton);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(942, 516);
            this.MinimumSize = new System.Drawing.Size(942, 348);
            this.Name = "ManualCommandForm";
            this.Text = "Manual Command Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ManualCommandForm_FormClosing);
            this.Load += new System.EventHandler(this.ManualCommandForm_Load);
            this.Controls.SetChildIndex(this.m_HiddenSendButton, 0);
            this.Controls.SetChildIndex(this.standardLabel1, 0);
            this.Controls.SetChildIndex(this.m_SendButton, 0);
            this.Controls.SetChildIndex(this.standardGroupBox1, 0);
            this.Controls.SetChildIndex(this.standardLabel2, 0);
            this.Controls.SetChildIndex(this.m_CommandTextBox, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_RawModeCheckBox, 0);
            this.standardGroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
