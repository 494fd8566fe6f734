/*
 * The kind of control a table header or data cell is drawn as, and edited with, as named in the
 * table's XML header definition.
 */
namespace Ixmebex.WpfControls
{
    public enum UIControlType
    {
        Blank,
        Label,
        TextBox,
        NumericBox,
        CheckBox,
        CheckBoxTristate,
        CheckBoxCombo,
        ComboBox,
        Menu,
        Image,
        ImageButton,
        ImageLabel,
        SwatchAndImage,
        SwatchAndAnimation,
        DegreesMinutesSecondsNorth,
        DegreesMinutesSecondsEast,
        CurrentPositionDisplayFormat_North,
        CurrentPositionDisplayFormat_East
    }
}
