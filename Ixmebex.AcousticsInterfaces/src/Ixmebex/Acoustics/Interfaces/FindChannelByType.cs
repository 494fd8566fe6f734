/*
 * Matches a channel whose exact runtime type appears in the array given at construction. A derived
 * type does not count, unlike in FindChannelByTypeAndAddress.
 */
using System;

namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByType
    {
        private readonly Type[] m_ChannelTypeArray;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                // The loop stops at the first hit, and an empty array matches nothing.
                foreach (Type type in m_ChannelTypeArray)
                {
                    if (type == channel.GetType())
                    {
                        bMatch = true;
                        break;
                    }
                }
            }

            return bMatch;
        }

        public FindChannelByType(Type[] ChannelTypeArray)
        {
            m_ChannelTypeArray = ChannelTypeArray;
        }
    }
}
