/*
 * Tool window around the array planner. Initialize hands the planner the geodesy manager and the
 * frame the position text is shown in. The planner's Apply button replaces the job's array planner
 * waypoints: the ones a previous Apply made are deleted, then each planned waypoint is created
 * under the world frame at the planner's centre plus its offset, at the planner's depth, and
 * marked as an array planner waypoint.
 */
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Geodesy;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public partial class ArrayPlanningToolWindow : BaseWindow
    {
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IUserTransactionLog m_UserTransactionLog;

        public ArrayPlanningToolWindow()
        {
            InitializeComponent();
            m_WpfArrayPlanner.ApplyWaypointsEvent += m_WpfArrayPlanner_ApplyWaypointsEvent;
        }

        public void Initialize(IReferenceFrameManager rfm, IDeviceProvider idp, IGeodesyManager gm, IUserTransactionLog iLog, ref ReferenceFrameUID textCurrentlySubscribedToFrameOfReference)
        {
            m_ReferenceFrameManager = rfm;
            m_UserTransactionLog = iLog;
            m_WpfArrayPlanner.Initialize(gm, ref textCurrentlySubscribedToFrameOfReference);
        }

        private void m_WpfArrayPlanner_ApplyWaypointsEvent(List<MiniChartObject> waypointList)
        {
            List<ReferenceFrameUID> previousWaypoints = new List<ReferenceFrameUID>();
            foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetReferenceFramesByType(typeof(WayPointReferenceFrameUID)))
            {
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (rf != null && rf.GetIsArrayPlannerWaypoint())
                {
                    previousWaypoints.Add(uid);
                }
            }
            if (previousWaypoints.Count > 0)
            {
                m_ReferenceFrameManager.Delete(previousWaypoints);
            }

            System.Windows.Point centre = m_WpfArrayPlanner.GlobalOffsetMetres;
            List<WayPointInfo> wayPointList = new List<WayPointInfo>();
            foreach (MiniChartObject waypoint in waypointList)
            {
                wayPointList.Add(new WayPointInfo(waypoint.Name,
                                                  centre.X + waypoint.LocationRelToGlobalOffsetMetres.X,
                                                  centre.Y + waypoint.LocationRelToGlobalOffsetMetres.Y,
                                                  m_WpfArrayPlanner.Depth));
            }
            foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.CreateWayPoints(WorldReferenceFrameUID.WorldUID, wayPointList))
            {
                m_ReferenceFrameManager.GetReferenceFrame(uid).SetIsArrayPlannerWaypoint(true);
            }
            m_UserTransactionLog.LogUserTransaction("Array Planner: Apply", "Waypoints", wayPointList.Count.ToString());
        }
    }
}
