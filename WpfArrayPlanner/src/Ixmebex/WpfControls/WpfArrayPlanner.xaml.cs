/*
 * Plans a ring of seabed waypoints around a centre position and keeps three views of them in step:
 * a mini chart holding each waypoint's offset from the centre, a grid table of absolute
 * eastings/northings, and a latitude/longitude table. The controls on the right feed
 * UpdateChartAndTableFromControlValues, which spaces the waypoints evenly on a circle whose radius
 * is depth times the tangent of the boresight angle. Edits in either table move or rename the
 * chart waypoint, and dragging on the chart rewrites that waypoint's table cells. Import rebuilds
 * the views from a navigation file, export writes the chart's waypoints back out, and settings
 * persist the inputs between sessions. Initialize must supply the geodesy manager and frame before
 * any grid/lat-long conversion can happen.
 */
namespace Ixmebex.WpfControls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Ixmebex;
    using Ixmebex.UID;
    using Ixmebex.Geodesy;
    using Ixmebex.Helpers;
    using System.Globalization;
    using Ixmebex.UIControls;
    using ApplicationSettings;

    /// <summary>
    /// Interaction logic for WpfArrayPlanner.xaml
    /// </summary>
    public partial class WpfArrayPlanner : UserControl
    {
        //===============================================================================
        #region Explicit Subscription Members

        private IGeodesyManager m_GeodesyManager;
        /// <summary>
        /// Frame the position text is shown in; every grid/lat-long conversion runs only while this
        /// is a WorldReferenceFrameUID, and while it is still null the type test fails and the
        /// conversions are skipped.
        /// </summary>
        private ReferenceFrameUID m_TextCurrentlySubscribedToFrameOfReference;

        #endregion
        //===============================================================================
        #region Construction

        public delegate void ApplyWaypointsDelegate(List<MiniChartObject> waypointList);
        /// <summary>
        /// Raised by the Apply button with the chart's live waypoint list, not a copy made here.
        /// </summary>
        public event ApplyWaypointsDelegate ApplyWaypointsEvent;

        /// <summary>
        /// Wires chart and table events so each view can update the others, sets snapping on by
        /// default, and applies the current display units once. Any exception is logged and not
        /// rethrown, so a failure part way leaves the control only partly wired.
        /// </summary>
        public WpfArrayPlanner()
        {
            try
            {
                InitializeComponent();

                // Dragging a waypoint on the chart rewrites its grid and lat/long cells.
                m_WpfMiniChart.WaypointMovedEvent += new WpfMiniChart.WaypointMovedDelegate(m_WpfMiniChart_WaypointMovedEvent);

                // Editing a grid coordinate moves the chart waypoint; editing a name renames it.
                m_WpfArrayPlannerTable.NumericFieldChangedEvent += new WpfArrayPlannerTable.NumericFieldChangedDelegate(m_WpfArrayPlannerTable_NumericFieldChangedEvent);
                m_WpfArrayPlannerTable.TextFieldChangedEvent += new WpfArrayPlannerTable.TextFieldChangedDelegate(m_WpfArrayPlannerTable_TextFieldChangedEvent);

                // Editing latitude or longitude converts back to grid and moves the chart
                // waypoint.
                m_WpfArrayPlannerLatLongTable.DegreesMinutesSecondsFieldChangedEvent += new WpfArrayPlannerLatLongTable.DegreesMinutesSecondsFieldChangedDelegate(m_WpfArrayPlannerLatLongTable_DegreesMinutesSecondsFieldChangedEvent);
                m_WpfArrayPlannerLatLongTable.TextFieldChangedEvent += new WpfArrayPlannerLatLongTable.TextFieldChangedDelegate(m_WpfArrayPlannerLatLongTable_TextFieldChangedEvent);

                // The chained assignment gives the checkbox and the chart the same starting state,
                // true, so they agree before the user toggles anything.
                m_WpfMiniChart.SnapToBoresightRadius = m_SnapToBoresightCheckBox.IsChecked = true;

                // The position box raises its change event only on validate or undo, so the
                // grid/lat-long sync below does not run on every keystroke.
                m_CompoundPositionBox.OnlyFireUACChangeEventOnValidateOrUndo = true;

                m_CompoundPositionBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_CompoundPositionBox_UnitAwareControlChangeEvent);

                // Make the Apply Changes button appear prominent as it's the most important action on this form.
                m_ApplyChangesToTableButton.IsEnabled = true;
                m_ApplyChangesToTableButton.OuterBorderThickness = new Thickness(1.5);
                m_ApplyChangesToTableButton.OuterBorderBrush = Brushes.SteelBlue;

                // Called once by hand so the depth header and the visible table match the current
                // units before any change event arrives; the arguments passed are not read by the
                // handler.
                DisplayUnits_ChangedEvent(UnitType.World, UnitValue.LatLong);
                DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
                this.Unloaded += new RoutedEventHandler(WpfArrayPlanner_Unloaded);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        private void WpfArrayPlanner_Unloaded(object sender, RoutedEventArgs e)
        {
            DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }
        #endregion
        //===============================================================================
        #region Private Methods

        private void SafeUpdateLatLongFromEastingsNorthings()
        {
            // Fills the lat/long fields from the position box's eastings/northings using the
            // current UTM zone. Note the manager takes northing before easting. If the conversion
            // fails, the lat/long fields keep their old values.
            if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
            {
                double dLatitude = 0;
                double dLongitude = 0;
                bool bConverted = m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(m_CompoundPositionBox.Northings, m_CompoundPositionBox.Eastings, out dLatitude, out dLongitude);
                if (bConverted)
                {
                    m_CompoundPositionBox.DecimalLatitude = dLatitude;
                    m_CompoundPositionBox.DecimalLongitude = dLongitude;
                }
            }
        }

        /// <summary>
        /// Reverse of the method above: recomputes the position box's eastings/northings from its
        /// latitude/longitude in the current UTM zone, leaving them unchanged if the conversion
        /// fails. Many methods call this first in lat/long display mode so that the grid values
        /// they read match what the user sees.
        /// </summary>
        private void SafeUpdateEastingsNorthingsFromLatLong()
        {
            if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
            {
                double dEastings = 0;
                double dNorthings = 0;
                bool bConverted = m_GeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(m_CompoundPositionBox.DecimalLatitude, m_CompoundPositionBox.DecimalLongitude, out dNorthings, out dEastings);
                if (bConverted)
                {
                    m_CompoundPositionBox.Eastings = dEastings;
                    m_CompoundPositionBox.Northings = dNorthings;
                }
            }
        }

        /// <summary>
        /// Whichever form is on display is taken as the one the user edited, and the other form is
        /// derived from it.
        /// </summary>
        private void m_CompoundPositionBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == UnitValue.EastingsNorthings)
            {
                SafeUpdateLatLongFromEastingsNorthings();
            }
            else
            {
                SafeUpdateEastingsNorthingsFromLatLong();
            }
        }

        /// <summary>
        /// Must be called before the lat/long features work. The field keeps the frame value passed
        /// at the time of the call; assigning the caller's variable again afterwards is not seen
        /// here.
        /// </summary>
        public void Initialize(IGeodesyManager gm, ref ReferenceFrameUID textCurrentlySubscribedToFrameOfReference)
        {
            m_GeodesyManager = gm;
            m_TextCurrentlySubscribedToFrameOfReference = textCurrentlySubscribedToFrameOfReference;
        }

        /// <summary>
        /// Setting the centre puts it into the grid fields, derives lat/long, rebuilds the ring
        /// around it and saves it straight to settings under the same keys that UserControl_Loaded
        /// reads. The getter returns whatever the grid fields currently hold.
        /// </summary>
        public Point GlobalOffsetMetres
        {
            set
            {
                m_CompoundPositionBox.Eastings = value.X;
                m_CompoundPositionBox.Northings = value.Y;

                SafeUpdateLatLongFromEastingsNorthings();

                UpdateChartAndTableFromControlValues();
                ApplicationSerializer settings = ApplicationSerializer.Open(false);
                settings.SaveSettingsData("ArrayPlanning", "CentreEastingMetres", m_CompoundPositionBox.Eastings.ToString("F2", CultureInfo.InvariantCulture));
                settings.SaveSettingsData("ArrayPlanning", "CentreNorthingMetres", m_CompoundPositionBox.Northings.ToString("F2", CultureInfo.InvariantCulture));
            }

            get
            {
                return new Point(m_CompoundPositionBox.Eastings, m_CompoundPositionBox.Northings);
            }
        }

        /// <summary>
        /// Depth in the depth box's value; UpdateChartAndTableFromControlValues multiplies it by
        /// tan(boresight) to get the ring radius.
        /// </summary>
        public double Depth
        {
            get
            {
                return m_DepthNumericBox.Value;
            }
        }

        /// <summary>
        /// Returns the chart's own list, so the caller sees later moves and renames made in this
        /// control.
        /// </summary>
        public List<MiniChartObject> GetWaypointList()
        {
            return m_WpfMiniChart.MiniChartObjects;
        }

        private void m_ZoomToFit_Click(object sender, EventArgs ea)
        {
            m_WpfMiniChart.ZoomToFit();
        }

        /// <summary>
        /// Asks for a save location and forces the file name to end in .nav before exporting. A
        /// name entered without that extension gets it appended. Any failure is logged and the
        /// dialog simply closes.
        /// </summary>
        private void m_ExportButton_Click(object sender, EventArgs ea)
        {
            try
            {
                FileBrowseSaveForm browseSaveForm = new FileBrowseSaveForm();
                browseSaveForm.ExtensionsOfInterest = new List<string>() { "nav" };
                browseSaveForm.ShowCopyPasteButtons = false;
                browseSaveForm.ShowAcceptButton = true;
                string sInitialPath = Ixmebex.Helpers.FolderHelper.GetPublicFolderPath() + @"\Ixmebex\Common\";
                browseSaveForm.InitialPath = sInitialPath;
                if (browseSaveForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string sFileName = Path.GetFileName(browseSaveForm.SelectedFileName);
                    string sFilePath = Path.Combine(browseSaveForm.SelectedPath, sFileName);

                    if (string.Compare(Path.GetExtension(sFileName), ".nav", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        string sFileNameWithoutExtension = Path.GetFileNameWithoutExtension(sFileName);
                        sFilePath = Path.Combine(browseSaveForm.SelectedPath, sFileNameWithoutExtension + ".nav");
                    }

                    ExportWaypointsToFile(sFilePath);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Imports only the first of the selected files.
        /// </summary>
        private void m_ImportButton_Click(object sender, EventArgs e)
        {
            FileBrowseForm browseForm = new FileBrowseForm();
            browseForm.ExtensionsOfInterest = new List<string>() { "nav" };
            browseForm.ShowCopyPasteButtons = false;
            browseForm.ShowAcceptButton = true;
            string sInitialPath = Ixmebex.Helpers.FolderHelper.GetPublicFolderPath() + @"\Ixmebex\Common\";
            browseForm.InitialPath = sInitialPath;
            if (browseForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string sFilePath = browseForm.SelectedFiles[0];
                ImportWaypointsFromFile(sFilePath);
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            if (ApplyWaypointsEvent != null)
            {
                ApplyWaypointsEvent(m_WpfMiniChart.MiniChartObjects);
            }
        }

        /// <summary>
        /// Closes the hosting window when there is one; when the control is not inside a window
        /// nothing happens.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Commits every input box, rebuilds the ring from the committed values and saves them. In
        /// lat/long mode the grid centre is recomputed from latitude/longitude instead of
        /// validated, because the rebuild and the settings both read the grid fields.
        /// </summary>
        private void m_ApplyChangesToTableButton_Click(object sender, EventArgs ea)
        {
            try
            {
                m_NumberOfWaypointsNumericBox.Validate();
                if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == UnitValue.EastingsNorthings)
                {
                    m_CompoundPositionBox.Validate();
                }
                else
                {
                    SafeUpdateEastingsNorthingsFromLatLong();
                }
                m_DepthNumericBox.Validate();
                m_CommonRotationAngleNumericBox.Validate();
                m_BoresightAngleNumericBox.Validate();

                // Clears the position box's edit flag once its value has been taken.
                m_CompoundPositionBox.UserModified = false;

                UpdateChartAndTableFromControlValues();

                SaveApplicationSettings();
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Keeps the chart's snap option equal to the checkbox state.
        /// </summary>
        private void m_SnapToBoresightCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            m_WpfMiniChart.SnapToBoresightRadius = m_SnapToBoresightCheckBox.IsChecked;
        }

        /// <summary>
        /// Regenerates the whole ring from the input boxes and discards any moved, renamed or
        /// imported waypoints. Waypoints sit at compass bearings measured clockwise from north (X =
        /// r·sin, Y = r·cos), starting at the common rotation angle. Example: 4 waypoints, depth
        /// 100 m, boresight 45° and rotation 30° give r = 100 and bearings 30, 120, 210 and 300;
        /// the first one lies at offset (50, 86.6) from the centre. With zero waypoints the
        /// increment is infinite but the loop never runs, so the views stay empty.
        /// </summary>
        private void UpdateChartAndTableFromControlValues()
        {
            try
            {
                // All three views are cleared together so their UIDs start again at 1 and stay
                // aligned.
                m_WpfMiniChart.Clear();
                m_WpfArrayPlannerTable.Clear();
                m_WpfArrayPlannerLatLongTable.Clear();

                m_WpfMiniChart.GlobalOffsetMetres = this.GlobalOffsetMetres;

                double dRotationIncrement = 360.0 / ((double)m_NumberOfWaypointsNumericBox.Value);
                // Radius on the seabed = depth × tan(boresight angle); the angle is converted from
                // degrees to radians first.
                m_WpfMiniChart.BoresightRadiusMetres = Depth * Math.Tan(m_BoresightAngleNumericBox.Value * Math.PI / 180);               

                for (int nWaypoint = 0; nWaypoint < (int)m_NumberOfWaypointsNumericBox.Value; nWaypoint++)
                {
                    double dAngle = m_CommonRotationAngleNumericBox.Value + (dRotationIncrement * nWaypoint);
                    double dX = m_WpfMiniChart.BoresightRadiusMetres * Math.Sin(dAngle * Math.PI / 180);
                    double dY = m_WpfMiniChart.BoresightRadiusMetres * Math.Cos(dAngle * Math.PI / 180);

                    // UIDs are 1-based and are the key that links a chart waypoint to its rows in
                    // both tables.
                    long nUID = nWaypoint + 1;
                    string sName = "WP " + nUID.ToString();
                    m_WpfMiniChart.AddWaypoint(nUID, sName, new Point(dX, dY));

                    // In lat/long mode the grid centre is refreshed from lat/long so the table
                    // rows are centred where the user placed the centre.
                    if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.EastingsNorthings)
                    {
                        SafeUpdateEastingsNorthingsFromLatLong();
                    }
                    double dTableEastings = m_CompoundPositionBox.Eastings;
                    double dTableNorthings = m_CompoundPositionBox.Northings;
                    // The grid table holds absolute coordinates: the centre plus the chart offset.
                    m_WpfArrayPlannerTable.AddWaypoint(nUID, sName, dTableEastings + dX, dTableNorthings + dY);

                    // The lat/long table is filled only in a world frame, so outside one it stays
                    // empty.
                    if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
                    {
                        double dLatitude = 0;
                        double dLongitude = 0;
                        m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(dTableNorthings + dY, dTableEastings + dX, out dLatitude, out dLongitude);
                        m_WpfArrayPlannerLatLongTable.AddWaypoint(nUID, sName, dLatitude, dLongitude);
                    }
                }

                m_WpfMiniChart.ZoomToFit();
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same rebuild as UpdateChartAndTableFromControlValues, but it keeps the imported
        /// positions as they are instead of spacing them on a circle. Offsets must already be
        /// relative to globalOffsetMetres. The average radius is used only as the chart's boresight
        /// radius. UIDs are reassigned here by list order, so they run 1..n whatever the imported
        /// objects carried.
        /// </summary>
        private void UpdateChartAndTableFromImportedWaypointList(List<MiniChartObject> importedWaypointList, Point globalOffsetMetres, double dAverageRadiusMetres)
        {
            try
            {
                m_WpfMiniChart.Clear();
                m_WpfArrayPlannerTable.Clear();
                m_WpfArrayPlannerLatLongTable.Clear();

                m_WpfMiniChart.GlobalOffsetMetres = globalOffsetMetres;

                m_WpfMiniChart.BoresightRadiusMetres = dAverageRadiusMetres;

                for (int nWaypoint = 0; nWaypoint < importedWaypointList.Count; nWaypoint++)
                {
                    MiniChartObject importedWaypoint = importedWaypointList[nWaypoint];

                    long nUID = nWaypoint + 1;
                    string sName = importedWaypoint.Name;
                    m_WpfMiniChart.AddWaypoint(nUID, sName, importedWaypoint.LocationRelToGlobalOffsetMetres);

                    if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.EastingsNorthings)
                    {
                        SafeUpdateEastingsNorthingsFromLatLong();
                    }
                    double dTableEastings = m_CompoundPositionBox.Eastings;
                    double dTableNorthings = m_CompoundPositionBox.Northings;
                    double dX = importedWaypoint.LocationRelToGlobalOffsetMetres.X;
                    double dY = importedWaypoint.LocationRelToGlobalOffsetMetres.Y;
                    m_WpfArrayPlannerTable.AddWaypoint(nUID, sName, dTableEastings + dX, dTableNorthings + dY);

                    if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
                    {
                        double dLatitude = 0;
                        double dLongitude = 0;
                        m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(dTableNorthings + dY, dTableEastings + dX, out dLatitude, out dLongitude);
                        m_WpfArrayPlannerLatLongTable.AddWaypoint(nUID, sName, dLatitude, dLongitude);
                    }
                }

                m_WpfMiniChart.ZoomToFit();
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Chart drag handler: the new offset plus the centre gives absolute grid coordinates,
        /// which are written into that UID's cells and redisplayed. In a world frame the lat/long
        /// cells are recomputed as well. Example: centre (500000, 6000000) and offset (20, -5) give
        /// E 500020, N 5999995.
        /// </summary>
        void m_WpfMiniChart_WaypointMovedEvent(long nUID, Point locationRelToGlobalOffsetMetres)
        {
            try
            {
                DataCellState cellEastings = m_WpfArrayPlannerTable.GetCell(nUID, "Eastings");
                DataCellState cellNorthings = m_WpfArrayPlannerTable.GetCell(nUID, "Northings");

                DataCellState cellLatitude = m_WpfArrayPlannerLatLongTable.GetCell(nUID, "Latitude");
                DataCellState cellLongitude = m_WpfArrayPlannerLatLongTable.GetCell(nUID, "Longitude");

                if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.EastingsNorthings)
                {
                    SafeUpdateEastingsNorthingsFromLatLong();
                }

                double dEastings = locationRelToGlobalOffsetMetres.X + m_CompoundPositionBox.Eastings;
                double dNorthings = locationRelToGlobalOffsetMetres.Y + m_CompoundPositionBox.Northings;

                cellEastings.DataCellData.Data = dEastings;
                cellNorthings.DataCellData.Data = dNorthings;
                cellEastings.Update();
                cellNorthings.Update();

                if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
                {
                    double dLatitude = 0;
                    double dLongitude = 0;
                    m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(dNorthings, dEastings, out dLatitude, out dLongitude);

                    cellLatitude.DataCellData.Data = dLatitude;
                    cellLongitude.DataCellData.Data = dLongitude;
                    cellLatitude.Update();
                    cellLongitude.Update();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only the name column affects the chart; other text columns are ignored.
        /// </summary>
        void m_WpfArrayPlannerTable_TextFieldChangedEvent(long nUID, string sColumnID, string sValue)
        {
            try
            {
                if (sColumnID == "Name")
                {
                    m_WpfMiniChart.SetWaypointName(nUID, sValue);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Changes only the axis of the edited column and keeps the other axis from the chart's
        /// current offset. Example: centre easting 500000 and a new table easting of 500050 give an
        /// offset X of 50. For any other column the chart location is set back to its unchanged
        /// value.
        /// </summary>
        void m_WpfArrayPlannerTable_NumericFieldChangedEvent(long nUID, string sColumnID, double dValue)
        {
            try
            {
                Point locationRelToGlobalOffsetMetres = m_WpfMiniChart.GetWaypointLocationRelToGlobalOffset(nUID);
                if (sColumnID == "Eastings")
                {
                    double dEastingsOffset = this.GlobalOffsetMetres.X;
                    locationRelToGlobalOffsetMetres.X = dValue - dEastingsOffset;
                }
                else if (sColumnID == "Northings")
                {
                    double dNorthingsOffset = this.GlobalOffsetMetres.Y;
                    locationRelToGlobalOffsetMetres.Y = dValue - dNorthingsOffset;
                }
                m_WpfMiniChart.SetWaypointLocationRelToGlobalOffset(nUID, locationRelToGlobalOffsetMetres);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Renames in the lat/long table reach the chart the same way as renames in the grid table.
        /// </summary>
        void m_WpfArrayPlannerLatLongTable_TextFieldChangedEvent(long nUID, string sColumnID, string sValue)
        {
            try
            {
                if (sColumnID == "Name")
                {
                    m_WpfMiniChart.SetWaypointName(nUID, sValue);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads both latitude and longitude from the row's cells rather than using only the edited
        /// value, converts them to grid, then subtracts the grid centre (itself refreshed from the
        /// centre's lat/long) to get the chart offset. The grid table is not rewritten here. If the
        /// conversion fails, the chart waypoint stays where it was.
        /// </summary>
        void m_WpfArrayPlannerLatLongTable_DegreesMinutesSecondsFieldChangedEvent(long nUID, string sColumnID, double dValue)
        {
            try
            {
                if (m_TextCurrentlySubscribedToFrameOfReference is WorldReferenceFrameUID)
                {
                    Point locationRelToGlobalOffsetMetres = m_WpfMiniChart.GetWaypointLocationRelToGlobalOffset(nUID);

                    DataCellState cellLongitude = m_WpfArrayPlannerLatLongTable.GetCell(nUID, "Longitude");
                    DataCellState cellLatitude = m_WpfArrayPlannerLatLongTable.GetCell(nUID, "Latitude");
                    double dLongitude = (double)cellLongitude.DataCellData.Data;
                    double dLatitude = (double)cellLatitude.DataCellData.Data;

                    double dEastings = 0;
                    double dNorthings = 0;
                    bool bConverted = m_GeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(dLatitude, dLongitude, out dNorthings, out dEastings);

                    if(bConverted)
                    {
                        SafeUpdateEastingsNorthingsFromLatLong();

                        double dNorthingsOffset = m_CompoundPositionBox.Northings;
                        double dEastingsOffset = m_CompoundPositionBox.Eastings;
                        locationRelToGlobalOffsetMetres.Y = dNorthings - dNorthingsOffset;
                        locationRelToGlobalOffsetMetres.X = dEastings - dEastingsOffset;

                        m_WpfMiniChart.SetWaypointLocationRelToGlobalOffset(nUID, locationRelToGlobalOffsetMetres);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Restores the units and planner inputs from settings. Each value is parsed in its own
        /// try, so a missing or bad entry is only logged and leaves that box at its previous value
        /// while the rest still load. Lat/long are derived from the restored grid centre before the
        /// ring is rebuilt. If settings cannot be opened, nothing is restored or drawn.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs ea)
        {
            DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            DisplayUnits_ChangedEvent(UnitType.World, UnitValue.LatLong);

            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            if (settings != null)
            {
                try
                {
                    DisplayUnits.CurrentDistanceUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settings.GetSettingsData("Job", "DistanceUnits"));
                    DisplayUnits.CurrentSpeedUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settings.GetSettingsData("Job", "SpeedUnits"));
                    DisplayUnits.CurrentTemperatureUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settings.GetSettingsData("Job", "TemperatureUnits"));
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }

                try
                {
                    m_NumberOfWaypointsNumericBox.Value = int.Parse(settings.GetSettingsData("ArrayPlanning", "NumberOfWaypoints"));
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
                try
                {
                    // Parsed with the invariant culture; these keys are written by
                    // SaveApplicationSettings and the GlobalOffsetMetres setter.
                    m_CompoundPositionBox.Eastings = double.Parse(settings.GetSettingsData("ArrayPlanning", "CentreEastingMetres"), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
                try
                {
                    m_CompoundPositionBox.Northings = double.Parse(settings.GetSettingsData("ArrayPlanning", "CentreNorthingMetres"), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }

                SafeUpdateLatLongFromEastingsNorthings();

                try
                {
                    m_DepthNumericBox.Value = double.Parse(settings.GetSettingsData("ArrayPlanning", "WaterDepthMetres"), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
                try
                {
                    m_BoresightAngleNumericBox.Value = double.Parse(settings.GetSettingsData("ArrayPlanning", "BoresightAngleDegrees"), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
                try
                {
                    m_CommonRotationAngleNumericBox.Value = double.Parse(settings.GetSettingsData("ArrayPlanning", "CommonRotationAngleDegrees"), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }

                UpdateChartAndTableFromControlValues();
            }
        }

        /// <summary>
        /// Persists the current inputs under the keys that UserControl_Loaded reads. The grid
        /// centre is refreshed from lat/long first in lat/long mode, because only the grid centre
        /// is stored.
        /// </summary>
        private void SaveApplicationSettings()
        {
            if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.EastingsNorthings)
            {
                SafeUpdateEastingsNorthingsFromLatLong();
            }

            double dEastingsMetres = m_CompoundPositionBox.Eastings;
            double dNorthingsMetres = m_CompoundPositionBox.Northings;
            double dDepthMetres = m_DepthNumericBox.Value;

            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            settings.SaveSettingsData("ArrayPlanning", "NumberOfWaypoints", m_NumberOfWaypointsNumericBox.Value.ToString(CultureInfo.InvariantCulture));
            settings.SaveSettingsData("ArrayPlanning", "CentreEastingMetres", dEastingsMetres.ToString("F2", CultureInfo.InvariantCulture));
            settings.SaveSettingsData("ArrayPlanning", "CentreNorthingMetres", dNorthingsMetres.ToString("F2", CultureInfo.InvariantCulture));
            settings.SaveSettingsData("ArrayPlanning", "WaterDepthMetres", dDepthMetres.ToString("F2", CultureInfo.InvariantCulture));
            settings.SaveSettingsData("ArrayPlanning", "BoresightAngleDegrees", m_BoresightAngleNumericBox.Value.ToString(CultureInfo.InvariantCulture));
            settings.SaveSettingsData("ArrayPlanning", "CommonRotationAngleDegrees", m_CommonRotationAngleNumericBox.Value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads a comma-separated navigation file and keeps the rows whose second field is
        /// WAYPOINT and that have at least five fields, taking x, y and z as absolute easting,
        /// northing and height. Files with more than 10 entries are refused with a message before
        /// any parsing. The centroid becomes the new centre, the offsets are made relative to it,
        /// the input boxes are set from the derived metrics, and the views are rebuilt from the
        /// imported points rather than a generated ring.
        /// </summary>
        private void ImportWaypointsFromFile(string sImportFilePath)
        {
            try
            {
                List<string> listStrings = CSVSupport.ReadFile(sImportFilePath, true);

                if (listStrings.Count > 10)
                {
                    WpfMessage.ShowDialog("The Array Planner import facility is restricted to only accept up to 10 waypoints.\r\n\r\nThis file contains " + listStrings.Count.ToString() + " entries.", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
                    return;
                }

                List<MiniChartObject> importedWaypointList = new List<MiniChartObject>();

                long nMiniChartUID = 1;

                //  name,type,x,y,z,frame,easting,southing,latitude,longitude,height,dateModified,timeModified,legName,colour
                //  WP12,WAYPOINT,59.5,64.5,-35.0,,,,,,,,,,
                foreach (string sLine in listStrings)
                {
                    // Rows with fewer than five fields, or of any other type, are skipped without
                    // a message.
                    List<string> listData = CSVSupport.DelimitedStringsToList(sLine, ",");

                    if (listData.Count >= 5)
                    {
                        string sName = listData[0];
                        string sLineType = listData[1];

                        string sX = listData[2];
                        string sY = listData[3];
                        string sZ = listData[4];

                        if (sLineType == "WAYPOINT")
                        {
                            double dX = 0;
                            double dY = 0;
                            double dZ = 0;
                            try
                            {
                                dX = double.Parse(sX, CultureInfo.InvariantCulture);
                                dY = double.Parse(sY, CultureInfo.InvariantCulture);
                                // Heights in the file are negative below the surface, so the sign
                                // is flipped to give a positive depth; for example -35.0 becomes
                                // 35.
                                dZ = -double.Parse(sZ, CultureInfo.InvariantCulture);

                                importedWaypointList.Add(new MiniChartObject(m_WpfMiniChart.MiniChartElement, nMiniChartUID, sName, new Point(dX, dY), dZ));
                            }
                            catch (Exception ex)
                            {
                                // A row with a number that cannot be parsed is logged and left
                                // out; the rest of the file still imports.
                                Ixmebex.Helpers.WindowsEvent.Log(ex);
                            }
                        }
                    }
                }

                Point globalOffsetMetres = new Point();
                double dAverageRadiusMetres;
                double dAverageDepthMetres;
                double dAverageBoresightAngleDegrees;
                bool bCalculatedOK = CalculateWaypointMetrics(importedWaypointList, out globalOffsetMetres, out dAverageRadiusMetres, out dAverageDepthMetres, out dAverageBoresightAngleDegrees);

                if (bCalculatedOK)
                {
                    // Up to here the offsets hold absolute grid values; subtracting the centroid
                    // turns them into offsets from the new centre.
                    foreach (MiniChartObject importedWaypoint in importedWaypointList)
                    {
                        importedWaypoint.LocationRelToGlobalOffsetMetres = new Point(importedWaypoint.LocationRelToGlobalOffsetMetres.X - globalOffsetMetres.X, importedWaypoint.LocationRelToGlobalOffsetMetres.Y - globalOffsetMetres.Y);
                    }

                    m_NumberOfWaypointsNumericBox.Value = (double)importedWaypointList.Count;
                    m_CompoundPositionBox.Eastings = globalOffsetMetres.X;
                    m_CompoundPositionBox.Northings = globalOffsetMetres.Y;

                    SafeUpdateLatLongFromEastingsNorthings();

                    m_DepthNumericBox.Value = dAverageDepthMetres;
                    m_BoresightAngleNumericBox.Value = dAverageBoresightAngleDegrees;
                    // Rotation is reset to zero because imported points carry no common rotation.
                    m_CommonRotationAngleNumericBox.Value = 0;

                    UpdateChartAndTableFromImportedWaypointList(importedWaypointList, globalOffsetMetres, dAverageRadiusMetres);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes one row per chart waypoint: absolute easting and northing (offset plus centre)
        /// and the negated depth-box value, all to one decimal place. Every waypoint gets the same
        /// depth. Example: offset (0, 100), centre (500000, 6000000) and depth 35 give "WP
        /// 1,WAYPOINT,500000.0,6000100.0,-35.0,,,,,,,,,". An existing file is overwritten only
        /// after the user confirms.
        /// </summary>
        private void ExportWaypointsToFile(string sExportFilePath)
        {
            try
            {
                if (File.Exists(sExportFilePath))
                {
                    if (!WpfMessage.ShowDialog("File already exists.\r\n\r\nOverwrite?", WpfMessageBoxStyle.YesNo, Window.GetWindow(this), true))
                    {
                        return;
                    }
                }

                using (FileStream oWriteStream = new FileStream(sExportFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    if (oWriteStream != null)
                    {
                        using (StreamWriter swWriteStream = new StreamWriter(oWriteStream))
                        {
                            if (swWriteStream != null)
                            {
                                try
                                {
                                    // Two comment header lines are written before the waypoint
                                    // rows.
                                    swWriteStream.WriteLine("// Marksman/Ranger2/Fusion Navigation File");
                                    swWriteStream.WriteLine("// ");

                                    // The grid centre is refreshed in lat/long mode because the
                                    // absolute coordinates are built from it.
                                    if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.EastingsNorthings)
                                    {
                                        SafeUpdateEastingsNorthingsFromLatLong();
                                    }

                                    foreach (MiniChartObject localWaypoint in m_WpfMiniChart.MiniChartObjects)
                                    {
                                        double dEastingsMetres = localWaypoint.LocationRelToGlobalOffsetMetres.X + m_CompoundPositionBox.Eastings;
                                        double dNorthingsMetres = localWaypoint.LocationRelToGlobalOffsetMetres.Y + m_CompoundPositionBox.Northings;
                                        double dDepthMetres = -m_DepthNumericBox.Value;

                                        string sWaypointLine = localWaypoint.Name + ",WAYPOINT," + dEastingsMetres.ToString("F1") + "," + dNorthingsMetres.ToString("F1") + "," + dDepthMetres.ToString("F1") + ",,,,,,,,,";

                                        swWriteStream.WriteLine(sWaypointLine);
                                        swWriteStream.Flush();
                                    }
                                }
                                catch (Exception exceptionStack)
                                {
                                    Ixmebex.Helpers.WindowsEvent.Log(exceptionStack);
                                }
                                finally
                                {
                                    swWriteStream.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Takes waypoints holding absolute grid positions and returns their centroid, their mean
        /// distance from it, their mean absolute depth, and the boresight angle atan2(radius,
        /// depth) in degrees. Example: (0,100), (100,0), (0,-100) and (-100,0) at depth 100 give
        /// centre (0,0), radius 100 and angle 45°. An angle over 60° is returned as NaN. A mean
        /// depth of 10 m or less makes both depth and angle NaN. Returns false, with NaN metrics,
        /// for an empty list or an exception.
        /// </summary>
        private bool CalculateWaypointMetrics(List<MiniChartObject> waypointList, out Point globalOffsetMetres, out double dAverageRadiusMetres, out double dAverageDepthMetres, out double dAverageBoresightAngleDegrees)
        {
            bool bResult = false;

            globalOffsetMetres = new Point(0, 0);
            dAverageRadiusMetres = double.NaN;
            dAverageDepthMetres = double.NaN;
            dAverageBoresightAngleDegrees = double.NaN;

            if (waypointList.Count == 0)
            {
                return bResult;
            }

            try
            {
                double dXSum = 0;
                double dYSum = 0;
                double dDepthMetresSum = 0;
                double dAverageRadius;
                foreach (MiniChartObject importedWaypoint in waypointList)
                {
                    dXSum += importedWaypoint.LocationRelToGlobalOffsetMetres.X;
                    dYSum += importedWaypoint.LocationRelToGlobalOffsetMetres.Y;
                    dDepthMetresSum += Math.Abs(importedWaypoint.DepthMetres);
                }

                globalOffsetMetres.X = dXSum / waypointList.Count; ;
                globalOffsetMetres.Y = dYSum / waypointList.Count;
                dAverageDepthMetres = dDepthMetresSum / waypointList.Count;

                dAverageRadius = 0;
                foreach (MiniChartObject importedWaypoint in waypointList)
                {
                    double dX = importedWaypoint.LocationRelToGlobalOffsetMetres.X - globalOffsetMetres.X;
                    double dY = importedWaypoint.LocationRelToGlobalOffsetMetres.Y - globalOffsetMetres.Y;
                    double dDistanceFromAverageCentre = Math.Sqrt(dX * dX + dY * dY);
                    dAverageRadius += dDistanceFromAverageCentre;
                }
                dAverageRadiusMetres = dAverageRadius / waypointList.Count;

                // The depth test uses a limit of 10 m; at or below it depth and angle are reported
                // as NaN instead of being computed.
                if(Math.Abs(dAverageDepthMetres) > 10)
                {
                    dAverageBoresightAngleDegrees = 180 * Math.Atan2(dAverageRadiusMetres, dAverageDepthMetres) / Math.PI;

                    if (dAverageBoresightAngleDegrees > 60)
                    {
                        dAverageBoresightAngleDegrees = double.NaN;
                    }
                }
                else
                {
                    dAverageDepthMetres = double.NaN;
                    dAverageBoresightAngleDegrees = double.NaN;
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Reads the current display settings, not its arguments. Depth is labelled in feet or
        /// metres to match the distance units. Only one coordinate table is shown at a time, chosen
        /// by the world position format; both share one grid cell, so the other is hidden.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            if (DisplayUnits.CurrentDistanceUnits == UnitValue.Feet)
            {
                m_DepthGroupBox.Header = "Depth (ft)";
            }
            else
            {
                m_DepthGroupBox.Header = "Depth (m)";
            }

            if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == UnitValue.EastingsNorthings)
            {
                m_WpfArrayPlannerTable.Visibility = Visibility.Visible;
                m_WpfArrayPlannerLatLongTable.Visibility = Visibility.Hidden;
            }
            else
            {
                m_WpfArrayPlannerTable.Visibility = Visibility.Hidden;
                m_WpfArrayPlannerLatLongTable.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
