/*
 * Holds one interrogation's replies for a single group: the group number, the 1-based member
 * numbers that answered, and a drawn width that grows while animating.
 */
using System.Collections.Generic;

namespace Ixmebex.UIControls
{
    public class GroupReplyEpoch
    {
        public GroupReplyEpoch(int group, List<int> memberReplies)
        {
            Width = 1;
            Group = group;
            MemberReplies = memberReplies;
        }
        /// <summary>
        /// As the group reply epoch expands, this is the width of the graphic.
        /// </summary>
        public int Width { get; set; }

        public int Group { get; }

        public List<int> MemberReplies { get; }
    }
}
