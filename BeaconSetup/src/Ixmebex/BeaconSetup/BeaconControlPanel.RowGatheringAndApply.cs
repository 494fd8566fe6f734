/*
 * Row gathering, table naming and applying for the beacon panel. The row helpers read the tables of one tab (or
 * of every tab, grouped per beacon) in tree order. ApplyAllModifiedCellValues writes every pending
 * edit of the tables: each beacon whose rows hold a modified cell gets one properties copy with all
 * its cells applied, and the copies that changed are sent in one batch. Under a UI lock no column
 * may be applied, so the edits stay pending and stay highlighted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel
    {
        private bool _contentLoaded;

        private List<DataRowState> GetAllSelectedRowsInMainTab()
        {
            List<DataRowState> rows = new List<DataRowState>();
            foreach (WpfTable table in GetWpfTables(BeaconTab.Main))
            {
                rows.AddRange(table.GetSelectedRows());
            }
            return rows;
        }

        private ReadOnlyCollection<DataRowState> GetAllRowsInMainTab()
        {
            return GetAllRowsInTab(BeaconTab.Main).AsReadOnly();
        }

        private List<DataRowState> GetAllRowsInTrackingTab()
        {
            return GetAllRowsInTab(BeaconTab.Tracking);
        }

        private List<DataRowState> GetAllRowsInTab(BeaconTab tab)
        {
            List<DataRowState> rows = new List<DataRowState>();
            foreach (WpfTable table in GetWpfTables(tab))
            {
                rows.AddRange(table.GetDataRows());
            }
            return rows;
        }

        /// <summary>
        /// One list per beacon, in the order the beacons are first met, holding its selected rows
        /// from every tab.
        /// </summary>
        private List<List<DataRowState>> GetSelectedRowsInAllTabs()
        {
            return GroupRowsByBeacon(table => table.GetSelectedRows());
        }

        private List<List<DataRowState>> GroupRowsByBeacon(Func<WpfTable, List<DataRowState>> rowsOfTable)
        {
            List<List<DataRowState>> groups = new List<List<DataRowState>>();
            Dictionary<long, List<DataRowState>> groupOfBeacon = new Dictionary<long, List<DataRowState>>();
            foreach (WpfTable table in GetWpfTables())
            {
                foreach (DataRowState row in rowsOfTable(table))
                {
                    List<DataRowState> group;
                    if (!groupOfBeacon.TryGetValue(row.ID, out group))
                    {
                        group = new List<DataRowState>();
                        groupOfBeacon.Add(row.ID, group);
                        groups.Add(group);
                    }
                    group.Add(row);
                }
            }
            return groups;
        }

        /// <summary>
        /// Category text made safe for an element name: any character that is not a letter, a digit
        /// or an underscore becomes an underscore ("North Array #2" gives "North_Array__2").
        /// </summary>
        private static string GetSafeName(string sName)
        {
            StringBuilder safe = new StringBuilder(sName ?? string.Empty);
            for (int i = 0; i < safe.Length; i++)
            {
                if (!char.IsLetterOrDigit(safe[i]) && safe[i] != '_')
                {
                    safe[i] = '_';
                }
            }
            return safe.ToString();
        }

        private bool IsUILockedForColumn(string columnIdentifier)
        {
            return UILockState.IsUILocked();
        }

        /// <summary>
        /// Applies every modified cell of every beacon. A cell that ApplyChangesToCell writes to
        /// the frame, the provider or the beacon takes effect at once; the device settings are
        /// gathered per beacon and sent together, marked Set.
        /// </summary>
        private void ApplyAllModifiedCellValues()
        {
            List<BeaconProperties> changedProperties = new List<BeaconProperties>();
            foreach (List<DataRowState> rows in GroupRowsByBeacon(table => table.GetDataRows()))
            {
                List<DataCellState> modifiedCells = new List<DataCellState>();
                foreach (DataRowState row in rows)
                {
                    foreach (DataCellState cell in row.DataCells)
                    {
                        if (cell.CurrentState == ModificationState.ValueModified)
                        {
                            modifiedCells.Add(cell);
                        }
                    }
                }
                if (modifiedCells.Count == 0)
                {
                    continue;
                }

                BeaconDeviceUID uid = new BeaconDeviceUID(rows[0].ID);
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                IDevice device = m_DeviceProvider.GetDevice(uid);
                IBeacon beacon = device as IBeacon;
                BeaconProperties properties = (device == null) ? null : device.GetPropertiesCopy() as BeaconProperties;
                if (referenceFrame == null || beacon == null || properties == null)
                {
                    continue;
                }

                bool bPropertiesChanged = false;
                foreach (DataCellState cell in modifiedCells)
                {
                    bPropertiesChanged |= ApplyChangesToCell(referenceFrame, beacon, properties, cell);
                }
                if (bPropertiesChanged)
                {
                    properties.CommandMode = CommandMode.Set;
                    changedProperties.Add(properties);
                }
            }

            if (changedProperties.Count > 0)
            {
                m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(changedProperties);
            }
        }
    }
}
