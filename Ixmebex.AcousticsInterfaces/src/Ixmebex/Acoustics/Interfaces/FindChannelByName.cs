/*
 * Matches a channel by the Description text attached to its ChannelEnum value. The enum's string
 * form is looked up as a field on its own type, and that field's first Description must equal the
 * stored name.
 */
using System.ComponentModel;
using System.Reflection;

namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByName
    {
        private readonly string m_sChannelName;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                // GetField succeeds only when the value's ToString text is the name of a public
                // static field of its type, as with a named enum member. Otherwise fi is null and
                // the channel does not match.
                FieldInfo fi = channel.ChannelEnum.GetType().GetField(channel.ChannelEnum.ToString());

                if (fi != null)
                {
                    DescriptionAttribute[] attributes =
                        (DescriptionAttribute[]) fi.GetCustomAttributes(typeof (DescriptionAttribute), false);

                    if (attributes.Length > 0)
                    {
                        // The comparison is ordinal and case-sensitive, and only the first
                        // Description attribute is considered.
                        if (attributes[0].Description.ToString() == m_sChannelName)
                        {
                            bMatch = true;
                        }
                    }
                }
            }

            return bMatch;
        }

        public FindChannelByName(string sChannelName)
        {
            m_sChannelName = sChannelName;
        }
    }
}
