/*
 * The inclinations a multi-bubble attitude control can show, one bubble each. The description is
 * the label drawn beside the bubble.
 */
using System.ComponentModel;

namespace Ixmebex.UIControls
{
    public enum BubbleType
    {
        [Description("BOP")]
        BOP,
        [Description("LFJ")]
        LFJ,
        [Description("Blue Riser")]
        ERA_BlueRiser,
        [Description("Blue Stack")]
        ERA_BlueStack,
        [Description("Yellow Riser")]
        ERA_YellowRiser,
        [Description("Yellow Stack")]
        ERA_YellowStack
    }
}
