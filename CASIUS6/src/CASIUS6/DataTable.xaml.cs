/*
 * Builds a read-only grid from a loaded data file: a header row, then one row per data set with a
 * tick box, name, start and end times, and one count column per GNSS, USBL and beacon entry.
 * UpdateData rebuilds the grid from scratch and fills a parallel string matrix, TableSnapshot,
 * cell for cell with the displayed text. The tick boxes write back to each data set's InUse flag
 * and to the snapshot's first column, so the file object and the snapshot stay in step after the
 * user edits. Count column names are looked up by UID in the file's GNSS, transceiver and beacon
 * lists.
 */
using System.Linq;

namespace CASIUS6
{
	// Table
	public partial class DataTable : System.Windows.Controls.UserControl {
		public DataTable() {
			InitializeComponent();
		}

		public string[,] TableSnapshot {
			get {
				return (m_tableSnapshot);
			}
		}

		/// <summary>
		/// Each counts dictionary maps an instrument UID to an array indexed by data set position,
		/// so every array needs at least one entry per data set. Any exception is logged, the grid
		/// and snapshot keep whatever was filled so far, and the snapshot is still returned.
		/// </summary>
		public string[,]? UpdateData(Ixmebex.Casius.Casius2XMLFile data, System.Collections.Generic.Dictionary<long, int[]> GNSSCounts, System.Collections.Generic.Dictionary<long, int[]> USBLCounts, System.Collections.Generic.Dictionary<long, int[]> BeaconCounts) {
			try {
				m_casiusData = data;
				m_gnssCounts = GNSSCounts;
				m_usblCounts = USBLCounts;
				m_beaconCounts = BeaconCounts;

				m_Grid.Children.Clear();
				m_Grid.RowDefinitions.Clear();
				m_Grid.ColumnDefinitions.Clear();

				// Fixed column count
				int nColumns = 4;

				// Add counts columns
				nColumns += m_gnssCounts.Count();
				nColumns += m_usblCounts.Count();
				nColumns += m_beaconCounts.Count();

				// Columns
				for (int n = 0; n < nColumns; ++n) {
					m_Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
				}

				// Rows
				for (int n = 0; n <= data.DataSets.Count(); ++n) {
					// The inclusive bound adds one row beyond the data sets, for the header. With
					// 3 data sets, 2 GNSS, 1 USBL and no beacon entries, the grid gets 4 rows and
					// 4 + 3 = 7 columns, and the snapshot is sized 4 by 7.
					m_Grid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
				}

				// Update matrix copy
				m_tableSnapshot = new string[data.DataSets.Count() + 1, nColumns];

				// Header row
				AddTextCell(0, 0, "Used", System.Windows.FontWeights.Bold);
				m_tableSnapshot[0, 0] = "Used";
				AddTextCell(0, 1, "Name", System.Windows.FontWeights.Bold);
				m_tableSnapshot[0, 1] = "Name";
				AddTextCell(0, 2, "Start Time", System.Windows.FontWeights.Bold);
				m_tableSnapshot[0, 2] = "Start Time";
				AddTextCell(0, 3, "End Time", System.Windows.FontWeights.Bold);
				m_tableSnapshot[0, 3] = "End Time";

				// Count columns start after the four fixed columns, in the order GNSS, USBL,
				// beacon, each group in its dictionary's key order.
				int col = 4;

				foreach (long id in GNSSCounts.Keys) {
					string name = GNSSName(id);
					AddTextCell(0, col, name, System.Windows.FontWeights.Bold);
					m_tableSnapshot[0, col] = name;

					col++;
				}

				foreach (long id in USBLCounts.Keys) {
					string name = USBLName(id);
					AddTextCell(0, col, name, System.Windows.FontWeights.Bold);
					m_tableSnapshot[0, col] = name;

					col++;
				}

				foreach (long id in BeaconCounts.Keys) {
					string name = BeaconName(id);
					AddTextCell(0, col, name, System.Windows.FontWeights.Bold);
					m_tableSnapshot[0, col] = name;

					col++;
				}

				// Add cells
				for (int n = 0; n < m_casiusData.DataSets.Count(); ++n) {
					// Row n + 1 because row 0 is the header; the tick box is tagged with n so the
					// change handler can find its data set.
					AddDataSetCheckBox(n + 1, 0, m_casiusData.DataSets[n].InUse, n);

					if (m_casiusData.DataSets[n].InUse) {
						m_tableSnapshot[n + 1, 0] = "Y";
					} else {
						m_tableSnapshot[n + 1, 0] = "N";
					}

					AddTextCell(n + 1, 1, m_casiusData.DataSets[n].SeriesName, System.Windows.FontWeights.Normal);
					m_tableSnapshot[n + 1, 1] = m_casiusData.DataSets[n].SeriesName;
					// The "u" format gives the universal sortable pattern and does not convert the
					// time's zone.
					AddTextCell(n + 1, 2, m_casiusData.DataSets[n].StartTime.ToString("u"), System.Windows.FontWeights.Normal);
					m_tableSnapshot[n + 1, 2] = m_casiusData.DataSets[n].StartTime.ToString("u");
					AddTextCell(n + 1, 3, m_casiusData.DataSets[n].EndTime.ToString("u"), System.Windows.FontWeights.Normal);
					m_tableSnapshot[n + 1, 3] = m_casiusData.DataSets[n].EndTime.ToString("u");

					// Reset for each row. Enumerating Values yields the same order as the Keys
					// used for the headers, so each count lands under its instrument's name.
					col = 4;

					foreach (int[] counts in GNSSCounts.Values) {
						AddTextCell(n + 1, col, counts[n].ToString(), System.Windows.FontWeights.Normal);
						m_tableSnapshot[n + 1, col] = counts[n].ToString();
						col++;
					}

					foreach (int[] counts in USBLCounts.Values) {
						AddTextCell(n + 1, col, counts[n].ToString(), System.Windows.FontWeights.Normal);
						m_tableSnapshot[n + 1, col] = counts[n].ToString();
						col++;
					}

					foreach (int[] counts in BeaconCounts.Values) {
						AddTextCell(n + 1, col, counts[n].ToString(), System.Windows.FontWeights.Normal);
						m_tableSnapshot[n + 1, col] = counts[n].ToString();
						col++;
					}
				}
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81061);
			}

			return (m_tableSnapshot);
		}

		/// <summary>
		/// Linear search by UID; the first match wins. An empty string is returned when the file,
		/// its list or a match is missing. USBLName and BeaconName do the same over transceivers
		/// and beacons.
		/// </summary>
		private string GNSSName(long id) {
			try {
				if (m_casiusData is null || m_casiusData.GNSSs is null) {
					return ("");
				}

				foreach (Ixmebex.Casius.Casius2XMLFileGNSSs gnss in m_casiusData.GNSSs) {
					if (gnss.UID == id) {
						return (gnss.Name);
					}
				}
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81062);
			}

			return ("");
		}

		private string USBLName(long id) {
			try {
				if (m_casiusData is null || m_casiusData.Transceivers is null) {
					return ("");
				}

				foreach (Ixmebex.Casius.Casius2XMLFileTransceiver xcvr in m_casiusData.Transceivers) {
					if (xcvr.UID == id) {
						return (xcvr.Name);
					}
				}
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81063);
			}

			return ("");
		}

		private string BeaconName(long id) {
			try {
				if (m_casiusData is null || m_casiusData.Beacons is null) {
					return ("");
				}

				foreach (Ixmebex.Casius.Casius2XMLFileBeacon bcn in m_casiusData.Beacons) {
					if (bcn.UID == id) {
						return (bcn.Name);
					}
				}
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81064);
			}

			return ("");
		}

		private void AddTextCell(int row, int col, string text, System.Windows.FontWeight weight) {
			try {
				System.Windows.Controls.TextBox cell = new();
				cell.BorderBrush = System.Windows.Media.Brushes.SteelBlue;
				cell.BorderThickness = new System.Windows.Thickness(1);
				cell.IsReadOnly = true;
				cell.Background = System.Windows.Media.Brushes.Black;
				cell.Foreground = System.Windows.Media.Brushes.SteelBlue;
				cell.FontFamily = new System.Windows.Media.FontFamily("Verdana");
				cell.FontSize = 14;
				cell.FontWeight = weight;
				cell.Padding = new System.Windows.Thickness(5);
				// The negative top and left margin pulls each cell one pixel onto its neighbours,
				// so adjacent borders overlap into a single line.
				cell.Margin = new System.Windows.Thickness(-1, -1, 0, 0);
				cell.Text = text;

				m_Grid.Children.Add(cell);

				System.Windows.Controls.Grid.SetRow(cell, row);
				System.Windows.Controls.Grid.SetColumn(cell, col);
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81065);
			}
		}

		private void AddDataSetCheckBox(int row, int col, bool bChecked, int nIndex) {
			try {
				Ixmebex.UIControls.SimpleCheckBox cb = new();
				cb.BorderBrush = System.Windows.Media.Brushes.SteelBlue;
				cb.BorderThickness = new System.Windows.Thickness(1);
				cb.Background = System.Windows.Media.Brushes.Black;
				cb.Foreground = System.Windows.Media.Brushes.SteelBlue;
				cb.FontFamily = new System.Windows.Media.FontFamily("Verdana");
				cb.FontSize = 14;
				cb.Padding = new System.Windows.Thickness(5);
				cb.Margin = new System.Windows.Thickness(-1, -1, 0, 0);
				cb.Text = "";
				cb.IsChecked = bChecked;
				// Tag carries the data set index, which the change handler casts back to int.
				cb.Tag = nIndex;
				cb.CheckChangedEvent += tbOnDataSetCheckChangedEvent;

				m_Grid.Children.Add(cb);

				System.Windows.Controls.Grid.SetRow(cb, row);
				System.Windows.Controls.Grid.SetColumn(cb, col);
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81066);
			}
		}

		/// <summary>
		/// Writes the new state into the data set at the tagged index of the object last given to
		/// UpdateData. It also updates the Used column of the snapshot at row index + 1, so
		/// TableSnapshot matches the grid without a rebuild.
		/// </summary>
		private void tbOnDataSetCheckChangedEvent(object sender, bool bNewState) {
			try {
				Ixmebex.UIControls.SimpleCheckBox? cb = sender as Ixmebex.UIControls.SimpleCheckBox;

				if (!(cb is null)) {
					int idx = (int)cb.Tag;
					m_casiusData.DataSets[idx].InUse = bNewState;
					if (m_casiusData.DataSets[idx].InUse) {
						m_tableSnapshot[idx + 1, 0] = "Y";
					} else {
						m_tableSnapshot[idx + 1, 0] = "N";
					}
				}
			} catch (System.Exception ex) {
				Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81067);
			}
		}

		/// <summary>
		/// Set by UpdateData and read by the name lookups and the tick box handler.
		/// </summary>
		private Ixmebex.Casius.Casius2XMLFile m_casiusData;
		/// <summary>
		/// Rows match grid rows: row 0 holds the headers and row k + 1 holds data set k.
		/// </summary>
		private string[,] m_tableSnapshot;
		private System.Collections.Generic.Dictionary<long, int[]> m_gnssCounts = new();
		private System.Collections.Generic.Dictionary<long, int[]> m_usblCounts = new();
		private System.Collections.Generic.Dictionary<long, int[]> m_beaconCounts = new();
	}
}
