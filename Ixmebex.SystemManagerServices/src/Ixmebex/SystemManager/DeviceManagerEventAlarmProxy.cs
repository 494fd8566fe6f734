/*
 * Forwards device alarms and events from the device provider to the alarm and event managers, and
 * answers device status questions from tracking data. The constructor registers with both managers
 * under resource names read from the device manager's assembly and subscribes to the provider's
 * alarm, event and removal notifications. It also installs itself as the status query interface
 * shared through Device_Base and starts a 20 second grace timer. Alarm notifications become clear,
 * reactivate or raise calls, events are raised again with an optional association, and removals
 * clear all of a device's alarms. Status queries read the reference frame and filter managers and
 * return false when a lookup fails.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Tracking;
using Ixmebex.UID;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Timers;

namespace Ixmebex.SystemManager
{
	/// <summary>
	/// Handles interaction between System Manager and DeviceManager for Event and Alarm handling
	/// </summary>
	public class DeviceManagerEventAlarmProxy : IQueryDeviceStatus
	{
		IAlarmManagerClientComponent m_AlarmMgrClient;
		IEventManager m_EventManager;
		DataObjectUID m_ComponentUID;
		IDeviceProvider m_iDeviceProviderCore;
		Assembly m_DeviceManagerAssembly;
		IReferenceFrameManager m_iReferenceFrameManager;
		IFilterManager m_iFilterManager;
		/// <summary>
		/// False until the grace timer fires once; while false, IsSelectedFrameOfReferenceAvailable
		/// always reports available.
		/// </summary>
		bool m_bStartupComplete;
		NonReEntrantTimer m_StartUpGracePeriodTimer = new NonReEntrantTimer();

		/// <summary>
		/// iDeviceProviderCore and iTracker are used without null checks, so neither may be null.
		/// Registration with both managers happens before the subscriptions, so the first forwarded
		/// alarm or event finds the component registered.
		/// </summary>
		public DeviceManagerEventAlarmProxy(IDeviceProvider iDeviceProviderCore, IAlarmManager iAM, Ixmebex.EventModel.IEventManager iEM, ITracker iTracker)
		{
			m_iDeviceProviderCore = iDeviceProviderCore;
			m_ComponentUID = m_iDeviceProviderCore.ComponentUID;
			m_DeviceManagerAssembly = m_iDeviceProviderCore.GetExecutingAssembly();

			m_AlarmMgrClient = iAM;
			RegisterWithAlarmMgr();

			m_EventManager = iEM;
			m_iReferenceFrameManager = iTracker.ReferenceFrameManagerInterface;
			m_iFilterManager = iTracker.FilterManagerInterface;

			RegisterWithEventMgr();
			m_iDeviceProviderCore.SubscribeTo_DeviceAlarms(ChildDeviceAlarmHandler, 0);
			m_iDeviceProviderCore.SubscribeTo_DeviceEvents(ChildDeviceEventHandler, 0);
			m_iDeviceProviderCore.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler, 0);

			Device_Base.m_queryDeviceStatusInterface = this;

			// if 'IsSelectedFrameOfReferenceAvailable' returns false and a tracking reference frame is selected then MPC auto deselects it.
			// Thus need to start filtering after some 'grace' period following startup.
			m_StartUpGracePeriodTimer.Interval = 20000;
			m_StartUpGracePeriodTimer.Elapsed += M_StartUpGracePeriodTimer_Elapsed;
			m_StartUpGracePeriodTimer.Start();
		}

		/// <summary>
		/// Runs once: it sets the flag, then stops the timer and detaches itself so it cannot fire
		/// again.
		/// </summary>
		private void M_StartUpGracePeriodTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			m_bStartupComplete = true;
			m_StartUpGracePeriodTimer.Stop();
			m_StartUpGracePeriodTimer.Elapsed -= M_StartUpGracePeriodTimer_Elapsed; // give it a rest
		}

		/// <summary>
		/// Returns false when the provider is missing or the call throws.
		/// </summary>
		private bool IsNSHDevice(DeviceUID deviceUID)
		{
			bool bResult = false;

			try
			{
				if (m_iDeviceProviderCore != null)
				{
					bResult = m_iDeviceProviderCore.IsNSHDevice(deviceUID);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bResult;
		}
		/// <summary>
		/// Defaults to true, so when the health check is missing or throws, alarm reactivation is
		/// not held back.
		/// </summary>
		private bool IsNavigationControllerHealthOK()
		{
			bool bResult = true;

			try
			{
				if (m_iDeviceProviderCore != null)
				{
					bResult = m_iDeviceProviderCore.IsNavigationControllerHealthOK();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bResult;
		}

		private void RegisterWithAlarmMgr()
		{
			if (m_AlarmMgrClient != null)
			{
				try
				{
					// Reads the alarm ID resource name from the device manager assembly's
					// resources. If that entry is absent, ToString on null throws, the exception
					// is logged and no registration is made.
					ResourceManager rm = new ResourceManager("DeviceManager.Resources", m_DeviceManagerAssembly);
					if (rm != null)
					{
						string target = rm.GetObject("AlarmIDResourceFile").ToString();
						m_AlarmMgrClient.Register(m_ComponentUID, "DeviceManager", target);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public void RegisterWithEventMgr()
		{
			if (m_EventManager != null)
			{
				try
				{
					ResourceManager rm = new ResourceManager("DeviceManager.Resources", m_DeviceManagerAssembly);
					if (rm != null)
					{
						string target = rm.GetObject("EventIDResourceFile").ToString();
						m_EventManager.Register(m_ComponentUID, "DeviceManager", "DM", target);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Clears every alarm raised for the removed device. Each entry has its own try block, so
		/// one failure does not stop the rest, and entries of other types are ignored.
		/// </summary>
		public void DeviceInstanceRemovedEventHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs eventArgs in eaList)
			{
				try
				{
					DeviceInstanceRemovedEventArgs deviceInstanceRemovedEventArgs = eventArgs as DeviceInstanceRemovedEventArgs;
					if (deviceInstanceRemovedEventArgs != null)
					{
						m_AlarmMgrClient?.ClearAlarms(m_ComponentUID, new PhysicalObjectUID(deviceInstanceRemovedEventArgs.UID.Value));
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public void ChildDeviceEventHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs eventArgs in eaList)
			{
				DeviceEventEventArgs deviceEventEventArgs = eventArgs as DeviceEventEventArgs;
				if (deviceEventEventArgs != null && deviceEventEventArgs.UID != null)
				{
					try
					{
						AssociationUID associationUID = null;
						// A value of -1 means no command sequence; any other value, such as 42,
						// becomes AssociationUID 42, which links the event to that sequence.
						if (deviceEventEventArgs.CommandSequenceState != -1)
						{
							associationUID = new AssociationUID((long)deviceEventEventArgs.CommandSequenceState);
						}
						m_EventManager.RaiseEvent(deviceEventEventArgs.UID, null as ReferenceFrameUID, associationUID, m_ComponentUID, deviceEventEventArgs.EventID, deviceEventEventArgs.Params);
					}
					catch (Exception ex)
					{
						WindowsEvent.Log(ex);
					}
				}
			}
		}

		private void PublishEvent(Event EventToPublish)
		{
			if (m_EventManager != null)
			{
				try
				{
					(m_EventManager).RaiseEvent(EventToPublish);
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		private void PublishEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParUID, AssociationUID AssUID, int EventID, List<string> Params)
		{
			if (m_EventManager != null)
			{
				try
				{
					// A missing source is replaced with a physical object UID built from this
					// component's UID value, so the event is attributed to the device manager
					// itself.
					if (SrcUID == null)
					{
						SrcUID = new PhysicalObjectUID(m_ComponentUID.Value);
					}
					(m_EventManager).RaiseEvent(SrcUID, ParUID, AssUID, m_ComponentUID, EventID, Params);
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public void ChildDeviceAlarmHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs e in eaList)
			{
				DeviceAlarmEventArgs deviceAlarmEventArgs = e as DeviceAlarmEventArgs;
				if (deviceAlarmEventArgs != null && m_AlarmMgrClient != null)
				{
					try
					{
						List<string> keyValue = deviceAlarmEventArgs.Params;
						// States other than clear and active are ignored.
						switch (deviceAlarmEventArgs.AlarmState)
						{
							case DeviceAlarmState.eClear:
								m_AlarmMgrClient.ClearAlarm(m_ComponentUID, null, new PhysicalObjectUID(deviceAlarmEventArgs.UID.Value), (int)deviceAlarmEventArgs.AlarmType);
								break;
							case DeviceAlarmState.eActive:
								// An active alarm first tries to reactivate an existing one, and a
								// new warning is raised only when ReActivateAlarm returns false.
								// For a navigation controller device whose health check fails,
								// neither call is made, so no alarm is raised or reactivated.
								bool bCanReactivateAlarm = true;

								// don't reactivate navigation controller alarm when nav controller health indicates navigation unavailability - Tracked by #9012131 in RT2
								if (this.IsNSHDevice(deviceAlarmEventArgs.UID) && !IsNavigationControllerHealthOK())
								{
									bCanReactivateAlarm = false;
								}

								if (bCanReactivateAlarm && !m_AlarmMgrClient.ReActivateAlarm(m_ComponentUID, null, new PhysicalObjectUID(deviceAlarmEventArgs.UID.Value), (int)deviceAlarmEventArgs.AlarmType, keyValue))
								{
									m_AlarmMgrClient.RaiseAlarm(m_ComponentUID, new PhysicalObjectUID(deviceAlarmEventArgs.UID.Value), null as ReferenceFrameUID, null, Ixmebex.AlarmModel.eSeverity.Warning, (int)deviceAlarmEventArgs.AlarmType, keyValue);
								}
								break;
						}
					}
					catch (Exception ex)
					{
						WindowsEvent.Log(ex);
					}
				}
			}
		}

		#region IQueryDeviceStatus
		/// <summary>
		/// True only when the beacon's reference frame exists, has a parent and is calibrated as
		/// fixed; any other case, or an exception, gives false.
		/// </summary>
		public bool IsFixedBeacon(BeaconDeviceUID outputRefFrameUid)
		{
			bool bIsFixedBeacon = false;

			try
			{
				if (outputRefFrameUid != null && outputRefFrameUid != null)
				{
					IReferenceFrame refFrame = m_iReferenceFrameManager.GetReferenceFrame(outputRefFrameUid);
					if (refFrame?.GetParentUID() != null)
					{
						bIsFixedBeacon = refFrame.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bIsFixedBeacon;
		}

		/// <summary>
		/// True only when the frame exists and its state is tracked; a missing frame or an
		/// exception gives false.
		/// </summary>
		public bool IsBeaconTracked(BeaconDeviceUID uid)
		{
			bool bIsTracked = false;

			try
			{
				IReferenceFrame refFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
				if (refFrame != null)
				{
					bIsTracked = refFrame.GetState() == State.Tracking;
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bIsTracked;
		}

		/// <summary>
		/// Returns the frame's cloak flag, or false when no frame exists or the lookup throws.
		/// </summary>
		public bool IsDeviceCloacked(DeviceUID uid)
		{
			bool bIsCloaked = false;

			try
			{
				IReferenceFrame refFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
				if (refFrame != null)
				{
					bIsCloaked = refFrame.GetCloak();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bIsCloaked;
		}

		/// <summary>
		/// Until startup completes this returns true. Afterwards it is true only if the UID appears
		/// in some path of the filtered positioning tree; an empty tree or an exception gives
		/// false.
		/// </summary>
		public bool IsSelectedFrameOfReferenceAvailable(ReferenceFrameUID uid)
		{
			bool bResult = false;

			if (m_bStartupComplete == false)
			{
				return true; // Too early in the Startup process to start playing with this variable
			}

			try
			{
				foreach (List<ReferenceFrameUID> path in m_iFilterManager.GetPositioningTree().FilteredPositioningTree)
				{
					if (path.FirstOrDefault(x => x == uid) != null)
					{
						bResult = true;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bResult;
		}
		#endregion
	}
}
