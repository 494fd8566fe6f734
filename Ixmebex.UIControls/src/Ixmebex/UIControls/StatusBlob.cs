/*
 * Holds one coloured marker's colour and pixel width, starting at 1.
 */
using System.Drawing;

namespace Ixmebex.UIControls
{
	public class StatusBlob
	{
		public Color Color { get; set; }

		public StatusBlob(Color color)
		{
			Color = color;
			Width = 1;
		}

		public int Width { get; set; }
	}
}
