/*
 * Loads a comma-separated performance log, builds one chart tab per counter with one coloured line
 * per instance, and can lay event-log entries over every tab. OpenPerflogFiles drives the load: it
 * clears the view, picks the sub-field delimiter from the header, lets
 * CreateChartsAndChannelsFromHeader (through ParseHeader and AddChannelsToCharts) build tabs and
 * channels, then appends each data row through the column-to-channel and channel-to-line maps. The
 * charts, the delimiter and the min/max log time are held in fields that later calls read:
 * OpenEventLogFiles reuses that time range, and the zoom, cursor and trend-line handlers walk
 * every tab or the selected one. The delimiter must be set before any header or name parsing runs.
 */
namespace Ixmebex.UIControls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using System.Reflection;
	using System.IO;

	using Helpers;

	public partial class Form1 : Form
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public Form1()
		{
			// Every control used below is created by InitializeComponent, so it has to run first.
			this.InitializeComponent();

			m_UIEventLegendItem.Label.Text = "UI";
			m_AlarmEventLegendItem.Label.Text = "Alarm";
			m_OtherEventLegendItem.Label.Text = "Other";
			
			m_UIEventLegendItem.Swatch.BackColor = Color.Yellow;
			m_AlarmEventLegendItem.Swatch.BackColor = Color.Red;
			m_OtherEventLegendItem.Swatch.BackColor = Color.Green;
			
			this.Text = string.Format("PerfLogViewer - V{0}", AssemblyVersion);
			// Both value labels carry design-time text, which is blanked here until a hit test
			// reports real values.
			m_XValueLabel.Text = string.Empty;
			m_YValueLabel.Text = string.Empty;
			// The designer fills the instance legend with placeholder items; removing them leaves
			// only items added by AddItemToLegendPanel for a loaded file.
			m_FlowLayoutPanel.Controls.Clear();
			// Controls that act on a loaded log stay hidden or disabled until OpenPerflogFiles
			// finishes reading a file and shows them.
			m_EventsLegend.Visible = false;
			m_OpenEventsButton.Enabled = false;
			m_ZoomToFitButton.Visible = false;
			m_RefreshButton.Visible = false;
			m_UserDefineLineGroupBox.Visible = false;
			m_ShowCursorCheckBox.Visible = false;
			m_ShowDataPointsCheckBox.Visible = false;
			m_TabControl.Visible = false;

			// Switching tabs puts every chart back into zoom mode and recomputes the slope label
			// for the newly selected chart.
			m_TabControl.SelectedIndexChanged += new EventHandler(m_TabControl_SelectedIndexChanged);
		}
		#endregion
		
		#region Public Properties
		public string AssemblyVersion
		{
			get
			{
				Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				string version = v.Major.ToString() + "." + v.Minor.ToString("00") + "." + v.Build.ToString("00") + "." + v.Revision.ToString();
				return version;
			}
		}
		#endregion

		#region protected Event Handlers
		private void Form1_Load(object sender, EventArgs e)
		{
			// Index 0 is the executable path, so file arguments start at index 1.
			string[] commandLineArgs = Environment.GetCommandLineArgs();

			if (commandLineArgs.Length > 1)
			{
				List<string> filenames = new List<string>();
				for (int i = 1; i < commandLineArgs.Length; i ++)
				{
					string fn = commandLineArgs[i];
					// Each argument is expanded to its long form in a 255-character buffer. Every
					// argument is collected, but OpenPerflogFiles reads only the first.
					StringBuilder longpath = new StringBuilder(255);
					GetLongPathName(fn, longpath, longpath.Capacity);
					filenames.Add(longpath.ToString());
				}
				OpenPerflogFiles(filenames.ToArray());
			}
		}
		#endregion

		#region Win32
		/// <summary>
		/// Tries to return the long form of a path.
		/// </summary>
		/// <param name="path">A reference to the path.</param>
		/// <param name="longPath">The variable that receives the long form path</param>
		/// <param name="longPathLength">The size, in character, of the long form path buffer.</param>
		/// <returns></returns>
		///
		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern int GetLongPathName(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] string path,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] System.Text.StringBuilder longPath,
			int longPathLength
			);
		#endregion

		#region Private Methods
		/// <summary>
		/// This method is used to open a tab page and instantiate a new chart in it with a given chart name
		/// </summary>
		/// <param name="chartName">Name of chart to open</param>
		/// <returns>New chart with a ViewPort</returns>
		private Chart MakeNewChartTabPage(string chartName)
		{
			TabPage newTabPage = new TabPage();
			
			// Layout is suspended while the page and chart are added, so the form lays out once.
			// After PerformLayout the page has its real size, which the chart size below depends
			// on.
			m_TabControl.SuspendLayout();
			newTabPage.SuspendLayout();
			this.SuspendLayout();

			m_TabControl.Controls.Add(newTabPage);
			
			// A chart name "group|counter" becomes the tab text "counter".
			string shortChartName = this.GetDisplayedChartNameFromActualChartName(chartName);

			Chart newChart = new Chart();
			newChart.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			newChart.BackColor = Color.Black;
			newChart.Location = new Point(0, 0);
			newChart.Name = chartName;
			newChart.TabIndex = 0;
			
			newTabPage.BackColor = Color.Black;
			newTabPage.Controls.Add(newChart);
			newTabPage.Location = new Point(0, 0);
			newTabPage.Name = shortChartName;
			newTabPage.Padding = new System.Windows.Forms.Padding(3);
			newTabPage.TabIndex = 0;
            newTabPage.Text = shortChartName;

			m_TabControl.ResumeLayout(false);
			newTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

			newChart.Size = new Size(newTabPage.Width, newTabPage.Height);
			// Hit tests from both viewports feed the two value labels. ClearChart removes these
			// same handlers before it drops the tabs.
			newChart.DataViewPort.HitTestInfoEvent += new ViewPortWithDateTime.HitTestInfoDelegate(ViewPort_HitTestInfoEvent);
			newChart.EventsViewPort.HitTestEventEvent += new ViewPortWithDateTime.HitTestEventDelegate(ViewPort_HitTestEventEvent);

			return newChart;
		}

		private void ViewPort_HitTestInfoEvent(string xInfo, string yInfo)
		{
			// Refresh repaints both labels at once instead of waiting for the next paint cycle.
			m_XValueLabel.Text = xInfo;
			m_YValueLabel.Text = yInfo;
			m_XValueLabel.Refresh();
			m_YValueLabel.Refresh();
		}
		private void ViewPort_HitTestEventEvent(string type, string descr)
		{
			// For an event hit, the event type goes in the left label and its description in the
			// right label.
			m_XValueLabel.Text = type;
			m_YValueLabel.Text = descr;
			m_XValueLabel.Refresh();
			m_YValueLabel.Refresh();
		}

		private string GetDisplayedChartNameFromActualChartName(string chartName)
		{
			// Only a name with exactly two parts is shortened. With "|", "_|Handles" gives
			// "Handles", while "a|b|c" stays whole.
			string[] chartNameParts = chartName.Split(new string[] { m_SubFieldDelimiter }, StringSplitOptions.None);
			string shortChartName = chartName;
			if (chartNameParts.Length == 2)
			{
				shortChartName = chartNameParts[1];
			}

			return shortChartName;
		}

		private string GetInstanceNameFromChannelName(string channelName)
		{
			// Channel names built by ParseHeader always begin with the instance, so part 0 is the
			// instance: "Global|_|Handles" gives "Global".
			return channelName.Split(new string[] { m_SubFieldDelimiter }, StringSplitOptions.None)[0];
		}

		private void AddItemToLegendPanel(string instanceName, Color instanceColor)
		{
			LegendItem legend = new LegendItem();
			legend.Label.Text = instanceName;
			// The legend item's Name is the instance name, one item per instance.
			legend.Name = instanceName;
			legend.Swatch.BackColor = instanceColor;
			m_FlowLayoutPanel.Controls.Add(legend);
		}
		private void ClearChart()
		{
			// Trend lines are cleared while the tabs still exist, so each chart drops its line
			// before its tab is removed.
			m_ClearLineButton_Click(null, null);
			ResetDrawLineButton();
			m_SlopeLabel.Text = "";
			m_EventsLegend.Visible = false;
			m_OpenEventsButton.Enabled = false;
			m_ZoomToFitButton.Visible = false;
			m_UserDefineLineGroupBox.Visible = false;
			m_RefreshButton.Visible = false;
			m_ShowCursorCheckBox.Visible = false;
			m_ShowDataPointsCheckBox.Visible = false;
		
			this.SuspendLayout();
			// Emptying the chart map lets AddChannelsToCharts register the same chart names again
			// without a duplicate-key error.
			m_ChartNamesDict.Clear();
			foreach (TabPage tp in m_TabControl.Controls)
			{
				Chart c = tp.Controls[0] as Chart;
				c.DataViewPort.HitTestInfoEvent -= new ViewPortWithDateTime.HitTestInfoDelegate(ViewPort_HitTestInfoEvent);
				c.EventsViewPort.HitTestEventEvent -= new ViewPortWithDateTime.HitTestEventDelegate(ViewPort_HitTestEventEvent);
				c.EventsViewPort.DecimationUsedEvent -= new ViewPortWithDateTime.DecimationUsedDelegate(EventsViewPort_DecimationUsedEvent);
				c.DataViewPort.FinishedDrawingLineEvent -= new EventHandler(DataViewPort_FinishedDrawingLineEvent);
			}
			m_TabControl.Controls.Clear();
			// This is unchecked only after the tabs are gone, so its CheckedChanged handler finds
			// no charts to restyle.
			m_ShowDataPointsCheckBox.Checked = false;
			m_FlowLayoutPanel.Controls.Clear();
			this.ResumeLayout(false);
		}
		private void ParseHeader(
			string[] headerFields,
			out int offsetToTime,
			out int offsetToFirstChannelItem,
			out Dictionary<int, string> fieldIndexToChannelName,
			out Dictionary<string, GraphingChannelWithDateTime> channelNameToGraphingChannel,
			out Dictionary<string, string> channelNameToChartName,
			out List<string> allChannelNames,
			out Dictionary<string, Color> instanceNameToColor,
			out List<string> chartNamesList)
		{
			// If the first header field is neither "Time" nor "QPCTime", these defaults apply:
			// time in column 0 and channels from column 1.
			offsetToTime = 0;
			offsetToFirstChannelItem = 1;
			fieldIndexToChannelName = new Dictionary<int, string>();
			channelNameToGraphingChannel = new Dictionary<string, GraphingChannelWithDateTime>();
			channelNameToChartName = new Dictionary<string, string>();
			allChannelNames = new List<string>();
			instanceNameToColor = new Dictionary<string, Color>();
			chartNamesList = new List<string>();
			if (string.Compare(headerFields[0], "Time", true) == 0)
			{
				offsetToTime = 0;
				offsetToFirstChannelItem = 1;
			}
			else if (string.Compare(headerFields[0], "QPCTime", true) == 0)
			{
				// In the QPCTime layout, column 0 is skipped, time is read from column 1 and
				// channels start at column 2.
				offsetToTime = 1;
				offsetToFirstChannelItem = 2;
			}
			int colorIndex = 0;
			for (int i = offsetToFirstChannelItem; i < headerFields.Length; i++)
			{
				string[] channelNameParts = headerFields[i].Split(new string[] { m_SubFieldDelimiter }, StringSplitOptions.None);
				string instanceName = string.Empty;
				string counterGroupName = string.Empty;
				string counterName = string.Empty;
				// Each header field is normalised to instance, group and counter. With "|",
				// "Handles" becomes "Global|_|Handles", "cpu0|Busy" becomes "cpu0|_|Busy", and
				// "cpu0|Proc|Busy" keeps all three parts.
				switch (channelNameParts.Length)
				{
					case 1:
						{
							instanceName = "Global";
							counterGroupName = "_";
							counterName = channelNameParts[0];
							break;
						}
					case 2:
						{
							instanceName = channelNameParts[0];
							counterGroupName = "_";
							counterName = channelNameParts[1];
							break;
						}
					case 3:
						{
							instanceName = channelNameParts[0];
							counterGroupName = channelNameParts[1];
							counterName = channelNameParts[2];
							break;
						}
					default:
						{
							// Four or more parts stop the parse: the view is cleared and the
							// method returns with the out values built so far.
							MessageBox.Show("Error parsing header line in CSPV file at i=" + i.ToString() + ".\r\n\r\n channelNameParts.Length = 0");
							this.ClearChart();
							return;
						}
				}
				string chanName = instanceName + m_SubFieldDelimiter + counterGroupName + m_SubFieldDelimiter + counterName;
				// The chart name leaves out the instance, so every instance of one counter lands
				// on the same chart.
				string chartName = counterGroupName + m_SubFieldDelimiter + counterName;
				allChannelNames.Add(chanName);
				fieldIndexToChannelName.Add(i, chanName);

				try
				{
					// Add throws when two header columns normalise to the same channel name.
					channelNameToChartName.Add(chanName, chartName);
				}
				catch
				{
                    MessageBox.Show("You have opened an old CSPV file that probably contains two instances\r\nof sqlsvr.exe counters.\r\n\r\nTry using an older version of PerflogViewer to read in this file.");
                    this.Close();
				}

				// Colours go to instances in the order they first appear, so one instance keeps
				// the same colour on every chart. For instances cpu0 then cpu1, these are Blue
				// then Magenta.
				if (!instanceNameToColor.ContainsKey(instanceName))
				{
					Color color = m_AvailableColors[colorIndex++ % m_AvailableColors.Count];
					instanceNameToColor.Add(instanceName, color);
					AddItemToLegendPanel(instanceName, color);
				}
				// The chart list keeps header order without duplicates, and this order sets the
				// tab order.
				if (!chartNamesList.Contains(chartName))
				{
					chartNamesList.Add(chartName);
				}
			}
		}
		private void AddChannelsToCharts(
			List<string> chartNamesList,
			List<string> allChannelNames,
			Dictionary<string, string> channelNameToChartName,
			Dictionary<string, Color> instanceNameToColor,
			Dictionary<string, GraphingChannelWithDateTime> channelNameToGraphingChannel)
		{
			// add one chart for each chart we need
			foreach (string chartName in chartNamesList)
			{
				// Each chart is registered under its "group|counter" name, which is the key the
				// zoom and cursor handlers iterate.
				Chart newChart = this.MakeNewChartTabPage(chartName);
				m_ChartNamesDict.Add(chartName, newChart);

				// add one channel for each instance in this chart
				foreach (string channelName in allChannelNames)
				{
					// Every channel is checked against every chart, and only channels mapped to
					// this chart get a line on it.
					if (channelNameToChartName[channelName] == chartName)
					{
						string instanceName = GetInstanceNameFromChannelName(channelName);
						Color color = instanceNameToColor[instanceName];
						
						// All three colours come from the instance colour. The style starts as
						// Lines, which the data-points checkbox later switches to LinesAndMarkers.
						GraphingChannelWithDateTime gc = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Data, true, false, true, true, true, instanceName, 2.0f, 
							color, color, color, 3.0f, GraphingChannelWithDateTime.Style.Lines, newChart.DateTimeScale, 
							newChart.DataVerticalScale, DateTime.Now, TimeSpan.FromMinutes(10.0),
							0.0, 10000.0, false, false);
						gc.ActualXStartUnits = m_MinPerflogTime;
						gc.ActualXSpanUnits = m_MaxPerflogTime - m_MinPerflogTime;
						
						// This map is how OpenPerflogFiles finds the line to append each data cell
						// to.
						channelNameToGraphingChannel.Add(channelName, gc);
						newChart.DataViewPort.AddChannel(gc);
					}
				}

				// One trend-line handler is attached per chart, and ClearChart removes it.
				newChart.DataViewPort.FinishedDrawingLineEvent += new EventHandler(DataViewPort_FinishedDrawingLineEvent);
			}
		}
		private void CreateChartsAndChannelsFromHeader(
			string headerLine,
			out string[] headerFields,
			out int offsetToTime,
			out int offsetToFirstChannelItem,
			out Dictionary<int, string> fieldIndexToChannelName,
			out Dictionary<string, GraphingChannelWithDateTime> channelNameToGraphingChannel)
		{
			// The header is split on plain commas, and the resulting field count is what every
			// data row must match.
			headerFields = headerLine.Split(new string[] { ",", }, StringSplitOptions.None);
			Dictionary<string, string> channelNameToChartName;
			List<string> allChannelNames;
			Dictionary<string, Color> instanceNameToColor;
			List<string> chartNamesList;
			ParseHeader(headerFields, out offsetToTime, out offsetToFirstChannelItem, out fieldIndexToChannelName, out channelNameToGraphingChannel,out channelNameToChartName, out allChannelNames, out instanceNameToColor, out chartNamesList);

			AddChannelsToCharts(chartNamesList, allChannelNames, channelNameToChartName, instanceNameToColor, channelNameToGraphingChannel);
		}
		private void AddDataFieldsToChart(
			string[] dataFields,
			int offsetToTime,
			int offsetToFirstChannelItem,
			Dictionary<int, string> fieldIndexToChannelName,
			Dictionary<string, GraphingChannelWithDateTime> channelNameToGraphingChannel)
		{

		}
		private void RemoveFileAssociation()
		{
			FileAssociationInfo fai;
			ProgramAssociationInfo pai;

			// The program association is deleted first, because its ProgID is read from the file
			// association, which is deleted next. The shell is then told so it refreshes.
			fai = new FileAssociationInfo(".cspv");
			if (fai.Exists)
			{
				pai = new ProgramAssociationInfo(fai.ProgID);
				if (pai.Exists)
				{
					pai.Delete();
				}
				fai.Delete();
				ShellNotification.NotifyOfChange();
			}
		}

		private bool ShiftKeyIsDown()
		{
			bool shiftKeyDown = false;
			// ModifierKeys reports the keys held at the moment of the call, not at the time of any
			// earlier event.
			if ((ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				shiftKeyDown = true;
			}
			return shiftKeyDown;
		}

		private bool CtrlKeyIsDown()
		{
			bool ctrlKeyDown = false;
			if ((ModifierKeys & Keys.Control) == Keys.Control)
			{
				ctrlKeyDown = true;
			}
			return ctrlKeyDown;
		}

		private void splitContainer1_Panel2_Click(object sender, EventArgs e)
		{
			// Clicking with both Ctrl and Shift held is the only way the association gets removed.
			// The legend panel forwards its clicks here.
			if (CtrlKeyIsDown() && ShiftKeyIsDown())
			{
				RemoveFileAssociation();
				MessageBox.Show("File association with .cspv has been removed");
			}
		}

		private void m_FlowLayoutPanel_Click(object sender, EventArgs e)
		{
			splitContainer1_Panel2_Click(sender, e);
		}

		private void m_ShowDataPointsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			bool showDataPoints = m_ShowDataPointsCheckBox.Checked;
			this.Cursor = Cursors.WaitCursor;
			foreach (TabPage tp in m_TabControl.Controls)
			{
				Chart chart = tp.Controls[0] as Chart;
				foreach (GraphingChannelWithDateTime gc in chart.DataViewPort.Channels)
				{
					// Marker size is set whichever way the box is ticked. Only the style changes
					// between lines and lines with markers, on every channel of every tab.
					gc.MarkerSize = 2;
					gc.ChannelStyle = showDataPoints ? GraphingChannelWithDateTime.Style.LinesAndMarkers : GraphingChannelWithDateTime.Style.Lines;
				}
				chart.DataViewPort.Invalidate();
			}
			this.Cursor = Cursors.Arrow;
		}

		private void m_RefreshButton_Click(object sender, EventArgs e)
		{
			// The same file list is read again from disk and every tab is rebuilt, so events laid
			// over the old tabs are lost and Open Events is enabled again.
			if (m_PerfLogFiles != null && m_PerfLogFiles.Length > 0)
			{
				this.OpenPerflogFiles(m_PerfLogFiles);
			}
		}
		
		/// <summary>
		/// This holds the last list given to OpenPerflogFiles. It is stored before any check, so
		/// Refresh retries even a file that failed them.
		/// </summary>
		String[] m_PerfLogFiles;

		private void OpenPerflogFiles(string[] perfLogFiles)
		{
			// Only element 0 is opened. Dialog, command line, drag-and-drop and Refresh all come
			// through here.
			m_PerfLogFiles = perfLogFiles;
			// we only process the first log file
			string filename = perfLogFiles[0];
			if (!System.IO.File.Exists(filename))
			{
				MessageBox.Show("Perflog file: " +
					"\r\n\r\n       \"" + filename +
					"\" " + "\r\n\r\n   - no longer exists.  It may have been automatically archived to a zip file.");
				return;
			}
			string ext = Path.GetExtension(filename);
			// The extension is compared without regard to case, and only .csp or .cspv passes.
			if (string.Compare(ext, ".csp", true) != 0 && string.Compare(ext, ".cspv", true) != 0)
			{
				MessageBox.Show("File must be a Perflog CSPV file: " + filename + "   ext=" + ext);
				return;
			}

			this.Text = string.Format("PerfLogViewer - V{0}", AssemblyVersion) + "  -  " + filename;
			this.Cursor = Cursors.WaitCursor;
			this.ClearChart();

			// The minimum starts at MaxValue and the maximum at MinValue, so the first parsed time
			// sets both.
			this.m_MinPerflogTime = DateTime.MaxValue;
			this.m_MaxPerflogTime = DateTime.MinValue;

			// FileShare.ReadWrite lets the log open while another process still holds it open for
			// writing.
			using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (StreamReader sr = new StreamReader(fs))
				{
					try
					{
						string[] headerFields = null;
						int offsetToTime = 0;
						int offsetToFirstChannelItem = 0;
						Dictionary<int, string> fieldIndexToChannelName = null;
						Dictionary<string, GraphingChannelWithDateTime> channelNameToGraphingChannel = null;

						string headerLine = sr.ReadLine();
						// if newer CSPV file the Sub Field Delimiter will be a '|',
						// so check and update accordingly
						if (headerLine.Contains("|"))
						{
							m_SubFieldDelimiter = "|";
						}
						else
						{
							m_SubFieldDelimiter = ".";
						}

						this.CreateChartsAndChannelsFromHeader(headerLine, out headerFields, out offsetToTime, out offsetToFirstChannelItem, out fieldIndexToChannelName, out channelNameToGraphingChannel);

						string line = sr.ReadLine();
						while (line != null)
						{
							string[] fields = line.Split(new string[] { "," }, StringSplitOptions.None);
							// A row with a different column count from the header clears
							// everything and ends the load.
							if (fields.Length != headerFields.Length)
							{
								MessageBox.Show("Error parsing channel data: number of data fields != number of header fields");
								this.ClearChart();
								this.Cursor = Cursors.Arrow;
								return;
							}
							DateTime time = DateTime.MinValue;
							// A row whose time does not parse is skipped entirely. The
							// ToUniversalTime result is used only when parsing succeeded.
							bool ok = DateTime.TryParse(fields[offsetToTime], out time);
							// we want our dates in UTC
							time = time.ToUniversalTime();
							if (ok)
							{
								if (time < m_MinPerflogTime) { m_MinPerflogTime = time; }
								if (time > m_MaxPerflogTime) { m_MaxPerflogTime = time; }
								for (int i = offsetToFirstChannelItem; i < fields.Length; i++)
								{
									double value = 0;
									try
									{
										// A cell that fails to parse is skipped on its own, and
										// the rest of the row still loads.
										ok = double.TryParse(fields[i], out value);
									}
									catch
									{
									}
									if (ok)
									{
										string valStr = string.Empty;
										if (offsetToFirstChannelItem == 2)
										{
											// In the QPCTime layout, column 1 is the time column,
											// so its raw text goes with each point as its display
											// string. Other layouts pass an empty string.
											valStr = fields[1]; // for QPC this is the display string from perflog
										}
										GraphingChannelItemWithDateTime item = new GraphingChannelItemWithDateTime(0, string.Empty, time, value, valStr);
										string channelName = fieldIndexToChannelName[i];
										try
										{
											// A failed append is swallowed, so one cell cannot
											// stop the load.
											channelNameToGraphingChannel[channelName].Add(item);
										}
										catch
										{
										}
									}
								}
							}
							line = sr.ReadLine();
						}

						foreach (Chart chart in m_ChartNamesDict.Values)
						{
							// now we have data, zoom in so that all this data fits
							chart.DataViewPort.ZoomToFit(true, true);
						}
						m_EventsLegend.Visible = false;
						m_OpenEventsButton.Enabled = true;
						m_ZoomToFitButton.Visible = true;
						m_RefreshButton.Visible = true;
						m_UserDefineLineGroupBox.Visible = true;
						m_ShowCursorCheckBox.Visible = true;
						m_ShowDataPointsCheckBox.Visible = true;
						m_TabControl.Visible = true;
						// This switches the cursor on for all charts. The handler is also called
						// directly, because no change event fires when the box was already checked.
						m_ShowCursorCheckBox.Checked = true;
						m_ShowCursorCheckBox_CheckedChanged(m_ShowCursorCheckBox, EventArgs.Empty);
					}
					catch (Exception ex)
					{
						// An empty file also lands here, because the null header line throws on
						// Contains. Tabs built before the exception stay in place.
						MessageBox.Show("Invalid File Format" + "\r\n\r\n" + ex.ToString());
					}
					sr.Close();
				}
				fs.Close();
			}
			this.Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// This holds the events merged from the last event-log load, and it is emptied at the
		/// start of each load.
		/// </summary>
		private List<EventData> m_Events = new List<EventData>();

		private void OpenEventLogFiles(string[] eventLogFiles)
		{
			// we only process the first file
			string filename = eventLogFiles[0];
			// Only the first file's extension is checked, but every selected file is read.
			string ext = Path.GetExtension(filename);
			if (string.Compare(ext, ".csv", true) != 0)
			{
				MessageBox.Show("File must be an Event Log CSV file: " + filename + "   ext=" + ext);
				return;
			}

			this.Cursor = Cursors.WaitCursor;
			m_Events.Clear();

			m_StatusLabel.Text = "Opening Files ·";
			m_StatusLabel.Refresh();

			foreach (string fn in eventLogFiles)
			{
				using (FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (StreamReader sr = new StreamReader(fs))
					{
						try
						{
							// One dot is added per file as a simple progress indicator.
							m_StatusLabel.Text += "·";
							m_StatusLabel.Refresh();
							string line = sr.ReadLine();

							while (line != null)
							{
								EventData ed = new EventData();
								// EventData.Parse decides which lines become events, and rejected
								// lines are skipped. An exception shows a message and ends that
								// file only, keeping the events already read.
								if (ed.Parse(line))
								{
									m_Events.Add(ed);
								}
								line = sr.ReadLine();
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show("Invalid File Format" + "\r\n\r\n" + ex.ToString());
						}
						
						sr.Close();
					}
					fs.Close();
				}//using
			}// for each file

			try
			{
				m_StatusLabel.Text = "Sorting Events ···";
				m_StatusLabel.Refresh();

				// If sorting fails, the merged file order is kept.
				m_Events.Sort(new EventDataSorter());
			}
			catch
			{
			}
			m_StatusLabel.Text = "Adding to Chart ···";
			m_StatusLabel.Refresh();

			// Make list of events
			List<GraphingChannelItemWithDateTime> eventsList = new List<GraphingChannelItemWithDateTime>();
			foreach (EventData ed in m_Events)
			{
				// notice the trick we're using to decorate event names that
				// are displayed on the chart.  The substitute time fields
				// is used to hold the event type, which is either UI, Alarm or Other.
				GraphingChannelItemWithDateTime gci = new GraphingChannelItemWithDateTime(0, ed.Type.ToString(), ed.PTPTime, double.NaN, ed.Description);
				eventsList.Add(gci);
			}

			foreach (TabPage tp in m_TabControl.Controls)
			{
				Chart c = tp.Controls[0] as Chart;
				Color col = Color.Blue;
				// Make channel for all events
				GraphingChannelWithDateTime gc = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Data, true, false, true, true, true, "Events", 2.0f, col, col, col, 3.0f, GraphingChannelWithDateTime.Style.Event, c.DateTimeScale, c.EventsVerticalScale, DateTime.MinValue, TimeSpan.MinValue, double.NaN, double.NaN, false, false);
				gc.ActualXStartUnits = m_MinPerflogTime;
				gc.ActualXSpanUnits = m_MaxPerflogTime - m_MinPerflogTime;
				// Each tab gets its own channel, but all of them share this one eventsList
				// instance.
				gc.Data = eventsList;

				c.EventsViewPort.AddChannel(gc);
				// ClearChart removes this handler, once per chart.
				c.EventsViewPort.DecimationUsedEvent += new ViewPortWithDateTime.DecimationUsedDelegate(EventsViewPort_DecimationUsedEvent);
			}
			
			foreach (Chart chart in m_ChartNamesDict.Values)
			{
				// now we have data, zoom in so that all this data fits
				chart.DataViewPort.ZoomToFit(true, true);
			}

			this.Cursor = Cursors.Arrow;
			m_StatusLabel.Text = "";
			m_StatusLabel.Refresh();
		}

		private void EventsViewPort_DecimationUsedEvent(int nDecimation)
		{
			// The factor is reported only above 1. A factor of 1 or less clears the status text.
			if (nDecimation > 1)
			{
				m_StatusLabel.Text = "Green events are " + nDecimation.ToString() + " x Decimated.";
			}
			else
			{
				m_StatusLabel.Text = "";
			}
			m_StatusLabel.Refresh();
		}

		private void m_OpenPerflogButton_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

			ofd.CheckFileExists = true;
			ofd.Multiselect = false;
			ofd.SupportMultiDottedExtensions = true;

			ofd.DefaultExt = "cspv";
			ofd.Filter = "Perflog Files| *.cspv";
			ofd.Title = "Open Perflog File";

			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				OpenPerflogFiles(ofd.FileNames);
			}
		}

		private void m_OpenEventsButton_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

			ofd.CheckFileExists = true;
			// Several event logs can be merged in one load, unlike perflogs.
			ofd.Multiselect = true;
			ofd.SupportMultiDottedExtensions = true;

			ofd.DefaultExt = "csv";
			ofd.Filter = "Event Log Files| *.csv";
			ofd.Title = "Open Event Log Files";

			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				OpenEventLogFiles(ofd.FileNames);
				// Only one event load is allowed per perflog. The button is enabled again only
				// when the next perflog finishes loading.
				m_OpenEventsButton.Enabled = false;
				m_EventsLegend.Visible = true;
			}
		}

		private void m_ZoomToFitButton_Click(object sender, EventArgs e)
		{
			if (m_ChartNamesDict.Count > 0)
			{
				foreach (Chart chart in m_ChartNamesDict.Values)
				{
					chart.DataViewPort.ZoomToFit(true, true);
				}
			}
		}

		private void m_ShowCursorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (m_ChartNamesDict.Count > 0)
			{
				foreach (Chart chart in m_ChartNamesDict.Values)
				{
					chart.DataViewPort.ShowCursor = m_ShowCursorCheckBox.Checked;
				}
			}
		}
		private void m_TabControl_DragEnter(object sender, DragEventArgs e)
		{
			DoDragEnter(sender, e);
		}

		private void m_TabControl_DragDrop(object sender, DragEventArgs e)
		{
			DoDragDrop(sender, e);
		}
		private void Form1_DragEnter(object sender, DragEventArgs e)
		{
			DoDragEnter(sender, e);
		}
		private void Form1_DragDrop(object sender, DragEventArgs e)
		{
			DoDragDrop(sender, e);
		}

		private void m_FlowLayoutPanel_DragEnter(object sender, DragEventArgs e)
		{
			DoDragEnter(sender, e);
		}

		private void m_FlowLayoutPanel_DragDrop(object sender, DragEventArgs e)
		{
			DoDragDrop(sender, e);
		}

		private void DoDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				bool ok = true;
				string[] a = e.Data.GetData(DataFormats.FileDrop, false) as string[];
				if (a != null)
				{
					foreach (string s in a)
					{
						string ext = System.IO.Path.GetExtension(s);
						// The extensions are compared with case, so ".CSV" is refused. A drop
						// whose payload is not a string array is still accepted.
						if (ext != ".cspv" && ext != ".csv")
						{
							ok = false;
							break;
						}
					}
				}
				if (ok)
				{
					e.Effect = DragDropEffects.All;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
                e.Effect = DragDropEffects.None;
            }
		}

		private void DoDragDrop(object sender, DragEventArgs e)
		{
			string[] a = e.Data.GetData(DataFormats.FileDrop, false) as string[];
			if (a != null)
			{
				// Every drop goes to the perflog loader, so a dropped .csv is turned away by that
				// loader's extension check.
				this.OpenPerflogFiles(a.ToArray());
			}
		}

		private void DataViewPort_FinishedDrawingLineEvent(object sender, EventArgs e)
		{
			// This also runs with null arguments on a tab change, to reset the Draw button and
			// show the slope for the selected chart.
			ResetDrawLineButton();
			if (m_TabControl.Controls.Count > 0)
			{
				TabPage tp = m_TabControl.SelectedTab;
				if (tp != null && tp.Controls.Count > 0)
				{
					Chart c = tp.Controls[0] as Chart;
					UserLine ul = c.DataViewPort.UserLine;
					if (ul != null)
					{
						// Units per millisecond × 1000 × 3600 gives units per hour, so 0.0005
						// becomes 1800. The sign is then dropped.
						double slope = ul.UnitsPerMilliSecond * 1000.0 * 3600.0;
						slope = Math.Abs(slope);
						string formatSpecifier;
						// Slopes below 1 show three decimals (0.25 gives "0.250"), slopes below a
						// million show none (1800 gives "1800"), and larger ones show four
						// significant digits (2,500,000 gives "2.5E+06").
						if (slope < 1.0) { formatSpecifier = "F3"; }
						else if(slope < 1000000.0) { formatSpecifier = "F0"; }
						else { formatSpecifier = "G4"; }

						m_SlopeLabel.Text = "Slope = " + slope.ToString(formatSpecifier) + " / HOUR";
					}
					else
					{
						m_SlopeLabel.Text = "";
					}
				}
				else
				{
					m_SlopeLabel.Text = "";
				}
			}
			else
			{
				m_SlopeLabel.Text = "";
			}
		}

		private void m_DrawLineButton_Click(object sender, EventArgs e)
		{
			if (m_TabControl.Controls.Count > 0)
			{
				TabPage tp = m_TabControl.SelectedTab;
				if (tp != null && tp.Controls.Count > 0)
				{
					Chart c = tp.Controls[0] as Chart;
					// Draw is a toggle button. Only the chart on the selected tab enters draw
					// mode, and the thicker border marks the button as active.
					if (m_DrawLineButton.Checked)
					{
						m_DrawLineButton.BorderWidth = 3;
						c.DataViewPort.InteractionMode = InteractionMode.DrawLine;
					}
					else
					{
						m_DrawLineButton.BorderWidth = 1;
						c.DataViewPort.InteractionMode = InteractionMode.Zoom;
					}
				}
			}
		}

		private void m_ClearLineButton_Click(object sender, EventArgs e)
		{
			// Every tab's line is cleared and its chart put back into zoom mode, not just the
			// selected tab.
			foreach (TabPage tp in m_TabControl.Controls)
			{
				if (tp != null && tp.Controls.Count > 0)
				{
					Chart c = tp.Controls[0] as Chart;
					c.DataViewPort.InteractionMode = InteractionMode.Zoom;
					c.DataViewPort.ClearLine();
				}
			}
			ResetDrawLineButton();
			m_SlopeLabel.Text = "";
		}

		private void m_TabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			foreach (TabPage tp in m_TabControl.Controls)
			{
				if (tp != null && tp.Controls.Count > 0)
				{
					Chart c = tp.Controls[0] as Chart;
					// This leaves no tab in draw mode after a switch, which matches the Draw
					// button being reset by the call below.
					c.DataViewPort.InteractionMode = InteractionMode.Zoom;
				}
			}
			DataViewPort_FinishedDrawingLineEvent(null, null);
		}

		private void ResetDrawLineButton()
		{
			m_DrawLineButton.Checked = false;
			m_DrawLineButton.BorderWidth = 1;
		}
		#endregion

		#region Private Data

		/// <summary>
		/// Instance colours are taken from this list in order, first-seen instance first.
		/// </summary>
		private List<Color> m_AvailableColors = new List<Color>(new Color[] {
	Color.Blue,Color.Magenta,Color.Yellow,
	Color.DeepSkyBlue,Color.Purple,Color.PaleGreen,
	Color.Teal,Color.Red,Color.Lime,
	Color.IndianRed,Color.Orange,Color.Tomato,
	Color.LightSkyBlue,Color.Brown,Color.Bisque,
	Color.Aquamarine,Color.Chocolate,Color.Gray,
	Color.Ivory,Color.Olive,Color.SaddleBrown,
	Color.SlateBlue,Color.Wheat,Color.PowderBlue,
	Color.Aqua,Color.DarkOrchid,Color.Coral,
	Color.CadetBlue,Color.DarkGreen,Color.DarkBlue,
	Color.Gold,Color.CornflowerBlue,Color.BurlyWood,
	Color.Chartreuse,Color.DarkOrange,Color.PaleTurquoise,
	Color.AliceBlue,Color.DarkGray,Color.Honeydew,
	Color.LightSlateGray,Color.BlueViolet,Color.Azure,
	Color.DodgerBlue,Color.ForestGreen,Color.Cyan,
	Color.DeepPink,Color.Fuchsia,Color.BlanchedAlmond,
	Color.DarkCyan,Color.DimGray,Color.Goldenrod,
	Color.DarkGoldenrod,Color.DarkKhaki,Color.Crimson,
	Color.LawnGreen,Color.DarkOliveGreen,Color.DarkRed,
	Color.Firebrick,Color.HotPink,Color.DarkSeaGreen,
	Color.DarkSalmon,Color.Cornsilk,Color.LightBlue,
	Color.LightGoldenrodYellow,Color.Gainsboro,Color.DarkViolet,
	Color.Lavender,Color.Plum});
		/// <summary>
		/// Keyed by "group|counter" chart name, this is filled by AddChannelsToCharts and emptied
		/// by ClearChart.
		/// </summary>
		private Dictionary<string, Chart> m_ChartNamesDict = new Dictionary<string, Chart>();
		private DateTime m_MinPerflogTime = DateTime.MaxValue;
		private DateTime m_MaxPerflogTime = DateTime.MinValue;
		/// <summary>
		/// The field is static and defaults to "|". OpenPerflogFiles overwrites it from each file's
		/// header.
		/// </summary>
		private static string m_SubFieldDelimiter = "|";
		#endregion
	}
}
