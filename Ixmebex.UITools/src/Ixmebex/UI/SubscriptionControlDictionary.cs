/*
 * Named on/off switches: a handler is disallowed only when its key is present and mapped to false.
 */
using System.Collections.Generic;

namespace Ixmebex.UI
{
    public class SubscriptionControlDictionary : Dictionary<string, bool>
    {
        public bool NotAllowed(string key)
        {
            if (ContainsKey(key) && this[key] == false)
                return true;
            
            return false;
        }
    }
}
