/*
 * Draws the string of a multi-line text entity onto a Graphics surface in the same way as Text.
 * Format braces and the prefix up to the first ';' are removed, a sans-serif pixel font is sized
 * from the text height, and the string is drawn mirrored and rotated about its insertion point
 * inside a saved container. Unlike Text, the y position gets no half-font shift. CalculateExtent
 * returns a new Extent without reading its arguments.
 */
using System;
using System.Drawing;

namespace Ixmebex.Dxf
{
	public class MText  {

		public Extent CalculateExtent(float pixelsPerUnit, DL_MTextData data, double xOffset, double yOffset, double xScale, double yScale, double angleDegrees)
        {
			return new Extent ();
		}

        public void Draw(Graphics graphics, float pixelsPerUnit, DL_MTextData data, double xOffset, double yOffset, double xScale, double yScale, System.Collections.Generic.Dictionary<UInt32, Color> converter, Color color)
        {
            if (String.IsNullOrEmpty(data.Text))
                return;

			float angle = (float)(data.AngleRadians * 180.0 / Math.PI);

            PointF pos = new PointF((float)((data.InsertLocationX * xScale + xOffset) * pixelsPerUnit), (float)((data.InsertLocationY * yScale + yOffset) * pixelsPerUnit) );

            string newtext = data.Text;
            if (newtext[0] == '{')
                newtext = newtext.Remove(0, 1);
            if (newtext.Length > 0 && newtext[newtext.Length - 1] == '}')
                newtext = newtext.Remove(newtext.Length - 1, 1);
            int formatEnd = newtext.IndexOf(';');
            if (formatEnd != -1)
                newtext = newtext.Remove(0, formatEnd + 1);
            

            // Font size is height × yScale × pixels per unit, kept at least 1 px; xScale has no
            // effect on it.
            float fontSize = (float)(data.Height * yScale * pixelsPerUnit);
			if (fontSize < 1)
				fontSize = 1;

			Color txtcolor = color;
			// converter maps the entity's colour index to a Color, and an index missing from the
			// dictionary makes the indexer throw KeyNotFoundException. With a null converter the
			// passed colour is used.
			if (converter != null)
				txtcolor = converter [data.Attributes.Color];		

			using (var font=new Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel))
			{
				using (var brush = new SolidBrush (txtcolor)) {
					var state = graphics.BeginContainer();
					graphics.TranslateTransform(pos.X, pos.Y);
					graphics.ScaleTransform(1.0F, -1.0F);
					graphics.RotateTransform(-angle);
					graphics.TranslateTransform(-pos.X, -pos.Y);

					graphics.DrawString(newtext, font, brush, pos);
					

					graphics.EndContainer (state);
				}
			}
        }
    }
}
