/*
 * Matches a channel whose ChannelID equals the number given at construction.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByID
    {
        private readonly int m_nChannelID;

        public bool IsMatch(IChannel iChannel)
        {
            bool bMatch = false;

            // The comparison is exact, with no grouping by hundreds as FindChannelByTypeAndFamily
            // does.
            if (iChannel.ChannelID == m_nChannelID)
            {
                bMatch = true;
            }
            return bMatch;
        }

        public FindChannelByID(int nChannel)
        {
            m_nChannelID = nChannel;
        }
    }
}
