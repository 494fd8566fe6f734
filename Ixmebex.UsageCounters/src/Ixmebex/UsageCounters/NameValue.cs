/*
 * One detail of a usage counter, such as the device or the event ID it counts. Two counters of a
 * category are the same counter when their details have the same names and values.
 */
using System;

namespace Ixmebex.UsageCounters
{
    [Serializable]
    public class NameValue
    {
        public NameValue()
        {
        }

        public NameValue(string name, string value, Type type = Type.String)
        {
            Name = name;
            Value = value;
            Type = type;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public Type Type { get; set; }
    }
}
