/*
 * Simulates a vessel sailing over three groups of 95 nodes and interrogating one group per timer
 * tick, turning the nodes that answer into group reply epochs for the embedded status scroller
 * canvas. Each tick moves the vessel, queries the current group and cycles the group 0, 1, 2; an
 * empty answer resets vessel and group. Initialise instead connects real data: measured-range
 * events are grouped by reply channel into one epoch per group.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.TrackerObservations;
using Ixmebex.UI;
using Ixmebex.UIControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    /// <summary>
    /// Simulated node: a fixed position plus its group and 1-based member number.
    /// </summary>
    public class Node
    {
        public Node(Point pt, int group, int member)
        {
            Location = pt;
            Group = group;
            Member = member;
        }

        public Point Location { get; }
        public int Group { get; }
        public int Member { get; }
    }
    public sealed partial class StatusScrollerForm : UIControls.BaseForm
    {
        #region Fields

        private TrackerObservations.IObservationManager m_iObservationManager;
        private DeviceManager.Interface.IDeviceProvider m_iDeviceProvider;
        private readonly Timer m_timer = new Timer();
        /// <summary>
        /// Indexed [group, member - 1]: three rows of 95 nodes.
        /// </summary>
        private readonly Node[,] m_Layout = new Node[3, 95];
        private Point m_BoatLocation = new Point(0, 0);
        private readonly Random m_Random = new Random();
        private int m_GroupToInterrogate = 0;
        /// <summary>
        /// Signed step per tick along x; its sign flips at each end of the run.
        /// </summary>
        private int m_Xincrementer = 50;
        #endregion// Fields

        /// <summary>
        /// Create and show a new StatusScrollerForm instance.
        /// </summary>
        public StatusScrollerForm()
        {
            InitializeComponent();
            SettingDayTimeColorsChanged();
            for (int g = 0; g < 3; g++)
            {
                for (int m = 0; m < 95; m++)
                {
                    // Nodes sit about 300 units apart along x, with one row every 300 units along
                    // y per group, each offset by -50 to 49 in both axes.
                    var n = new Node(new Point(m * 300 + m_Random.Next(-50, 50), g * 300 + m_Random.Next(-50, 50)), g, m + 1);
                    m_Layout[g, m] = n;
                }
            }
            m_timer.Interval = 500;
            m_timer.Tick += M_timer_Tick;
        }

        /// <summary>
        /// Initialises our instance of this Form.
        /// </summary>
        /// <param name="iOM">Our observation manager interface object.</param>
        /// <param name="iDP">Out device provider interface object.</param>
        public void Initialise(IObservationManager iOM, IDeviceProvider iDP)
        {
            m_iObservationManager = iOM;
            m_iDeviceProvider = iDP;
            // Measured-range batches arrive in MeasuredRangeHandler from here on.
            iOM.SubscribeTo_MeasuredRanges(MeasuredRangeHandler, 0);
        }

        private void MeasuredRangeHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (ea is MeasuredRangesEventArgs mre)
                {
                    // Built fresh per event, so each event yields at most one epoch per group.
                    Dictionary<int, List<int>> groupToMemberRepliedDic = new Dictionary<int, List<int>>();
                    foreach (var RD in mre.RangeInfo)
                    {
                        if (RD.Status.HasFlag(RangeStatus.Measured))
                        {
                            // Takes the second-to-last device in the node list as the replier, so
                            // the list needs at least two entries.
                            UID.DeviceUID duid = RD.NodeList[RD.NodeList.Count - 2];
                            
                            if (m_iDeviceProvider.GetDevice(duid) is DeviceManager.BeaconInterface.IBeacon B)
                            {
                                IChannel C = B.ReplyChannel;
                                if (C is INodalUniqueReplyChannel)
                                {
                                    // Group and member come from the channel ID's lower digits:
                                    // 10312 gives (10312 % 10000) / 100 = 3 and 10312 % 100 = 12.
                                    int group = (C.ChannelID % 10000) / 100;
                                    int member = C.ChannelID % 100;
                                    // Get the list of replies that we have already for our dictionary.
                                    if (!groupToMemberRepliedDic.TryGetValue(group, out List<int> listOfMemberReplies))
                                    {
                                        // We don't already have a list for this group so create one and add it to our dictionary.
                                        listOfMemberReplies = new List<int>();
                                        groupToMemberRepliedDic[group] = listOfMemberReplies;
                                    }
                                    listOfMemberReplies.Add(member);
                                }
                            }
                        }
                    }

                    // Get and process each group reply epoch.
                    foreach (var keyValuePair in groupToMemberRepliedDic)
                    {
                        GroupReplyEpoch gre = new GroupReplyEpoch(keyValuePair.Key, keyValuePair.Value);
                        // The canvas re-posts this call through FormHelper when it reports that an
                        // invoke is required.
                        m_statusScrollerCanvas.AddGroupReplyEpoch(gre);
                    }
                }
            }

        }

        private void M_timer_Tick(object sender, EventArgs e)
        {
            // X advances by the step plus -10 to 9, while Y is redrawn at random in -10 to 9 each
            // tick.
            m_BoatLocation.X = m_BoatLocation.X + m_Xincrementer + m_Random.Next(-10, 10);
            m_BoatLocation.Y = m_Random.Next(-10, 10);
            // Past either end of the 0 to 30000 run, the step reverses so the vessel sails back.
            if (m_BoatLocation.X > 30000)
            {
                m_BoatLocation.Y = m_BoatLocation.Y + 300;
                m_Xincrementer = -m_Xincrementer;
            }
            if (m_BoatLocation.X < 0)
            {
                m_BoatLocation.Y = m_BoatLocation.Y + 300;
                m_Xincrementer = -m_Xincrementer;
            }
            List<Node> l = InterrogateGroup(m_GroupToInterrogate);
            // No replies restarts the run from the origin with group 0.
            if (l.Count == 0)
            {
                // Reset.
                m_BoatLocation.X = 0;
                m_BoatLocation.Y = 0;
                m_GroupToInterrogate = 0;
            }
            else
            {
                // Convert the replying nodes to a GroupReplyEpoch and add it.
                var replies = new List<int>(95);
                foreach (var p in l)
                {
                    replies.Add(p.Member);
                }
                GroupReplyEpoch gre = new GroupReplyEpoch(l[0].Group, replies);
                m_statusScrollerCanvas.AddGroupReplyEpoch(gre);

                // Groups are interrogated in turn: 0, 1, 2, 0, ...
                m_GroupToInterrogate++;
                if (m_GroupToInterrogate == 3)
                {
                    m_GroupToInterrogate = 0;
                }
            }
        }
        private List<Node> InterrogateGroup(int groupToInterrogate)
        {
            var list = new List<Node>(50);
            for (int m = 0; m < 95; m++)
            {
                var p = m_Layout[groupToInterrogate, m];
                int xDelta = m_BoatLocation.X - p.Location.X;
                int yDelta = m_BoatLocation.Y - p.Location.Y;
                double distance = Math.Sqrt(xDelta * xDelta + yDelta * yDelta);
                // Only nodes closer than 1150 units can answer; with the vessel at the origin,
                // group 0 members 1 to 4 (x up to 949) qualify, while member 5, at x of 1150 or
                // more, never does.
                if (distance < 1150.0)
                {
                    // A reachable node answers four times in five: Next(5) yields 0 to 4 and only
                    // 3 is dropped.
                    if (m_Random.Next(5) != 3)
                    {
                        // The node was reached.
                        list.Add(p);
                    }
                }
            }
            return list;
        }

        private void TestStatusScrollerForm_Load(object sender, EventArgs e)
        {
            Location = new Point(50, 50);
        }

    }// Class : StatusScrollerForm
}// Ixmebex.UI
