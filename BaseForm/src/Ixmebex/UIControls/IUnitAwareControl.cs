/*
 * The contract of a Windows Forms control whose value is tracked against the last value that was
 * loaded into it. UserModified is set when the user has entered a value not yet applied,
 * UndoModification puts the loaded value back, and UnitAwareControlChangeEvent reports each edit.
 * Helpers walks control trees through this interface.
 */
namespace Ixmebex.UIControls
{
    public interface IUnitAwareControl
    {
        event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        bool UserModified { get; set; }

        void UndoModification();
    }
}
