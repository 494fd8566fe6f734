/*
 * Stand-in for the table library's columns (XPTable.Models): a column model holds the header
 * height and the ordered columns; a column has its header text, width and sort order. Image
 * columns draw the cell's image(s) before its text; number columns show the cell's value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace XPTable.Models
{
    public abstract class Column
    {
        protected Column()
        {
        }

        protected Column(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = string.Empty;
        public int Width { get; set; } = 75;
        public SortOrder SortOrder { get; set; }
    }

    public class TextColumn : Column
    {
    }

    public class NumberColumn : Column
    {
        public NumberColumn(string text) : base(text)
        {
        }
    }

    public class ImageColumn : Column
    {
    }

    public class DoubleImageColumn : Column
    {
    }

    public class ColumnCollection : List<Column>
    {
    }

    public class ColumnModel : Component
    {
        public ColumnCollection Columns { get; } = new ColumnCollection();
        public int HeaderHeight { get; set; } = 20;
    }
}
