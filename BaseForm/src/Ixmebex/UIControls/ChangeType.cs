/*
 * Says what happened to a unit-aware control when it raises UnitAwareControlChangeEvent. The
 * screens test for a user edit under several names (KeyPress, ValueChange, TextBoxTextChanged,
 * eChanged and so on); these are the same value as UserChange, so every screen sees a committed
 * edit whichever name it tests. Names that a screen lists side by side in one switch keep distinct
 * values: MouseClick and BitToggle for clicks and toggles, UnitChanged for a change of display
 * units, HighLevelSetting (also Source) for a selection made by code on the user's behalf.
 */
namespace Ixmebex.UIControls
{
    public enum ChangeType
    {
        None = 0,

        UserChange = 1,
        KeyPress = UserChange,
        ValueOnly = UserChange,
        ValueChange = UserChange,
        UserValueChanged = UserChange,
        TextBoxTextChanged = UserChange,
        ContentChanged = UserChange,
        LocalizedTextChanged = UserChange,
        Update = UserChange,
        eChanged = UserChange,
        valid = UserChange,

        MouseClick = 2,
        BitToggle = 3,

        HighLevelSetting = 4,
        Source = HighLevelSetting,

        UnitChanged = 5,
        UnitOnly = UnitChanged,
        UnitValueChanged = UnitChanged,

        ValueAndUnit = 6,
        validity = 7,
        LostFocus = 8,
        eChanging = 9,
        eReceiveFocus = 10,
        ChangeToReadOnly = 11
    }
}
