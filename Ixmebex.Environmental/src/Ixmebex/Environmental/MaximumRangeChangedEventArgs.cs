/*
 * Carries the new maximum operating range (m) to its subscribers.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class MaximumRangeChangedEventArgs : EventArgs
    {
        public MaximumRangeChangedEventArgs(uint maximumRange)
        {
            MaximumRange = maximumRange;
        }

        public uint MaximumRange { get; private set; }
    }
}
