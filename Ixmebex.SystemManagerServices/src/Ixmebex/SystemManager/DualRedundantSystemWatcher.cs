/*
 * Tracks which remote instances of the partner system are running and reachable, and announces
 * each one that appears or drops out. The constructor reads an optional machine-name filter from a
 * file, takes the hardware ID and starts the Haggler, which discovers remote instances.
 * StartWatching hooks a timer that, on each tick, copies the Haggler's current remote list and
 * keeps the running instances that have a protocol end point and pass the filter. Each tick
 * compares that set with the previous one and fires availability changes through m_pDelegate to
 * subscribers. A second timer re-pushes the configured server end points into the Haggler, and the
 * frequency methods switch the watch timer between 500 and 1000 ms.
 */
using Ixmebex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Timers;

namespace Ixmebex.SystemManager
{
	internal class DualRedundantSystemWatcher : EverlastingMarshalByRefObject
	{
		private static int HIGH_FREQUENCY_TIMER_PERIOD = 500; //in milliseconds
		private static int LOW_FREQUENCY_TIMER_PERIOD = 1000; //in milliseconds

		/// <summary>
		/// Raw, unfiltered list from the last successful tick; it stays null until the first tick
		/// runs with a started Haggler.
		/// </summary>
		List<InstanceInfo> m_LastReceivedRemoteInstances;
		List<IPEndPoint> m_DualRedundantServerEndPoints;
		object m_TimerLock = new object();
		Generic.DataTypes.Primitives.SuperDelegate m_pDelegate = new Generic.DataTypes.Primitives.SuperDelegate("m_pDelegate");

		Ixmebex.Haggler m_Haggler = new Ixmebex.Haggler();
		/// <summary>
		/// Instances reported available on the previous tick. The next tick compares against this
		/// set, so clearing it makes every current instance count as newly available.
		/// </summary>
		List<InstanceInfo> m_RemoteDRInstances = new List<InstanceInfo>();

		Ixmebex.Helpers.NonReEntrantTimer m_DRTimer = new Helpers.NonReEntrantTimer(HIGH_FREQUENCY_TIMER_PERIOD);
		Ixmebex.Helpers.NonReEntrantTimer m_UpateDualRedundantEndPointTimer = new Ixmebex.Helpers.NonReEntrantTimer(1000);

		string m_DualRedundantSystemFilterValue = string.Empty;
		string m_sSoftwareVersion = string.Empty;

		Int64 m_HagglerID = -1;

		public DualRedundantSystemWatcher()
		{

			ReadDualRedundantSystemFilterValueFromFile();

			// The ID is assigned before StartHaggler because Start receives it.
			m_HagglerID = (Int64)Ixmebex.SysInfo.GetHardwareID();
			StartHaggler();
		}

		/// <summary>
		/// Starts the Haggler with the host name, user name and this machine's ID. Only if it
		/// reports started does it set the local details and end points and announce this instance
		/// by multicast. Any exception is written to disk, so construction does not fail here. At
		/// construction the end point list is still null, so end points reach the Haggler later
		/// through the property setter or the update timer.
		/// </summary>
		private void StartHaggler()
		{
			try
			{
				if (m_Haggler != null)
				{
					m_Haggler.Start(System.Net.Dns.GetHostName(), System.Environment.UserName, m_HagglerID, 6000, 20000, 10);
					if (m_Haggler.IsStarted)
					{
						m_Haggler.DeNovoCoreRunning = true;
						m_Haggler.ApplicationStartupType = Ixmebex.ProductSettings.ApplicationStartupType;
						m_Haggler.MyVersion = GetVersion();
						m_Haggler.DualRedundantServerEndPoints = m_DualRedundantServerEndPoints;
						m_Haggler.OnNetworkChanged();
						m_Haggler.SendMyInstanceInfoViaMulticast();
					}
				}
			}
			catch (Exception ex)
			{
				DualRedundantManager.LogDataToDisk("DR_Exception, StartHaggler: " + ex.ToString());
			}
		}

		public Int64 HagglerID
		{
			get
			{
				return m_HagglerID;
			}
		}

		private string GetVersion()
		{
			Version productVersion = Assembly.GetExecutingAssembly().GetName().Version;
			string sMajor = productVersion.Major.ToString();
			string sMinor = productVersion.Minor.ToString("00");
			string sBuild = productVersion.Build.ToString("00");
			string sRevision = productVersion.Revision.ToString();

			return sMajor + "." + sMinor + "." + sBuild + "." + sRevision;
		}

		public void OnNetworkChanged()
		{
			if (m_Haggler != null)
			{
				m_Haggler.OnNetworkChanged();
			}
		}
		/// <summary>
		/// Starts the one-second timer that keeps the Haggler's end point list in step with
		/// m_DualRedundantServerEndPoints.
		/// </summary>
		public void StartDualRedundantEndPointUpdate()
		{
			if (m_UpateDualRedundantEndPointTimer != null)
			{
				m_UpateDualRedundantEndPointTimer.Elapsed += DualRedundantServerEndPointsTimerElapsed;
				m_UpateDualRedundantEndPointTimer.Start();
			}
		}

		public void StopDualRedundantEndPointUpdate()
		{
			if (m_UpateDualRedundantEndPointTimer != null)
			{
				m_UpateDualRedundantEndPointTimer.Elapsed -= DualRedundantServerEndPointsTimerElapsed;
				m_UpateDualRedundantEndPointTimer.Stop();
			}
		}

		/// <summary>
		/// Clearing the previous set first means every matching remote that is already present is
		/// announced as available on the first tick after starting.
		/// </summary>
		public void StartWatching()
		{
			if (m_DRTimer != null)
			{
				m_RemoteDRInstances.Clear();
				m_DRTimer.Elapsed += DRTimerElapsed;
				m_DRTimer.Start();
			}
		}

		/// <summary>
		/// Clearing after stopping means a later StartWatching announces remotes again instead of
		/// treating them as already seen.
		/// </summary>
		public void StopWatching()
		{
			if (m_DRTimer != null)
			{
				m_DRTimer.Elapsed -= DRTimerElapsed;
				m_DRTimer.Stop();
				m_RemoteDRInstances.Clear();
			}
		}

		public void SetWatcherFrequencyHigh()
		{
			if (m_DRTimer != null)
			{
				m_DRTimer.Interval = HIGH_FREQUENCY_TIMER_PERIOD;
			}
		}

		public void SetWatcherFrequencyLow()
		{
			if (m_DRTimer != null)
			{
				m_DRTimer.Interval = LOW_FREQUENCY_TIMER_PERIOD;
			}
		}
		public List<IPEndPoint> DualRedundantServerEndPoints
		{
			get
			{
				return m_DualRedundantServerEndPoints;
			}
			set
			{
				// Setting the list also hands it straight to the Haggler, so a change takes effect
				// before the next end point timer tick.
				m_DualRedundantServerEndPoints = value;
				if (m_Haggler != null)
				{
					m_Haggler.DualRedundantServerEndPoints = m_DualRedundantServerEndPoints;
				}
			}
		}

		private void DualRedundantServerEndPointsTimerElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				UpdateDualRedundantServerEndPoints();
			}
			catch (Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		private void UpdateDualRedundantServerEndPoints()
		{
			try
			{
				// A null list is never pushed, so the Haggler keeps its previous end points until
				// a list is set.
				if (m_Haggler != null && m_DualRedundantServerEndPoints != null)
				{
					m_Haggler.DualRedundantServerEndPoints = m_DualRedundantServerEndPoints;
				}
			}
			catch (Exception ex)
			{
				DualRedundantManager.LogDataToDisk("DR_Exception: UpdateDualRedundantServerEndPoints : " + ex.ToString());
			}
		}

		private void DRTimerElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				UpdateDualRedundantSystemsAvailability();
			}
			catch (Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Returns true when the list holds an instance with the same name, address text and port.
		/// A same-name entry whose end point differs, or whose end point on either side is null, is
		/// not a match and only writes a log line. A partner that moves to a new port is therefore
		/// reported as gone and then as newly available.
		/// </summary>
		private bool IsRemoteInstancePresent(InstanceInfo info, List<InstanceInfo> InstanceList)
		{
			bool bFound = false;
			foreach (InstanceInfo CurrInstance in InstanceList)
			{
				if (info.Name == CurrInstance.Name)
				{
					if (info.DualRedundantProtocolEndPoint != null && CurrInstance.DualRedundantProtocolEndPoint != null)
					{
						if (info.DualRedundantProtocolEndPoint.Address.ToString() == CurrInstance.DualRedundantProtocolEndPoint.Address.ToString())
						{
							if (info.DualRedundantProtocolEndPoint.Port == CurrInstance.DualRedundantProtocolEndPoint.Port)
							{
								bFound = true;
							}
							else
							{
								DualRedundantManager.LogDataToDisk("DR_Event: " + info.Name + " has different port");
							}
						}
						else
						{
							DualRedundantManager.LogDataToDisk("DR_Event: " + info.Name + " has different address");
						}
					}
					else
					{
						DualRedundantManager.LogDataToDisk("DR_Event: " + info.Name + " has different endpoint ");
					}
				}
			}
			return bFound;
		}

		private void UpdateLastReceivedInstancesInfoList(List<InstanceInfo> InstanceInfoList)
		{
			m_LastReceivedRemoteInstances = InstanceInfoList;
		}

		public List<InstanceInfo> GetLastReceivedInstanceInfoList()
		{
			return m_LastReceivedRemoteInstances;
		}

		private void UpdateDualRedundantSystemsAvailability()
		{
			// If another tick still holds the lock after 200 ms, this tick does nothing. The next
			// tick repeats the full comparison against the unchanged previous set, so a change is
			// delayed rather than lost.
			if (Monitor.TryEnter(m_TimerLock, 200))
			{
				try
				{
					if (m_Haggler != null && m_Haggler.IsStarted)
					{
						List<InstanceInfo> RemoteInstances = m_Haggler.RemoteInstances;

						UpdateLastReceivedInstancesInfoList(RemoteInstances);

						List<InstanceInfo> InstancesOfInterest = new List<InstanceInfo>();

						foreach (InstanceInfo CurrInstance in RemoteInstances)
						{
							// Works on a copy of each entry made with the InstanceInfo copy
							// constructor, and the kept copies become the new previous set.
							InstanceInfo info = new InstanceInfo(CurrInstance);
							//Look for Remote Instance possible to connect to those in the list of InstancesOfInterest
							if (info.State == InstanceState.Assigned && info.DualRedundantProtocolEndPoint != null && IsSystemOfInterest(info.Name))
							{
								InstancesOfInterest.Add(info);
							}
						}
						// Entries in the previous set that are absent now fire unavailable, and
						// then entries that are new this time fire available. For example,
						// previous {A, B} and current {B, C} fire unavailable for A and available
						// for C, while B fires nothing.
						foreach (InstanceInfo CurrInstance in m_RemoteDRInstances)
						{
							if (IsRemoteInstancePresent(CurrInstance, InstancesOfInterest) == false)
							{
								FireSystemAvailabilityChange(false, CurrInstance);
								Ixmebex.Helpers.WindowsEvent.Log("DR watcher Event. fire to say a Remote No longer MM available", EventLogEntryType.Information);
							}
						}

						foreach (InstanceInfo CurrInstance in InstancesOfInterest)
						{
							if (IsRemoteInstancePresent(CurrInstance, m_RemoteDRInstances) == false)
							{
								FireSystemAvailabilityChange(true, CurrInstance);
							}
						}
						// Replaced only after both passes, so both passes compare against the
						// previous tick's set.
						m_RemoteDRInstances = InstancesOfInterest;
					}
				}
				catch (Exception ex)
				{ DualRedundantManager.LogDataToDisk("DR_Exception:, UpdateDualRedundantSystemsAvailability: " + ex.ToString()); } //dodgy name and addresses can cause this due to parameters being unexpected values
				finally { Monitor.Exit(m_TimerLock); }
			}
		}

		/// <summary>
		/// Called on the timer thread while m_TimerLock is held.
		/// </summary>
		private void FireSystemAvailabilityChange(bool bAvailable, InstanceInfo Info)
		{
			if (m_pDelegate != null)
			{
				m_pDelegate.Fire(this, new DualRedundantSystemAvailabilityEventArgs(bAvailable, Info));
			}
		}

		public void SubscribeTo_DualRedundantSystemAvailability(Generic.DataTypes.Primitives.BaseSuperDelegate del)
		{
			if (m_pDelegate != null)
				m_pDelegate.SubscribeTo(del);
		}

		public void UnSubscribeTo_DualRedundantSystemAvailability(Generic.DataTypes.Primitives.BaseSuperDelegate del)
		{
			if (m_pDelegate != null)
				m_pDelegate.UnSubscribeTo(del);
		}

		private void ReadDualRedundantSystemFilterValueFromFile()
		{
			string FilterFile = @"C:\DualRedundantSystemFilterValue.txt";

			try
			{
				if (System.IO.File.Exists(FilterFile))
				{
					m_DualRedundantSystemFilterValue = System.IO.File.ReadAllText(FilterFile);
				}
			}
			catch (Exception)
			{
				// do nothing.	
			}
		}

		/// <summary>
		/// An empty or missing filter accepts every machine. Otherwise only a name equal to the
		/// file's whole text, ignoring case, is accepted: with filter NAV2, the name nav2 passes
		/// and NAV1 does not.
		/// </summary>
		private bool IsSystemOfInterest(string sMachineName)
		{
			bool bResult = true;

			if (m_DualRedundantSystemFilterValue != null && m_DualRedundantSystemFilterValue != string.Empty
				&& sMachineName.ToUpper() != m_DualRedundantSystemFilterValue.ToUpper())
			{
				bResult = false;
			}

			return bResult;
		}
	}

	/// <summary>
	/// Carries one availability change. Available is true when the instance appeared and false when
	/// it dropped out, and Info is the instance copy taken on that tick.
	/// </summary>
	[Serializable()]
	public class DualRedundantSystemAvailabilityEventArgs : EventArgs
	{
		private bool m_bAvailable;
		private InstanceInfo m_InstanceInfo;

		public DualRedundantSystemAvailabilityEventArgs(bool bAvailable, InstanceInfo Info)
		{
			m_bAvailable = bAvailable;
			m_InstanceInfo = Info;
		}

		public bool Available
		{
			get
			{
				return m_bAvailable;
			}
		}

		public InstanceInfo Info
		{
			get
			{
				return m_InstanceInfo;
			}
		}
	}
}
