/*
 * Holds the settings of a beacon type and answers two questions for the device layer: which
 * interrogate and reply channels, with which reply delays, an address uses, and whether a
 * transceiver can work with it. It adds no fields, so Clone and the copy constructor rely wholly
 * on the base copy. Unlike WidebandSubMini6Properties, whose IsCompatible depends on HasTelemetry,
 * compatibility here is unconditional, even though GetChannelInfoForAddress still clears
 * HasTelemetry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// A derived class of DeviceProperties that is to be used to store the configuration/settings of specifically a Wideband SubMini
    /// or a STL SubMini devices.This class can be seen as a wrapper allowing the user of the DeviceManager
    /// communication layer to transparently send user configuration/settings information to the interrogation or beacon SDK layer.
    /// The class implements the DeviceProperties abstract class which is required to ensure that the device manger can uniformly handle
    /// any protocol regardless of the level of configuration.The parts of the class that are marked private are to be used by the SDK 
    /// layer to populate and extract the correct configuration / settings members.If the SDK code requires extra configuration / setting 
    /// information it is normally simpler to add the required members to the end of this class definition as this will simplify versioning
    /// and backward compatibility of the device manager so that new versions of the DeviceManager can still read the older serial
    /// extracted XML files.
    /// </summary>
    [Serializable]
    public class WidebandSubMiniProperties : BeaconProperties
    {
        /// <summary>
        /// The base constructor - this must have the same name as the class and derives from the DeviceProperties class.
        /// </summary>
        public WidebandSubMiniProperties() 
            : base()
        {
        }

        /// <summary>
        /// Constructor that allows this object to be initialised with an existing object. This allows us to return
        /// copies of this class instance to the calling device manager blurring the boundaries of device manager and SDK layers
        /// </summary>
        /// <param name="wsmProperties">SubMini Properties</param>
        public WidebandSubMiniProperties(WidebandSubMiniProperties wsmProperties) 
            : base(wsmProperties)
        {
        }

        /// <summary>
        /// Create a new instance of this object - this is part of the DeviceProperties abstract class definition
        /// </summary>
        /// <returns>new instance</returns>
        public override DeviceProperties Clone()
        {
            // The clone copies only what the base copy constructor copies, since this class keeps
            // no state of its own.
            return (new WidebandSubMiniProperties(this));
        }

        /// <summary>
        /// Returns the list of interrogation and reply channel
        /// configuration information for an input transponder address.
        /// </summary>
        /// <param name="nAddress">transponder address</param>
        /// <param name="bGetFullList">currently unused for Wideband SubMini S3 as only having a single channel type available in each band</param>
        /// <returns>List of interrogate and reply channel pairs</returns>
        public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, Boolean bGetFullList = false)
        {
            // Addresses below 101 are raised to 101, so for example 0 and 100 both get the
            // channels of address 101.
            if (nAddress < 101)   //Make sure we don't try to access below the lowest frequency channel.
            {
                nAddress = 101;
            }

            // The delays are the same 14 values for every address, 62.5 to 875 in steps of 62.5;
            // there is no separate range for high addresses, so 1600 or 2000 get these same
            // delays.
            List<double> turnAroundTimes = new List<double>();

            turnAroundTimes.Add(62.5);
            turnAroundTimes.Add(125);
            turnAroundTimes.Add(187.5);
            turnAroundTimes.Add(250);
            turnAroundTimes.Add(312.5);
            turnAroundTimes.Add(375);
            turnAroundTimes.Add(437.5);
            turnAroundTimes.Add(500);
            turnAroundTimes.Add(562.5);
            turnAroundTimes.Add(625);
            turnAroundTimes.Add(687.5);
            turnAroundTimes.Add(750);
            turnAroundTimes.Add(812.5);
            turnAroundTimes.Add(875);

            List<ChannelInformation> channelInfoList = new List<ChannelInformation>();

            // Each of the fifteen interrogate channels of the configured band yields one entry;
            // bGetFullList is not read.
            foreach (IChannel interrogateChannel in new List<IChannel>
            {
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S01_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S02_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S03_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S04_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S05_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S06_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S07_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S08_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S09_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S10_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S11_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S12_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S13_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S14_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S15_B1, FrequencyBand),
            })
            {
                ChannelInformation channelInfo = new ChannelInformation();
                // Called with the same address and FrequencyBand on every pass, whatever the
                // interrogate channel; a null result leaves that channel out of the list.
                List<IChannel> replyChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand);

                if (replyChannels != null)
                {
                    channelInfo.InterrogateChannel = interrogateChannel;
                    channelInfo.ReplyChannels = replyChannels.ToArray();
                    // ToArray gives each entry its own copy of the 14 delays.
                    channelInfo.TurnAroundTimes = turnAroundTimes.ToArray();
                    channelInfoList.Add(channelInfo);
                }
            }
            // HasTelemetry is set as a side effect of the channel query; IsCompatible here ignores
            // it, but anything that later reads HasTelemetry on this object sees false.
            HasTelemetry = false;   //Wideband SubMini has no telemetry.
            return channelInfoList;
        }

        /// <summary>
        /// Returns if the properties are compatible with those of another device.
        /// </summary>
        /// <param name="iTransceiver">Device to test compatibility.</param>
        /// <returns>True if compatible.</returns>
        public override Boolean IsCompatible(ITransceiver iTransceiver)
        {
            // Every transceiver is accepted, null included, and its settings are never read.
            return true;
        }
    }
}
