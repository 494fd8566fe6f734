/*
 * Shows a transceiver's SMS global payload in a text box and writes an edited value back to the
 * device. The box is refreshed from the device's current settings when the reference frame
 * changes, or when a property update for the same device reports that the payload was modified. On
 * apply, the transceiver is looked up through the property container and the text is uppercased.
 * It is then zero-padded and checked as four hex digits, stored in the desired settings, pushed
 * with ApplyProperties and logged. An invalid entry shows a message dialog and puts the device's
 * current value back into the box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    public class TransceiverPropertyTelemetryTracking : PropertyBase
    {
        #region Constants
        /// <summary>
        /// Exact payload length after zero-padding; ValidatePayload rejects any input longer than
        /// this.
        /// </summary>
        private const short m_nRequiredPayloadLength = 4;
        #endregion

        #region Constructor
        public TransceiverPropertyTelemetryTracking()
        {
            InitializeComponent();

            SettingDayTimeColorsChanged();
        }
        #endregion

        #region PropertyBase members
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            if (PropertyContainer.LookupReferenceFrame() != null)
            {
            }

            // The transceiver is resolved from its UID type on every call rather than cached, so
            // each handler works with whatever device the container currently holds.
            DeviceUID transceiverUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            IDevice device = PropertyContainer.LookupDevice(transceiverUID);

            if (device != null)
            {
                ITransceiver transceiverDevice = device as ITransceiver;
                if(transceiverDevice != null)
                {
                    // Overwrites the box even if the user has edited it, unlike
                    // UpdateUIAfterDevicePropertyChanged.
                    m_smsGlobalPayloadTextBox.Text = transceiverDevice.GetCurrentSettings().SmsGlobalPayload;
                }
            }
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            DeviceUID transceiverUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            IDevice device = PropertyContainer.LookupDevice(transceiverUID);
            ITransceiver transceiverDevice = device as ITransceiver;

            if (device == null || transceiverDevice == null)
                return;

            TransceiverProperties properties = args.UpdatedDeviceProperties as TransceiverProperties;
            if (properties != null)
            {
                // Ignores property updates that belong to other devices.
                if (device.UID == properties.DeviceUID)
                {
                    if (properties.ArePropertiesModified(TransceiverPropertyModified.SmsGlobalPayload))
                    {
                        // Skips the refresh while the user has an unapplied edit, so a device
                        // update does not wipe typed input.
                        if (!m_smsGlobalPayloadTextBox.UserModified)
                        {
                            m_smsGlobalPayloadTextBox.Text = transceiverDevice.GetCurrentSettings().SmsGlobalPayload;
                        }
                    }   
                }
            }                              
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            DeviceUID transceiverUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            IDevice device = PropertyContainer.LookupDevice(transceiverUID);
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame(transceiverUID);
            ITransceiver transceiverDevice = device as ITransceiver;

            // Returns false only when a lookup fails; every other path returns true, including a
            // rejected payload.
            if (referenceFrame == null || device == null || transceiverDevice == null)
                return false;

            string headline = "Change Transceiver Device " + referenceFrame.GetName();
            // Uppercasing fixes the stored and logged form, e.g. "a1" becomes "A1" and then "00A1"
            // after padding.
            string message = m_smsGlobalPayloadTextBox.Text.ToUpper();

            // An empty box skips validation and applies an empty payload. ValidatePayload pads
            // message through ref, so the padded form is what gets stored.
            if (string.IsNullOrEmpty(message) || ValidatePayload(ref message))
            {
                // The desired settings are set before ApplyProperties is called, so the call sees
                // the new payload.
                transceiverDevice.GetDesiredSettings().SmsGlobalPayload = message;
                transceiverDevice.ApplyProperties();

                m_UserTransactionLog.LogUserTransaction(headline, "TS9 Payload", message);
            }
            else
            {
                if (MessageForm.ShowDialog("Invalid Payload", MessageBoxButtons.OK,
                    false, FormStartPosition.CenterScreen, new Point(), new Size()) == DialogResult.OK)
                {                    
                    // Runs only when the dialog returns OK and discards the invalid edit by
                    // restoring the device's current value.
                    m_smsGlobalPayloadTextBox.Text = transceiverDevice.GetCurrentSettings().SmsGlobalPayload;
                }
            }            

            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ValidatePayload(ref string payload)
        {
            bool validated = false;

            // The pattern has no anchors, but the length checks below make a match mean all four
            // characters are hex digits.
            Regex pattern = new Regex("(?<Payload>[0-9a-fA-F]{4})", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

            int length = payload.Length;

            // Exactly four characters: valid only if every character is a hex digit.
            if (length == m_nRequiredPayloadLength)
            {
                if (pattern.IsMatch(payload))
                {
                    validated = true;
                }
            }
            else if (length < m_nRequiredPayloadLength)
            {
                // Short input is left-padded with zeros: "A1" has length 2, so missingChar is 2
                // and the result is "00A1". "G" pads to "000G" and still fails.
                int missingChar = m_nRequiredPayloadLength - length;
                payload = payload.Insert(0, new String('0', missingChar));

                if (pattern.IsMatch(payload))
                {
                    validated = true;
                }
            }             
            
            // Input longer than four characters falls through both branches and returns false.
            return validated;
        }        
        #endregion

        #region Members

        #region Construction/Destruction

        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components before the base control disposes itself.
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Private methods        

        #region Generated Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_smsGlobalPayloadTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.SuspendLayout();
            // m_smsGlobalPayloadTextBox
            this.m_smsGlobalPayloadTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_smsGlobalPayloadTextBox.BackColor = System.Drawing.Color.Black;
            this.m_smsGlobalPayloadTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_smsGlobalPayloadTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_smsGlobalPayloadTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_smsGlobalPayloadTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_smsGlobalPayloadTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_smsGlobalPayloadTextBox.HighlightOnUserModify = true;
            this.m_smsGlobalPayloadTextBox.Location = new System.Drawing.Point(138, 5);
            this.m_smsGlobalPayloadTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_smsGlobalPayloadTextBox.MaxLength = 4;
            this.m_smsGlobalPayloadTextBox.MultilineSupportsEnter = false;
            this.m_smsGlobalPayloadTextBox.Name = "m_smsGlobalPayloadTextBox";
            this.m_smsGlobalPayloadTextBox.Size = new System.Drawing.Size(100, 26);
            this.m_smsGlobalPayloadTextBox.TabIndex = 33;
            this.m_smsGlobalPayloadTextBox.UserModified = false;
            // standardLabel3
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(7, 38);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(286, 15);
            this.standardLabel3.TabIndex = 32;
            this.standardLabel3.Text = "Must be maximum 4 digit long (valid range 0-FFFF)";
            // standardLabel2
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(7, 10);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(123, 15);
            this.standardLabel2.TabIndex = 31;
            this.standardLabel2.Text = "SMS Global Payload ";
            // TransceiverPropertyTelemetryTracking
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_smsGlobalPayloadTextBox);
            this.Controls.Add(this.standardLabel3);
            this.Controls.Add(this.standardLabel2);
            this.Name = "TransceiverPropertyTelemetryTracking";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        #region Private fields
        /// <summary>
        /// Designer container; it stays null unless the designer adds components, which is why
        /// Dispose checks it.
        /// </summary>
        private  IContainer components = null;

        private  Ixmebex.UIControls.StandardLabel standardLabel2;
        private  Ixmebex.UIControls.StandardLabel standardLabel3;
        private  Ixmebex.UIControls.StandardTextBox m_smsGlobalPayloadTextBox;

        #endregion

        #endregion
    }
}
