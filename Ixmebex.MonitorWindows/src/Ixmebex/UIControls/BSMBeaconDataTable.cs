/*
 * Builds and maintains a table of every beacon whose device reports the sensors telemetry
 * capability, one row per beacon, below a header row. Subscribe stores the reference-frame, device
 * and time services, subscribes to reference-frame events, builds the grid and starts a one-second
 * timer. Add and delete events rebuild the whole grid, while change events locate the beacon's row
 * by the UID held in each cell's Tag and refresh only the cells whose change bits are set. Pitch
 * and roll have the riser profiling offsets subtracted, are rescaled to the sensor convention and
 * are rotated by the heading offset; tilt comes from the offset-subtracted values alone. The age
 * column shows the youngest reading under about eight days, or OLD, and the timer refreshes it,
 * while each row's Get button asks the beacon for new readings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;

using Ixmebex.Colours;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls.Properties;

namespace Ixmebex.UIControls
{
	/// <summary>
	/// Shows no beacon data until Subscribe has run, because until then the grid keeps the layout
	/// from InitializeComponent and the services that every lookup uses are still null.
	/// </summary>
	public class BSMBeaconDataTable : BaseUserControl
	{
		//LayoutGridColumns
		private readonly int BeaconColumn = 0;
		/// <summary>
		/// Column indices shared by PopulateGrid, which places the controls, and by every
		/// GetControlFromPosition lookup; if one value changes, both placement and lookup move with
		/// it, but the header captions and the column widths in PopulateGrid follow their own fixed
		/// order.
		/// </summary>
		private readonly int DepthColumn = 1;
		private readonly int PitchColumn = 2;
		private readonly int RollColumn = 3;
		private readonly int TiltColumn = 4;
		private readonly int HeadingColumn = 5;
		private readonly int TemperatureColumn = 6;
		private readonly int SoundSpeedColumn = 7;
		private readonly int SensorAgeColumn = 8;
		private readonly int GetSensorReadingColumn = 9;
		/// <summary>
		/// These services stay null until Subscribe sets them. PopulateGrid has no try block, so
		/// calling it directly before Subscribe throws to the caller; the event handlers catch and
		/// log the failure instead.
		/// </summary>
		UISubscriptionHub m_UISubscriptionHub = null;
		Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager = null;
		Ixmebex.DeviceManager.Interface.IDeviceProvider m_DeviceProvider = null;
		Ixmebex.Time.ITimeProvider m_TimeProvider = null;
		/// <summary>
		/// The constructor sets a 1000 ms interval, Subscribe starts the timer and UnSubscribe
		/// stops it; each Elapsed tick refreshes the age column through UpdateAllRowAges.
		/// </summary>
		NonReEntrantTimer m_AgeTimer = new NonReEntrantTimer();

		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanelWithBorder m_Table;

		public BSMBeaconDataTable()
		{
			try
			{
				InitializeComponent();
				// Age strings are recomputed on each tick, so with this interval the displayed
				// hh:mm:ss advances about once a second even when no new readings arrive.
				m_AgeTimer.Interval = 1000;
				SettingDayTimeColorsChanged();
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
			// Placed outside the try so the unit-change subscription is made even if
			// InitializeComponent or the colour setup throws; Dispose removes it again.
			DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// DisplayUnits.ChangedEvent is reached through the type name, so it is static, and
				// leaving this handler attached would keep the disposed control reachable from it.
				DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
			}
			if (disposing && (components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
		{
			// Only the header captions depend on the units; the NumericBox cells carry their own
			// UnitType and UnitValue set in PopulateGrid.
			UpdateLabelsWithCurrentUnits();
		}

		private void UpdateLabelsWithCurrentUnits()
		{
			try
			{
				// The header labels in row 0 exist only after PopulateGrid has run, so a unit
				// change before then finds null at these positions, and any exception that follows
				// is logged. Each call passes a caption prefix and a unit type, so the depth,
				// temperature and sound-speed headers follow the current display units and replace
				// the fixed unit text PopulateGrid gave them.
				Label lbl = m_Table.GetControlFromPosition(DepthColumn, 0) as Label;
				DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Depth\r\n", lbl, UnitType.e_Length);
				lbl = m_Table.GetControlFromPosition(SoundSpeedColumn, 0) as Label;
				DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("S.S.\r\n", lbl, UnitType.e_SoundSpeed);
				lbl = m_Table.GetControlFromPosition(TemperatureColumn, 0) as Label;
				DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Temp.\r\n", lbl, UnitType.e_Temperature);
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		public void Subscribe(UISubscriptionHub uihub, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp)
		{
			try
			{
				// The references must be stored before PopulateGrid, because GetAllSensorBeacons
				// reads m_ReferenceFrameManager and m_DeviceProvider, and later the handlers,
				// GetSensorAgeString and the button use them too.
				m_ReferenceFrameManager = iRFM;
				m_DeviceProvider = iDP;
				m_TimeProvider = itp;
				m_UISubscriptionHub = uihub;

				m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler), 0);
				m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler), 0);
				m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), 0);
				m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), 0);

				// The grid is built before the timer is hooked up and started, so the first tick
				// already finds the age cells it has to refresh.
				PopulateGrid();
				
				m_AgeTimer.Elapsed += new ElapsedEventHandler(m_AgeTimer_Elapsed);
				m_AgeTimer.Start();

			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		public override void UnSubscribe()
		{
			try
			{

				// Detaches the same four handlers Subscribe attached, so the hub stops driving
				// grid rebuilds and cell updates for this control.
				m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler));
				m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler));
				m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
				m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(new BaseSuperDelegate(ReferenceFrameManagerChangedHandler));

				base.UnSubscribe();

				// The timer is stopped and its handler removed after the hub unsubscriptions, so
				// after this call nothing in the class is driven from outside except the Get
				// buttons and the unit-change event.
				m_AgeTimer.Stop();
				m_AgeTimer.Elapsed -= new ElapsedEventHandler(m_AgeTimer_Elapsed);
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		protected override void SettingDayTimeColorsChanged()
		{
			// Pushes the configured colour scheme onto the child controls and then lets the base
			// class apply its own handling. The constructor calls this once, at a point where the
			// table still holds only its designer layout.
			UACHelper.SetProteusComboColours(Controls, Settings.Default.ColourScheme);
			base.SettingDayTimeColorsChanged();
		}

		/// <summary>
		/// WHEN reference frame is added AND frame is device beacon
		/// THEN
		/// add new row
		/// </summary>
		public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				// Event delivery may come from another thread; in that case the call is posted to
				// the UI thread with the same arguments and this invocation returns at once.
				// eaList is not inspected: any added frame triggers a full rebuild, which drops
				// beacons that lack the sensors capability.
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
					return;
				}
				PopulateGrid();
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
		/// WHEN reference frame is deleted AND frame is device beacon
		/// THEN
		/// remove beacon row from grid
		/// </summary>
		public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				// Same marshalling as the add handler; a full rebuild removes the deleted beacon's
				// row and shifts the rows below it up, which is why rows are always found by UID
				// rather than kept by number.
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
					return;
				}

				PopulateGrid();
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
					return;
				}

				// A single event can carry several changes; each entry is handled on its own. Any
				// exception is logged by the outer catch and ends processing of the entries that
				// remain.
				foreach (EventArgs ea in eaList)
				{
					ReferenceFrameChangedEventArgs real = ea as ReferenceFrameChangedEventArgs;
					// Frames that have no row, such as beacons without sensors or non-beacon
					// frames, give -1 and are skipped.
					int beaconRow = GetRowFromBeaconUID(real.UID);
					if (beaconRow == -1)
					{
						continue;
					}

					// The frame is fetched again from the manager rather than taken from the
					// event, so every cell shows the frame's current values.
					IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(real.UID) as IDeviceReferenceFrame;
					// ModifiedField is a bit mask, so one entry may set several of these flags and
					// update several groups of cells in this order; for example, name and depth
					// bits together update the name cell, then depth and age.
					if ((real.ModifiedField & ReferenceFramePropertyField.Name) != 0)
					{
						UpdateBeaconNameCells(beaconRow, iDRF);
					}
					if ((real.ModifiedField & ReferenceFramePropertyField.RiserProfilingDepth) != 0)
					{
						UpdateDepthCells(beaconRow, iDRF);
					}
					if ((real.ModifiedField & ReferenceFramePropertyField.RiserProfilingPitchRoll) != 0)
					{
						UpdatePitchRollTiltCells(beaconRow, iDRF);
					}
					if ((real.ModifiedField & ReferenceFramePropertyField.BSMHeading) != 0)
					{
						UpdateHeadingCells(beaconRow, iDRF);
					}
					if ((real.ModifiedField & ReferenceFramePropertyField.RiserProfilingTemperature) != 0)
					{
						UpdateTemperatureCells(beaconRow, iDRF);
					}
					if ((real.ModifiedField & ReferenceFramePropertyField.BSMSoundSpeed) != 0)
					{
						UpdateSoundSpeedCells(beaconRow, iDRF);
					}

				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
	    /// get the row number of the row containing the beacon UID
		/// </summary>
		public Int32 GetRowFromBeaconUID(Ixmebex.UID.ReferenceFrameUID beaconUID)
		{
			// Stays -1 when no row matches. The scan starts at row 0, but the header label there
			// has a null Tag, and the spare last row has no control, so only beacon rows can
			// match; the first match wins.
			Int32 found = -1;
			try
			{
				for (Int32 iRow = 0; iRow < m_Table.RowCount; ++iRow)
				{
					Control ctl = m_Table.GetControlFromPosition(BeaconColumn, iRow);
					// Matches the UID stored in the column 0 text box's Tag by PopulateGrid
					// against the requested UID, using ==.
					if ((ctl != null) && (ctl.Tag != null) && ((ctl.Tag as ReferenceFrameUID) == beaconUID))
					{
						found = iRow;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
			return found;
		}


		public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
					return;
				}
				// After marshalling to the UI thread the entries are iterated but nothing is done
				// with them, so manager changes leave the grid as it is.
				foreach (EventArgs ea in eaList)
				{
					// nop
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
		/// Removes every control from the table and disposes them, with the fonts they hold that
		/// are not the table's own. BSMBeaconConfigTable rebuilds its table the same way.
		/// </summary>
		internal static void ClearAndDisposeControls(Control table)
		{
			List<Control> oldControls = new List<Control>();
			List<System.Drawing.Font> oldFonts = new List<System.Drawing.Font>();
			foreach (Control oldControl in table.Controls)
			{
				oldControls.Add(oldControl);
				if (oldControl.Font != table.Font)
				{
					oldFonts.Add(oldControl.Font);
				}
			}
			table.Controls.Clear();
			foreach (Control oldControl in oldControls)
			{
				oldControl.Dispose();
			}
			foreach (System.Drawing.Font oldFont in oldFonts)
			{
				oldFont.Dispose();
			}
		}

		public void PopulateGrid()
		{
			// Layout is suspended during the whole rebuild so the table lays out once at
			// ResumeLayout instead of after every added control.
			m_Table.SuspendLayout();
			m_Table.AutoScroll = true;

			// Everything is cleared, including the header labels and the column and row styles, so
			// each call rebuilds the table from nothing.
			ClearAndDisposeControls(m_Table);
			m_Table.RowCount = 0;
			m_Table.RowStyles.Clear();
			m_Table.ColumnCount = 0;
			m_Table.ColumnStyles.Clear();

			// header labels
			StandardLabel     m_BeaconLabel = new StandardLabel();
			StandardLabel     m_DepthLabel  = new StandardLabel();
			StandardLabel     m_PitchLabel  = new StandardLabel();
			StandardLabel     m_RollLabel   = new StandardLabel();
			StandardLabel     m_TiltLabel   = new StandardLabel();
			StandardLabel     m_HeadingLabel= new StandardLabel();
			StandardLabel     m_TemperatureLabel = new StandardLabel();
			StandardLabel     m_SoundSpeedLabel  = new StandardLabel();
			StandardLabel     m_AgeLabel    = new StandardLabel();
			StandardLabel     m_GetLabel    = new StandardLabel();

			// Column 0:    m_BeaconLabel
			m_BeaconLabel.BackColor = System.Drawing.Color.Black;
			m_BeaconLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_BeaconLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_BeaconLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_BeaconLabel.Location = new System.Drawing.Point(3, 3);
			m_BeaconLabel.Margin = new System.Windows.Forms.Padding(3);
			m_BeaconLabel.Name = "m_BeaconLabel";
			m_BeaconLabel.Size = new System.Drawing.Size(94, 49);
			m_BeaconLabel.TabIndex = 1;
			m_BeaconLabel.Text = "Beacon";
			m_BeaconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 1:    m_DepthLabel
			m_DepthLabel.BackColor = System.Drawing.Color.Black;
			m_DepthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_DepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_DepthLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_DepthLabel.Location = new System.Drawing.Point(103, 3);
			m_DepthLabel.Margin = new System.Windows.Forms.Padding(3);
			m_DepthLabel.Name = "m_DepthLabel";
			m_DepthLabel.Size = new System.Drawing.Size(94, 49);
			m_DepthLabel.TabIndex = 1;
			// Placeholder unit text; UpdateLabelsWithCurrentUnits at the end of this method
			// overwrites it with the current unit.
			m_DepthLabel.Text = "Depth\r\nm";
			m_DepthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 2:    m_PitchLabel
			m_PitchLabel.BackColor = System.Drawing.Color.Black;
			m_PitchLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_PitchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_PitchLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_PitchLabel.Location = new System.Drawing.Point(293, 3);
			m_PitchLabel.Margin = new System.Windows.Forms.Padding(3);
			m_PitchLabel.Name = "m_PitchLabel";
			m_PitchLabel.Size = new System.Drawing.Size(84, 49);
			m_PitchLabel.TabIndex = 1;
			m_PitchLabel.Text = "Pitch (P)°";
			m_PitchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 3:    m_RollLabel
			m_RollLabel.BackColor = System.Drawing.Color.Black;
			m_RollLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_RollLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_RollLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_RollLabel.Location = new System.Drawing.Point(383, 3);
			m_RollLabel.Margin = new System.Windows.Forms.Padding(3);
			m_RollLabel.Name = "m_RollLabel";
			m_RollLabel.Size = new System.Drawing.Size(84, 49);
			m_RollLabel.TabIndex = 1;
			m_RollLabel.Text = "Roll (Q)°";
			m_RollLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 4:    m_TiltLabel
			m_TiltLabel.BackColor = System.Drawing.Color.Black;
			m_TiltLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_TiltLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_TiltLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_TiltLabel.Location = new System.Drawing.Point(473, 3);
			m_TiltLabel.Margin = new System.Windows.Forms.Padding(3);
			m_TiltLabel.Name = "m_TiltLabel";
			m_TiltLabel.Size = new System.Drawing.Size(84, 49);
			m_TiltLabel.TabIndex = 1;
			m_TiltLabel.Text = "Tilt°";
			m_TiltLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 5:    m_HeadingLabel
			m_HeadingLabel.BackColor = System.Drawing.Color.Black;
			m_HeadingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_HeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_HeadingLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_HeadingLabel.Location = new System.Drawing.Point(413, 3);
			m_HeadingLabel.Margin = new System.Windows.Forms.Padding(3);
			m_HeadingLabel.Name = "m_TiltLabel";
			m_HeadingLabel.Size = new System.Drawing.Size(84, 49);
			m_HeadingLabel.TabIndex = 1;
			m_HeadingLabel.Text = "Heading°";
			m_HeadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 6:    m_TemperatureLabel
			m_TemperatureLabel.BackColor = System.Drawing.Color.Black;
			m_TemperatureLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_TemperatureLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_TemperatureLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_TemperatureLabel.Location = new System.Drawing.Point(493, 3);
			m_TemperatureLabel.Margin = new System.Windows.Forms.Padding(3);
			m_TemperatureLabel.Name = "m_TemperatureLabel";
			m_TemperatureLabel.Size = new System.Drawing.Size(74, 49);
			m_TemperatureLabel.TabIndex = 1;
			m_TemperatureLabel.Text = "Temp.\r\n°C";
			m_TemperatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 7:    m_SoundSpeedLabel
			m_SoundSpeedLabel.BackColor = System.Drawing.Color.Black;
			m_SoundSpeedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_SoundSpeedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_SoundSpeedLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_SoundSpeedLabel.Location = new System.Drawing.Point(573, 3);
			m_SoundSpeedLabel.Margin = new System.Windows.Forms.Padding(3);
			m_SoundSpeedLabel.Name = "m_SoundSpeedLabel";
			m_SoundSpeedLabel.Size = new System.Drawing.Size(69, 49);
			m_SoundSpeedLabel.TabIndex = 1;
			m_SoundSpeedLabel.Text = "S.S. m/s";
			m_SoundSpeedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 8:    m_AgeLabel
			m_AgeLabel.BackColor = System.Drawing.Color.Black;
			m_AgeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_AgeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_AgeLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_AgeLabel.Location = new System.Drawing.Point(652, 3);
			m_AgeLabel.Margin = new System.Windows.Forms.Padding(3);
			m_AgeLabel.Name = "m_AgeLabel";
			m_AgeLabel.Size = new System.Drawing.Size(99, 49);
			m_AgeLabel.TabIndex = 1;
			// The age cells use hh:mm:ss for the time part; the string itself comes from
			// GetSensorAgeString.
			m_AgeLabel.Text = "Sensor Age\r\nhh:mm:ss";
			m_AgeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Column 9:    m_GetLabel
			m_GetLabel.BackColor = System.Drawing.Color.Black;
			m_GetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			m_GetLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			m_GetLabel.ForeColor = System.Drawing.Color.SteelBlue;
			m_GetLabel.Location = new System.Drawing.Point(652, 3);
			m_GetLabel.Margin = new System.Windows.Forms.Padding(3);
			m_GetLabel.Name = "m_GetLabel";
			m_GetLabel.Size = new System.Drawing.Size(99, 49);
			m_GetLabel.TabIndex = 1;
			m_GetLabel.Text = "";
			m_GetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Ten data columns (indices 0 to 9) plus an eleventh filler column that absorbs the
			// width left over.
			m_Table.ColumnCount = 11;
			//Fixed width columns
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));	//width = Beacon Name
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			//Variable width at the end!                                          
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));	//width = Get button
			// The only percent-sized column; at 100 percent it takes all width left after the
			// fixed columns.
			m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));	//width = filler

			// The order of this list, taken from the depth-ordered beacon query, sets the
			// top-to-bottom order of the rows.
			List<IReferenceFrame> beaconList = GetAllSensorBeacons();

			Int32 newRowCount = beaconList.Count;
			// One header row plus one row per beacon plus one spare row; for three beacons
			// RowCount is 5, with the beacons in rows 1 to 3. Only the header and beacon rows get
			// an explicit style.
			m_Table.RowCount = newRowCount+2;	// header, empty line
			m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 55F));	//height = title header
			for (Int32 iRow = 0; iRow < beaconList.Count; ++iRow)
			{
				m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));	//height = all beacons
			}
			// The header labels all go in row 0, which is where UpdateLabelsWithCurrentUnits
			// expects them.
			m_Table.Controls.Add(m_BeaconLabel,			BeaconColumn, 0);
			m_Table.Controls.Add(m_DepthLabel,			DepthColumn , 0);
			m_Table.Controls.Add(m_PitchLabel,			PitchColumn , 0);
			m_Table.Controls.Add(m_RollLabel,			RollColumn  , 0);
			m_Table.Controls.Add(m_TiltLabel,			TiltColumn  , 0);
			m_Table.Controls.Add(m_HeadingLabel,		HeadingColumn  , 0);
			m_Table.Controls.Add(m_TemperatureLabel,	TemperatureColumn, 0);
			m_Table.Controls.Add(m_SoundSpeedLabel,		SoundSpeedColumn, 0);
			m_Table.Controls.Add(m_AgeLabel,			SensorAgeColumn  , 0);
			m_Table.Controls.Add(m_GetLabel,			GetSensorReadingColumn, 0);

			//	Value controls
			Int32 iRowInControl = 1;

			// iRowInControl starts at 1 because row 0 is the header, and it advances once per
			// beacon, so beacon k of the list lands in row k+1.
			foreach (IReferenceFrame irf in beaconList)
			{
				String beaconName = irf.GetName();
				IDeviceReferenceFrame iDRF = irf as IDeviceReferenceFrame;
				Double currentBeaconHeading = iDRF.GetRiserProfilingHeadingOffsetToRiser();
				ReferenceFrameUID beaconUID = irf.GetUID();
				// Beacon name
				StandardTextBox xxxBeaconTextBox = new StandardTextBox();
				xxxBeaconTextBox.BackColor = System.Drawing.Color.Black;
				xxxBeaconTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxBeaconTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxBeaconTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
				xxxBeaconTextBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxBeaconTextBox.HighlightOnUserModify = false;
				xxxBeaconTextBox.Location = new System.Drawing.Point(4, 60);
				xxxBeaconTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxBeaconTextBox.Multiline = true;
				xxxBeaconTextBox.MultilineSupportsEnter = false;
				xxxBeaconTextBox.Name = "xxxBeaconTextBox" + beaconName;
				xxxBeaconTextBox.Size = new System.Drawing.Size(92, 22);
				// Tab order runs row by row: a row's base is its row number times 100, and the
				// cells add their column offset, so row 2 gives 200 for the name and 201 for
				// depth.
				xxxBeaconTextBox.TabIndex = iRowInControl * 100;
				xxxBeaconTextBox.Text = beaconName;
				xxxBeaconTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxBeaconTextBox.UserModified = false;
				// Every cell in the row carries the beacon's UID; GetRowFromBeaconUID reads it
				// from column 0, UpdateAllRowAges reads it from the age column, and the Get button
				// reads it as a DeviceUID.
				xxxBeaconTextBox.Tag = beaconUID;
				xxxBeaconTextBox.ReadOnly = true;

				// DEPTH
				Double depth = iDRF.GetBeaconLastSensorReadingDepth();
				NumericBox xxxDepthNumericBox = new NumericBox();
				xxxDepthNumericBox.AllowNegative = true;
				xxxDepthNumericBox.BackColor = System.Drawing.Color.Black;
				xxxDepthNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxDepthNumericBox.DecimalPlaces = ((uint)(1u));
				xxxDepthNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxDepthNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxDepthNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxDepthNumericBox.HighlightOnUserModify = false;
				xxxDepthNumericBox.Location = new System.Drawing.Point(104, 60);
				xxxDepthNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				// Depth is shown in metres with one decimal place, bounded to -100..13000; pitch,
				// roll and tilt use two decimals bounded to -45..45.
				xxxDepthNumericBox.MaxValue = 13000;
				xxxDepthNumericBox.MinValue = -100;
				xxxDepthNumericBox.Multiline = true;
				xxxDepthNumericBox.Name = "xxxDepthNumericBox" + beaconName;
				xxxDepthNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxDepthNumericBox.TabIndex = iRowInControl * 100 + 1;
				xxxDepthNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxDepthNumericBox.UserModified = false;
				xxxDepthNumericBox.Value = depth;
				xxxDepthNumericBox.WordWrap = false;
				xxxDepthNumericBox.Tag = beaconUID;
				xxxDepthNumericBox.ReadOnly = true;
				xxxDepthNumericBox.UnitType = UnitType.e_Length;
				xxxDepthNumericBox.UnitValue = UnitValue.e_Meters;


				// PITCH
				Double pitch;
				Double roll;
				// The outputs come back in roll-then-pitch order; both are NaN when any reading or
				// offset is NaN.
				GetRotatedAndCorrectedPitchRoll(iDRF, out roll, out pitch);
				NumericBox xxxPitchNumericBox = new NumericBox();
				xxxPitchNumericBox.AllowNegative = true;
				xxxPitchNumericBox.BackColor = System.Drawing.Color.Black;
				xxxPitchNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxPitchNumericBox.DecimalPlaces = ((uint)(2u));
				xxxPitchNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxPitchNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxPitchNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxPitchNumericBox.HighlightOnUserModify = false;
				xxxPitchNumericBox.Location = new System.Drawing.Point(104, 60);
				xxxPitchNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxPitchNumericBox.MaxValue = 45;
				xxxPitchNumericBox.MinValue = -45;
				xxxPitchNumericBox.Multiline = true;
				xxxPitchNumericBox.Name = "xxxPitchNumericBox" + beaconName;
				xxxPitchNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxPitchNumericBox.TabIndex = iRowInControl * 100 + 2;
				xxxPitchNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxPitchNumericBox.UserModified = false;
				xxxPitchNumericBox.Value = pitch;
				xxxPitchNumericBox.WordWrap = false;
				xxxPitchNumericBox.Tag = beaconUID;
				xxxPitchNumericBox.ReadOnly = true;

				// ROLL
				NumericBox xxxRollNumericBox = new NumericBox();
				xxxRollNumericBox.AllowNegative = true;
				xxxRollNumericBox.BackColor = System.Drawing.Color.Black;
				xxxRollNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxRollNumericBox.DecimalPlaces = ((uint)(2u));
				xxxRollNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxRollNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxRollNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxRollNumericBox.HighlightOnUserModify = false;
				xxxRollNumericBox.Location = new System.Drawing.Point(104, 60);
				xxxRollNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxRollNumericBox.MaxValue = 45;
				xxxRollNumericBox.MinValue = -45;
				xxxRollNumericBox.Multiline = true;
				xxxRollNumericBox.Name = "xxxRollNumericBox" + beaconName;
				xxxRollNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxRollNumericBox.TabIndex = iRowInControl * 100 + 3;
				xxxRollNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxRollNumericBox.UserModified = false;
				xxxRollNumericBox.Value = roll;
				xxxRollNumericBox.WordWrap = false;
				xxxRollNumericBox.Tag = beaconUID;
				xxxRollNumericBox.ReadOnly = true;

				// TILT
				NumericBox xxxTiltNumericBox = new NumericBox();
				xxxTiltNumericBox.AllowNegative = true;
				xxxTiltNumericBox.BackColor = System.Drawing.Color.Black;
				xxxTiltNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxTiltNumericBox.DecimalPlaces = ((uint)(2u));
				xxxTiltNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxTiltNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxTiltNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxTiltNumericBox.HighlightOnUserModify = false;
				xxxTiltNumericBox.Location = new System.Drawing.Point(104, 60);
				xxxTiltNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxTiltNumericBox.MaxValue = 45;
				xxxTiltNumericBox.MinValue = -45;
				xxxTiltNumericBox.Multiline = true;
				xxxTiltNumericBox.Name = "xxxTiltNumericBox" + beaconName;
				xxxTiltNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxTiltNumericBox.TabIndex = iRowInControl * 100 + 4;
				xxxTiltNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxTiltNumericBox.UserModified = false;
				// Tilt uses the offset-subtracted pitch and roll without the convention rescaling
				// or the heading rotation, so the heading offset never changes this cell.
				xxxTiltNumericBox.Value = CalculateTilt(iDRF);
				xxxTiltNumericBox.WordWrap = false;
				xxxTiltNumericBox.Tag = beaconUID;
				xxxTiltNumericBox.ReadOnly = true;

				// HEADING
				NumericBox xxxHeadingNumericBox = new NumericBox();
				xxxHeadingNumericBox.AllowNegative = false;
				xxxHeadingNumericBox.BackColor = System.Drawing.Color.Black;
				xxxHeadingNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxHeadingNumericBox.DecimalPlaces = ((uint)(2u));
				xxxHeadingNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxHeadingNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxHeadingNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxHeadingNumericBox.HighlightOnUserModify = false;
				xxxHeadingNumericBox.Location = new System.Drawing.Point(413, 60);
				xxxHeadingNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxHeadingNumericBox.MaxValue = 359;
				xxxHeadingNumericBox.MinValue = 0;
				xxxHeadingNumericBox.Multiline = true;
				xxxHeadingNumericBox.Name = "xxxHeadingNumericBox" + beaconName;
				xxxHeadingNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxHeadingNumericBox.TabIndex = iRowInControl * 100 + 5;
				xxxHeadingNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxHeadingNumericBox.UserModified = false;
				// Heading is shown raw with no offset applied, bounded to 0..359 with negatives
				// disallowed.
				xxxHeadingNumericBox.Value = iDRF.GetBeaconLastSensorReadingHeading();
				xxxHeadingNumericBox.WordWrap = false;
				xxxHeadingNumericBox.Tag = beaconUID;
				xxxHeadingNumericBox.ReadOnly = true;

				// Temperature
				NumericBox xxxTemperatureNumericBox = new NumericBox();
				xxxTemperatureNumericBox.AllowNegative = true;
				xxxTemperatureNumericBox.BackColor = System.Drawing.Color.Black;
				xxxTemperatureNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxTemperatureNumericBox.DecimalPlaces = ((uint)(2u));
				xxxTemperatureNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxTemperatureNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxTemperatureNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxTemperatureNumericBox.HighlightOnUserModify = false;
				xxxTemperatureNumericBox.Location = new System.Drawing.Point(493, 60);
				xxxTemperatureNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxTemperatureNumericBox.MaxValue = 100;
				xxxTemperatureNumericBox.MinValue = -50;
				xxxTemperatureNumericBox.Multiline = true;
				xxxTemperatureNumericBox.Name = "xxxTemperatureNumericBox" + beaconName;
				xxxTemperatureNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxTemperatureNumericBox.TabIndex = iRowInControl * 100 + 6;
				xxxTemperatureNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxTemperatureNumericBox.UserModified = false;
				xxxTemperatureNumericBox.Value = iDRF.GetBeaconLastSensorReadingTemperature();
				xxxTemperatureNumericBox.WordWrap = false;
				xxxTemperatureNumericBox.Tag = beaconUID;
				xxxTemperatureNumericBox.ReadOnly = true;
				xxxTemperatureNumericBox.UnitType = UnitType.e_Temperature;
				xxxTemperatureNumericBox.UnitValue = UnitValue.e_Celsius;

				// Sound Speed
				NumericBox xxxSoundSpeedNumericBox = new NumericBox();
				xxxSoundSpeedNumericBox.AllowNegative = true;
				xxxSoundSpeedNumericBox.BackColor = System.Drawing.Color.Black;
				xxxSoundSpeedNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxSoundSpeedNumericBox.DecimalPlaces = ((uint)(1u));
				xxxSoundSpeedNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxSoundSpeedNumericBox.Font = new System.Drawing.Font("Arial", 14F);
				xxxSoundSpeedNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxSoundSpeedNumericBox.HighlightOnUserModify = false;
				xxxSoundSpeedNumericBox.Location = new System.Drawing.Point(573, 60);
				xxxSoundSpeedNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxSoundSpeedNumericBox.MaxValue = 10000;
				xxxSoundSpeedNumericBox.MinValue = 0;
				xxxSoundSpeedNumericBox.Multiline = true;
				xxxSoundSpeedNumericBox.Name = "xxxSoundSpeedNumericBox" + beaconName;
				xxxSoundSpeedNumericBox.Size = new System.Drawing.Size(92, 22);
				xxxSoundSpeedNumericBox.TabIndex = iRowInControl * 100 + 7;
				xxxSoundSpeedNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				xxxSoundSpeedNumericBox.UserModified = false;
				xxxSoundSpeedNumericBox.Value = iDRF.GetBeaconLastSensorReadingSoundSpeed();
				xxxSoundSpeedNumericBox.WordWrap = false;
				xxxSoundSpeedNumericBox.Tag = beaconUID;
				xxxSoundSpeedNumericBox.ReadOnly = true;
				xxxSoundSpeedNumericBox.UnitType = UnitType.e_SoundSpeed;
				xxxSoundSpeedNumericBox.UnitValue = UnitValue.e_MetersPerSecond;

				// Beacon Sensor Reading Age: a string showing the age of the observation
				StandardTextBox xxxSensorAgeTextBox = new StandardTextBox();
				xxxSensorAgeTextBox.BackColor = System.Drawing.Color.Black;
				xxxSensorAgeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxSensorAgeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxSensorAgeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
				xxxSensorAgeTextBox.ForeColor = System.Drawing.Color.SteelBlue;
				xxxSensorAgeTextBox.HighlightOnUserModify = false;
				xxxSensorAgeTextBox.Location = new System.Drawing.Point(659, 60);
				xxxSensorAgeTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxSensorAgeTextBox.Multiline = true;
				xxxSensorAgeTextBox.MultilineSupportsEnter = false;
				xxxSensorAgeTextBox.Name = "xxxSensorAgeTextBox" + beaconName;
				xxxSensorAgeTextBox.Size = new System.Drawing.Size(92, 22);
				xxxSensorAgeTextBox.TabIndex = iRowInControl * 100 + 8;
				// Filled once here; after this, UpdateSensorAgeCells and the one-second timer keep
				// it current.
				xxxSensorAgeTextBox.Text = GetSensorAgeString(iDRF);
				xxxSensorAgeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
				xxxSensorAgeTextBox.UserModified = false;
				xxxSensorAgeTextBox.Tag = beaconUID;
				xxxSensorAgeTextBox.ReadOnly = true;

				// Beacon Sensor Reading Standard Button
				StandardButton xxxStandardButton = new StandardButton();
				xxxStandardButton.BackColor = System.Drawing.Color.Black;
				xxxStandardButton.BorderWidth = 1;
				xxxStandardButton.BorderStyle = System.Windows.Forms.BorderStyle.None;
				xxxStandardButton.Dock = System.Windows.Forms.DockStyle.Fill;
				xxxStandardButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
				xxxStandardButton.ForeColor = System.Drawing.Color.SteelBlue;
				xxxStandardButton.Location = new System.Drawing.Point(659, 60);
				xxxStandardButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
				xxxStandardButton.Name = "xxxGetSensorReading" + beaconName;
				xxxStandardButton.Size = new System.Drawing.Size(82, 28);
				// The button's tab index has the same +8 offset as the age box in the same row.
				xxxStandardButton.TabIndex = iRowInControl * 100 + 8;
				xxxStandardButton.Text = "Get";
				xxxStandardButton.Tag = beaconUID;
				// The click handler finds the beacon through this button's Tag rather than through
				// its row, so it keeps working after rebuilds move rows.
				xxxStandardButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.xxxGetSensorReadingButton_Click);

				m_Table.Controls.Add(xxxBeaconTextBox,			BeaconColumn, iRowInControl);
				m_Table.Controls.Add(xxxDepthNumericBox,		DepthColumn , iRowInControl);
				m_Table.Controls.Add(xxxPitchNumericBox,		PitchColumn , iRowInControl);
				m_Table.Controls.Add(xxxRollNumericBox,			RollColumn  , iRowInControl);
				m_Table.Controls.Add(xxxTiltNumericBox,			TiltColumn  , iRowInControl);
				m_Table.Controls.Add(xxxHeadingNumericBox,		HeadingColumn  , iRowInControl);
				m_Table.Controls.Add(xxxTemperatureNumericBox,	TemperatureColumn, iRowInControl);
				m_Table.Controls.Add(xxxSoundSpeedNumericBox,	SoundSpeedColumn, iRowInControl);
				m_Table.Controls.Add(xxxSensorAgeTextBox,		SensorAgeColumn  , iRowInControl);
				m_Table.Controls.Add(xxxStandardButton,			GetSensorReadingColumn, iRowInControl);

				// Applies the application's text-box colours to the nine value cells; the Get
				// button keeps the colours set above.
				ApplicationColours.AssignColoursToTextBox(xxxBeaconTextBox);
				ApplicationColours.AssignColoursToTextBox(xxxDepthNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxPitchNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxRollNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxTiltNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxHeadingNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxSoundSpeedNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxTemperatureNumericBox);
				ApplicationColours.AssignColoursToTextBox(xxxSensorAgeTextBox);

				++iRowInControl;
			}
			m_Table.ResumeLayout();

			// Must run after the header labels have been added to row 0, because it finds them by
			// position.
			UpdateLabelsWithCurrentUnits();
		}

		/// <summary>
		/// Return list of all beacons capable of recording sensor readings.
		/// </summary>
		/// <returns>list of sensor beacons</returns>
		public List<IReferenceFrame> GetAllSensorBeacons()
		{
			// Only frames whose device is an IBeacon with the Sensors telemetry flag are kept;
			// other devices are dropped without notice, and an empty manager gives an empty list
			// and a grid with only a header.
			List<IReferenceFrame> list = new List<IReferenceFrame>();
			List<IReferenceFrame> beaconList = m_ReferenceFrameManager.GetDepthOrderedBeacons(true);

			foreach (IReferenceFrame irf in beaconList)
			{
				// The frame UID is cast to DeviceUID to look up the device, so the lookup depends
				// on frame UIDs of beacons also being DeviceUIDs.
				IDevice iD = m_DeviceProvider.GetDevice(irf.GetUID() as DeviceUID);
				string deviceType = iD.DeviceType.ToString();
				IBeacon iB = iD as IBeacon;
				if (iB != null)
				{
					if (iB.TelemetryCapabilities.HasFlag(TelemetryCapabilities.SensorData))
					{
						list.Add(irf);
					}
				}
			}
			return list;
		}

		private void xxxGetSensorReadingButton_Click(object sender, EventArgs e)
		{
			// Only the instance that Redundancy reports as master may ask for readings; any other
			// instance shows the not-master warning and sends nothing.
			if (Ixmebex.SystemManager.Redundancy.IsMaster)
			{
				// The Tag holds the beacon UID that PopulateGrid stored on the button; the as cast
				// yields null if the Tag is not a DeviceUID.
				DeviceUID deviceUID = ((StandardButton)sender).Tag as DeviceUID;
				IBeacon bic = m_DeviceProvider.GetDevice(deviceUID) as IBeacon;
				if (bic != null)
				{
					// The request lists only sensors present in the beacon's current settings; a
					// beacon with none configured sends no request.
					List<SensorData> allSensors = bic.GetCurrentSettings().Sensors;
					if (allSensors.Count > 0)
					{
						List<SensorType> lst = new List<SensorType>();
						// Only pressure, sound speed, temperature, pitch/roll and heading are
						// passed through, in settings order; other sensor types are skipped, and a
						// type listed twice is added twice.
						for (Int32 iSensor = 0; iSensor < allSensors.Count; ++iSensor)
						{
							if (allSensors[iSensor].Sensor == SensorType.Pressure)
							{
								lst.Add(SensorType.Pressure);
							}
							else if (allSensors[iSensor].Sensor == SensorType.SoundVelocity)
							{
								lst.Add(SensorType.SoundVelocity);
							}
							else if (allSensors[iSensor].Sensor == SensorType.Temperature)
							{
								lst.Add(SensorType.Temperature);
							}
							else if (allSensors[iSensor].Sensor == SensorType.RollPitch)
							{
								lst.Add(SensorType.RollPitch);
							}
							else if (allSensors[iSensor].Sensor == SensorType.Compass)
							{
								lst.Add(SensorType.Compass);
							}
						}
						// The request is fire-and-forget; the cells are not touched here and
						// change only when ReferenceFrameChanged events for this beacon arrive.
						bic.GetSensorMeasurementAsyncronously(lst, PCInstrumentTime.MinValue, true);
					}
				}
			}
			else
			{
				// The dialog is modal, so the panel waits until the user dismisses the warning.
				MessageForm.ShowDialog(Ixmebex.SystemManager.Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, new System.Drawing.Point(0, 0), new System.Drawing.Size(0, 0));
			}
		}

		private void UpdateBeaconNameCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				// Only a StandardTextBox at this position is updated; any other control or an
				// empty cell is left alone.
				Control control = m_Table.GetControlFromPosition(BeaconColumn, rowOfInterest);
				if (control != null)
				{
					StandardTextBox stb = control as StandardTextBox;
					if (stb != null)
					{
						stb.Text = iDRF.GetName();
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
		/// given a row in the grid, find the depth cell and update its value
		/// </summary>
		private void UpdateDepthCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control control = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
				if (control != null)
				{
					NumericBox txt = control as NumericBox;
					if (txt != null)
					{
						// When manual depth is enabled for riser profiling, the manual value
						// replaces the sensor depth in this cell.
						Double depth = iDRF.GetRiserProfilingManuaDepthEnabled() ? iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();
						txt.Value = depth;
						// Each cell update also refreshes the row's age cell, so the age reflects
						// the newest reading straight away instead of waiting for the next timer
						// tick.
						UpdateSensorAgeCells(rowOfInterest, iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
		/// given a row in the grid, find the three Pitch/Roll/Tilt cells and update their value
		/// </summary>
		private void UpdatePitchRollTiltCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control cP = m_Table.GetControlFromPosition(PitchColumn, rowOfInterest);
				Control cR = m_Table.GetControlFromPosition(RollColumn, rowOfInterest);
				Control cT = m_Table.GetControlFromPosition(TiltColumn, rowOfInterest);
				// All three cells must exist and be NumericBoxes; otherwise none of them is
				// updated.
				if ((cP != null) && (cR != null) && (cT != null))
				{
					NumericBox nbP = cP as NumericBox;
					NumericBox nbR = cR as NumericBox;
					NumericBox nbT = cT as NumericBox;
					if ((nbP != null) && (nbR != null) && (nbT != null))
					{
						Double roll;
						Double pitch;
						Double tilt;

						// WHEN pitchOffset and rollOffset are valid
						// AND beacon sensor obs is valid
						// THEN
						// subtract offsets from measurements
						GetRotatedAndCorrectedPitchRoll(iDRF, out roll, out pitch);
						// Tilt is derived from the frame again rather than from the pitch and roll
						// just computed, so it does not include the convention rescaling or the
						// heading rotation.
						tilt = CalculateTilt(iDRF);

						nbP.Value = pitch;
						nbR.Value = roll;
						nbT.Value = tilt;
						UpdateSensorAgeCells(rowOfInterest, iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void UpdateHeadingCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control c = m_Table.GetControlFromPosition(HeadingColumn, rowOfInterest);
				if (c != null)
				{
					NumericBox nb = c as NumericBox;
					if (nb != null)
					{
						// A heading change resets the frame's riser heading offset to zero, which
						// alters the frame itself and changes later pitch/roll rotation in
						// GetRotatedAndCorrectedPitchRoll.
						if (iDRF.GetRiserProfilingHeadingOffsetToRiser() != 0)
						{
							iDRF.SetRiserProfilingHeadingOffsetToRiser(0);
						}
						// The offset reset above happens before this value is read, so the cell
						// shows the frame's last heading reading after the reset.
						nb.Value = iDRF.GetBeaconLastSensorReadingHeading();
						UpdateSensorAgeCells(rowOfInterest, iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void UpdateTemperatureCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control c = m_Table.GetControlFromPosition(TemperatureColumn, rowOfInterest);
				if (c != null)
				{
					NumericBox nb = c as NumericBox;
					if (nb != null)
					{
						nb.Value = iDRF.GetBeaconLastSensorReadingTemperature();
						UpdateSensorAgeCells(rowOfInterest, iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void UpdateSoundSpeedCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control c = m_Table.GetControlFromPosition(SoundSpeedColumn, rowOfInterest);
				if (c != null)
				{
					NumericBox nb = c as NumericBox;
					if (nb != null)
					{
						nb.Value = iDRF.GetBeaconLastSensorReadingSoundSpeed();
						UpdateSensorAgeCells(rowOfInterest, iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void UpdateSensorAgeCells(Int32 rowOfInterest, IDeviceReferenceFrame iDRF)
		{
			try
			{
				Control control = m_Table.GetControlFromPosition(SensorAgeColumn, rowOfInterest);
				if (control != null)
				{
					StandardTextBox txt = control as StandardTextBox;
					if (txt != null)
					{
						// Called after each reading update as well as from the timer, so the age
						// cell shows the same value either way.
						txt.Text = GetSensorAgeString(iDRF);
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		/// <summary>
		/// Correct for negative pitch/roll readings as per Ixmebex convention (so both are rotated by the same amount).
		/// </summary>
		/// <param name="dRollDegrees"></param>
		/// <param name="dPitchDegrees"></param>
		private void CorrectRollPitchForIxmebexSensorConvention(ref Double dRollDegrees, ref Double dPitchDegrees)
		{
			try
			{
				// Magnitude of the (roll, pitch) vector in degrees, used to rescale both
				// components by one factor so their ratio and direction are kept.
				Double correctedRollRadius = Math.Sqrt(dRollDegrees * dRollDegrees + dPitchDegrees * dPitchDegrees);

				Double sinRoll  = Math.Sin(dRollDegrees  * System.Math.PI / 180);
				Double sinPitch = Math.Sin(dPitchDegrees * System.Math.PI / 180);

				// Sum of the squared sines of roll and pitch. The square root of one minus this
				// sum is the cosine of the combined tilt, and its arccosine in degrees is the
				// target magnitude.
				Double yValue = (sinRoll * sinRoll) + (sinPitch * sinPitch);
				Double sinCorrectionFactor = 0.0;
				// Sums above 1 have no real square root, so the cosine is clamped to 0, which
				// makes the target magnitude 90 degrees; for example, roll 60 and pitch 60 give
				// 0.75 + 0.75 = 1.5 and end up scaled to length 90.
				if (yValue > 1)
				{
					sinCorrectionFactor = 0;
				}
				else
				{
					sinCorrectionFactor = Math.Sqrt(1 - yValue);
				}

				Double correctionRadius = (180 * Math.Acos(sinCorrectionFactor)) / (System.Math.PI);
				// don't abort processing; just suppress pitch/roll/tilt processing
				if (correctedRollRadius > 0)
				{
					// Worked example: roll 30 and pitch 40 give radius 50; sin² values 0.25 and
					// 0.413 sum to 0.663, sqrt(0.337) = 0.580, and acos gives about 54.5 degrees,
					// so both are scaled by about 1.09 to roll 32.7 and pitch 43.6. Small angles
					// barely change: 3 and 4 stay almost 3 and 4.
					dRollDegrees  = dRollDegrees  * (correctionRadius / correctedRollRadius);
					dPitchDegrees = dPitchDegrees * (correctionRadius / correctedRollRadius);
				}
				else
				{
					// A zero vector would divide by zero, so both outputs are set to exactly 0.
					dRollDegrees = 0;
					dPitchDegrees = 0;
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void GetRotatedAndCorrectedPitchRoll(IDeviceReferenceFrame iDRF, out Double dRollQCorrected, out Double dPitchPCorrected)
		{
			//  Residual Pitch and Roll Errors
			//  When deploying V3/V4 on a tilting head bollard (mudmat), where the offset between
			//  the main beacon body axis and where the Riser Profiling pitch/roll offsets have
			//  been captured are not the same, there’s residual Pitch and Roll errors. This is
			//  due to the Pitch and Roll value being rotated around the main beacon body axis
			//  by an angle relative to the Riser Profiling pitch/ roll value. Although both
			//  Pitch and Roll follow Ixmebex convention, these will only be zero when the
			//  sensor is co-linear with the heading reference vector, in other words, when
			//  the sensor does not tilt.
			dRollQCorrected = Double.NaN;
			// Both outputs start as NaN and stay NaN when any reading or offset is NaN, because
			// the NaN then carries through the magnitude, Atan2 and the sine and cosine below.
			dPitchPCorrected = Double.NaN;

			try
			{
				Double dCurrentPitch = iDRF.GetBeaconLastSensorReadingPitch();
				Double dCurrentPitchOffset = iDRF.GetRiserProfilingPitchOffset();
				Double dCurrentRoll = iDRF.GetBeaconLastSensorReadingRoll();
				Double dCurrentRollOffset = iDRF.GetRiserProfilingRollOffset();

				// subtract riser profiling offset
				if (!Double.IsNaN(dCurrentPitch) && !Double.IsNaN(dCurrentPitchOffset)
					&& !Double.IsNaN(dCurrentRoll) && !Double.IsNaN(dCurrentRollOffset))
				{
					// Riser profiling offsets are subtracted first, and the result is then passed
					// through the convention correction, which changes both values in place.
					dPitchPCorrected = (dCurrentPitch - dCurrentPitchOffset);
					dRollQCorrected = (dCurrentRoll - dCurrentRollOffset);

					// correct for negative pitch readings i.e. rotate each the same amount
					CorrectRollPitchForIxmebexSensorConvention(ref dRollQCorrected, ref dPitchPCorrected);
				}

				// heading occurs around the Z azis
				Double resultantQP = Math.Sqrt(dRollQCorrected * dRollQCorrected + dPitchPCorrected * dPitchPCorrected);
				// theta2, heading of resultant vector measured from the Y axis (pitch); pitch==0 implies X==0
				// Z is 'heading', X is 'attitude', Y is 'bank'
				// Q is across X axis (roll), measured from Y axis
				// P is along the X axis (pitch), measured from Y axis
				Double theta2 = Math.Atan2(dPitchPCorrected, dRollQCorrected);

				// heading offset
				Double headingOffset = iDRF.GetRiserProfilingHeadingOffsetToRiser();
				// A missing heading offset counts as no rotation, so the corrected pitch and roll
				// pass through unchanged apart from floating-point rounding.
				if (Double.IsNaN(headingOffset))
				{
					headingOffset = 0;
				}
				// polar form of headingOffset (around Z axis)
				theta2 = (theta2 + ((System.Math.PI * headingOffset) / 180));
				// Rotating the angle keeps the vector's length, so only the split between pitch
				// and roll changes. Example: roll 3 and pitch 0 give angle 0; a 90 degree offset
				// moves it to 90 degrees, giving pitch 3 and roll about 0.
				dPitchPCorrected = (resultantQP * Math.Sin(theta2));
				dRollQCorrected 	  = (resultantQP * Math.Cos(theta2));
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private Double CalculateTilt(ref Double dRollDegrees, ref Double dPitchDegrees)
		{
			// The same squared-sine computation as the convention correction, but the combined
			// angle is returned instead of used for rescaling; roll 30 and pitch 40 give a tilt of
			// about 54.5 degrees.
			Double sinRoll = Math.Sin(dRollDegrees * System.Math.PI / 180);
			Double sinPitch = Math.Sin(dPitchDegrees * System.Math.PI / 180);
			Double yValue = (sinRoll * sinRoll) + (sinPitch * sinPitch);
			Double cosTiltFactor;
			if (yValue > 1)
			{
				// Clamped to 0 when the squared sines exceed 1, which gives a tilt of 90 degrees.
				cosTiltFactor = 0;
			}
			else
			{
				cosTiltFactor = Math.Sqrt(1 - yValue);
			}
			// Acos returns 0..pi for 0..1 input, so tilt is always between 0 and 90 degrees and
			// never negative, even though the tilt box allows negatives.
			Double dTiltDegrees = (180 * Math.Acos(cosTiltFactor)) / (System.Math.PI);
			return dTiltDegrees;
		}

		private Double CalculateTilt(IDeviceReferenceFrame iDRF)
		{
			// Stays NaN when any of the four inputs is NaN, the same rule as the pitch and roll
			// cells.
			Double tilt = Double.NaN;

			Double dCurrentPitch = iDRF.GetBeaconLastSensorReadingPitch();
			Double dCurrentPitchOffset = iDRF.GetRiserProfilingPitchOffset();
			Double dCurrentRoll = iDRF.GetBeaconLastSensorReadingRoll();
			Double dCurrentRollOffset = iDRF.GetRiserProfilingRollOffset();

			// subtract riser profiling offset
			if (!Double.IsNaN(dCurrentPitch) && !Double.IsNaN(dCurrentPitchOffset)
				&& !Double.IsNaN(dCurrentRoll) && !Double.IsNaN(dCurrentRollOffset))
			{
				// tilt has nothing to do with attitude relative to magnetic north
				Double dPitchPCorrected = (dCurrentPitch - dCurrentPitchOffset);
				// The same offset subtraction as in GetRotatedAndCorrectedPitchRoll, so tilt and
				// the displayed pitch/roll start from the same corrected values.
				Double dRollQCorrected = (dCurrentRoll - dCurrentRollOffset);

				tilt = CalculateTilt(ref dRollQCorrected, ref dPitchPCorrected);
			}
			return tilt;
		}

		/// <summary>
		/// Determine the age of the most recent sensor observation used to populate display values. 
		/// </summary>
		/// <param name="iDRF"></param>
		/// <returns></returns>
		private TimeSpan GetOldestSensorObsAge(IDeviceReferenceFrame iDRF)
		{
			// Stays MaxValue when iDRF is null or the time provider throws, which
			// GetSensorAgeString shows as OLD.
			TimeSpan oldest = TimeSpan.MaxValue;
			try
			{
				// A single now value is used for all five ages, so they are measured against the
				// same moment.
				CommonTime now = m_TimeProvider.GetApproximateCommonTime();

				if (iDRF != null)
				{
					// depth
					TimeSpan tsDepth = now - iDRF.GetBeaconLastSensorReadingDepthUpdateTime();
					// pitch, roll and tilt are all derived from the Pitch/Roll readings, so one age is valid for all three cells
					TimeSpan tsPitch = now - iDRF.GetBeaconLastSensorReadingPitchRollUpdateTime();
					// Heading
					TimeSpan tsHeading = now - iDRF.GetBeaconLastSensorReadingHeadingUpdateTime();
					// temperature
					TimeSpan tsTemperature = now - iDRF.GetBeaconLastSensorReadingTemperatureUpdateTime();
					// sound speed
					TimeSpan tsSS = now - iDRF.GetBeaconLastSensorReadingSoundSpeedUpdateTime();

					// Despite the method name, this picks the smallest age, that is the most
					// recent reading, among the five update times, ignoring any age of 7 days
					// 23:59:59 or more. Example: depth 10 s, temperature 3 min and the rest 9 days
					// give 10 s.
					if ((tsDepth < oldest) && (tsDepth < new TimeSpan(7, 23, 59, 59)))
					{
						oldest = tsDepth;
					}
					if ((tsPitch < oldest) && (tsPitch < new TimeSpan(7, 23, 59, 59)))
					{
						oldest = tsPitch;
					}
					if ((tsHeading < oldest) && (tsHeading < new TimeSpan(7, 23, 59, 59)))
					{
						oldest = tsHeading;
					}
					// don't display >= 7.23:59:59
					if ((tsTemperature < oldest) && (tsTemperature < new TimeSpan(7, 23, 59, 59)))
					{
						oldest = tsTemperature;
					}
					// don't display >= 7.23:59:59
					if ((tsSS < oldest) && (tsSS < new TimeSpan(7, 23, 59, 59)))
					{
						oldest = tsSS;
					}
					// fallback: 
					// if no sensor observation is valid, display as 'old', i.e. max TimeSpan
					if (oldest > new TimeSpan(7, 23, 59, 59))
					{
						// Every accepted age is below the limit, so only an untouched MaxValue can
						// get here; the assignment leaves it at MaxValue and the cell shows OLD.
						oldest = TimeSpan.MaxValue;
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
			return oldest;
		}

		private String GetSensorAgeString(IDeviceReferenceFrame iDRF)
		{
			// Pitch, roll and tilt share one update time, so a single age cell covers all the
			// row's values.
			TimeSpan ts = GetOldestSensorObsAge(iDRF);
			String str = String.Empty;
			// Any real age gives the formatted time, and only MaxValue gives OLD; for a 65 second
			// age the hh:mm:ss part is 00:01:05.
			if (ts != TimeSpan.MaxValue)
			{
				str = (ts.Days > 0 ? ts.Days.ToString() + "." : String.Empty) + ts.ToString("hh\\:mm\\:ss");
			}
			else
			{
				str = "OLD";
			}
			return str;
		}

		private void m_AgeTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				// Timer ticks may arrive off the UI thread; the tick is then re-posted to the UI
				// thread with the same arguments before any control is touched.
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new ElapsedEventHandler(m_AgeTimer_Elapsed), new object[] { sender, e });
					return;
				}
				UpdateAllRowAges();
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		private void UpdateAllRowAges()
		{
			try
			{
				// Scans every row, including the header and the spare last row; rows without an
				// age text box or a Tag are skipped by the checks below.
				for (Int32 iRow = 0; iRow < m_Table.RowCount; ++iRow)
				{
					Control control = m_Table.GetControlFromPosition(SensorAgeColumn, iRow);
					if ((control != null) && (control.Tag != null))
					{
						StandardTextBox txt = control as StandardTextBox;
						if (txt != null)
						{
							ReferenceFrameUID bsUID = (control.Tag as ReferenceFrameUID);
							if (bsUID != null)
							{
								// The frame is looked up by the UID on the age cell; if the frame
								// is gone, iDRF is null and the age shows OLD until the next
								// rebuild.
								IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(bsUID) as IDeviceReferenceFrame;
								txt.Text = GetSensorAgeString(iDRF);
							}
						}
					}
				}
			}
			catch (Exception ecp)
			{
				WindowsEvent.Log(ecp);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_Table = new Ixmebex.UIControls.TableLayoutPanelWithBorder();
			this.SuspendLayout();
			// 
			// m_Table
			// 
			this.m_Table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Table.AutoScroll = true;
			this.m_Table.ColumnCount = 1;
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.Location = new System.Drawing.Point(0, 0);
			this.m_Table.Name = "m_Table";
			this.m_Table.RowCount = 1;
			this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Table.Size = new System.Drawing.Size(926, 521);
			this.m_Table.TabIndex = 1;
			// 
			// BSMBeaconDataTable
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.m_Table);
			this.ForeColor = System.Drawing.Color.SteelBlue;
			this.Name = "BSMBeaconDataTable";
			this.Size = new System.Drawing.Size(945, 553);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
