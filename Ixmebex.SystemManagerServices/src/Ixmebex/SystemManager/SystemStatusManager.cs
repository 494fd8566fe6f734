/*
 * Keeps report and guidance outputs in step with devices as they appear and disappear. The
 * constructor subscribes to the device provider's ready and removed events. The ready handler
 * creates one status provider, one alarm-report provider, and one guidance provider per guidance
 * device UID. The removed handler uninitialises and drops the matching provider. The guidance
 * dictionary is guarded by a lock on itself. Both handlers and JobFinishLoading take that lock,
 * and JobFinishLoading forwards the loaded job name to every current guidance provider.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
	/// <summary>
	/// The Host System Status Manager
	/// </summary>
	public class SystemStatusManager
	{
		/// <summary>
		/// Supplies the device provider, alarm manager and tracker that every provider is built
		/// from; it is set once in the constructor.
		/// </summary>
		private readonly ISystemManagerCore m_iSystemManager = null;
		
		private SystemStatusProvider m_systemStatusProvider = null;
		private SystemStatus.NMEA_ALR m_alrProvider = null;
		/// <summary>
		/// Holds at most one guidance provider per guidance device UID; every read or write locks
		/// on the dictionary itself.
		/// </summary>
		private readonly Dictionary<DeviceUID, SystemStatus.IGuidanceProvider> m_GuidanceDataProviders = new Dictionary<DeviceUID, SystemStatus.IGuidanceProvider>();

		/// <summary>
		/// The Host System Status Manager Constructor
		/// </summary>
		/// <param name="iSystemManager">System Manager Instance</param>
		public SystemStatusManager(ISystemManagerCore iSystemManager)
		{
			// Any failure while subscribing is logged and swallowed, so construction always
			// completes, but the manager may then receive no device events.
			try
			{
				m_iSystemManager = iSystemManager;

				IDeviceProvider iDeviceProvider = m_iSystemManager.DeviceProviderCore;
				if (iDeviceProvider != null)
				{
					iDeviceProvider.SubscribeTo_DeviceInstanceRemoved(new BaseSuperDelegate(DeviceInstanceRemovedEventHandler), 0);
					iDeviceProvider.SubscribeTo_DeviceInstanceReady(new BaseSuperDelegate(DeviceInstanceReadyHandler), 0);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// DeviceInstanceReady Event Handler
		/// </summary>
		/// <param name="sender">The device provider</param>
		/// <param name="eaList">EventArgs containing the Device UID</param>
		public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				// Each event argument has its own try block, so a failure for one device is logged
				// and the rest of the batch is still processed.
				try
				{
					if (ea is DeviceInstanceReadyEventArgs deviceInfo)
					{
						if (deviceInfo.InstanceUID is SystemStatusDeviceUID && ProductSettings.SupportsRemoteMonitoring)
						{
							// A further ready event for a status device is ignored while a
							// provider exists; only the removal handler clears this field.
							if (m_systemStatusProvider == null)
							{
								m_systemStatusProvider = new SystemStatusProvider(m_iSystemManager);
								m_systemStatusProvider.Initialise(deviceInfo.InstanceUID);
							}
						}
						else if (deviceInfo.InstanceUID is AlarmReportDeviceUID)
						{
							if (m_alrProvider == null)
							{
								// The provider is built only when the device resolves to IALR;
								// otherwise the field stays null and a later ready event tries
								// again.
								IALR iALR = m_iSystemManager.DeviceProviderCore?.GetDevice(deviceInfo.InstanceUID) as IALR;
								if (iALR != null)
								{
									m_alrProvider = new SystemStatus.NMEA_ALR(iALR, m_iSystemManager.GetAlarmManager());
								}
							}
						}
						else if (deviceInfo.InstanceUID is GuidanceDeviceUID)
						{
							// ReSharper disable once ConstantNullCoalescingCondition
							if (deviceInfo?.InstanceUID != null)
							{
								IDeviceProvider iDeviceProvider = m_iSystemManager.DeviceProviderCore;
								if (iDeviceProvider != null)
								{
									IGuidance iGuidance = iDeviceProvider.GetDevice(deviceInfo.InstanceUID) as IGuidance;
									if (iGuidance != null)
									{
										lock (m_GuidanceDataProviders)
										{
											// If the device now reports the other sentence type
											// than its existing provider, the old one is
											// uninitialised and removed so a matching provider is
											// added below; a provider of the same type is kept.
											if (m_GuidanceDataProviders.ContainsKey(deviceInfo.InstanceUID))
											{
												if (!m_GuidanceDataProviders.TryGetValue(deviceInfo.InstanceUID, out SystemStatus.IGuidanceProvider guidanceProvider))
												{
													// continue moves on to the next event argument and
													// releases the lock on the way out.
													continue;
												}

												if ((guidanceProvider is SystemStatus.NMEA_RMB && iGuidance.IsBWC())
												    || (guidanceProvider is SystemStatus.NMEA_BWC && iGuidance.IsRMB()))
												{
													guidanceProvider?.UnInitialise();

													m_GuidanceDataProviders.Remove(deviceInfo.InstanceUID);
												}
											}

											// Because each add first checks ContainsKey, a device
											// that reports both BWC and RMB ends up with only a
											// BWC provider.
											if (iGuidance.IsBWC() && !m_GuidanceDataProviders.ContainsKey(deviceInfo.InstanceUID))
											{
												m_GuidanceDataProviders.Add(deviceInfo.InstanceUID, new SystemStatus.NMEA_BWC(m_iSystemManager, m_iSystemManager.TrackerCore.TrackerInterface, iGuidance));
											}

											if (iGuidance.IsRMB() && !m_GuidanceDataProviders.ContainsKey(deviceInfo.InstanceUID))
											{
												m_GuidanceDataProviders.Add(deviceInfo.InstanceUID, new SystemStatus.NMEA_RMB(m_iSystemManager.TrackerCore.TrackerInterface, iGuidance));
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// DeviceInstanceRemoved Event Handler
		/// </summary>
		/// <param name="sender">The device provider</param>
		/// <param name="eaList">EventArgs containing the Device UID</param>
		public void DeviceInstanceRemovedEventHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				try
				{
					if (ea is DeviceInstanceRemovedEventArgs deviceInfo)
					{
						// Each provider is uninitialised before its field is cleared, so a later
						// ready event for the same kind of device creates a fresh one.
						if (deviceInfo.UID is SystemStatusDeviceUID)
						{
							if (m_systemStatusProvider != null)
							{
								m_systemStatusProvider.UnInitialise();
								m_systemStatusProvider = null;
							}
						}
						else if (deviceInfo.UID is AlarmReportDeviceUID)
						{
							if (m_alrProvider != null)
							{
								m_alrProvider.UnInitialise();
								m_alrProvider = null;
							}
						}
						else if (deviceInfo.UID is GuidanceDeviceUID)
						{
							lock (m_GuidanceDataProviders)
							{
								// A guidance UID with no stored provider is ignored.
								if (m_GuidanceDataProviders.ContainsKey(deviceInfo.UID))
								{
									if (!m_GuidanceDataProviders.TryGetValue(deviceInfo.UID, out SystemStatus.IGuidanceProvider guidanceProvider))
									{
										continue;
									}

									guidanceProvider?.UnInitialise();

									m_GuidanceDataProviders.Remove(deviceInfo.UID);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex.ToString());
				}
			}
		}
		
		/// <summary>
		/// Job finish load handler
		/// </summary>
		/// <param name="sJobName">Loaded job name</param>
		public void JobFinishLoading(string sJobName)
		{
			// Notify Guidance Providers
			lock (m_GuidanceDataProviders)
			{
				// Forwarding under the same lock means providers cannot be added or removed while
				// the loop runs.
				foreach (var guidanceProvider in m_GuidanceDataProviders.Values)
				{
					guidanceProvider?.JobFinishLoading(sJobName);
				}
			}
		}
	}
}
