/*
 * Decodes PSIMSSB position telegrams into latitude, longitude and altitude observations with
 * horizontal and vertical accuracy. Received blocks are split on CR LF, and each packet is matched
 * against a static pattern. From a match, the coordinate fields are converted from radians to
 * degrees, depth becomes negative altitude, and the expected accuracy is used for both standard
 * deviations. The vertical one is scaled by a factor read from application settings at
 * construction. Observations from one block are published together, and every packet's text is
 * returned keyed by timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.ApplicationSettings;
using Ixmebex.Time;

namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace GPSInterface
        {

            [Serializable]
            public class SSB : Device_Communicable, IGPS
            {
                /// <summary>
                /// Each time field is optional, but the commas around every field are required.
                /// XCoordinate, YCoordinate, Depth and ExpectedAccuracy must each contain a decimal
                /// point. The coordinate system, orientation, filter and additional-info fields
                /// only have to match their letter sets and don't change the decoded values; a
                /// status V (position not valid) is decoded to nothing.
                /// </summary>
                static Regex m_SSBParser = new Regex(@"\$PSIMSSB,(?<Hour>\d{2})?(?<Minute>\d{2})?(?<Second>\d{2})?\.?(?<Milliseconds>\d{3})?,(?<TpCode>B\d{2}),(?<Status>[A|V]),(?<ErrorCode>\w{3})?,(?<CoordinateSystem>[C|P|U|R]),(?<Orientation>[H|N|E]),(?<SWFilter>[M|F|P]),(?<XCoordinate>[+|-]?\d*\.\d*),(?<YCoordinate>[+|-]?\d*\.\d*),(?<Depth>[+|-]?\d*\.\d*),(?<ExpectedAccuracy>\d*\.\d*),(?<AdditionalInfo>[N|C|I|D|T]),(?<FirstAdditionalValue>[+|-]?\d*\.\d*)?,(?<SecondAdditionalValue>[+|-]?\d*\.\d*)?\*(?<Checksum>[a-fA-F0-9]*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
               
                /// <summary>
                /// Multiplier from expected accuracy to vertical standard deviation. It stays 1.0
                /// when no settings store can be opened.
                /// </summary>
                private double m_dVerticalSDScaleFactor = 1.0;

                public SSB(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,itp)
                {
                    m_nMaxTimeoutValue = 7000; // 7Secs to timeout from last telegram (This value is overwritten in base device also)

                    //----- NMEA Standard 1Hz - but can be configured for higher rate eg 50Hz ----Use it to calculate Datalink Quality %

                    SetRequiredUpdateRateHz(1); //1Hz from the telegram

                    MaxNumberOfTelegramsInAveragingWindow = 3; // 3 to allow for a lost message + a margin
                    //setting Capabilty Properties
                    SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Bad);
                    AddDeviceObservables(typeof(ILatLongObs));

                    // If the store opens but the setting is missing or is not a number in
                    // invariant format, double.Parse throws here and the driver is not
                    // constructed.
                    ApplicationSerializer serializer= ApplicationSerializer.Open(false);
                    if (serializer != null)
                        m_dVerticalSDScaleFactor = double.Parse(serializer.GetSettingsData("DeviceManager", "PositionDeviceVerticalSDScaleFactor"), CultureInfo.InvariantCulture);
                }

                // Members from IDevice_Communicable

                //Stop all devices
                public override void Ignore() { }

                public override void Retry() { }

                public override void Fail() { }

                public override bool Load(XmlElement e)
                {
                    //
                    // derived from IDevice
                    //
                    return true;
                }

                public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
                {
                    //
                    // derived from IDevice
                    //
                    return true;
                }

                public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
                {
                    //
                    // derived from IDevice
                    //
                    return Save(doc, ref SettingsElement);
                }

                public override bool Apply()
                {
                    return false;
                }



                /// <summary>
                /// bDecodedOk reports whether any packet in the block matched. The returned list
                /// keeps every packet's text, with only the first packet kept for each timestamp.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
                {
                    bDecodedOk = false;
                    SortedList<InstrumentTime, string> DataTelegramList = new SortedList<InstrumentTime, string>();

                    List<DataPacket> PacketList = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });
                    var ObsList = new List<IDataItem>();

                    for (int Count = 0; Count < PacketList.Count; Count++) //Parse the data packets 
                    {
                        DataPacket dataPkt = PacketList[Count];

                        byte[] bTelegrams = dataPkt.GetBytes();

                        string strData = Encoding.Default.GetString(bTelegrams);

                        Match m = m_SSBParser.Match(strData);
                        // A failed Match has Length zero; a match also needs status A, as status V
                        // marks the position not valid.
                        if (m.Length > 0 && m.Groups["Status"].Value.ToUpperInvariant() == "A")
                        {
                            // Coordinates are read as radians and turned into degrees: an X of 0.5
                            // gives 0.5 × 180 / π ≈ 28.6479.
                            double x = double.Parse(m.Groups["XCoordinate"].Value, CultureInfo.InvariantCulture);
                            x = (x * 180) / Math.PI;
                            double y = double.Parse(m.Groups["YCoordinate"].Value, CultureInfo.InvariantCulture);
                            y = (y * 180) / Math.PI;
                            double depth = double.Parse(m.Groups["Depth"].Value, CultureInfo.InvariantCulture);
                            double dAccuracy=double.Parse(m.Groups["ExpectedAccuracy"].Value,CultureInfo.InvariantCulture);

                            ILatLongObs header = new LatLongObs();
                            header.SourceUID = GetDeviceInstanceUID();
                            header.TimeStamp = dataPkt.Timestamp;

                            // Only matched packets count toward the receive rate measured against
                            // the 1 Hz requirement.
                            UpdateTelegramRate(dataPkt.Timestamp);  //Update the average receive rate

                            //Set Status Flag based on .Validity to OK
                            SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Good);
                            // X becomes Latitude and Y becomes Longitude.
                            header.Latitude = x;
                            header.Longitude = y;
                            // Depth counts downwards and altitude upwards, so a depth of 120.5
                            // gives an altitude of -120.5.
                            header.Altitude = -depth;

                            // Scope of what is decoded is limited.  QC flags should be set extensively by receiving device.
                            header.HorizontalPositionSD=dAccuracy;
                            
                            // With an expected accuracy of 2.0 and a scale factor of 1.5, the
                            // vertical SD is 3.0 while the horizontal SD stays 2.0.
                            header.VerticalPositionSD = dAccuracy * m_dVerticalSDScaleFactor;
                            header.AltitudeValid = true;
                            header.LatitudeValid = true;
                            header.LongitudeValid = true;
                            
                            ObsList.Add(header);
                            bDecodedOk = true;
                        }//End if found a match

                        // A later packet with a timestamp already in the list is dropped rather
                        // than making Add throw.
                        if (!DataTelegramList.ContainsKey(dataPkt.Timestamp))
                            DataTelegramList.Add(dataPkt.Timestamp, strData);
                    } // End for count

                    // All observations from the block are published in one call, and none when
                    // nothing matched.
                    if (ObsList.Count > 0)
                        AddDeviceObservation(ObsList);

                    return DataTelegramList;
                }
            }
        }
    }
}
