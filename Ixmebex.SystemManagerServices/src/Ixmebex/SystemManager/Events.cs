/*
 * Raises the dual redundant state change and mastership request events through a shared event
 * manager, after writing a trace line for each. EventMgr and CompUID must be set before any event
 * is raised. Until EventMgr is set, events reach only the trace.
 */
using Ixmebex.EventModel;
using Ixmebex.UID;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixmebex.SystemManager
{
	internal static class Events
	{
		static IEventManager m_EventManager = null;
		static DataObjectUID m_ComponentUID = null;

		public static IEventManager EventMgr
		{
			set { m_EventManager = value; }
		}

		public static DataObjectUID CompUID
		{
			set { m_ComponentUID = value; }
		}
		/// <summary>
		/// Source, reference frame and association are always passed as null, so every event is
		/// attributed only to the stored component UID.
		/// </summary>
		static void RaiseEvent(int EventID, List<string> Params)
		{
			if (m_EventManager != null)
			{
				m_EventManager.RaiseEvent(null, null, null, m_ComponentUID, EventID, Params);
			}
		}

		/// <summary>
		/// Parameters are sent as machine name, old state, new state, which is the same order as
		/// the remote variant even though the method arguments are ordered differently.
		/// </summary>
		public static void RaiseLocalStateChangedEvent(DualRedundantState OldState, DualRedundantState NewState, string sMachineName)
		{
			Trace.WriteLine(string.Format("DR_Event: Local system state changed from {0} to {1})", OldState.ToString(), NewState.ToString()));
			List<string> list = new List<string>();

			list.Add(sMachineName);
			list.Add(OldState.ToString());
			list.Add(NewState.ToString());
			Events.RaiseEvent(10025, list);
		}

		public static void RaiseRemoteStateChangedEvent(string sMachineName, DualRedundantState OldState, DualRedundantState NewState)
		{
			Trace.WriteLine(string.Format("DR_Event: Remote system state changed from {0} to {1})", OldState.ToString(), NewState.ToString()));
			List<string> list = new List<string>();

			list.Add(sMachineName);
			list.Add(OldState.ToString());
			list.Add(NewState.ToString());
			Events.RaiseEvent(10024, list);

		}

		public static void RaiseEvent_ReceivedRequestToBecomeMasterFromRemoteSlave(string sMachineName)
		{
			Trace.WriteLine("DR_Event: **** RaiseEvent_ReceivedRequestToBecomeMasterFromRemoteSlave ******");
			List<string> list = new List<string>();
			list.Add(sMachineName);
			Events.RaiseEvent(10023, list);
		}

		public static void RaiseEvent_BecomeMasterSelectedByUser(string sUser)
		{
			Trace.WriteLine("DR_Event: **** RaiseEvent_becomeMasterSelectedByUser ******");
			List<string> list = new List<string>();
			list.Add(sUser);
			Events.RaiseEvent(10022, list);
		}
	}
}
