/*
 * Describes a beacon using the full-frequency OBC interrogate and reply channels, with channel
 * information built once per type and returned for every address. Each interrogate channel is
 * paired with the complete reply list and a turnaround chosen from its channel ID.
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
public class OBCProperties : BeaconProperties
{
    #region Construction

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="properties">Instance to copy</param>
    public OBCProperties(OBCProperties properties) : base (properties)
    {
    }

    #endregion Construction

    #region DeviceProperties

    public override DeviceProperties Clone()
    {
        return new OBCProperties(this);
    }

    #endregion DeviceProperties


    public OBCProperties()
    {
    }

    #region BeaconProperties
    public override List<Transmit_Power> GetRangePowerList()
    {
        return new List<Transmit_Power>()
        {
            Transmit_Power.UltraLow,
            Transmit_Power.Low,
            Transmit_Power.Med,
            Transmit_Power.High,
            Transmit_Power.Max
        };
    }
    #endregion //BeaconProperties

    #region BeaconPropertiesBase

    private static List<ChannelInformation> m_ChannelInfo;

    /// <summary>
    /// Runs once before first use of the type, so every instance shares the one table it fills.
    /// </summary>
    static OBCProperties()
    {
        m_ChannelInfo = new List<ChannelInformation>();

        if (m_ChannelInfo.Count == 0)
        {
            // Both lookups use Full_Frequency, so the table covers the whole band rather than only
            // low-frequency channels.
            List<IChannel> interrogate = FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCInterrogateChannel) }, Frequency_Band.Full_Frequency);
            List<IChannel> reply = FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCReplyChannel) }, Frequency_Band.Full_Frequency);

            foreach (IChannel channel in interrogate)
            {
                List<double> turnaroundTime = new List<double>();

                ChannelInformation channelInformation = new ChannelInformation();

                // Channel IDs up to 23 get 300 and higher IDs get 400; e.g. ID 23 gives 300 and ID
                // 24 gives 400.
                if (channel.ChannelID <= 23)
                    turnaroundTime.Add(300);
                else
                    turnaroundTime.Add(400);
                
                channelInformation.InterrogateChannel = channel;
                // Every entry receives its own array copy of the same full reply channel list.
                channelInformation.ReplyChannels = reply.ToArray();
                channelInformation.TurnAroundTimes = turnaroundTime.ToArray();

                m_ChannelInfo.Add(channelInformation);
            }
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Gets the list of Channel information for requested address
    /// </summary>
    /// <param name="nAddress"></param>
    /// <returns></returns>
    public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, bool bGetFullList = false)
    {
        // The address is ignored and the shared static list itself is returned, so changes made by
        // a caller reach every instance.
        return m_ChannelInfo;
    }

    #endregion
}
