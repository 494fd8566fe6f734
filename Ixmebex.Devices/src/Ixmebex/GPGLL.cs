/*
 * Decodes NMEA GLL position sentences from a receiver link into latitude and longitude
 * observations. Each received block is split on CR LF into packets, and each packet is matched
 * against a static regular expression. A matching packet is forwarded to the pass-through devices,
 * converted from degrees and minutes to signed decimal degrees, and queued as an observation. All
 * observations from one block are published in a single batch, and the text of every packet is
 * returned keyed by its timestamp. The position capability starts unavailable and becomes
 * available on the first decoded sentence.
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
using Ixmebex.ApplicationSettings;
using Ixmebex.Observations;
using Ixmebex.Time;


namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace GPSInterface
        {

            [Serializable]
            public class GPGLL : Device_Communicable, IGPS
            {
                /// <summary>
                /// The pattern is unanchored, so a sentence is found anywhere in a packet, and any
                /// talker prefix before GLL is accepted. Latitude takes exactly two degree digits
                /// and longitude exactly three, each followed by two minute digits and optional
                /// decimals. The time needs six digits, and the field after it, plus an optional
                /// second one, may be any single character.
                /// </summary>
                static Regex m_GLLParser = new Regex(@"(\$.*GLL,(?<LatitudeDeg>[0-9]{2})(?<LatitudeMin>[0-9]{2}\.?[0-9]*),(?<NS>[NS]),(?<LongitudeDeg>[0-9]{3})(?<LongitudeMin>[0-9]{2}\.?[0-9]*),(?<EW>[EW]),(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>\d{2})(?<Milliseconds>\.\d*)?,(?<Status>.)(,.)?\*(?<Checksum>[a-fA-F0-9]*))", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                IGPSLatLongObs m_MostRecentLatLongObs = null;
                string m_sFormingBuffer = string.Empty;

                public GPGLL(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,itp)
                {
                    // Starts null; the IGPS properties at the end of the class read their values
                    // through this field.
                    m_MostRecentLatLongObs = null;

                    m_nMaxTimeoutValue = 7000; // 7Secs to timeout from last telegram (This value is overwritten in base device also)

                    //----- NMEA Standard 1Hps - but can be configured for higher rate eg 50Hz ----Use it to calculate Datalink Quality %

                    SetRequiredUpdateRateHz(1); //1Hz from the GPS telegram

                    MaxNumberOfTelegramsInAveragingWindow = 3; // 3 to allow for a lost message + a margin
                    //setting Capabilty Properties
                    SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Bad);
                    AddDeviceObservables(typeof(ILatLongObs));
                }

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
                /// bDecodedOk becomes true when at least one packet in the block matched. The
                /// returned list holds the text of every packet, whether or not it matched.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
                {
                    bDecodedOk = false;
                    SortedList<InstrumentTime, string> DataTelegramList = new SortedList<InstrumentTime, string>();

                    // Packets are cut at each carriage return and line feed pair.
                    List<DataPacket> PacketList = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });
                    var ObsList = new List<IDataItem>();

                    // Fetched once per block and reused for every matching packet.
                    var Devices = GetPassThroughDevices();

                    for (int Count = 0; Count < PacketList.Count; Count++) //Parse the data packets 
                    {
                        DataPacket dataPkt = PacketList[Count];

                        byte[] bTelegrams = dataPkt.GetBytes();

                        // Encoding.Default is the system ANSI code page, so any byte above 127
                        // decodes according to local settings before matching.
                        string strData = Encoding.Default.GetString(bTelegrams);


                        // The forwarded copy has surrounding whitespace removed and exactly one CR
                        // LF appended, so each receiver gets one terminated line per sentence. It
                        // is built for every packet but sent only when the packet matches.
                        byte[] bRepub = Encoding.ASCII.GetBytes(strData.Trim() + "\r\n");
                        
                        Match m = m_GLLParser.Match(strData);
                        // A failed Match has Length zero; a match also needs a valid status and checksum.
                        if (m.Length > 0 && m.Groups["Status"].Value.ToUpperInvariant() == "A" && DataFormatters.CheckNMEAChecksum(m.Value, m.Groups["Checksum"].Value))
                        {
                            //After the data is decoded, the data is retransmitted to the assigned devices

                            //If the forming device is set up as a pass through device, then send data
                            //on to that device
                            foreach (var Dev in Devices)
                            {
                                // Pass-through entries that don't implement ICommunicationDevice
                                // are skipped.
                                var CommsDevice = Dev as ICommunicationDevice;
                                if (CommsDevice != null)
                                {
                                    CommsDevice.Transmit(bRepub, InstrumentTime.MinValue, 0x41, dataPkt.Timestamp);
                                }
                            }

                            double latitude, longitude, degLat, minLat, degLong, minLong;

                            // Fields are parsed with the invariant culture so '.' is always the
                            // decimal point. Example: for 4916.45,N,12311.12,W the groups are 49,
                            // 16.45, 123 and 11.12. Dividing the minutes by 60 gives 0.274167 and
                            // 0.185333, so latitude is 49.274167 and longitude, negated for W, is
                            // -123.185333.
                            latitude = double.Parse(m.Groups["LatitudeDeg"].Value, CultureInfo.InvariantCulture);
                            minLat = double.Parse(m.Groups["LatitudeMin"].Value, CultureInfo.InvariantCulture);
                            longitude = double.Parse(m.Groups["LongitudeDeg"].Value, CultureInfo.InvariantCulture);
                            minLong = double.Parse(m.Groups["LongitudeMin"].Value, CultureInfo.InvariantCulture);

                            degLat = minLat / 60;
                            degLong = minLong / 60;

                            latitude += degLat;
                            longitude += degLong;

                            // The hemisphere letters choose the sign: south latitudes and west
                            // longitudes become negative.
                            if (m.Groups["EW"].Value == "W")
                                longitude *= -1;
                            if (m.Groups["NS"].Value == "S")
                                latitude *= -1;

                            // Observations need to be pulished at the correct mesurement time (includes compensation for comms delays)   
                            IGPSLatLongObs obs = new GPSLatLongObs();
                            obs.SourceUID = this.GetDeviceInstanceUID();
                            // The observation carries the packet's own timestamp, not the time of
                            // decoding.
                            obs.TimeStamp = dataPkt.Timestamp;

                            // Only matched packets feed the receive rate, which is measured
                            // against the 1 Hz requirement set in the constructor.
                            UpdateTelegramRate(dataPkt.Timestamp);  //Update the average receive rate

                            //Set Status Flag based on .Validity to OK
                            SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Good);

                            obs.Latitude = latitude;
                            obs.Longitude = longitude;
                            // The matched sentence supplies no dilution, satellite count or fix
                            // quality, so HDOP, Satellites and Quality get fixed values.
                            obs.HDOP = 1;


                            // Scope of what is decoded is limited.  QC flags should be set extensively by receiving device.
                            obs.AltitudeValid = true;
                            obs.LatitudeValid = true;
                            obs.LongitudeValid = true;
                            obs.Satellites = 1;
                            obs.Quality = GPSFixQuality.BetterThan100Metres;

                            ObsList.Add(obs);
                            m_MostRecentLatLongObs = obs;

                            bDecodedOk = true;
                        }//End if found a match

                        // The list is keyed by timestamp. A later packet with the same timestamp
                        // is dropped, which avoids the exception Add would throw on a duplicate
                        // key.
                        if (!DataTelegramList.ContainsKey(dataPkt.Timestamp))
                            DataTelegramList.Add(dataPkt.Timestamp, strData);
                    } // End for count

                    // Observations go out once per block, and not at all when nothing matched.
                    if (ObsList.Count > 0)
                        AddDeviceObservation(ObsList);

                    return DataTelegramList;
                }
                public double Longitude
                {
                    get { return m_MostRecentLatLongObs.Longitude; }
                }

                public double Latitude
                {
                    get { return m_MostRecentLatLongObs.Latitude; }
                }

                public int SatellitesUsed
                {
                    get { return m_MostRecentLatLongObs.Satellites; }
                }
            }
        }
    }
}
