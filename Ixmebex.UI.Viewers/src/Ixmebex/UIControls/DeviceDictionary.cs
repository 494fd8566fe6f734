/*
 * The devices of one status tile and how available each is. UpDateDictionary takes a batch of
 * availabilities: NotAvailable takes a device off the tile, any other value adds or updates it.
 * After each change the tile's LED state is worked out from all its devices: none hides the tile;
 * only faulty devices give a flashing fault (cloaked if a cloaked device sits beside them); faulty
 * beside working ones give amber; any initialising device gives a flashing green; working devices
 * give green, and only cloaked ones a cloaked green. The open, closed, up and down states of a
 * deployment machine add their position flags, so two machines in different positions show both.
 * The tooltip counts the devices by state, and m_StatusPanelChangeEvent tells the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    using LedState = ImageProvider.LedState;

    public class DeviceDictionary
    {
        private readonly NavDeviceStatusPanelElement m_Element;
        private readonly Dictionary<DeviceUID, DeviceAvailablity> m_Devices = new Dictionary<DeviceUID, DeviceAvailablity>();

        public event EventHandler<NavDeviceStatusPanelInternalEventArgs> m_StatusPanelChangeEvent;

        public DeviceDictionary(NavDeviceStatusPanelElement element)
        {
            m_Element = element;
        }

        public IEnumerable<DeviceUID> Keys
        {
            get { return m_Devices.Keys.ToList(); }
        }

        public string ToolTipText { get; private set; } = string.Empty;

        public bool DeviceInDictionary(DeviceUID uid)
        {
            return uid != null && m_Devices.ContainsKey(uid);
        }

        /// <summary>
        /// A device that is not in the dictionary and comes as NotAvailable changes nothing, so
        /// the tile is refreshed only when the batch changed something.
        /// </summary>
        public void UpDateDictionary(Dictionary<DeviceUID, DeviceAvailablity> devices)
        {
            bool bChanged = false;
            foreach (KeyValuePair<DeviceUID, DeviceAvailablity> kvp in devices)
            {
                if (kvp.Value == DeviceAvailablity.NotAvailable)
                {
                    bChanged |= m_Devices.Remove(kvp.Key);
                }
                else if (!m_Devices.TryGetValue(kvp.Key, out DeviceAvailablity current) || current != kvp.Value)
                {
                    m_Devices[kvp.Key] = kvp.Value;
                    bChanged = true;
                }
            }

            if (bChanged)
            {
                UpdateDeviceUIState();
            }
        }

        public void Clear()
        {
            m_Devices.Clear();
        }

        public void ClearAndUpdate()
        {
            Clear();
            UpdateDeviceUIState();
        }

        public DeviceUID FindFirstFaultyDevice()
        {
            return FindFirst(a => a == DeviceAvailablity.NonOperational);
        }

        public DeviceUID FindFirstGoodDevice()
        {
            return FindFirst(IsGood);
        }

        public DeviceUID FindFirstGoodInitDevice()
        {
            return FindFirst(a => a == DeviceAvailablity.Initialising);
        }

        public DeviceUID FindFirstCloakedDevice()
        {
            return FindFirst(a => a == DeviceAvailablity.OperationalButCloaked);
        }

        public void UpdateDeviceUIState()
        {
            int nFaulty = Count(a => a == DeviceAvailablity.NonOperational);
            int nGood = Count(IsGood);
            int nInit = Count(a => a == DeviceAvailablity.Initialising);
            int nCloaked = Count(a => a == DeviceAvailablity.OperationalButCloaked);

            LedState state;
            if (m_Devices.Count == 0)
                state = LedState.Disabled;
            else if (nFaulty > 0 && nGood + nInit == 0)
                state = nCloaked > 0 ? LedState.Fault | LedState.Cloaked : LedState.Fault;
            else if (nFaulty > 0)
                state = LedState.Amber;
            else if (nInit > 0)
                state = LedState.Enabled | LedState.Blink;
            else if (nGood > 0)
                state = LedState.Enabled;
            else
                state = LedState.Enabled | LedState.Cloaked;

            foreach (DeviceAvailablity availability in m_Devices.Values)
            {
                if (availability == DeviceAvailablity.OperationalUpClosed)
                    state |= LedState.Closed;
                else if (availability == DeviceAvailablity.OperationalUpOpen)
                    state |= LedState.Up;
                else if (availability == DeviceAvailablity.OperationalDownOpen)
                    state |= LedState.Down;
            }

            m_Element.DeviceState = state;
            ToolTipText = BuildToolTipText();

            m_StatusPanelChangeEvent?.Invoke(this, new NavDeviceStatusPanelInternalEventArgs(m_Element, this));
        }

        private static bool IsGood(DeviceAvailablity availability)
        {
            return availability == DeviceAvailablity.Operational
                || availability == DeviceAvailablity.OperationalUpClosed
                || availability == DeviceAvailablity.OperationalUpOpen
                || availability == DeviceAvailablity.OperationalDownOpen;
        }

        private DeviceUID FindFirst(Func<DeviceAvailablity, bool> match)
        {
            return m_Devices.Where(kvp => match(kvp.Value)).Select(kvp => kvp.Key).FirstOrDefault();
        }

        private int Count(Func<DeviceAvailablity, bool> match)
        {
            return m_Devices.Values.Count(match);
        }

        /// <summary>
        /// The tile's name, then one line per state held, e.g. "GNSS", "1 Operational",
        /// "1 NonOperational"; with no device, "GNSS: none".
        /// </summary>
        private string BuildToolTipText()
        {
            if (m_Devices.Count == 0)
                return m_Element.DeviceName + ": none";

            StringBuilder sb = new StringBuilder(m_Element.DeviceName);
            foreach (IGrouping<DeviceAvailablity, DeviceAvailablity> group in m_Devices.Values.GroupBy(a => a).OrderBy(g => g.Key))
            {
                sb.Append(Environment.NewLine).Append(group.Count()).Append(' ').Append(group.Key);
            }
            return sb.ToString();
        }
    }
}
