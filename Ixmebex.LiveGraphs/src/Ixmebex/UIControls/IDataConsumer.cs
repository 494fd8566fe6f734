/*
 * Declares the callback shapes and the single interface through which panels reach the job. The
 * interface offers queries for reference frames, devices and the positioning tree, and commands
 * that create or remove frames and open device dialogs. It also offers paired subscribe and
 * unsubscribe calls for job state, tree changes and observation feeds, where each unsubscribe
 * takes the same delegate type as its subscribe.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.UID;
using DeviceManager.Interface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
namespace Ixmebex.UIControls
{
    /// <summary>
    /// Receives each delivered observation sample. ea.Source tells which subscription produced it
    /// when one handler serves several sources.
    /// </summary>
    public delegate void ObservationDataDelegate(object sender, ObservationDataEventArgs ea);
    public delegate void JobStateChangedDelegate(object sender, bool bLoaded);
    public delegate void JobUIDTreeChangedDelegate(object sender, BaseUIDTree tree);
    /// <summary>
    /// The positioning tree arrives as a list of lists of frame UIDs, the same shape
    /// GetPositioningTree returns.
    /// </summary>
    public delegate void PositioningTreeChangedDelegate(object sender, List<List<ReferenceFrameUID>> positioningTree);

    #region Interface IUISubscriptionProxy

    public interface IUISubscriptionProxy
    {
        #region device and job access

        IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid);
        string GetReferenceFrameName(ReferenceFrameUID uid);
        string GetReferenceFrameParentName(ReferenceFrameUID uid);
        ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid);
        List<ReferenceFrameUID> GetReferenceFramesByType(Type rfType);
        List<List<ReferenceFrameUID>> GetPositioningTree();
        BaseUIDTree GetJobUIDTree();
        bool IsJobLoaded();
        List<DeviceTypeInformation> GetAvailableDevices(Type deviceType);
        List<Ixmebex.DeviceManager.Interface.IDevice> GetDeviceList();
        List<Ixmebex.DeviceManager.Interface.IDevice> GetDevicesByType(Type deviceType);
        bool CheckMaxNbOfBeacons(bool bStricltySuperior);

        #endregion device and job access

        #region jobs and positioning trees

        ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType);
        ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType, CreateNewDeviceInformation createDevInfo);
        /// <summary>
        /// The bool result gives the answer. sError is passed by ref, so the caller supplies a
        /// string variable that the implementation may fill with a message.
        /// </summary>
        bool CanAddDeviceToVehicle(ReferenceFrameUID parentRefFrame, Type deviceType, ref string sError);
        void DeleteReferenceFrame(ReferenceFrameUID uid);
        void DisableAndDeleteBeacon(ReferenceFrameUID uid);
        void LogUserTransaction(string cmd, string target);
        void InvokeBeaconTableWithAddBeaconWizard(ReferenceFrameUID suggestedParentUID);
        void InvokeAddDeviceWindow(Form formOwner, ReferenceFrameUID parentUID, Type suggestedDeviceType);

        #endregion jobs and positioning trees

        #region subscription handling

        void SubscribeTo_JobStateChanged(JobStateChangedDelegate del);
        void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del);
        void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del);
        void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del);
        void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del);
        void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del);
        /// <summary>
        /// UnSubscribeTo_Observation takes the same delegate and source pair. Because
        /// ObservationSubscriptionSource compares by value, an equal but separately built source is
        /// equal under Equals to the one passed here.
        /// </summary>
        void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi, double dMaxDataRateHertz);
        void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi);
        #endregion subscription handling
    }
    #endregion Interface IUISubscriptionProxy
}
