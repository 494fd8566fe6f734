/*
 * Matches a channel whose ChannelType is the requested type or derives from it, and whose
 * ChannelID and SignalType both equal the stored values.
 */
using System;

namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByTypeAndAddress
    {
        /// <summary>
        /// The constructor always replaces this int.MinValue initializer.
        /// </summary>
        private readonly int m_nAddress = int.MinValue;
        private readonly Type m_ChannelType;
        private readonly SignalType m_SignalType;

        public FindChannelByTypeAndAddress(Type ChannelType, int nAddress, SignalType signaltype)
        {
            m_ChannelType = ChannelType;
            m_nAddress = nAddress;
            m_SignalType = signaltype;
        }

        public bool IsMatch(IChannel iChannel)
        {
            bool bMatch = false;
            // This reads the ChannelType property rather than GetType() and also accepts
            // subclasses, which FindChannelByTypeAndChannel does not.
            if (iChannel.ChannelType == m_ChannelType || iChannel.ChannelType.IsSubclassOf(m_ChannelType))
            {
                if (iChannel.ChannelID == m_nAddress && iChannel.SignalType == m_SignalType)
                    return true;
            }
            return bMatch;
        }
    }
}
