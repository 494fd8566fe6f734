/*
 * Holds one selectable beacon address: its integer value, a display label that ToString returns,
 * an availability flag and the channel it maps to. The constructors differ only in how the channel
 * is found, and all of them start the entry as available.
 */
using System;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    [Serializable]
    public class Beacon_Address
    {
        private string m_sLabel;
        private int m_nAddress;
        private bool m_bAvailable;
        private IChannel m_iChannel;

        public Beacon_Address( Beacon_Address beaconAddress )
        {
            // Available is not copied but reset to true, and the channel reference is shared
            // rather than cloned; a null label in the source makes string.Copy throw.
            m_iChannel = beaconAddress.m_iChannel;
            m_nAddress = beaconAddress.m_nAddress;
            m_sLabel = string.Copy( beaconAddress.m_sLabel );
            m_bAvailable = true;
        }

        public Beacon_Address( IChannel iChannel )
        {
            m_iChannel = iChannel;
            // The address is taken from the channel's ChannelID, so a null channel throws here.
            m_nAddress = iChannel.ChannelID;
            m_sLabel = iChannel.ChannelID.ToString();
            m_bAvailable = true;
        }

        public Beacon_Address(int nAddress, IChannel channel)
        {
            m_nAddress = nAddress;
            m_sLabel = nAddress.ToString();
            m_iChannel = channel;
            m_bAvailable = true;
        }

        public Beacon_Address( int nAddress )
        {
            m_nAddress = nAddress;
            m_sLabel = nAddress.ToString();
            // With no channel to hand, the entry gets the chart's invalid-channel entry for an
            // unknown band instead of null.
            m_iChannel = FrequencyChart.GetChannelFromEnum( ChannelEnumerate.e_INVALID_CHANNEL, Frequency_Band.e_BAND_UNKNOWN );
            m_bAvailable = true;
        }

        public Beacon_Address( int nAddress, SignalType signalType, Frequency_Band band)
        {
            m_nAddress = nAddress;
            m_sLabel = nAddress.ToString();
            // The address doubles as the channel ID for the chart lookup; address 5 looks up
            // channel ID 5 of the given signal type and band.
            m_iChannel = FrequencyChart.GetChannelFromID( nAddress, signalType, band);
            m_bAvailable = true;
        }

        public int Value
        {
            get { return m_nAddress; }
        }

        public string Label
        {
            get { return m_sLabel; }
            set { m_sLabel = value; }
        }

        public bool Available
        {
            get { return m_bAvailable; }
            set { m_bAvailable = value; }
        }

        public IChannel ChannelInformation
        {
            get { return m_iChannel; }
            set { m_iChannel = value; }
        }

        public override string ToString()
        {
            return m_sLabel;
        }
    }
}
