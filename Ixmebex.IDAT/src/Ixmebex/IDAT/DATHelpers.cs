/*
 * Looks up and formats one channel's value at an exact time, and reorders or ticks the legend
 * entries in a FlowLayoutPanel. The legend methods treat every control in the panel as a
 * BSMLegendItem and work only from each item's Text, so a control of any other type in the panel
 * makes the cast in their loops fail.
 */
using Ixmebex.UIControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace Ixmebex.IDAT
{
    /// <summary>
    /// Helper methods for plot data and legend panels.
    /// </summary>
    public class DATHelpers
    {
        /// <summary>
        /// Gets value as string formatted by string format provided from dictionary of Deviation or Doppler box points
        /// </summary>
        /// <param name="points"> Deviation or Doppler box points dictionary</param>
        /// <param name="name"> Channel name</param>
        /// <param name="timestamp"> Point x or timestamp</param>
        /// <param name="FormatStr"> string format </param>
        /// <returns> formatted y value</returns>
        public static string GetValueStr(Dictionary<string, List<GraphingChannelItemWithDateTime>> points, string name, DateTime timestamp, string FormatStr)
        {
            // Stays empty when the channel is missing or no point has exactly this timestamp.
            string result = string.Empty;
            if (points.ContainsKey(name))
            {
                for (int i = 0; i < points[name].Count; i++)
                {
                    GraphingChannelItemWithDateTime item = points[name][i];
                    if (item.X.Equals(timestamp))
                    {
                        // The text starts with a comma, so Y 3.14159 with "F2" gives ",3.14".
                        result = string.Format(",{0}", item.Y.ToString(FormatStr));
                        break;
                    }
                    else if (item.X > timestamp)
                    {
                        // Stops at the first point past the timestamp, so a match is found only
                        // when the list is sorted by X ascending.
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every legend item from the FlowLayoutPanel Legend and disposes it
        /// </summary>
        /// <param name="panel">Legend panel</param>
        public static void ClearLegend(FlowLayoutPanel panel)
        {
            // Disposing a control removes it from its parent, so the panel empties as the loop runs.
            while (panel.Controls.Count > 0)
            {
                panel.Controls[0].Dispose();
            }
        }

        /// <summary>
        /// Sorts a FlowLayoutPanel Legend alphabetically
        /// </summary>
        /// <param name="panel">Legend panel</param>
        public static void SortLegend(FlowLayoutPanel panel)
        {
            List<string> temp = new List<string>();

            foreach (BSMLegendItem item in panel.Controls)
            {
                temp.Add(item.Text);
            }
            // Uses the default culture-sensitive string ordering.
            temp.Sort();
            for (int ia = 0; ia < temp.Count; ia++)
            {
                foreach (BSMLegendItem ctrl in panel.Controls)
                {
                    if (ctrl.Text == temp[ia])
                    {
                        // Moving each sorted text to position ia in turn builds the order from the
                        // front, so after the last pass the panel matches temp.
                        panel.Controls.SetChildIndex(ctrl, ia);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the specified legend item as checked or unchecked in the FlowLayoutPanel Legend
        /// </summary>
        /// <param name="panel">Legend panel</param>
        /// <param name="sChName">Channel name</param>
        /// <param name="bVisible">bool, Visible</param>
        public static void LegendItemChecked(FlowLayoutPanel panel, string sChName, bool bVisible)
        {
            foreach (BSMLegendItem ctrl in panel.Controls)
            {
                // The item's text is reduced as the name raised from a legend was, so "B1" reaches
                // "B1(K)" and a "Tx > B1 > Tx" path but not "B10".
                string sName;
                RefFrameProperties.GetName(ctrl.Text, out sName);
                if (sName == sChName)
                {
                    ctrl.CheckBox.Checked = bVisible;
                }
            }
        }
    }
}
