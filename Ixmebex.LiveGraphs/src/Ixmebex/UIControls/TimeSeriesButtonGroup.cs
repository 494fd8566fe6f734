/*
 * The buttons for one Y axis of a time-series graph: Add Channel puts the selected observation on
 * this axis, Remove Channel offers the axis's channels for removal. Each button's Tag is the group,
 * so one click handler can serve every group and read YAxisName from the button that was clicked.
 * The two buttons sit one above the other, centred in the space the group is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class TimeSeriesButtonGroup : UserControl
    {
        private const int ButtonHeight = 40;
        private const int ButtonGap = 2;

        public TimeSeriesButtonGroup()
        {
            BackColor = Color.Black;
            Margin = new Padding(0, 0, 0, 3);
            AddChannelButton = CreateButton("m_AddChannelButton", "Add Channel");
            RemoveChannelButton = CreateButton("m_RemoveChannelButton", "Remove Channel");
            Controls.Add(AddChannelButton);
            Controls.Add(RemoveChannelButton);
        }

        public string YAxisName { get; set; }

        public StandardButton AddChannelButton { get; }

        public StandardButton RemoveChannelButton { get; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int nHeight = Math.Max(1, Math.Min(ButtonHeight, (ClientSize.Height - ButtonGap) / 2));
            int nTop = Math.Max(0, (ClientSize.Height - 2 * nHeight - ButtonGap) / 2);
            AddChannelButton.SetBounds(ButtonGap, nTop, ClientSize.Width - 2 * ButtonGap, nHeight);
            RemoveChannelButton.SetBounds(ButtonGap, nTop + nHeight + ButtonGap, ClientSize.Width - 2 * ButtonGap, nHeight);
        }

        private StandardButton CreateButton(string name, string label)
        {
            StandardButton button = new StandardButton();
            button.Name = name;
            button.Label = label;
            button.Tag = this;
            button.Font = new Font("Microsoft Sans Serif", 9F);
            button.ButtonNormalBorderColour = Color.SteelBlue;
            button.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            return button;
        }
    }
}
