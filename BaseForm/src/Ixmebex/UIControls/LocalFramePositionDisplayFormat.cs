/*
 * The local-frame position display formats by the names the screens compare
 * DisplayUnits.CurrentLocalFramePositionDisplayFormat with. As for the world frame, the current
 * format is a UnitValue, so each name is that format's UnitValue: WorldInTableWithErrors shows
 * the world position in the nav text table together with its errors.
 */
namespace Ixmebex.UIControls
{
    public static class LocalFramePositionDisplayFormat
    {
        public const UnitValue WorldInTableWithErrors = UnitValue.WorldInTableWithErrors;
    }
}
