/*
 * Sends waypoint guidance sentences over a communication port and keeps the guidance settings:
 * enabled flag, origin and destination waypoint, and arrival circle. TransmitData appends a
 * two-digit hex XOR checksum and CR LF to the given text and sends it as ASCII through the base
 * class. Load and Save move the current properties to and from XML under matching names.
 * SetProperties stores the desired properties, and Apply runs AsyncApply through
 * AsyncMethodInvoker to copy the enabled flag across and broadcast the current properties.
 * Incoming data is never decoded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.RMBInterface;

namespace Ixmebex
{
    namespace DeviceManager
    {
        /// <summary>
        /// Implements the <see cref="Device_Communicable"/>, <see cref="IGuidance"/> 
        /// to provide guidance for sensor devices.
        /// </summary>
        [Serializable]
        public class RMB : Device_Communicable, IGuidance
        {
            /// <summary>
            /// Holds data subscribers, which SubscribeTo_Data and UnSubscribeTo_Data add and
            /// remove.
            /// </summary>
            private SuperDelegate m_DataDelegate = new SuperDelegate("m_DataDelegate");  // Transmission of data

            /// <summary>
            /// The set that Load fills, Save writes, the property accessors read and the broadcast
            /// carries.
            /// </summary>
            GuidanceProperties m_CurrentProperties = new GuidanceProperties();
            /// <summary>
            /// Set by SetProperties; AsyncApply reads only its Enabled flag.
            /// </summary>
            GuidanceProperties m_DesiredProperties = new GuidanceProperties();

            /// <summary>
            /// Represents the default constructor.
            /// </summary>
            /// <param name="device">Access to the device configuration instance.</param>
            /// <param name="DeviceUID">The device UID of the specified device configuration.</param>
            /// <param name="iCommsDevice">The communcations device the configuration communicates over.</param>
            /// <param name="PropertyUpdatedDelegate">The delegate to call when the device has updated its own properties.</param>
            /// <param name="commandSequenceStateChangedDelegate">Used when the command state is changed for the device.</param>
            /// <param name="operationalStatusChangedDelegate">Used when the operational state is changed for the device.</param>
            /// <param name="itp">The instrument time provider.</param>
            public RMB(Device device, DeviceUID DeviceUID,
                Ixmebex.Communication.ICommunicationDevice iCommsDevice,
                SuperDelegate PropertyUpdatedDelegate,
                SuperDelegate commandSequenceStateChangedDelegate,
                SuperDelegate operationalStatusChangedDelegate,
                ITimeProvider itp)
                : base(device, DeviceUID, iCommsDevice,
                PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
            {
                // No command sequence is pending for this device. Guidance starts enabled in both
                // property sets, so an Apply before any change leaves Enabled as it is.
                m_eCommandSequenceState = Interface.CommandSequenceState.Unknown;
                m_CurrentProperties.Enabled = true;
                m_DesiredProperties.Enabled = true;
            }

            /// <summary>
            /// Called when the instance is first subscribed for updates.
            /// </summary>
            public override void Initialise()
            {
                base.InitialiseDevice();
                // Skipped when no data buffer exists yet.
                if (m_DataCommsBuffer != null)
                {
                    m_DataCommsBuffer.Interval = 0; // Telegrams processed as soon as received.
                }
            }

            /// <summary>
            /// Similar to <see cref="Load"/> except follows on from template being set.
            /// </summary>
            /// <param name="deviceProperties"></param>
            public override void SetProperties(Interface.DeviceProperties deviceProperties)
            {
                if (deviceProperties != null)
                {
                    // Null and other property types are ignored, leaving the desired properties as
                    // they were.
                    if (deviceProperties is GuidanceProperties)
                    {
                        // Keeps the caller's object itself, not a copy, so later changes the
                        // caller makes to it are seen by the next Apply.
                        m_DesiredProperties = deviceProperties as GuidanceProperties;
                        // Source and target are the same instance here, so the object's own
                        // modified-property flags are written back onto it.
                        m_DesiredProperties.SetModifiedProperties(deviceProperties.ModifiedPropertiesCopy);
                    }
                }
            }

            /// <summary>
            /// Gets a reference to the current properties for the device.
            /// </summary>
            /// <returns>Returns the current properties.</returns>
            public GuidanceProperties GetProperties()
            {
                // Returns the live object, unlike GetPropertiesCopy, so changes made through it
                // skip Apply and the broadcast.
                return m_CurrentProperties;
            }

            /// <summary>
            /// Gets a copy of the current properties for the device.
            /// </summary>
            /// <returns>Returns the copy of the current properties.</returns>
            public override DeviceProperties GetPropertiesCopy()
            {
                return m_CurrentProperties.Clone();
            }



            /// <summary>
            /// A hook for the base class to allow the device to specifically prompt the device for an update.
            /// </summary>
            /// <returns></returns>
            protected override bool PingDevice()
            {
                // Each ping hands the current PC instrument time to UpdateTelegramRate and always
                // reports success.
                UpdateTelegramRate((InstrumentTime)PCInstrumentTime.Now);
                return true;
            }

            /// <summary>
            /// Ignore the current values.
            /// </summary>
            public override void Ignore()
            {
            }

            /// <summary>
            /// Retry the current values.
            /// </summary>
            public override void Retry()
            {
            }

            /// <summary>
            /// Fail the current values to their original values.
            /// </summary>
            public override void Fail()
            {
            }

            /// <summary>
            /// Loads the device constraints device into the current instance.
            /// </summary>
            /// <param name="xmlSettings">The xml for the constraint.</param>
            /// <returns>Success of load.</returns>
            public override bool Load(System.Xml.XmlElement xmlSettings)
            {
                bool bAnswer = false;

                try
                {
                    // Load writes straight into the current properties, not the desired ones, and
                    // sends no broadcast. A missing RMBEnabled attribute gives true.
                    m_CurrentProperties.Enabled = XMLHelper.LoadAttribute(xmlSettings, "RMBEnabled", true);
                    // GetElementsByTagName searches all descendants. Taking index 0 of an empty
                    // list gives null, so a missing element leaves the stored origin as it was.
                    XmlElement uidOrigin = xmlSettings.GetElementsByTagName("OriginWayPoint")[0] as XmlElement;

                    if (uidOrigin != null)
                    {
                        // A UID that is not a ReferenceFrameUID becomes null through the as cast,
                        // and that null then replaces the stored origin.
                        ReferenceFrameUID OriginWayPointUID = BaseUID.GenerateUIDFromXML(uidOrigin) as ReferenceFrameUID;
                        m_CurrentProperties.OriginWayPointUID = OriginWayPointUID;
                    }

                    XmlElement uidDestination = xmlSettings.GetElementsByTagName("DestinationWayPoint")[0] as XmlElement;

                    if (uidDestination != null)
                    {
                        // Follows the same rules as the origin: a missing element keeps the old
                        // destination, and a UID of another kind stores null.
                        ReferenceFrameUID DestinationWayPointUID = BaseUID.GenerateUIDFromXML(uidDestination) as ReferenceFrameUID;
                        m_CurrentProperties.DestinationWayPointUID = DestinationWayPointUID;
                    }

                    // A missing ArrivalCircle attribute gives 1.0. The XML name is ArrivalCircle,
                    // while the property is ArivalCircle.
                    m_CurrentProperties.ArivalCircle = XMLHelper.LoadAttribute(xmlSettings, "ArrivalCircle", 1.0);
                    bAnswer = true;
                }
                catch (Exception ex)
                {
                    // Any failure is logged and false is returned; fields loaded before the error
                    // stay set.
                    WindowsEvent.Log(ex);
                }

                return bAnswer;
            }

            /// <summary>
            /// Saves the device constraints to xml.
            /// </summary>
            /// <param name="doc">The document to save to.</param>
            /// <param name="SettingsElement">The xml definition with updates.</param>
            /// <returns>success of save.</returns>
            public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
            {
                bool bAnswer = false;

                try
                {
                    // Writes the same four names that Load reads, so a saved element loads back
                    // into the same current properties.
                    XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "RMBEnabled", m_CurrentProperties.Enabled);
                    BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, "OriginWayPoint", m_CurrentProperties.OriginWayPointUID);
                    BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, "DestinationWayPoint", m_CurrentProperties.DestinationWayPointUID);
                    XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ArrivalCircle", m_CurrentProperties.ArivalCircle);

                    bAnswer = true;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                return bAnswer;
            }

            /// <inheritdoc/>
            public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
            {
                // Template data is the same four settings as a normal save.
                return Save(doc, ref SettingsElement);
            }

            /// <summary>
            /// Apply the current values.
            /// </summary>
            /// <returns>True sucess, false otherwise.</returns>
            public override bool Apply()
            {
                bool result = false;

                // To allow device to function with DevSimulator, set the properties directly
                GenericDelegate<bool, bool> fp = new GenericDelegate<bool, bool>(AsyncApply);
                // BooleanResultCallback is the completion handler; it ends the call and logs any
                // exception AsyncApply raised.
                AsyncCallback cb = new AsyncCallback(BooleanResultCallback);

                AsyncMethodInvoker<bool, bool> ami = new AsyncMethodInvoker<bool, bool>(true, fp, cb);

                if (ami != null)
                {
                    // Apply returns whatever the invoker's Execute reports; AsyncApply itself
                    // returns true or throws.
                    result = ami.Execute();
                }

                return result;
            }

            /// <summary>
            /// Asynchronously allow the constraints to be sent to the unit.
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            private bool AsyncApply(bool b)
            {
                try
                {
                    if (m_DesiredProperties != null && m_CurrentProperties != null)
                    {
                        // Only Enabled moves from desired to current here; origin, destination and
                        // arrival circle in the desired set are not copied.
                        if (m_DesiredProperties.Enabled != m_CurrentProperties.Enabled)
                        {
                            m_CurrentProperties.Enabled = m_DesiredProperties.Enabled;
                        }

                        // The broadcast is built while the modified flags are still set; clearing
                        // them comes only afterwards.
                        BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_CurrentProperties));
                        m_CurrentProperties.ClearModifiedPropertyFlags();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // The exception is rethrown after being written to the console, so the caller
                    // of AsyncApply still sees it.
                    throw;
                }


                return true;
            }

            /// <summary>
            /// Handler for async configure.
            /// </summary>
            /// <param name="ia"></param>
            private void BooleanResultCallback(IAsyncResult ia)
            {
                // Retrieve the delegate.
                GenericDelegate<bool, bool> result = ((AsyncResult)ia).AsyncDelegate as GenericDelegate<bool, bool>;

                if (result != null)
                {
                    // Call EndInvoke to retrieve the results.
                    try
                    {
                        // EndInvoke rethrows any exception the delegate raised, and it is logged
                        // here.
                        result.EndInvoke(ia);
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }

            /// <summary>
            /// Generates a Crc from the specified string.
            /// </summary>
            private static int GenerateCrc(string sInput)
            {
                // The checksum is the XOR of every character's byte value. Example: "AB" gives
                // 0x41 ^ 0x42 = 0x03, and an empty string gives 0.
                int xorValue = 0;
                foreach (char c in sInput)
                {
                    // Convert.ToByte throws OverflowException for a character above 255.
                    // TransmitData catches it, and nothing is sent.
                    xorValue ^= Convert.ToByte(c);
                }
                 

                // The result always lies between 0 and 255, so the X2 format below always yields
                // exactly two hex digits.
                return xorValue;
            }

            /// <summary>
            /// Transmit the provided data.
            /// </summary>
            /// <param name="sText">Text to be sent.</param>
            public void TransmitData(string sText)
            {
                try
                {
                    int nCrc = GenerateCrc(sText.TrimStart('$').TrimEnd('*'));

                    // The checksum covers sText between the leading $ and the trailing * and
                    // follows it with no separator, and CR LF ends the line. Example: "$AB*" is
                    // sent as "$AB*03\r\n".
                    string CompleteString = String.Format("{0}{1:X2}\r\n", sText, nCrc);

                    byte[] byteArray = Encoding.ASCII.GetBytes(CompleteString);

                    base.TransmitData(byteArray, InstrumentTime.MinValue);
                }
                catch (Exception ex)
                {
                    // Failures, including the overflow above, are logged, and the sentence is
                    // dropped.
                    WindowsEvent.Log(ex.ToString());
                }
            }

            /// <summary>
            /// Register interest to receive incoming data.
            /// </summary>
            /// <param name="handler">Function to call with the text to transmit.</param>
            public void SubscribeTo_Data(BaseSuperDelegate handler)
            {
                m_DataDelegate.SubscribeTo(handler, 0);
            }

            /// <summary>
            /// Unsubscribe from the event notifying us when transmit data has been received.
            /// </summary>
            /// <param name="handler">Function to call with the text to transmit.</param>
            public void UnSubscribeTo_Data(BaseSuperDelegate handler)
            {
                m_DataDelegate.UnSubscribeTo(handler);
            }

            /// <summary>
            /// Gets/Sets the origin for the RMB object.
            /// </summary>
            public Ixmebex.UID.BaseUID OriginWayPointUID
            {
                get
                {
                    // Null when there are no current properties; the setter then drops the value.
                    return m_CurrentProperties?.OriginWayPointUID;
                }
                set
                {
                    if (m_CurrentProperties != null)
                    {
                        m_CurrentProperties.OriginWayPointUID = value;
                    }
                }
            }

            /// <summary>
            /// Gets/Sets the destination of the RMB object.
            /// </summary>
            public Ixmebex.UID.BaseUID DestinationWayPointUID
            {
                get
                {
                    return m_CurrentProperties?.DestinationWayPointUID;
                }
                set
                {
                    if (m_CurrentProperties != null)
                    {
                        m_CurrentProperties.DestinationWayPointUID = value;
                    }
                }
            }

            /// <summary>
            /// Represents whether this guidance is RMB or BWC.
            /// </summary>
            public bool IsRMB()
            {
                // Fixed at true while IsBWC is fixed at false, so callers can tell this guidance
                // is RMB.
                return true;
            }

            /// <summary>
            /// Represents whether this guidance is RMB or BWC.
            /// </summary>
            public bool IsBWC()
            {
                return false;
            }

            /// <summary>
            /// How large the Arrival circle is around the certre of waypoints. Must be +ve
            /// </summary>
            public double ArrivalCircle
            {
                get
                {
                    // Returns NaN, not 0, when there are no current properties, so a missing
                    // circle cannot be mistaken for a real size.
                    return m_CurrentProperties?.ArivalCircle ?? double.NaN;
                }
                set
                {
                    if (m_CurrentProperties != null)
                    {
                        m_CurrentProperties.ArivalCircle = value;
                    }
                }
            }

            ///<inheritdoc/>
            protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOK, PortAllocation ePortAllocation)
            {
                // Received bytes are never decoded, so every call reports failure and returns an
                // empty list.
                bDecodedOK = false;
                return new SortedList<InstrumentTime, string>();
            }
        }
    }
}
