/*
 * Describes a low-frequency nodal beacon whose channel table is built once per type and shared by
 * every instance, whatever the address. Setting Address keeps the shared address lookup tables in
 * step and marks the property modified. It then refreshes the channel information and available
 * addresses, and re-derives the unique interrogate and reply channels from the new address. The
 * turnaround time is not stored but is worked out from the current interrogate channel type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

[Serializable()]
public class BellerophonProperties : LPTBeaconProperties
{
    #region Construction

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="properties">Instance to copy</param>
    public BellerophonProperties(BellerophonProperties properties) : base (properties)
    {
    }

    #endregion Construction

    #region DeviceProperties

    public override DeviceProperties Clone()
    {
        return new BellerophonProperties(this);
    }

    #endregion DeviceProperties

    public BellerophonProperties()
    {
    }

    #region BeaconProperties
    /// <summary>
    /// Offers the full five-step power range, lowest first.
    /// </summary>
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
    /// Runs once before first use of the type. Every unique and group interrogate channel in the
    /// low band is paired with all nodal group reply channels and a single 320 turnaround, so N
    /// interrogate channels yield N entries.
    /// </summary>
    static BellerophonProperties()
    {
        m_ChannelInfo = new List<ChannelInformation>();

        if (m_ChannelInfo.Count == 0)
        {
            List<IChannel> interrogate = FrequencyChart.GetChannelsOfType(new Type[] { typeof(NodalUniqueInterrogateChannel), typeof(NodalGroupInterrogateChannel) }, Frequency_Band.Low_Frequency);
            List<IChannel> reply = FrequencyChart.GetChannelsOfType(new Type[] { typeof(NodalGroupReplyChannel) }, Frequency_Band.Low_Frequency);

            foreach (IChannel channel in interrogate)
            {
                List<double> turnaroundTime = new List<double>() { 320 };

                ChannelInformation channelInformation = new ChannelInformation();
                channelInformation.InterrogateChannel = channel;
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
        // Returns the shared static list itself for any address, so a caller that alters it alters
        // it for every instance.
        return m_ChannelInfo;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Address is the reply channel
    /// </summary>
    public override Beacon_Address Address
    {
        get { return m_Address; }
        set
        {
            // A null value or the current value does nothing, leaving the lookup tables and
            // modified flags untouched.
            if( value != null && m_Address != value )
            {
                SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.Address });

                // Address is reply channel
                if (IsHPR)
                {
                    if (Address != value)
                    {
                        AddressLookupTable.ActiveHPRAddress.Remove(Address);
                    }
                    AddressLookupTable.ActiveHPRAddress.Add(value);
                }
                // The old address is released before the new one is acquired, and both calls run
                // before m_Address changes, so the Address getter here still gives the old value.
                AddressLookupTable.ReleaseAddress(Address);
                AddressLookupTable.AcquireAddress(value);

                m_Address = value;

                // Runs after the assignment, so Address.Value here is the new address.
                ChannelInformation = GetChannelInfoForAddress(Address.Value);

                List<Beacon_Address> availableAddresses = new List<Beacon_Address>();
                AddressLookupTable.GetAvailableAddresses(AddressingType, Address, ref availableAddresses);
                AvailableAddresses = availableAddresses.ToArray();

                // Runs for every new address, whatever the reply channel holds, so the unique channels follow it.
                {
                    IChannel interrogateChannel = FrequencyChart.GetNodalUniqueInterrogateChannelForAddress(value.Value);

                    if (interrogateChannel != null)
                    {
                        BaseInterrogateChannel = interrogateChannel;
                    }

                    List<IChannel> replyChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(NodalUniqueReplyChannel), value.Value, FrequencyBand);

                    if (replyChannels != null && replyChannels.Count > 0)
                    {
                        ReplyChannel = replyChannels[0];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes are discarded. Reads give 320 when the interrogate channel is a nodal unique type and
    /// 240 for any other type, e.g. a group interrogate channel.
    /// </summary>
    public override double TurnAroundTime
    {
        get
        {
            if(InterrogateChannel.ChannelType == typeof(NodalUniqueInterrogateChannel))
                return 320;

            return 240;
        }
        set
        {
            return;
        }
    }
    #endregion
}
