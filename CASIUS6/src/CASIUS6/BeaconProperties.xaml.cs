/*
 * Edits one Casius2XMLFileBeacon record: its name, latitude and longitude, depth and two error
 * values. The position is also shown as WGS84 grid eastings and northings plus a zone. The
 * constructor fills the controls, deriving the grid position from latitude and longitude, then
 * subscribes every control to one handler that enables Apply. Apply validates the controls and
 * writes the values back into the shared record. Depending on which position controls were edited,
 * it recomputes one position form from the other. It then clears every UserModified flag, renames
 * the tree node and disables itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex;
using Ixmebex.Casius;
using Ixmebex.WpfControls;
using Ixmebex.Helpers;
using GeodesyLib;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for BeaconProperties.xaml
    /// </summary>
    public partial class BeaconProperties : UserControl, IAdvancedModeUserControl
    {
        private readonly Casius2XMLFileBeacon m_Beacon;
        private readonly CheckableTreeViewItem m_treeItem;
        /// <summary>
        /// Zone used for grid conversions. It is loaded from the record, and on Apply it is
        /// replaced by a computed zone after a latitude/longitude edit or by the zone text box
        /// after a grid edit. It is then written back to the record.
        /// </summary>
        string m_sUtmZone;

        public BeaconProperties()
        {
            InitializeComponent();
        }

        public BeaconProperties(Casius2XMLFileBeacon beacon, CheckableTreeViewItem treeItem)
        {
            try
            {
                m_Beacon = beacon;
                m_treeItem = treeItem;
                DataContext = beacon;

                InitializeComponent();

                m_Name.Text = beacon.Name;
                m_Latitude.DecimalDegrees = beacon.Latitude;
                m_Longitude.DecimalDegrees = beacon.Longitude;
                m_sUtmZone = beacon.UtmZone;

                //Calculate the Eastings and Northings
                double northings, eastings;
                // When the record has no zone, one is derived from latitude and longitude for
                // display and conversion only; m_sUtmZone keeps the record's empty value here.
                string sUTMZone = beacon.UtmZone;
                if (string.IsNullOrEmpty(m_sUtmZone))
                    sUTMZone = GeodesyLib.GeodesyLib.GetUTMZone(beacon.Latitude, beacon.Longitude);

                // The out parameters come northings first, then eastings, the reverse of the order
                // they are assigned to the compound control below.
                GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, beacon.Latitude, beacon.Longitude, out northings, out eastings, sUTMZone);
                m_EastingsNorthings.Eastings = eastings;
                m_EastingsNorthings.Northings = northings;
                m_UtmZoneTextBox.Text = sUTMZone;

                m_Depth.Value = beacon.Depth;
                m_PositionError.Value = beacon.PositionError;
                m_DepthError.Value = beacon.DepthError;

                // Wire up events
                m_Name.UnitAwareControlChangeEvent      += UnitAwareControlChangeEvent;
                m_Latitude.UnitAwareControlChangeEvent  += UnitAwareControlChangeEvent;
                m_Longitude.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_Depth.UnitAwareControlChangeEvent     += UnitAwareControlChangeEvent;
                m_PositionError.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_DepthError.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                m_EastingsNorthings.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
                
                // Disable the apply button until some information on this page is changed
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void UnitAwareControlChangeEvent(object sender, Ixmebex.WpfControls.WpfUnitAwareControlChangeEventArgs args)
        {
            m_ApplyButton.IsEnabled = true;
        }

        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_Name.Validate();
                m_Latitude.Validate();
                m_Longitude.Validate();
                m_Depth.Validate();
                m_PositionError.Validate();
                m_DepthError.Validate();
                m_EastingsNorthings.Validate();

                var beacon = m_Beacon;
                beacon.Name = m_Name.Text;
                beacon.Latitude = m_Latitude.DecimalDegrees;
                beacon.Longitude = m_Longitude.DecimalDegrees;

                // Latitude/longitude edits take precedence. If the user changed latitude and also
                // typed new eastings, this branch runs, the zone is recomputed from the new
                // latitude and longitude, and the typed grid values are overwritten rather than
                // used.
                if (m_Latitude.UserModified || m_Longitude.UserModified)
                {
                    m_sUtmZone = GeodesyLib.GeodesyLib.GetUTMZone(beacon.Latitude, beacon.Longitude);

                    //Calculate the Eastings and Northings
                    double northings, eastings;
                    GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, beacon.Latitude, beacon.Longitude, out northings, out eastings, m_sUtmZone);
                    m_EastingsNorthings.Eastings = eastings;
                    m_EastingsNorthings.Northings = northings;
                    m_UtmZoneTextBox.Text = m_sUtmZone;
                }
                else if(m_EastingsNorthings.UserModified)
                {
                    // The zone text box is read as typed, so a grid edit is converted in whatever
                    // zone the user entered. The resulting latitude and longitude update both the
                    // record and the controls.
                    m_sUtmZone = m_UtmZoneTextBox.Text;
                    double lat = double.NaN, lon = double.NaN;
                    GeodesyLib.GeodesyLib.ConvertUTMtoLL(Ellipsoids.WGS84, m_EastingsNorthings.Northings, m_EastingsNorthings.Eastings, m_sUtmZone, ref lat, ref lon);
                    beacon.Latitude = lat;
                    beacon.Longitude = lon;
                    m_Latitude.DecimalDegrees = lat;
                    m_Longitude.DecimalDegrees = lon;
                }
                
                // With neither position form edited, latitude and longitude were rewritten above
                // with unchanged control values, and the zone is set from m_sUtmZone as loaded.
                beacon.UtmZone = m_sUtmZone;
                beacon.Depth = m_Depth.Value;
                beacon.PositionError = m_PositionError.Value;
                beacon.DepthError = m_DepthError.Value;

                // Clearing the flags makes the next Apply choose its conversion branch only from
                // edits made after this one.
                m_Name.UserModified = false;
                m_Latitude.UserModified = false;
                m_Longitude.UserModified = false;
                m_Depth.UserModified = false;
                m_PositionError.UserModified = false;
                m_DepthError.UserModified = false;
                m_EastingsNorthings.UserModified = false;

                m_treeItem.Text = m_Name.Text;
                m_ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                // A throw from any Validate call skips every write, so the record keeps its
                // earlier values and Apply stays enabled.
                WindowsEvent.Log(ex);
            }
        }

        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
        }
    }
}
