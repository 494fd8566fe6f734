/*
 * Pairs a display name with a Type and turns into just that name wherever it is shown as text,
 * such as in a list control.
 */
using System;

namespace Ixmebex.UIControls
{
    public class ReportNameTypeBinder
    {
        public string Name;
        public Type Type;

        public ReportNameTypeBinder(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
