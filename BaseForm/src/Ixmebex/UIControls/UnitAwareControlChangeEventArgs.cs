/*
 * Carries what changed on a unit-aware control to the screens that listen to it, and the
 * delegate those listeners use. A change made by typing also carries the text as it now stands
 * and the unit it is shown in.
 */
using System;

namespace Ixmebex.UIControls
{
    public delegate void UnitAwareControlChangeDelegate(object sender, UnitAwareControlChangeEventArgs args);

    public class UnitAwareControlChangeEventArgs : EventArgs
    {
        public UnitAwareControlChangeEventArgs(ChangeType changeType)
            : this(changeType, null, null)
        {
        }

        public UnitAwareControlChangeEventArgs(ChangeType changeType, string controlValue, string controlUnit)
        {
            ChangeType = changeType;
            ControlValue = controlValue;
            ControlUnit = controlUnit;
        }

        public ChangeType ChangeType { get; }

        public string ControlValue { get; }

        public string ControlUnit { get; }
    }
}
