/*
 * Draws a single-line text entity onto a Graphics surface in pixels. Draw strips a leading '{', a
 * trailing '}' and any prefix up to the first ';', then sizes a sans-serif font from the text
 * height. It draws the string inside a saved container that mirrors and rotates it around the
 * insertion point. CalculateExtent returns a new Extent without reading its arguments.
 */
using System;
using System.Drawing;

namespace Ixmebex.Dxf
{
    public class Text  {
		public Extent CalculateExtent(float pixelsPerUnit, DL_TextData data, double xOffset, double yOffset, double xScale, double yScale, double angleDegrees)
        {
			return new Extent ();
		}

        public void Draw(Graphics graphics, float pixelsPerUnit, DL_TextData data, double xOffset, double yOffset, double xScale, double yScale, System.Collections.Generic.Dictionary<UInt32, Color> converter, Color color)
        {
            if (String.IsNullOrEmpty(data.Text))
            {
                return;
            }

			// The stored angle is in radians, while GDI+ transforms take degrees; for example π/2
			// becomes 90.
			float angle = (float)(data.AngleRadians * 180.0 / Math.PI);

            string newtext = data.Text;
            if (newtext[0] == '{')
                newtext = newtext.Remove(0, 1);
            if (newtext.Length > 0 && newtext[newtext.Length - 1] == '}')
                newtext = newtext.Remove(newtext.Length - 1, 1);
            // For "{\fArial;Hello}" the braces go first, leaving "\fArial;Hello", and this cut
            // keeps "Hello". Any text holding a ';' loses everything up to and including the first
            // one.
            int formatEnd = newtext.IndexOf(';');
            if (formatEnd != -1)
                newtext = newtext.Remove(0, formatEnd + 1);

            // A height of 2.5 units at yScale 1 and 4 pixels per unit gives a 10 px font. Anything
            // below 1 px is raised to 1, because Font rejects a size of zero or less.
            float fontSize = (float)(data.Height * yScale * pixelsPerUnit);
			if (fontSize < 1)
				fontSize = 1;

            // x and y are scaled, offset and converted to pixels as in Line, and y also gains half
            // the font size.
            PointF pos = new PointF((float)((data.InsertLocationX * xScale + xOffset) * pixelsPerUnit), (float)((data.InsertLocationY * yScale + yOffset) * pixelsPerUnit) + fontSize / 2);
			Color txtcolor = color;
			if (converter != null)
				txtcolor = converter [data.Attributes.Color];			

            using (var font=new Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel)) {
                using (var brush = new SolidBrush (txtcolor)) {
					// BeginContainer saves the transform so the mirror and rotation below apply to
					// this string only, and EndContainer restores it.
					var state = graphics.BeginContainer();
					// Translate, flip y, rotate and translate back: the text is mirrored and
					// turned about pos itself, so the insertion point stays put. The angle is
					// negated because the flip reverses the turning direction.
					graphics.TranslateTransform(pos.X, pos.Y);
					graphics.ScaleTransform(1.0F, -1.0F);
					graphics.RotateTransform(-angle);
					graphics.TranslateTransform(-pos.X, -pos.Y);
					graphics.DrawString (newtext, font, brush, pos);
					graphics.EndContainer (state);
                }
            }
        }
    }
}
