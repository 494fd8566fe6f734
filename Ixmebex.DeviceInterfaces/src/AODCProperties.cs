/*
 * Describes a beacon whose channel information is a single pairing in which one low-frequency
 * nodal interrogate channel is also its own reply channel, with one fixed turnaround time. The
 * address picks which of two channels is used, and any unrecognised address falls back to the
 * first. The beacon reports itself incompatible with every transceiver.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

[Serializable()]
public class AODCProperties : BeaconProperties
{
    #region Construction

    public AODCProperties()
    {
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="properties">Instance to copy</param>
    public AODCProperties(AODCProperties properties) : base(properties)
    {
    }

    #endregion Construction

    #region DeviceProperties

    public override DeviceProperties Clone()
    {
        return new AODCProperties(this);
    }

    /// <summary>
    /// Always returns a one-element list, and bGetFullList does not change the result.
    /// </summary>
    public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, bool bGetFullList = false)
    {
        // The same 125 turnaround value is copied into whichever entry is built below.
        List<double> turnaroundTime = new List<double>() { 125 };
        List<ChannelInformation> channelInfo = new List<ChannelInformation>();

        // Addresses are compared against channel IDs, so an address equal to the
        // NODAL_INTERROGATE_36 channel ID selects that channel; the lookup is repeated inside the
        // branch to get the channel object.
        if (nAddress == FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NODAL_INTERROGATE_36, Frequency_Band.Low_Frequency).ChannelID)
        {
            IChannel interrogate = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NODAL_INTERROGATE_36, Frequency_Band.Low_Frequency);

            ChannelInformation channelInformation = new ChannelInformation();
            channelInformation.InterrogateChannel = interrogate;
            channelInformation.ReplyChannels = new IChannel[] { interrogate };
            channelInformation.TurnAroundTimes = turnaroundTime.ToArray();

            channelInfo.Add(channelInformation);
        }
        else if (nAddress == FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NODAL_INTERROGATE_37, Frequency_Band.Low_Frequency).ChannelID)
        {
            IChannel interrogate = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NODAL_INTERROGATE_37, Frequency_Band.Low_Frequency);

            ChannelInformation channelInformation = new ChannelInformation();
            channelInformation.InterrogateChannel = interrogate;
            channelInformation.ReplyChannels = new IChannel[] { interrogate };
            channelInformation.TurnAroundTimes = turnaroundTime.ToArray();

            channelInfo.Add(channelInformation);
        }
        else // Default to channel 36
        {
            // Any other address, such as 0 or an unused ID, gets the same entry as the
            // NODAL_INTERROGATE_36 case.
            IChannel interrogate = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NODAL_INTERROGATE_36, Frequency_Band.Low_Frequency);

            ChannelInformation channelInformation = new ChannelInformation();
            channelInformation.InterrogateChannel = interrogate;
            channelInformation.ReplyChannels = new IChannel[] { interrogate };
            channelInformation.TurnAroundTimes = turnaroundTime.ToArray();

            channelInfo.Add(channelInformation);
        }

        return channelInfo;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Can this beacon be used on a particular instrument.
    /// </summary>
    /// <param name="iTransceiver"></param>
    /// <returns></returns>
    public override bool IsCompatible(ITransceiver iTransceiver)
    {
        // Returns false for every transceiver, including null, so this beacon type is never
        // reported as compatible.
        return false;
    }

    #endregion DeviceProperties
}
