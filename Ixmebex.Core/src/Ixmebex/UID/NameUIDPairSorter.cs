/*
 * Orders NameUIDPairs by name for display in selection lists, using the current culture's string
 * comparison; a null pair or name sorts first.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UID
{
    public class NameUIDPairSorter : IComparer<NameUIDPair>
    {
        public int Compare(NameUIDPair x, NameUIDPair y)
        {
            return string.Compare(x?.Name, y?.Name, StringComparison.CurrentCulture);
        }
    }
}
