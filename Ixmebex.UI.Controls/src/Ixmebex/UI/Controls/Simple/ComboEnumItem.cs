/*
 * One enum value as a combo box entry: the entry shows the value's Description attribute when it
 * has one, otherwise the value's own name.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UI.Controls.Simple
{
    public class ComboEnumItem
    {
        public ComboEnumItem(Enum value)
        {
            Value = value;
        }

        public Enum Value { get; }

        public override string ToString()
        {
            return Value.GetDescriptionAttributeFromEnumValue();
        }
    }
}
