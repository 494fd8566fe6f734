/*
 * Holds one difference as text: an item name and its two differing values, stored unchanged by the
 * constructor.
 */
using System;

namespace Ixmebex.SystemManager
{
    class Difference
    {
        public String ItemName = string.Empty;
        public String Value1 = string.Empty;
        public String Value2 = string.Empty;

        public Difference(string sItemName, string sValue1, string sValue2)
        {
            // Null arguments overwrite the empty-string field defaults.
            ItemName = sItemName;
            Value1 = sValue1;
            Value2 = sValue2;
        }
    }
}
