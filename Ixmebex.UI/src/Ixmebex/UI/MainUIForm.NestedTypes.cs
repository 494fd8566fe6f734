/*
 * Holds the main form's nested alarm types and constants. AlarmInfo carries one alarm's summary,
 * severity, state, identifier and two display counters. SeveritySorter orders those entries by
 * severity. The parameterless delegate types match methods that are marshalled onto the UI thread
 * with Invoke. KeySequence collects an ordered list of keys.
 */
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;
using System.Windows.Forms;

// ixmebex components.
using Ixmebex.Colours;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.Devices;
using Ixmebex.AlarmModel;
using Ixmebex.SystemManager;



namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{
        /// <summary>
        /// These signatures have no arguments and no return value, which lets them wrap such
        /// methods for Control.Invoke or BeginInvoke.
        /// </summary>
        delegate void NoDataDelegate();
        delegate void SetMenuStatesDelegate();
        delegate void ShowTemporaryUIUnlockResumeFormDelegate();

		private static readonly string NoFile = "«None»";

		private static int s_nMaxButtonsOnTrackingBar = 18;

		private static readonly int AlarmStartScrollPosition = 100;
		private static readonly int AlarmMaxShowTime = 50;
		private static readonly int AlarmScrollStepSize = 12;
		private static readonly int AlarmScrollTimerInterval = 50;

        public enum ePrintAction
        {
            SelectPrinter,
            PrintPreview,
            ePrintActionNone
        }

        /// <summary>
        /// The (object state) signature matches TimerCallback and WaitCallback. The state argument
        /// is ignored.
        /// </summary>
        private void GetDk2USBDevicesAttachedCallback(object state)
        {
            this.InvokeGetDk2USBDevicesAttached();
        }

        private class SeveritySorter : IComparer<AlarmInfo>
        {
            /// <summary>
            /// A null entry sorts before a non-null one. Otherwise entries are ordered by ascending
            /// severity enum value, so List.Sort places the lowest value first. Equal severities
            /// return 0, and because List.Sort is unstable, alarms of equal severity may swap
            /// places.
            /// </summary>
            public int Compare(AlarmInfo nx, AlarmInfo ny)
            {
                if (nx == null)
                {
                    return -1;
                }
                if (ny == null)
                {
                    return 1;
                }

                int result = 0;
                if (nx.Severity < ny.Severity)
                {
                    result = -1;
                }
                else if (nx.Severity > ny.Severity)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }
        }

        /// <summary>
        /// The properties are mutable, so one entry can be updated in place. Both display counters
        /// start at zero.
        /// </summary>
        private class AlarmInfo
        {
            public string Summary { get; set; }
            public eSeverity Severity { get; set; }
            public eState State { get; set; }
            public long AlarmUID { get; set; }
            public int TimeSinceLastShown { get; set; }
            public int ShowTime { get; set; }

            public AlarmInfo(string text, eSeverity sev, eState s, long uid)
            {
                Summary = text;
                Severity = sev;
                State = s;
                AlarmUID = uid;
                TimeSinceLastShown = 0;
                ShowTime = 0;
            }

            public override string ToString()
            {
                // The summary, severity and state are joined with fixed runs of spaces, for
                // example "Pump fault   High    Active".
                return Summary + "   " + Severity.ToString() + "    " + State.ToString();
            }
        }

        /// <summary>
        /// Keys keeps its entries in the order they were added, and duplicates are allowed.
        /// </summary>
        private class KeySequence
        {
            public List<Keys> Keys = new List<Keys>();
        }
    }
}
