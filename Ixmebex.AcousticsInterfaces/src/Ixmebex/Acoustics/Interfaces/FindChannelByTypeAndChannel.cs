/*
 * Matches a channel only when its exact runtime type, its ChannelID and its SignalType all equal
 * the values given at construction. A null channel never matches.
 */
using System;

namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByTypeAndChannel
    {
        private readonly Type m_ChannelType;
        private readonly int m_nAddress;
        private readonly SignalType m_SignalType;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                // GetType() is compared exactly, so a subclass of m_ChannelType fails here, while
                // FindChannelByTypeAndAddress would accept it through IsSubclassOf.
                if (channel.GetType() == m_ChannelType &&
                    channel.ChannelID == m_nAddress &&
                    channel.SignalType == m_SignalType)
                {
                    bMatch = true;
                }
            }

            return bMatch;
        }

        public FindChannelByTypeAndChannel(Type ChannelType, int nAddress, SignalType signaltype)
        {
            m_ChannelType = ChannelType;
            m_nAddress = nAddress;
            m_SignalType = signaltype;
        }
    }
}
