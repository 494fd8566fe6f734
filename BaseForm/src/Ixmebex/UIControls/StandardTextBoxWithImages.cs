/*
 * A StandardTextBox with two small status pictures to its right (in the beacons table, the
 * beacon's own state and its parent's state). Image1 sits nearer the text, Image2 at the right
 * edge; a null picture leaves its place empty. The text box is reached through TextBox.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardTextBoxWithImages : UserControl
    {
        private readonly StandardTextBox m_TextBox = new StandardTextBox();
        private readonly PictureBox m_Picture1 = new PictureBox();
        private readonly PictureBox m_Picture2 = new PictureBox();

        public StandardTextBoxWithImages()
        {
            BackColor = Color.Black;
            foreach (PictureBox picture in new[] { m_Picture1, m_Picture2 })
            {
                picture.Dock = DockStyle.Right;
                picture.Width = 20;
                picture.SizeMode = PictureBoxSizeMode.CenterImage;
                Controls.Add(picture);
            }
            m_TextBox.Dock = DockStyle.Fill;
            Controls.Add(m_TextBox);
            m_TextBox.BringToFront();
        }

        public StandardTextBox TextBox
        {
            get { return m_TextBox; }
        }

        public Image Image1
        {
            get { return m_Picture1.Image; }
            set { m_Picture1.Image = value; }
        }

        public Image Image2
        {
            get { return m_Picture2.Image; }
            set { m_Picture2.Image = value; }
        }
    }
}
