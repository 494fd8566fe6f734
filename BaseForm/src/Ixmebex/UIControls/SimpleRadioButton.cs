/*
 * A skinned radio button with the same plain IsChecked, text and CheckChangedEvent as
 * SimpleCheckBox. Each one stands alone: the screen unchecks the others of its set when one
 * becomes checked.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixmebex.UIControls
{
    public class SimpleRadioButton : SimpleCheckBox
    {
        protected override ToggleButton CreateToggle()
        {
            return new RadioButton();
        }
    }
}
