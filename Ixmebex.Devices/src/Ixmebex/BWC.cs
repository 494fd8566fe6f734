/*
 * Guidance driver that only transmits. It keeps the destination waypoint and an enabled flag as
 * properties, saves and loads them as XML, and sends caller-built sentences with an XOR checksum
 * appended. Changes arrive through SetProperties into a desired set. They reach the current set
 * when Apply runs AsyncApply as a background call, which then broadcasts the current set. The
 * destination waypoint bypasses this and is written straight to the current set through its
 * property. Received data is never decoded, so a ping stands in as a received telegram to keep the
 * link rate measured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.RMBInterface;
using Ixmebex.Time;



namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace GuidanceInterface
        {
            [Serializable]
            public class BWC : Device_Communicable, IGuidance
            {
                /// <summary>
                /// Holds the handlers added through SubscribeTo_Data.
                /// </summary>
                private SuperDelegate m_DataDelegate = new SuperDelegate("m_DataDelegate");
                /// <summary>
                /// Properties in force: reported by GetProperties and GetPropertiesCopy, and
                /// written by Save.
                /// </summary>
                private GuidanceProperties m_CurrentProperties = new GuidanceProperties();
                /// <summary>
                /// Properties requested through SetProperties, waiting for Apply.
                /// </summary>
                private GuidanceProperties m_DesiredProperties = new GuidanceProperties();

                public BWC(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,itp)
                {
                    // The driver starts with no command sequence pending.
                    m_eCommandSequenceState = CommandSequenceState.Finished_OK;
                    m_CurrentProperties.Enabled = true;
                    m_DesiredProperties.Enabled = true;

                    m_CurrentProperties.OriginWayPointUID = null;
                    m_DesiredProperties.OriginWayPointUID = null;
                    m_CurrentProperties.ArivalCircle = 0.0;
                    m_DesiredProperties.ArivalCircle = 0.0;
                }

                #region IDevice Members

                public override void Initialise()
                {
                    base.InitialiseDevice();

                    if (m_DataCommsBuffer != null)
                        m_DataCommsBuffer.Interval = 0; //Try to make sure the TX data is sent immediately
                }                              

                public override void SetProperties(DeviceProperties deviceProperties)
                {
                    // Property objects of any other type are ignored, leaving the desired set
                    // unchanged.
                    if ((deviceProperties != null) && (deviceProperties is GuidanceProperties))
                    {
                        // The caller's own object becomes the desired set rather than a copy, so
                        // any later change the caller makes to it shows up here until Apply.
                        m_DesiredProperties = deviceProperties as GuidanceProperties;
                        m_DesiredProperties.SetModifiedProperties(deviceProperties.ModifiedPropertiesCopy);
                    }

                }

                /// <summary>
                /// Returns the live current set; GetPropertiesCopy below returns a clone for
                /// callers that must not change it.
                /// </summary>
                public GuidanceProperties GetProperties()
                {
                    return m_CurrentProperties;
                }

                public override DeviceProperties GetPropertiesCopy()
                {
                    return m_CurrentProperties.Clone();
                }

                protected override bool PingDevice()
                {
                    // A ping is counted as a telegram at the current PC time, since
                    // DecodeReceiveStream never reports anything received.
                    UpdateTelegramRate(PCInstrumentTime.Now); //Update the average receive rate
                    return true;
                }

                //Stop all devices
                public override void Ignore() { }

                public override void Retry() { }

                public override void Fail() { }

                public override bool Load(XmlElement xmlSettings)
                {
                    bool bSuccess = false;
                    try
                    {
                        // The third argument, true, is the fallback handed to the helper for this
                        // attribute.
                        m_CurrentProperties.Enabled = XMLHelper.LoadAttribute(xmlSettings, "BWCEnabled", true);
                        // Only the first DestinationWayPoint element is used. When there is none,
                        // the indexer yields null and the stored waypoint is left unchanged.
                        XmlElement xmlPosition = xmlSettings.GetElementsByTagName("DestinationWayPoint")[0] as XmlElement;
                        if (xmlPosition != null)
                        {
                            // A UID that isn't a ReferenceFrameUID becomes null through the as
                            // cast, which clears the destination.
                            BaseUID uidWayPoint = BaseUID.GenerateUIDFromXML(xmlPosition) as ReferenceFrameUID;
                            m_CurrentProperties.DestinationWayPointUID = uidWayPoint;
                        }

                        bSuccess = true;
                    }

                    catch (Exception ex)
                    {
                        // Any failure is logged and reported as false. Values loaded before the
                        // failure stay set.
                        WindowsEvent.Log(ex);
                    }

                    return bSuccess;
                }

                public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
                {
                    bool bSuccess = false;
                    try
                    {
                        XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BWCEnabled", m_CurrentProperties.Enabled);
                        BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, "DestinationWayPoint", m_CurrentProperties.DestinationWayPointUID);

                        bSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged and reported as false; attributes written before
                        // it stay in the element.
                        WindowsEvent.Log(ex);
                    }

                    return bSuccess;
                }

                public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
                {
                    return Save(doc, ref SettingsElement);
                }

                public override bool Apply()
                {
                    bool bResult = false;

                    GenericDelegate<bool, bool> TheWork = new GenericDelegate<bool, bool>(AsyncApply);
                    AsyncCallback TheCompleteCallback = new AsyncCallback(BooleanResultCallback);
                    AsyncMethodInvoker<bool, bool> TheAsyncCall = new AsyncMethodInvoker<bool, bool>(true, TheWork, TheCompleteCallback);
                    if (TheAsyncCall != null)
                    {
                        // bResult is whatever Execute reports when starting the call. AsyncApply's
                        // own result, and any exception it throws, are collected later in
                        // BooleanResultCallback.
                        bResult = TheAsyncCall.Execute(); // returns immediately
                    }

                    return bResult;
                }

                /// <summary>
                /// Only Enabled is copied from the desired set to the current set. The current set
                /// is broadcast on every run, whether or not anything changed, and its modified
                /// flags are cleared after the broadcast.
                /// </summary>
                private bool AsyncApply(bool b)
                {
                    if ((m_DesiredProperties != null) && (m_CurrentProperties != null))
                    {
                        if (m_DesiredProperties.Enabled != m_CurrentProperties.Enabled)
                            m_CurrentProperties.Enabled = m_DesiredProperties.Enabled;

                        BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_CurrentProperties));
                        m_CurrentProperties.ClearModifiedPropertyFlags();
                    }

                    return true;
                }

                private void BooleanResultCallback(IAsyncResult ia)
                {
                    // A null result leaves del null, and the callback does nothing. EndInvoke
                    // completes the call and rethrows any exception from AsyncApply, which is then
                    // logged.
                    GenericDelegate<bool, bool> del = (GenericDelegate<bool, bool>)((AsyncResult)ia)?.AsyncDelegate;
                    if (del != null)
                    {
                        try
                        {
                            del.EndInvoke(ia);
                        }

                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex.ToString());
                        }
                    }
                }

                #endregion IDevice Members

                /// <summary>
                /// XORs the byte value of every character: for "AB" that is 65 XOR 66 = 3, which
                /// TransmitData writes as "03". Convert.ToByte throws OverflowException for any
                /// character above 255.
                /// </summary>
                private static int GenerateCrc(string sInput)
                {
                    int crc = 0;

                    foreach (char ch in sInput)
                    {
                        crc = crc ^ Convert.ToByte(ch);
                    }

                    return crc;
               }

                #region IGuidance Members

                public void TransmitData(string sText)
                {
                    int crc = GenerateCrc(sText.TrimStart('$').TrimEnd('*'));
                    // The characters between the leading $ and the trailing * enter the checksum
                    // and no separator is added, so the caller supplies the leading $ and the
                    // trailing * as the sentence needs them. The result is sText, two uppercase hex
                    // digits, then CR LF.
                    string strMessage = String.Format("{0}{1:X2}\r\n", sText, crc); //crc now in hex

                    byte[] bData = Encoding.ASCII.GetBytes(strMessage);

                    base.TransmitData(bData, InstrumentTime.MinValue);
                }

                public void SubscribeTo_Data(BaseSuperDelegate handler)
                {
                    m_DataDelegate.SubscribeTo(handler);
                }

                public void UnSubscribeTo_Data(BaseSuperDelegate handler)
                {
                    m_DataDelegate.UnSubscribeTo(handler);
                }


                public BaseUID DestinationWayPointUID
                {
                    get 
                    { 
                        // Null when there is no current set.
                        return m_CurrentProperties?.DestinationWayPointUID; 
                    }

                    set 
                    {
                        if (m_CurrentProperties!=null)
                            m_CurrentProperties.DestinationWayPointUID = value; 
                    }
                }

                //BWC does not support waypoint origins
                public BaseUID OriginWayPointUID
                {
                    get
                    {
                        return null;
                    }

                    set { }
                }

                //BWC does not support arrival circles
                public double ArrivalCircle
                {
                    get
                    {
                        return Double.NaN;
                    }

                    set { }
                }

                public bool IsRMB() { return false; }

                public bool IsBWC() { return true; }

                #endregion IGuidance Members
                /// <summary>
                /// Incoming data is never decoded: nothing is reported as decoded and an empty list
                /// is returned.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOK, PortAllocation ePortAllocation)
                {
                    bDecodedOK = false;

                    return new SortedList<InstrumentTime, string>();
                }
            }
        }
    }
}
