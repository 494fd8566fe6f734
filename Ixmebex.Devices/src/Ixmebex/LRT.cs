/*
 * Releases an LRT by running a three-step command sequence through a background invoker. Release
 * wraps AsyncRelease in an AsyncMethodInvoker with ReleaseCallback as its completion. AsyncRelease
 * builds an LRT_Release on the telemetry transceiver and sends each step only if the one before
 * succeeded. ReleaseCallback collects the result and, on success, flags Release and broadcasts the
 * properties. Navigation commands on the transceiver stay disabled for the length of the sequence.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using System;
using System.Runtime.Remoting.Messaging;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Time;
using TypeIVCommandSet;
using Ixmebex.Communication;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;

/* =================================================
 * ================ LRT_Base.cs ===============
 * =================================================
*/

namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace BeaconInterface
        {
            /*
             * Device LRT
             */

            /// <summary>
            /// The LRT device
            /// </summary>
            [Serializable()]
            public class LRT : OBC
            {
                #region constructor
                /// <summary>
                /// Constructor is responsible for set-up of the LRT.
                /// </summary>
                /// <param name="device"></param>
                /// <param name="DeviceUID"></param>
                /// <param name="iCommsDevice"></param>
                public LRT(Device device,
                        DeviceUID DeviceUID,
                        ICommunicationDevice iCommsDevice,
                        SuperDelegate PropertyUpdatedDelegate,
                        SuperDelegate commandSequenceStateChangedDelegate,
                        SuperDelegate operationalStatusChangedDelegate,
                        ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,itp)
                {
                }

                #endregion
                #region functions

                /// <summary>
                /// Release the LRT with a specified method.
                /// </summary>
                /// <param name="releaseType">Method to release</param>
                /// <param name="bEmergency">Not used by the LRT</param>
                /// <returns></returns>
                public override bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
                {
                    // Stays false if no invoker is created. Otherwise it is whatever Execute
                    // reports, and the release outcome itself reaches listeners through the
                    // callback and the command sequence events.
                    bool bResult = false;
                    GenericDelegate<ReleaseType, bool> dele = new GenericDelegate<ReleaseType, bool>(AsyncRelease);
                    AsyncCallback cb = new AsyncCallback(ReleaseCallback);
                    // releaseType is passed through to AsyncRelease. bEmergency, beaconAddress and
                    // provideClientFeedback are not used.
                    AsyncMethodInvoker<ReleaseType, bool> mi = new AsyncMethodInvoker<ReleaseType, bool>(releaseType, dele, cb);
                    if (mi != null)
                        bResult = mi.Execute();

                    return bResult;
                }

                /// <summary>
                /// Runs when AsyncRelease has finished on the invoker.
                /// </summary>
                internal void ReleaseCallback(IAsyncResult ia)
                {
                    // EndInvoke must be called on the delegate that began the call, so that
                    // delegate is recovered from AsyncResult.AsyncDelegate.
                    AsyncResult ar = (AsyncResult)ia;
                    if (ar != null)
                    {
                        GenericDelegate<ReleaseType, bool> dele = (GenericDelegate<ReleaseType, bool>)ar.AsyncDelegate;
                        if (dele != null)
                        {
                            try
                            {
                                // EndInvoke returns AsyncRelease's result and rethrows any
                                // exception it raised. Such an exception is logged here instead of
                                // escaping the callback.
                                if (dele.EndInvoke(ia))
                                {
                                    // Release is flagged on CurrentSettings only after a
                                    // successful release, and the properties are then broadcast so
                                    // listeners see it.
                                    CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Release);
                                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex.ToString());
                            }
                        }
                    }
                }

                /// <summary>
                /// Send release commands to the LRT - this is expensive as we use the high power transceiver and require a channel reconfiguration
                /// </summary>
                /// <param name="releaseType"></param>
                /// <returns></returns>
                internal bool AsyncRelease(ReleaseType releaseType)
                {
                    bool bResult = false;

                    if (m_iTelemetryTransceiver != null)
                    {
                        // Navigation commands are held off while the release uses the transceiver.
                        // They are switched back on once the sequence ends, whether it succeeded
                        // or failed.
                        m_iTelemetryTransceiver.DisableNavigationCommands = true;
                        try
                        {
                            LRT_Release lr = new LRT_Release(m_iTelemetryTransceiver, this);

                            // Each step fills these with the command to send, the expected status
                            // reply and a mask for comparing that reply.
                            string commandHex;
                            string statusResponseHex;
                            string statusResponseHexMask;

                            // first command set....
                            lr.GetCommandsForRelease1(out commandHex, out statusResponseHex, out statusResponseHexMask);

                            // The steps are nested, so a failed step stops the sequence. If step 2
                            // fails, step 3 is never sent and the result stays false.
                            if (lr.SendReleaseCommand(commandHex, statusResponseHex, statusResponseHexMask))
                            {
                                // second command set....
                                lr.GetCommandsForRelease2(out commandHex, out statusResponseHex, out statusResponseHexMask);
                                if (lr.SendReleaseCommand(commandHex, statusResponseHex, statusResponseHexMask))
                                {

                                    // and third....
                                    lr.GetCommandsForRelease3(out commandHex, out statusResponseHex, out statusResponseHexMask);
                                    if (lr.SendReleaseCommand(commandHex, statusResponseHex, statusResponseHexMask))
                                    {
                                        bResult = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Exactly one sequence event is published: Completed after all three steps
                            // succeed, Failed otherwise.
                            if (bResult)
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            else
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release");

                            m_iTelemetryTransceiver.DisableNavigationCommands = false;
                        }

                    }
                    else
                    {
                        // Without a telemetry transceiver nothing is sent, Failed is published and
                        // false is returned.
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
                    }

                    return bResult;
                }
                #endregion
            }
        }
    }
}
