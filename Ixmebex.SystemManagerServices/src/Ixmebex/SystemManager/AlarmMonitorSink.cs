/*
 * Listens to alarm state changes and drives every signal tower device from three alarm type IDs.
 * The constructor subscribes once, after which each batch of changes is checked entry by entry.
 * For each matching change the signal tower devices are fetched from the device provider and set
 * to the signal that the raise or clear maps to. A failure in one batch entry is logged and the
 * next entry is still handled.
 */
using System;
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    public class AlarmMonitorSink
    {
        // Sink to monitor the AlarmManager and react to specific alarms being raised (locally or remote marksman) or cleared
        // Type information is known for device provider rather than core.
        private IDeviceProvider m_DeviceProviderCore;
        // Alarm manager
        private IAlarmManager m_AlarmManager;
        // Loop through all the components and check if it is a signal tower
        private List<IDevice> m_SignalTowers;



        public AlarmMonitorSink(IDeviceProvider iDeviceProviderCore, IAlarmManager iAM)
        {

            // Both collaborators must be set before subscribing, because the handler can start
            // receiving changes as soon as the subscription is made.
            m_DeviceProviderCore = iDeviceProviderCore;
            m_AlarmManager = iAM;
            m_AlarmManager.SubscribeToAlarmStateChangesUpdate(AlarmStateChangeEventHandler);


        }


        private void AlarmStateChangeEventHandler(object sender, IList<EventArgs> eaList)
        {
            // switch signal tower depending on MRAM alarm state changes
            foreach (EventArgs ea in eaList)
            {

                try
                {
                    // With as, entries of any other type give null. Reading its changes then
                    // throws, and the catch below logs it and moves on to the next entry.
                    ReceivedAlarmStateChangesEventArgs per = ea as ReceivedAlarmStateChangesEventArgs;

                    // switch the signal tower based on the alarms being generated
                    foreach (AlarmStateChange asc in per.AlarmStateChanges)
                    {
                        // Only these three type IDs affect the towers; every other state change is
                        // ignored.
                        if (asc.AlarmTypeID == 4009 || asc.AlarmTypeID == 4025 || asc.AlarmTypeID == 4008)
                        {
                            if (m_DeviceProviderCore != null)
                            {
                                // The tower list is queried again on every matching change, so
                                // towers added at run time are picked up.
                                m_SignalTowers = m_DeviceProviderCore.GetDevicesByType(typeof(UID.SignalTowerDeviceUID));

                                foreach (IDevice id in m_SignalTowers)
                                {
                                    // A device that is not an ISignalTower gives null here, and
                                    // the resulting exception ends the handling of this batch
                                    // entry.
                                    ISignalTower sig = id as ISignalTower;
                                    SignalTowerProperties properties = sig.GetSignalTowerProperties();

                                    if (properties != null)
                                    {
                                        // Raises turn a signal on only when the tower has that
                                        // alarm's enable flag set: MRAMSAlarmEnabled for 4009 and
                                        // 4025, WatchCircleAlarmEnabled for 4008.
                                        if (asc.AlarmTypeID == 4009 && asc.NewState == eState.Active && properties.MRAMSAlarmEnabled)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.Local);
                                        }

                                        if (asc.AlarmTypeID == 4025 && asc.NewState == eState.Active && properties.MRAMSAlarmEnabled)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.Remote);
                                        }

                                        // NTP alarm
                                        if (asc.AlarmTypeID == 4008 && asc.NewState == eState.Active && properties.WatchCircleAlarmEnabled)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.NTP);
                                        }

                                        // Clears ignore the enable flags and show the matching
                                        // error signal, unless the alarm was purged, in which case
                                        // the tower is left unchanged.
                                        if (asc.AlarmTypeID == 4009 && asc.NewState == eState.Inactive && !asc.AlarmPurged)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.LocalError);
                                        }

                                        if (asc.AlarmTypeID == 4025 && asc.NewState == eState.Inactive && !asc.AlarmPurged)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.RemoteError);
                                        }

                                        if (asc.AlarmTypeID == 4008 && asc.NewState == eState.Inactive && !asc.AlarmPurged)
                                        {
                                            sig.SetSignal(SignalTowerAlarmType.NTPerror);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    WindowsEvent.Log(excep);
                }
            }


        }


    }
}
