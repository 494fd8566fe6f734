/*
 * Declares the contract for passing control among several consoles. Consoles register and one is
 * active, and a passive one asks to take over through
 * RequestPermissionToBecomeActiveUserInterface. Subscribers to the request event learn of the
 * request, and the active console answers with the accept or reject call, naming itself by its
 * PerProcessUID. The outcome then goes to subscribers of the accept/reject event.
 * ActivePassiveUITransferState shows whether a request is still pending.
 */
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Each postion estimator can have many UIs pass and active.  Only 1 can be active at any
    /// time but a transfer between passive and active may occur.
    /// </summary>
    public enum ActivePassiveUITransferState
    {
        /// <summary>
        /// No takeover request is pending.
        /// </summary>
        Idle,
        /// <summary>
        /// A request has been raised and the active console has not yet answered with accept or
        /// reject.
        /// </summary>
        PassiveUIRequestingToBecomeActiveUI
    }

    public enum ChangeStatus
    {
        /// <summary>
        /// The active console declined, so control stays with it.
        /// </summary>
        Rejected,
        Accepted,
        /// <summary>
        /// The request ended without an accept or reject from the active console.
        /// </summary>
        TimedOut
    }

    /// <summary>
    /// This interface is used to provide active passive functionality.  In essence UI's register
    /// themselves with this service and one of them is passed active status.  If a passive UI wants
    /// to become the active UI it requests permission from this interface.  At this point the 
    /// (currently) active UI is notified and the passive UI then waits until the active UI accepts to 
    /// rejects the request.
    /// </summary>
    public interface IActivePassiveUIManager
    {
        /// <summary>
        /// Used by UI's to register themselves with this interface.  Status is set to Passive.  For 1 and only
        /// UI will be set to acrive i.e. the first UI registered.
        /// </summary>
        /// <param name="perProcessUID">The UID of the UI</param>
        /// <param name="uiDetails">The UI Details (user, machine, ip addr)</param>
        void RegisterUserInterface(PerProcessUID perProcessUID, UIDetails uiDetails);

        /// <summary>
        /// Removes the UI from list of known UI's.  If UI was the active UI, it is removed and the 
        /// earliest registered UI set as active.
        /// </summary>
        /// <param name="perProcessUID">The UID of the UI</param>
        void UnRegisterUserInterface(PerProcessUID perProcessUID);

        /// <summary>
        /// Returns the currently set active UI instance
        /// </summary>
        /// <returns>UID of active UI</returns>
        PerProcessUID GetActiveUserInterfaceUID();

        /// <summary>
        /// Return the UI Details of the currently set active UI
        /// </summary>
        /// <returns>UI's Details, UserName/MachineName/IpAddr</returns>
        UIDetails GetActiveUserInterfaceDetails();

        /// <summary>
        /// Asks if the calling UI ca be the currently active UI
        /// </summary>
        /// <param name="uid">The UID of the UI requesting to become active</param>
        /// <returns>true if active UI can takeover</returns>
        bool RequestPermissionToBecomeActiveUserInterface(PerProcessUID uid);

        /// <summary>
        /// State of Active Passive Transfer process
        /// </summary>
        ActivePassiveUITransferState ActivePassiveUITransferState { get; }

        /// <summary>
        /// Currently active UI is being asked to hand over to a passive UI.  This allows them to do it.
        /// </summary>
        /// <param name="currentlyActiveUserInterfaceUID">The UID of the active UI</param>
        /// <param name="newActiveUserInterfaceUID">The new UI to become active</param>
        bool AcceptPassiveRequestToBecomeActiveUserInterface(PerProcessUID currentlyActiveUserInterfaceUID, PerProcessUID newActiveUserInterfaceUID);

        /// <summary>
        /// Currently active UI is being asked to hand over to a passive UI.  This allows them to decline it.
        /// </summary>
        /// <param name="currentlyActiveUserInterfaceUID">The UID of the active UI</param>
        bool RejectPassiveRequestToBecomeActiveUserInterface(PerProcessUID currentlyActiveUserInterfaceUID);
        /// <summary>
        /// Takes only the active console's UID and returns nothing, so unlike accept and reject the
        /// caller gets no success flag back.
        /// </summary>
        void DeclareStillActive(PerProcessUID currentlyActiveUserInterfaceUID);
        void RevertToPassive(PerProcessUID currentlyActiveUserInterfaceUID);

        /// <summary>
        /// Like RevertToPassive, it names only the current holder and not a successor, so which
        /// console becomes active, if any, is left to the implementation.
        /// </summary>
        void RelinquishActiveUIStatus(PerProcessUID currentlyActiveUserInterfaceUID);


        /// <summary>
        /// Each Subscribe call has an UnSubscribe counterpart that takes the same BaseSuperDelegate
        /// type. Callers should pass the delegate they subscribed when a console shuts down.
        /// </summary>
        void SubscribeTo_RequestPermissionToChangeActiveUserInterface(BaseSuperDelegate del);
        void UnSubscribeTo_RequestPermissionToChangeActiveUserInterface(BaseSuperDelegate del);
        /// <summary>
        /// This subscription delivers the outcome of a takeover, so every registered console can
        /// update its display whether the request was accepted, rejected or timed out.
        /// </summary>
        void SubscribeTo_ActiveUserInterfaceChangeAcceptReject(BaseSuperDelegate del);
        void UnSubscribeTo_ActiveUserInterfaceChangeAcceptReject(BaseSuperDelegate del);
    }
}
