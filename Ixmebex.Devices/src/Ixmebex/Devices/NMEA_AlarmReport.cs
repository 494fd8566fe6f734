/*
 * Drives an alarm-report link over a communication device. Outgoing text gets a checksum and CR LF
 * appended and is sent as ASCII. Incoming bytes are scanned for acknowledgement sentences, which
 * are checked and passed to subscribers on thread-pool threads. Settings live in two ALRProperties
 * objects: a current set used by the device and a desired set that callers edit. Apply copies
 * changed fields from desired to current and broadcasts the result, while Load and Save persist
 * the current set as three XML attributes. Ignore, Retry and Fail do nothing, and PingDevice
 * always reports success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;
using DeviceCapability = Ixmebex.DeviceManager.Interface.DeviceCapability;
using CapabilityStatus = Ixmebex.DeviceManager.Interface.CapabilityStatus;
using Ixmebex.DeviceInterfaces;

namespace Ixmebex.Devices
{
    /// <summary>
    /// Note this is too simple to be able to provide full BITE test readouts
    /// (but will report failure is comms are missed)
    /// </summary>
    [Serializable()]
    public class NMEA_AlarmReport : Device_Communicable, IALR
    {
        #region Events As Member Variables
        /// <summary>
        /// Subscriber list for accepted acknowledgements. SubscribeTo_ALRData fills it, and it is
        /// fired once per valid ACK sentence from a thread-pool thread, so handlers may run off the
        /// receive thread and overlap one another.
        /// </summary>
        private readonly SuperDelegate m_DataDelegate = new SuperDelegate("m_DataDelegate");
        #endregion

        /// <summary>
        /// constructor, called by Factory
        /// </summary>
        public NMEA_AlarmReport(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The current and desired sets are built as two separate default objects, so edits to
            // the desired set do not show in the current set until Apply copies them across.
            m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<ALRProperties>(DeviceUID);
            m_CurrentDeviceProperties.DeviceUID = DeviceUID;

            m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<ALRProperties>(DeviceUID);
            m_DesiredDeviceProperties.DeviceUID = DeviceUID;

            m_eCommandSequenceState = CommandSequenceState.Finished_OK;

            // The chained assignment enables alarm reporting in both sets, so the first Apply
            // finds no difference for this field.
            GetALRProperties().ALREnabled =
            GetALRDesiredProperties().ALREnabled = true;
        }

        /// <summary>
        /// Set up the default properties
        /// </summary>
        public override void Initialise()
        {
            // Base set-up runs before the comms-buffer change below, and that change is skipped
            // when m_DataCommsBuffer is null.
            base.InitialiseDevice();

            // Add extra Processing specific to this class
            if (m_DataCommsBuffer != null)
            {
                m_DataCommsBuffer.Interval = 0;
            }
        }

        /// <summary>
        /// This is obsolete use GetDesiredProperties to get a data structure that can be modified than apply changes.
        /// Please do not use this method all new instument should support GetLatestAsynchronousPropertyChange().
        /// </summary>
        /// <param name="deviceProperties"></param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // Cast down from the derived class to its ALR properties
            if (deviceProperties != null && deviceProperties is ALRProperties)
            {
                // The caller's object becomes the desired set by reference, not by copy, so later
                // edits by the caller change what Apply will copy. A null or non-ALR argument is
                // ignored without any error.
                m_DesiredDeviceProperties = deviceProperties as ALRProperties;
                GetALRDesiredProperties().SetModifiedProperties(deviceProperties.ModifiedPropertiesCopy);
            }
        }

        /// <summary>
        /// This method returns a reference to the current properties.
        /// The reference must be used to modify any values then apply these
        /// properties by calling Apply.
        /// </summary>
        /// <returns></returns>
        public ALRProperties GetALRProperties()
        {
            // Returns the live current set, or null if it is not ALRProperties. Changes made
            // through it alter the current set directly, bypassing Apply and its broadcast.
            return m_CurrentDeviceProperties as ALRProperties;
        }

        /// <summary>
        /// Gets a copy of the current properties.
        /// Properties will not be modified by this copy.
        /// </summary>
        /// <returns></returns>
        public ALRProperties GetALRPropertiesCopy()
        {
            // Clone keeps callers from altering the current set. The as-cast gives null if the
            // clone is not ALRProperties.
            return m_CurrentDeviceProperties.Clone() as ALRProperties;
        }

        /// <summary>
        /// This method returns a reference to the desired properties.
        /// The reference must be used to modify any values then apply these
        /// properties by calling Apply.
        /// </summary>
        /// <returns></returns>
        public ALRProperties GetALRDesiredProperties()
        {
            // Live reference to the desired set. Fields edited here reach the current set only
            // when Apply runs AsyncApply.
            return m_DesiredDeviceProperties as ALRProperties;
        }

        /// <summary>
        /// Returns default properties
        /// </summary>
        /// <returns></returns>
        public override T GetDefaultProperties<T>()
        {
            // Builds fresh defaults for this instance's UID on every call. The as-cast gives null
            // when T is neither ALRProperties nor a base of it.
            return PropertyFactory.CreateDefaultProperties<ALRProperties>(m_DeviceInstanceUID) as T;
        }

        /// <summary>
        /// return true if connection OK
        /// </summary>
        /// <returns></returns>
        protected override bool PingDevice()
        {
            // Passes the current PC time to UpdateTelegramRate, the same call the attitude
            // decoders make for each decoded telegram. It then reports success unconditionally, so
            // a ping never fails for this device.
            UpdateTelegramRate(PCInstrumentTime.Now);

            // Ping Successful...
            return true;
        }

        /// <summary>
        /// Does noting
        /// </summary>
        public override void Ignore() { }

        /// <summary>
        /// Does noting
        /// </summary>
        public override void Retry() { }

        /// <summary>
        /// Does noting
        /// </summary>
        public override void Fail() { }

        /// <summary>
        /// Load derived class specific Xml properties
        /// This method is called by the base class so that we can augment the common property
        /// load/save functionality with device specific features
        /// </summary>
        /// <param name="xmlSettings"></param>
        /// <returns>true if load successful</returns>
        public override bool Load(XmlElement xmlSettings)
        {
            // Starts false, so an exception while reading leaves the result false. Fields assigned
            // before the failure keep their new values.
            bool bReturn = false;
            try
            {
                // Loaded values go into the current set, not the desired one. The attribute names
                // must match the ones Save writes.
                GetALRProperties().ALREnabled = XMLHelper.LoadAttribute(xmlSettings, "ALREnabled", true);
                GetALRProperties().PeriodicOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "OutputPeriodically", true);
                GetALRProperties().OutputPeriod = (long)XMLHelper.LoadAttribute(xmlSettings, "OutputPeriod", 5);
                bReturn = true;
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller learns of a failure only through
                // the false return.
                WindowsEvent.Log(ex);
            }
            return bReturn;
        }

        /// <summary>
        /// Save derived class specific Xml properties
        /// This method is called by the base class so that we can augment the common property
        /// load/save functionality with device specific features
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="settingsElement"></param>
        /// <returns>true if save successful</returns>
        public override bool Save(XmlDocument doc, ref XmlElement settingsElement)
        {
            bool bReturn = false;

            try
            {
                // Writes the current set's three fields under the same attribute names that Load
                // reads back.
                XMLHelper.SaveAttribute(ref doc, ref settingsElement, "ALREnabled", GetALRProperties().ALREnabled);
                XMLHelper.SaveAttribute(ref doc, ref settingsElement, "OutputPeriodically", GetALRProperties().PeriodicOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref settingsElement, "OutputPeriod", GetALRProperties().OutputPeriod);
                bReturn = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bReturn;
        }

        /// <summary>
        /// SaveDeviceTemplateData function
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="settingsElement"></param>
        /// <returns></returns>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement settingsElement)
        {
            // Template data is exactly the device settings, so a template saved here can be read
            // by Load.
            return Save(doc, ref settingsElement);
        }

        /// <summary>
        /// This is obsolete use GetDesiredProperties to get a data structure that can be modified than apply changes.
        /// Please do not use this method all new instument should support GetLatestAsynchronousPropertyChange().
        /// </summary>
        public override bool Apply()
        {
            // Runs AsyncApply directly on the caller's thread and returns its result, which is
            // always true.
            return AsyncApply();
        }

        /// <summary>
        /// Async Apply
        /// </summary>
        private bool AsyncApply()
        {
            // Both sets are fetched as references. If either is missing, the copy and the
            // broadcast are skipped, but true is still returned.
            ALRProperties rApplyProperties = GetALRDesiredProperties();
            ALRProperties rProperties = GetALRProperties();

            if ((rApplyProperties != null) && (rProperties != null))
            {
                // Each field is copied only when it differs. For example, a desired OutputPeriod
                // of 10 against a current 5 sets the current value to 10, and equal fields are
                // left alone.
                if (rApplyProperties.ALREnabled != rProperties.ALREnabled)
                {
                    rProperties.ALREnabled = rApplyProperties.ALREnabled;
                }

                if (rApplyProperties.PeriodicOutputEnabled != rProperties.PeriodicOutputEnabled)
                {
                    rProperties.PeriodicOutputEnabled = rApplyProperties.PeriodicOutputEnabled;
                }

                if (rApplyProperties.OutputPeriod != rProperties.OutputPeriod)
                {
                    rProperties.OutputPeriod = rApplyProperties.OutputPeriod;
                }

               // A property update is broadcast after every Apply where both sets exist, even when
               // no field changed. It carries the result of GetPropertiesCopy under this
               // instance's UID.
               this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), GetPropertiesCopy() as ALRProperties));

            }

            return true;
        }


        /// <summary>
        /// Callback function that does nothing
        /// </summary>
        private void BooleanResultCallback(IAsyncResult ia)
        {
            // Finishes an asynchronous delegate call. The IAsyncResult is cast to AsyncResult to
            // reach the GenericDelegate<bool, bool> that was begun.
            AsyncResult iResult = (AsyncResult)ia;
            if (iResult != null)
            {
                GenericDelegate<bool, bool> pD = (GenericDelegate<bool, bool>)iResult.AsyncDelegate;
                if (pD != null)
                {
                    try
                    {
                        // EndInvoke rethrows any exception raised during the asynchronous call. It
                        // is logged here so it does not propagate out of the callback.
                        pD.EndInvoke(ia);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e.ToString());
                    }
                }
            }
        }

		/// <summary>
		/// Called to transmit a string
		/// ASCII encodes into byte and appends checksum plus carriage return and linefeed
		/// </summary>
		/// <param name="sText"></param>
		public void TransmitData(string sText)
		{
			try
			{
				// The checksum is computed on the text as given, before CR LF is added. For input
				// "$ABC" the bytes sent are "$ABC", then the checksum string, then CR and LF.
				string checksumString = DataFormatters.GetNMEAChecksumString(sText);

				string sNMEA = sText + checksumString + "\r\n";

				// ASCII encoding turns any character outside the 7-bit range into '?', so the text
				// must be plain ASCII to arrive intact.
				byte[] bData = Encoding.ASCII.GetBytes(sNMEA);

				base.TransmitData(bData, InstrumentTime.MinValue);
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, and the caller gets no sign that nothing was
				// sent.
				WindowsEvent.Log(e.ToString());
			}
		}

		#region IALR Implementation
		/// <summary>
		/// Called to subscribe To incoming ALR data
		/// </summary>
		/// <param name="handler">Handler to the ALR delegate</param>
		public void SubscribeTo_ALRData(BaseSuperDelegate handler)
        {
            m_DataDelegate.SubscribeTo(handler);
        }

        /// <summary>
        /// Called to no longer subscribe to incoming ALR data
        /// </summary>
        /// <param name="handler">Handler to the ALR delegate</param>
        public void UnSubscribeTo_ALRData(BaseSuperDelegate handler)
        {
            m_DataDelegate.UnSubscribeTo(handler);
        }
        #endregion

        /// <summary>
        /// Matches a '$', any run of characters, the text ACK and a comma. It captures the
        /// following digits as AlarmID and the hex digits after '*' as Checksum: for
        /// "$XXACK,12*3F", AlarmID is "12" and Checksum is "3F". IgnoreCase also admits "ack".
        /// AlarmID may match empty, and Int16.TryParse in the caller then rejects it. The regex is
        /// static, so it is built once and shared by all instances.
        /// </summary>
        private static readonly Regex m_alrAckParser = new Regex(@"\$.*ACK\,(?<AlarmID>\d*)\*(?<Checksum>[a-fA-F0-9]*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

	    /// <summary>
        /// Implement Required Methods
        /// </summary>
        /// <param name="receivedData"></param>
        /// <param name="bDecodedOK"></param>
        /// <param name="ePortAllocation"></param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOK, PortAllocation ePortAllocation)
        {
            // Stays false unless at least one acknowledgement passes every check.
            bDecodedOK = false;

            SortedList<InstrumentTime, string> logData = new SortedList<InstrumentTime, string>();

            try
            {
                // Raw bytes go to GetDataPacketFromBytes with the CR LF pair as the delimiter, and
                // each returned DataPacket is tested as one sentence.
                List<DataPacket> dataPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new Byte[] { 0x0d, 0x0a });

                for (int i = 0; i < dataPackets.Count; i++)
                {
                    DataPacket packet = dataPackets[i];
                    // Encoding.Default uses the system ANSI code page. The same bytes are decoded
                    // again for the match below, so the checksum is checked against the same text
                    // that was matched.
                    string sAsciiMsg = Encoding.Default.GetString(packet.GetBytes());

                    Match m = m_alrAckParser.Match(Encoding.Default.GetString(packet.GetBytes()));
                    // A packet counts only if three things hold: the pattern matches, the checksum
                    // agrees with the text, and AlarmID fits a 16-bit signed integer. For example,
                    // an AlarmID of 40000 fails TryParse and the sentence is dropped without
                    // notice.
                    if (m.Success && DataFormatters.CheckNMEAChecksum(sAsciiMsg, m.Groups["Checksum"].Value) && Int16.TryParse(m.Groups["AlarmID"].Value, out short alarmID))
                    {
                        // Delivery is queued to the thread pool so subscribers never run on the
                        // receive path. When one call accepts several ACKs, the order in which
                        // handlers see them is not fixed.
                        ThreadPool.QueueUserWorkItem(AsyncDataEventFire, new ALRData(sAsciiMsg, alarmID));

                        // The log is keyed by packet timestamp. A second ACK with the same
                        // timestamp is still delivered to subscribers but is not logged.
                        if (!logData.ContainsKey(packet.Timestamp))
                        {
                            logData.Add(packet.Timestamp, sAsciiMsg);
                        }

                        bDecodedOK = true;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops processing of the remaining packets. ACKs already queued are
                // still delivered, and the partial log is returned.
                WindowsEvent.Log(e.ToString());
            }

            return logData;
        }

        /// <summary>
        /// Used to send out observations framed in a delegate
        /// </summary>
        private void AsyncDataEventFire(object o)
        {
            // The queued object is an ALRData. The as-cast gives null if it is not an IALRData,
            // and the event is fired with a null sender.
            ALRDataEventArgs args = new ALRDataEventArgs(o as IALRData);

            m_DataDelegate.Fire(null, args);
        }
	}
}
