/*
 * Carries one change of a WPF unit-aware control to the UnitAwareControlChangeEvent handlers: what
 * happened (a user edit, or a validated value that lay outside the allowed range) and the
 * control's value after it, in internal units for numeric boxes.
 */
using System;

namespace Ixmebex.WpfControls
{
    public enum ChangeType
    {
        UserControlChange,
        RangeError
    }

    public delegate void WpfUnitAwareControlChangeDelegate(object sender, WpfUnitAwareControlChangeEventArgs args);

    public class WpfUnitAwareControlChangeEventArgs : EventArgs
    {
        public WpfUnitAwareControlChangeEventArgs(ChangeType changeType, object controlValue)
        {
            ChangeType = changeType;
            ControlValue = controlValue;
        }

        public ChangeType ChangeType { get; private set; }

        public object ControlValue { get; private set; }
    }
}
