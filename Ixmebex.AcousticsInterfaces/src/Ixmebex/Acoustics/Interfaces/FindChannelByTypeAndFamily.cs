/*
 * Matches channels of an exact runtime type whose ID falls in the same hundreds group as a given
 * address, and optionally the same frequency band. Frequency_Band.Unknown accepts any band.
 */
using System;

namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByTypeAndFamily
    {
        private readonly Type m_ChannelType;
        private readonly int m_nAddress;
        private readonly Frequency_Band m_band;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                if (channel.GetType() == m_ChannelType)
                {
                    // Integer division groups IDs by hundreds. 205 and 299 both give 2 and match
                    // each other, while 199 gives 1 and does not. Negative values truncate toward
                    // zero.
                    int firstnet = channel.ChannelID / 100;
                    int secondnet = m_nAddress / 100;

                    if (firstnet == secondnet)
                    {
                        if (channel.Band == m_band || m_band == Frequency_Band.Unknown)
                        {
                            bMatch = true;
                        }
                    }
                }
            }


            return bMatch;
        }

        public FindChannelByTypeAndFamily(Type ChannelType, int nAddress, Frequency_Band band = Frequency_Band.Unknown)
        {
            m_ChannelType = ChannelType;
            // Addresses above 3300 up to 5000 are shifted down by 3200 before they are stored, so
            // 3405 becomes 205 and falls in group 2. Channel IDs get no such shift in IsMatch.
            if(nAddress>3300 && nAddress <= 5000)
            {
                nAddress -= 3200;
            }
            m_nAddress = nAddress;
            m_band = band;
        }
    }
}
