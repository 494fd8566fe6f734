/*
 * A rich text box that adds text in a given font, text colour and highlight colour: AppendTextAsRtf
 * adds at the end, InsertTextAsRtf at the caret. The text goes in as plain text and is then
 * formatted, so the box's RTF carries the font, the colour and the highlight of every piece
 * written. TextColor and HiglightColor hold the box's default text and highlight colours.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ExRichTextBox : RichTextBox
    {
        public ExRichTextBox()
        {
            TextColor = RtfColor.Black;
            HiglightColor = RtfColor.White;
        }

        public RtfColor TextColor { get; set; }

        public RtfColor HiglightColor { get; set; }

        public void AppendTextAsRtf(string text, Font font, RtfColor textColor, RtfColor backColor)
        {
            Select(TextLength, 0);
            InsertTextAsRtf(text, font, textColor, backColor);
            Select(TextLength, 0);
        }

        public void InsertTextAsRtf(string text, Font font, RtfColor textColor, RtfColor backColor)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            int start = SelectionStart;
            SelectedText = text.Replace("\r\n", "\n");
            int end = SelectionStart;

            Select(start, end - start);
            SelectionFont = font ?? Font;
            SelectionColor = ToColor(textColor);
            SelectionBackColor = ToColor(backColor);
            Select(end, 0);
        }

        private static Color ToColor(RtfColor rtfColor)
        {
            return Color.FromName(rtfColor.ToString());
        }
    }
}
