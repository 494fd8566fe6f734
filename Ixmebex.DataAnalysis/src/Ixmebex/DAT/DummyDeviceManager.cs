/*
 * Keeps one device plugin for each device UID type and sends every lookup, association and removal
 * through those plugins. A saved job's XML is read by LoadFromXML, which builds the INS devices
 * first and then all other devices. Each device is loaded from its own XML and linked to the
 * device it was saved as associated with. JobFinishLoading then applies every stored association
 * again, so links to devices that were built later still resolve. Close removes every device, and
 * each removal shuts the device down and clears any links that point to it. Most other provider
 * members either return a fixed value or throw NotImplementedException.
 */
using DeviceManager.Interface;
using Ixmebex;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Depth;
using Ixmebex.DeviceManager.ERA_Interface;
using Ixmebex.Devices;
using Devices;
using Devices.Attitude;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Xml;
using PingerTracking;

namespace Ixmebex.DAT
{
	/// <summary>
	/// Acts as the device provider and also as its own archive, since GetArchive returns this same
	/// object.
	/// </summary>
	internal class DummyDeviceManager : IDeviceProvider, InterfaceBase, IArchive
	{
		/// <summary>
		/// Maps each exact device UID type to the plugin that owns its instances. CreateDevice
		/// looks up a plugin by uid.GetType(), so only a UID whose runtime type is one of these
		/// keys can be created. The lookups, the removals and Close scan every plugin in the
		/// dictionary's enumeration order.
		/// </summary>
		private Dictionary<Type, FusionPlugin> m_DeviceList = new Dictionary<Type, FusionPlugin>();

		/// <summary>
		/// LoadFromXML only accepts a document whose root element has this name.
		/// </summary>
		public string ArchiveName => ComponentNames.DeviceManagerCoreName;

		/// <summary>
		/// Registers one plugin for each supported UID type. Dictionary.Add throws on a duplicate
		/// key, so each type can be registered only once.
		/// </summary>
		public DummyDeviceManager()
		{
			m_DeviceList.Add(typeof(TransceiverDeviceUID), new _Transceiver());
			m_DeviceList.Add(typeof(BeaconDeviceUID), new _Beacon());
			m_DeviceList.Add(typeof(PositionDeviceUID), new _GPS());
			m_DeviceList.Add(typeof(PitchRollDeviceUID), new _Attitude());
			m_DeviceList.Add(typeof(ERA_DeviceUID), new _ERA());
			m_DeviceList.Add(typeof(HeadingDeviceUID), new _Heading());
			m_DeviceList.Add(typeof(ReportDeviceUID), new _Reports());
			m_DeviceList.Add(typeof(TODDeviceUID), new _TOD());
			m_DeviceList.Add(typeof(PANDeviceUID), new _PAN());
			m_DeviceList.Add(typeof(RCDDeviceUID), new _RCD());
			m_DeviceList.Add(typeof(SignalTowerDeviceUID), new _SignalTower());
			m_DeviceList.Add(typeof(SoundSpeedDeviceUID), new _SoundSpeed());
			m_DeviceList.Add(typeof(DepthDeviceUID), new _PressureDepth());
			m_DeviceList.Add(typeof(INSDeviceUID), new _INS());
			m_DeviceList.Add(typeof(ScoutAHRSDeviceUID), new _Scout());
			m_DeviceList.Add(typeof(AlarmReportDeviceUID), new AlarmReport());
			m_DeviceList.Add(typeof(GuidanceDeviceUID), new _Guidance());
			m_DeviceList.Add(typeof(SystemStatusDeviceUID), new _SystemStatus());
		}

		public DeviceUID CreateDeviceByTypeAndUID(Type deviceType, DeviceUID uid)
		{
			return null;
		}

		public LPTBeaconProperties IdentifyBeacon(DiscoveredBeacon beacon, ITransceiver iTransceiver)
		{
			throw new NotImplementedException();
		}

		public void CancelIdentify()
		{
		}

		public List<DeviceTypeInformation> GetAvailableDeviceForTypeExcludingIWAND(Type deviceType)
		{
			return null;
		}

		public bool IsThereAtLeastOnePTPCapableNavigationController()
		{
			return false;
		}

		public List<LPTBeaconProperties> IdentifyBeacons(List<DiscoveredBeacon> sAddressList, ITransceiver iTransceiver)
		{
			return null;
		}

		public void SetNameWithoutNotification(string sName)
		{
		}

		public int PTPThreadPriority
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public ProcessPriorityClass ProcessPriorityClass
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public IPingerTracker GetPingerTracker()
		{
			throw new NotImplementedException();
		}

		public INavigationController GetNavigationController()
		{
			throw new NotImplementedException();
		}

		public DeviceProviderType GetProviderType()
		{
			throw new NotImplementedException();
		}

		public IDeviceManagerResult CanBeaconBeAdded(DeviceProperties DeviceProps)
		{
			throw new NotImplementedException();
		}

		public IDeviceManagerResult CanDeviceBeCreated(IDevice DeviceType)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_DevicesUpdated(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public bool SubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public bool SubscribeTo_InitialisationComplete(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public bool SubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public bool SubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public bool SubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public void UnSubscribeTo_DevicesUpdated(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_InitialisationComplete(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			return false;
		}

		public void UnSubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler, long nMaxNotifyRateMs)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler)
		{
			throw new NotImplementedException();
		}

		public bool SubscribeTo_DeviceAlarms(BaseSuperDelegate handler, long nMaxNotifyRate)
		{
			return false;
		}

		public bool SubscribeTo_DeviceEvents(BaseSuperDelegate handler, long nMaxNotifyRate)
		{
			return false;
		}

		/// <summary>
		/// Scans the plugins in turn and returns the interface from the first plugin that reports
		/// the UID as one of its instances. The interface is cast through object to IDevice.
		/// Returns null when no plugin holds the UID.
		/// </summary>
		public IDevice GetDevice(DeviceUID deviceUID)
		{
			IDevice result = null;
			foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
			{
				FusionPlugin value = item.Value;
				if (value != null && value.InstanceExists(deviceUID))
				{
					result = (IDevice)value.GetInterface(deviceUID);
					break;
				}
			}
			return result;
		}

		public Assembly GetExecutingAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// With a supported maximum of 4 and exactly 4 beacons, strict mode gives false (4 &gt; 4
		/// fails), and non-strict mode gives true (4 &gt;= 4 holds). Both modes give true once
		/// there are 5 beacons.
		/// </summary>
		public bool CheckMaxNbOfBeacons(bool bStricltySuperior)
		{
			bool result = false;
			List<IDevice> devicesByType = GetDevicesByType(typeof(BeaconDeviceUID));
			if (bStricltySuperior)
			{
				if (devicesByType.Count > ProductSettings.MaximumNumberOfBeaconsSupported())
				{
					result = true;
				}
			}
			else if (devicesByType.Count >= ProductSettings.MaximumNumberOfBeaconsSupported())
			{
				result = true;
			}
			return result;
		}

		public bool AreAllBeaconsSupported()
		{
			return false;
		}

		public bool IsBeaconSupported(string TypeName)
		{
			return false;
		}

		public DeviceUID CreateDevice(DeviceUID uid)
		{
			throw new NotImplementedException();
		}

		public DeviceUID CreateDevice(Type nDeviceTypeUID, string sDeviceName, bool bSubscribe = true)
		{
			throw new NotImplementedException();
		}

		public DeviceUID CreateDevice(Type nDeviceTypeUID, CreateNewDeviceInformation cndi, string sDeviceName)
		{
			throw new NotImplementedException();
		}

		public DeviceUID CreateDeviceByType(Type nDeviceTypeUID)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Removing a device takes three steps in order: shut the device down, clear every
		/// association that points to it, then drop the instance from its plugin. It is still
		/// listed while the associations are cleared, so RemoveDeviceAssociation sees it in the
		/// device list. Any exception is logged rather than thrown, and the given UID is returned
		/// in every case.
		/// </summary>
		public DeviceUID RemoveDevice(DeviceUID InstanceUID, bool bIsSystemShuttingDown = false, bool bPublishStatus = true)
		{
			FusionPlugin fusionPlugin = null;
			try
			{
				// Stops at the first plugin that holds the instance, so fusionPlugin is left
				// referring to that plugin.
				foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
				{
					fusionPlugin = item.Value;
					if (fusionPlugin != null && fusionPlugin.InstanceExists(InstanceUID))
					{
						break;
					}
				}
				if (fusionPlugin != null)
				{
					IDevice device = (IDevice)fusionPlugin.GetInterface(InstanceUID);
					if (device != null)
					{
						device.ShutDown();
						RemoveDeviceAssociation(device);
						fusionPlugin.RemoveInstance(device.UID);
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex.Message);
			}
			return InstanceUID;
		}

		/// <summary>
		/// Walks every device and calls AssociateDevice(null) on each one whose associated UID
		/// equals the removed device's UID. The try is inside the loop, so one device that throws
		/// is logged and does not stop the others from being cleared.
		/// </summary>
		private void RemoveDeviceAssociation(IDevice iDevice)
		{
			foreach (IDevice device in GetDeviceList())
			{
				try
				{
					if (device.GetAssociatedDeviceUID() == iDevice.UID)
					{
						device.AssociateDevice(null);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex.Message);
				}
			}
		}

		public DeviceUID RemoveDevice(DeviceUID[] nDeviceUIDArray)
		{
			throw new NotImplementedException();
		}

		public DeviceUID CreateNavigationController(Type nDeviceTypeUID)
		{
			throw new NotImplementedException();
		}

		public bool RemoveNavigationController(DeviceUID nDeviceUID)
		{
			throw new NotImplementedException();
		}

		public INavigationController GetNavigationController(DeviceUID DeviceUID)
		{
			return null;
		}

		public long AssignDataChannel(DeviceUID nDeviceInstanceUID, string sChannelToAssign, PortAllocation ePortAllocation)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Both UIDs must resolve through GetDevice. If either device is missing, the result is
		/// false and AssociateDevice is never called. Otherwise the result is whatever the first
		/// device's AssociateDevice reports.
		/// </summary>
		public bool AssociateDevices(DeviceUID nDevice, DeviceUID nDeviceToAssociateWith)
		{
			bool result = false;
			IDevice device = GetDevice(nDevice);
			IDevice device2 = GetDevice(nDeviceToAssociateWith);
			if (device != null && device2 != null)
			{
				result = device.AssociateDevice(device2);
			}
			return result;
		}

		public bool DeviceHasObservationType(DeviceUID dUID, Type type)
		{
			throw new NotImplementedException();
		}

		public bool Initialise()
		{
			throw new NotImplementedException();
		}

		public bool Suspended => throw new NotImplementedException();

		public Type[] GetDeviceTypes(DeviceUID DeviceTypeUID)
		{
			throw new NotImplementedException();
		}

		public Type[] GetDeviceTypes(Type type)
		{
			throw new NotImplementedException();
		}

		public bool SetDeviceInstanceType(DeviceUID DeviceUID, Type deviceType)
		{
			throw new NotImplementedException();
		}

		public string[] GetAvailableSerialPorts()
		{
			throw new NotImplementedException();
		}

		public string[] GetAvailableSerialPorts(string sPortType, bool bForcePCPorts)
		{
			throw new NotImplementedException();
		}

		public string[] GetAvailableSerialPorts(string sPortType)
		{
			throw new NotImplementedException();
		}

		public List<IDataItem> GetObservation(List<IDataItem> observations, ITimeConverter timeConverter)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Builds the list from every UID that each plugin reports, resolving each one through
		/// GetDevice. Every entry therefore costs one more scan over the plugins, and the result
		/// follows the dictionary's enumeration order.
		/// </summary>
		public List<IDevice> GetDeviceList()
		{
			List<IDevice> list = new List<IDevice>();
			foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
			{
				if (item.Value != null)
				{
					foreach (DeviceUID allDeviceUid in item.Value.GetAllDeviceUids())
					{
						list.Add(GetDevice(allDeviceUid));
					}
				}
			}
			return list;
		}

		public List<IDevice> GetDevicesByType(Type type)
		{
			return new List<IDevice>();
		}

		public bool AllInsAidedTransceiverOnSchedulablePorts()
		{
			throw new NotImplementedException();
		}

		public Dictionary<ITransceiver, IDevice> GetLodestarAssociatedTransceivers()
		{
			throw new NotImplementedException();
		}

		public List<IReport> GetAllReports()
		{
			throw new NotImplementedException();
		}

		public string GetUniqueName(string sBaseName)
		{
			throw new NotImplementedException();
		}

		public List<NavControllerDeviceUID> GetNavControllerDeviceUIDs()
		{
			throw new NotImplementedException();
		}

		public OperationalStatus GetNavControllerStatus(DeviceUID nDeviceUID)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns this object, so archive calls such as LoadFromXML reach the same device
		/// dictionary.
		/// </summary>
		public IArchive GetArchive()
		{
			return this;
		}

		public ICommunicationDevice GetDataPortSettings(DeviceUID deviceUID, PortAllocation ePortAlloc)
		{
			throw new NotImplementedException();
		}

		public ICommunicationsController GetCommunicatonsController(DeviceUID sControllerName)
		{
			throw new NotImplementedException();
		}

		public List<DeviceTypeInformation> GetAvailableDeviceForType(Type deviceType)
		{
			throw new NotImplementedException();
		}

		public void SetEnvironmentalData(EnvironmentalData environmentalData)
		{
			throw new NotImplementedException();
		}

		public void SetInterfaces(ILoggerCore iLogger)
		{
			throw new NotImplementedException();
		}

		private void RemoveOldNodalBeaconsTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			throw new NotImplementedException();
		}

		public void Reset()
		{
			throw new NotImplementedException();
		}

		public void Shutdown()
		{
			throw new NotImplementedException();
		}

		public bool IsReady()
		{
			throw new NotImplementedException();
		}

		public string GetProcessName()
		{
			throw new NotImplementedException();
		}

		public void RequestPermissionToSuspend()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Takes a snapshot of all UIDs before removing anything. RemoveDevice deletes instances
		/// from the plugins, and the snapshot keeps that from changing a collection while it is
		/// being enumerated.
		/// </summary>
		public void Close()
		{
			foreach (DeviceUID deviceUID in GetDeviceUIDList())
			{
				// A null UID is skipped; the comparison is made with null cast to BaseUID.
				if (deviceUID != (BaseUID)null)
				{
					RemoveDevice(deviceUID);
				}
			}
		}

		/// <summary>
		/// Gathers the UIDs straight from the plugins without resolving any devices. Close relies
		/// on this list as its fixed snapshot.
		/// </summary>
		private List<DeviceUID> GetDeviceUIDList()
		{
			List<DeviceUID> list = new List<DeviceUID>();
			foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
			{
				if (item.Value != null)
				{
					foreach (DeviceUID allDeviceUid in item.Value.GetAllDeviceUids())
					{
						list.Add(allDeviceUid);
					}
				}
			}
			return list;
		}

		public void New(string sXMLInstallationData)
		{
			throw new NotImplementedException();
		}

		public void New()
		{
			throw new NotImplementedException();
		}

		public string SaveToXML()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Only builds devices when the root element name matches ArchiveName; any other document
		/// is ignored without an error. When there is no Devices element, the XmlNodeList indexer
		/// returns null, the as-cast gives null, and nothing is loaded.
		/// </summary>
		public void LoadFromXML(string XmlStr)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(XmlStr);
			if (xmlDocument.DocumentElement.Name == ArchiveName)
			{
				_ = xmlDocument.DocumentElement.GetElementsByTagName("NSHs")[0] as XmlElement;
				XmlElement xmlElement = xmlDocument.DocumentElement.GetElementsByTagName("Devices")[0] as XmlElement;
				if (xmlElement != null)
				{
					// The first pass builds only the devices whose UID is an INSDeviceUID. A null
					// UID fails the is test, so that entry is skipped here.
					foreach (XmlElement childNode in xmlElement.ChildNodes)
					{
						// The try is per entry, so an unknown UID type or a bad entry is logged
						// and the rest of the devices still load.
						try
						{
							if (BaseUID.GenerateUIDFromXML(childNode.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID is INSDeviceUID)
							{
								AddDeviceFromXML(childNode);
							}
						}
						catch (Exception exceptionObj)
						{
							WindowsEvent.Log(exceptionObj, "Tried to load a device that was not recognized in this version.");
						}
					}
					// The second pass builds every device that is not an INS device. It compares
					// the exact runtime type, so INS devices built in the first pass are never
					// built a second time. Devices saved as associated with an INS device can
					// therefore be linked as soon as they are built.
					foreach (XmlElement childNode2 in xmlElement.ChildNodes)
					{
						try
						{
							DeviceUID deviceUID = BaseUID.GenerateUIDFromXML(childNode2.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
							if (deviceUID != (BaseUID)null && deviceUID.GetType() != typeof(INSDeviceUID))
							{
								AddDeviceFromXML(childNode2);
							}
						}
						catch (Exception exceptionObj2)
						{
							WindowsEvent.Log(exceptionObj2, "Tried to load a device that was not recognized in this version.");
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates the instance through the plugin registered for the UID's exact runtime type. A
		/// UID type with no registered plugin makes the dictionary indexer throw
		/// KeyNotFoundException, and that exception reaches the caller's per-entry try. The device
		/// is then fed its own saved XML. A failed Load is logged, and the instance remains
		/// registered.
		/// </summary>
		private void CreateDevice(DeviceUID uid, string XMLStr)
		{
			DeviceUID deviceUID = null;
			deviceUID = m_DeviceList[uid.GetType()].CreateInstance(uid);
			IDevice device = GetDevice(deviceUID);
			if (device != null)
			{
				try
				{
					device.Load(XMLStr);
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Reads the UID from the element, creates and loads the device, and then looks it up again
		/// by that same UID. It then tries to link the device to its saved associated UID. If the
		/// associated device has not been built yet, AssociateDevices returns false and the link is
		/// left for ReAssignTransceiverToBeacon.
		/// </summary>
		private void AddDeviceFromXML(XmlElement eDevice)
		{
			if (eDevice != null)
			{
				DeviceUID deviceUID = BaseUID.GenerateUIDFromXML(eDevice.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
				CreateDevice(deviceUID, eDevice.OuterXml);
				IDevice device = GetDevice(deviceUID);
				if (device != null)
				{
					AssociateDevices(device.UID, device.GetAssociatedDeviceUID());
				}
			}
		}

		public void UpdateFromXML(string sXMLJobData)
		{
			throw new NotImplementedException();
		}

		public string GetTemplateData()
		{
			throw new NotImplementedException();
		}

		public void SetAsTemplate(bool bTemplate)
		{
			throw new NotImplementedException();
		}

		public bool ContainsTemplateData()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Stores the job name in JobInfo before any devices are loaded for the job.
		/// </summary>
		public void JobStartLoading(string sJobName)
		{
			JobInfo.JobName = sJobName;
		}

		private void TellTheWorld()
		{
			foreach (IDevice device in GetDeviceList())
			{
			}
		}

		/// <summary>
		/// Runs after all devices of the job exist, so every stored association can now find both
		/// of its devices.
		/// </summary>
		public void JobFinishLoading(string sJobName)
		{
			ReAssignTransceiverToBeacon();
			TellTheWorld();
		}

		public void NewJobStartLoading(string sJobName)
		{
			throw new NotImplementedException();
		}

		public void NewJobFinishLoading(string sJobName)
		{
			throw new NotImplementedException();
		}

		public void JobSaveAsStart(string sJobName)
		{
			throw new NotImplementedException();
		}

		public void JobSaveAsFinish(string sJobName)
		{
			throw new NotImplementedException();
		}

		public void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
		{
			throw new NotImplementedException();
		}

		public void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Applies each device's stored association again through AssociateDevices. Pairs that
		/// could not be linked during LoadFromXML, because the partner device was built later, are
		/// linked here. Pairs that are still missing a device simply return false.
		/// </summary>
		private void ReAssignTransceiverToBeacon()
		{
			foreach (IDevice device in GetDeviceList())
			{
				if (device != null)
				{
					DeviceUID associatedDeviceUID = device.GetAssociatedDeviceUID();
					AssociateDevices(device.UID, associatedDeviceUID);
				}
			}
		}

		public DataObjectUID ComponentUID => null;

		public bool IsNSHDevice(DeviceUID deviceUID)
		{
			return false;
		}

		public bool IsNavigationControllerHealthOK()
		{
			return false;
		}

		public bool SubscribeTo_DeviceCommands(BaseSuperDelegate handler)
		{
			return false;
		}

		public void UnSubscribeTo_DeviceCommands(BaseSuperDelegate handler)
		{
		}

		public IDevicePropertyController GetPropertyController()
		{
			return null;
		}

		public IAcousticConfigurationEngine GetAcousticConfigurationEngine()
		{
			return null;
		}

		public List<T> GetDeviceListByType<T>()
		{
			return null;
		}

		public string[] GetAvailableSerialPorts(bool bForce)
		{
			throw new NotImplementedException();
		}

		public void ReleaseDevicePort(IDevice iDevice, PortAllocation portAllocation)
		{
		}
	}
}
