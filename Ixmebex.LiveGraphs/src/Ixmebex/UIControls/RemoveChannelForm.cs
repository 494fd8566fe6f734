/*
 * The popup that offers the channels of one Y axis for removal. It lists each channel by its
 * description, then an entry that removes every channel on the axis. Clicking an entry sets
 * SelectedItem, the chosen GraphObservation or, for the last entry, the axis name, and closes the
 * popup; the popup helper then reports it closed. Clicking away leaves SelectedItem null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class RemoveChannelForm : Form
    {
        private readonly ListBox m_ChannelList = new ListBox();
        private List<GraphObservation> m_GraphObservations = new List<GraphObservation>();

        public RemoveChannelForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            Text = string.Empty;
            BackColor = Color.Black;
            ClientSize = new Size(320, 150);

            m_ChannelList.Dock = DockStyle.Fill;
            m_ChannelList.BackColor = Color.Black;
            m_ChannelList.ForeColor = Color.SteelBlue;
            m_ChannelList.BorderStyle = BorderStyle.None;
            m_ChannelList.Font = new Font("Microsoft Sans Serif", 9F);
            m_ChannelList.Format += ChannelList_Format;
            m_ChannelList.MouseClick += ChannelList_MouseClick;
            Controls.Add(m_ChannelList);
        }

        public string YAxisName { get; set; }

        /// <summary>
        /// Null until an entry is clicked; then the GraphObservation to remove, or the axis name
        /// (a string) to remove them all.
        /// </summary>
        public object SelectedItem { get; private set; }

        public List<GraphObservation> GraphObservationsForThisYAxis
        {
            get { return m_GraphObservations; }
            set
            {
                m_GraphObservations = value;
                m_ChannelList.Items.Clear();
                foreach (GraphObservation go in m_GraphObservations)
                {
                    m_ChannelList.Items.Add(go);
                }
                m_ChannelList.Items.Add(YAxisName);
            }
        }

        private void ChannelList_Format(object sender, ListControlConvertEventArgs e)
        {
            GraphObservation go = e.ListItem as GraphObservation;
            e.Value = (go != null) ? go.GetChannelDescription() : "Remove all channels on this axis";
        }

        private void ChannelList_MouseClick(object sender, MouseEventArgs e)
        {
            int nIndex = m_ChannelList.IndexFromPoint(e.Location);
            if (nIndex == ListBox.NoMatches)
            {
                return;
            }
            SelectedItem = m_ChannelList.Items[nIndex];
            Close();
        }
    }
}
