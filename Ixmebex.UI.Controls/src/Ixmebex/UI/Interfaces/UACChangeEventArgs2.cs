/*
 * What a unit aware control announces through UACChangeEvent: the kind of change, and, for a reset
 * or a new value, the control's name, its text after the change and the control itself. A change
 * that is only a state change (such as enabling) carries just the kind and the control.
 */
using System;

namespace Ixmebex.UI.Interfaces
{
    public class UACChangeEventArgs2 : EventArgs
    {
        public UACChangeEventArgs2(ChangeType2 changeType, string controlName, string text, object control)
        {
            ChangeType = changeType;
            ControlName = controlName;
            Text = text;
            Control = control;
        }

        public UACChangeEventArgs2(ChangeType2 changeType, object control)
            : this(changeType, null, null, control)
        {
        }

        public ChangeType2 ChangeType { get; }
        public string ControlName { get; }
        public string Text { get; }
        public object Control { get; }
    }
}
