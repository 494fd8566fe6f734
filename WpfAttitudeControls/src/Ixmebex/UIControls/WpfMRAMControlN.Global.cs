/*
 * Supplies the fixed per-type brush pairs that AddBubble looks up, so a BubbleType missing from
 * this table can never be added to the control. The table is static, so every control instance
 * shares the same brush objects.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
	#region Static Attributes
    public partial class WpfMRAMControlN
    {
	    /// <summary>
	    /// Each entry repeats its key type and pairs a brush at alpha 128 with one at alpha 255.
	    /// </summary>
	    private static Dictionary<BubbleType, BubbleAttributes> s_BubbleAttributes = new Dictionary<BubbleType, BubbleAttributes>()
	    {
		    { BubbleType.BOP, new BubbleAttributes(BubbleType.BOP, new SolidColorBrush(Color.FromArgb(128, 0xDA, 0x72, 0xDA)), new SolidColorBrush(Color.FromArgb(255, 255, 160, 255))) },
		    { BubbleType.LFJ, new BubbleAttributes(BubbleType.LFJ, new SolidColorBrush(Color.FromArgb(128, 0x3C, 0xDC, 0xA0)), new SolidColorBrush(Color.FromArgb(255, 0, 255, 160))) },
		    { BubbleType.ERA_BlueRiser, new BubbleAttributes(BubbleType.ERA_BlueRiser, new SolidColorBrush(Color.FromArgb(128, 0x3C, 0xA0, 220)), new SolidColorBrush(Color.FromArgb(255, 0, 160, 255))) },
		    { BubbleType.ERA_BlueStack, new BubbleAttributes(BubbleType.ERA_BlueStack, new SolidColorBrush(Color.FromArgb(128, 0x3C, 0x78, 240)), new SolidColorBrush(Color.FromArgb(255, 0, 120, 255))) },
		    { BubbleType.ERA_YellowRiser, new BubbleAttributes(BubbleType.ERA_YellowRiser, new SolidColorBrush(Color.FromArgb(128, 200, 200, 60)), new SolidColorBrush(Color.FromArgb(255, 255, 255, 60))) },
		    { BubbleType.ERA_YellowStack, new BubbleAttributes(BubbleType.ERA_YellowStack, new SolidColorBrush(Color.FromArgb(128, 240, 240, 40)), new SolidColorBrush(Color.FromArgb(255, 255, 255, 60))) }
	    };
    }
	#endregion // Static Attributes
}
