/*
 * Declares three styles for visually separating multiple displayed groups.
 */
namespace Ixmebex.UIControls
{
	// To define the grouping style when multiple groups get displayed
	public enum GroupingStyle
	{
		RectangleGroup,
		RoundedRectangleGroup,
		SeparatorLine,
		GroupFullyCached
	}
}
