/*
 * An IPv4 address entry: four number boxes of up to three digits separated by dots. Typing a dot,
 * or a third digit, moves on to the next box, Backspace in an empty box goes back to the previous
 * one. An address set by the program (IPAddress or IPAddressString) becomes the loaded value; when
 * the user edits it to something else the control counts as user-modified, is highlighted (when
 * HighlightOnUserModify is on) and reports each edit through UnitAwareControlChangeEvent. Valid
 * tells whether the boxes hold a whole address with every part from 0 to 255, a broadcast address
 * counting only when BroadcastAddress allows it; IPAddress is null while the entry is not valid.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class IPv4AddressControl : UserControl, IUnitAwareControl
    {
        private readonly TextBox[] m_Octets = new TextBox[4];
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;
        private bool m_bReadOnly;
        private bool m_bBroadcastAddress;
        private bool m_bSettingText;
        private string m_LoadedAddress = String.Empty;

        public IPv4AddressControl()
        {
            SuspendLayout();
            BackColor = Color.Black;
            ForeColor = Color.LightBlue;
            BorderStyle = BorderStyle.FixedSingle;
            for (int i = 0; i < 4; i++)
            {
                TextBox box = new TextBox();
                box.BorderStyle = BorderStyle.None;
                box.MaxLength = 3;
                box.TextAlign = HorizontalAlignment.Center;
                box.TextChanged += Octet_TextChanged;
                box.KeyPress += Octet_KeyPress;
                box.KeyDown += Octet_KeyDown;
                m_Octets[i] = box;
                Controls.Add(box);
            }
            Size = new Size(161, 26);
            ResumeLayout(false);
            ApplyColours();
            LayoutBoxes();
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        /// <summary>
        /// The address in the boxes, or null while they do not hold a valid address.
        /// </summary>
        public IPAddress IPAddress
        {
            get
            {
                IPAddress address;
                return (Valid && IPAddress.TryParse(IPAddressString, out address)) ? address : null;
            }
            set { IPAddressString = (value != null) ? value.ToString() : String.Empty; }
        }

        /// <summary>
        /// The dotted form of the four boxes, e.g. "192.168.1.10". Setting it loads a new address.
        /// </summary>
        public string IPAddressString
        {
            get
            {
                if (Array.TrueForAll(m_Octets, b => b.Text.Length == 0))
                {
                    return String.Empty;
                }
                return String.Join(".", Array.ConvertAll(m_Octets, b => b.Text));
            }
            set
            {
                string[] parts = (value ?? String.Empty).Trim().Split('.');
                m_bSettingText = true;
                try
                {
                    for (int i = 0; i < 4; i++)
                    {
                        m_Octets[i].Text = (parts.Length == 4) ? parts[i].Trim() : String.Empty;
                    }
                }
                finally
                {
                    m_bSettingText = false;
                }
                m_LoadedAddress = IPAddressString;
                Valid = CheckValid();
            }
        }

        public bool Valid { get; set; }

        /// <summary>
        /// Whether a broadcast address (last part 255) is accepted as valid.
        /// </summary>
        public bool BroadcastAddress
        {
            get { return m_bBroadcastAddress; }
            set { m_bBroadcastAddress = value; Valid = CheckValid(); }
        }

        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                m_bReadOnly = value;
                foreach (TextBox box in m_Octets)
                {
                    box.ReadOnly = value;
                }
                ApplyColours();
            }
        }

        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                if (!value)
                {
                    m_LoadedAddress = IPAddressString;
                }
                ApplyColours();
            }
        }

        public bool HighlightOnUserModify
        {
            get { return m_bHighlightOnUserModify; }
            set { m_bHighlightOnUserModify = value; ApplyColours(); }
        }

        public Color HighlightBackColor
        {
            get { return m_HighlightBackColor; }
            set { m_HighlightBackColor = value; ApplyColours(); }
        }

        public Color HighlightForeColor
        {
            get { return m_HighlightForeColor; }
            set { m_HighlightForeColor = value; ApplyColours(); }
        }

        public void UndoModification()
        {
            IPAddressString = m_LoadedAddress;
            UserModified = false;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            ApplyColours();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            ApplyColours();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutBoxes();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutBoxes();
        }

        private bool CheckValid()
        {
            int last = -1;
            foreach (TextBox box in m_Octets)
            {
                if (!Int32.TryParse(box.Text, NumberStyles.None, CultureInfo.InvariantCulture, out last) || last > 255)
                {
                    return false;
                }
            }
            return m_bBroadcastAddress || last != 255;
        }

        private void ApplyColours()
        {
            if (m_Octets[3] == null)
            {
                return;
            }

            bool bHighlighted = m_bUserModified && m_bHighlightOnUserModify;
            Color back = bHighlighted ? m_HighlightBackColor : BackColor;
            Color fore = bHighlighted ? m_HighlightForeColor : ForeColor;
            foreach (TextBox box in m_Octets)
            {
                box.BackColor = back;
                box.ForeColor = fore;
            }
            Invalidate();
        }

        private void LayoutBoxes()
        {
            if (m_Octets[3] == null)
            {
                return;
            }

            Size client = ClientSize;
            int dotWidth = Math.Max(6, TextRenderer.MeasureText(".", Font, Size.Empty, TextFormatFlags.NoPadding).Width + 4);
            int boxWidth = Math.Max(10, (client.Width - (3 * dotWidth)) / 4);
            int boxHeight = m_Octets[0].PreferredHeight;
            int top = Math.Max(0, (client.Height - boxHeight) / 2);
            int x = 0;
            for (int i = 0; i < 4; i++)
            {
                m_Octets[i].Font = Font;
                m_Octets[i].SetBounds(x, top, boxWidth, boxHeight);
                x += boxWidth + dotWidth;
            }
            Invalidate();
        }

        /// <summary>
        /// Fills the background (the highlight colour while highlighted) and writes the dots in
        /// the gaps between the boxes.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            bool bHighlighted = m_bUserModified && m_bHighlightOnUserModify;
            using (SolidBrush back = new SolidBrush(bHighlighted ? m_HighlightBackColor : BackColor))
            {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }

            Color fore = bHighlighted ? m_HighlightForeColor : ForeColor;
            for (int i = 0; i < 3; i++)
            {
                Rectangle gap = new Rectangle(m_Octets[i].Right, m_Octets[i].Top, m_Octets[i + 1].Left - m_Octets[i].Right, m_Octets[i].Height);
                TextRenderer.DrawText(e.Graphics, ".", Font, gap, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom | TextFormatFlags.NoPadding);
            }
        }

        private void Octet_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox box = (TextBox)sender;
            int index = Array.IndexOf(m_Octets, box);
            if (e.KeyChar == '.')
            {
                e.Handled = true;
                if (index < 3 && box.Text.Length > 0)
                {
                    m_Octets[index + 1].Focus();
                    m_Octets[index + 1].SelectAll();
                }
            }
            else if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void Octet_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox box = (TextBox)sender;
            int index = Array.IndexOf(m_Octets, box);
            if (e.KeyCode == Keys.Back && box.Text.Length == 0 && index > 0)
            {
                m_Octets[index - 1].Focus();
                m_Octets[index - 1].SelectionStart = m_Octets[index - 1].Text.Length;
            }
        }

        private void Octet_TextChanged(object sender, EventArgs e)
        {
            if (m_bSettingText)
            {
                return;
            }

            TextBox box = (TextBox)sender;
            Valid = CheckValid();
            if (!box.Focused || m_bReadOnly)
            {
                m_LoadedAddress = IPAddressString;
                return;
            }

            int index = Array.IndexOf(m_Octets, box);
            if (box.Text.Length == 3 && index < 3 && box.SelectionStart == 3)
            {
                m_Octets[index + 1].Focus();
                m_Octets[index + 1].SelectAll();
            }

            m_bUserModified = IPAddressString != m_LoadedAddress;
            ApplyColours();

            UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, new UnitAwareControlChangeEventArgs(ChangeType.TextBoxTextChanged, m_LoadedAddress, IPAddressString));
            }
        }
    }
}
