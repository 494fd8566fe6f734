/*
 * Wraps a MiniChartElement in a user control and passes chart settings, object edits by UID, and
 * selection changes through to it, redrawing after each selection change. The constructor links
 * the element back to this control, zooms to fit on every resize, relays the element's
 * object-moved notifications as WaypointMovedEvent, and redraws when the shared display units
 * change. The unit subscription is removed again on Unloaded.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Ixmebex.Helpers;
using Ixmebex.UIControls;


namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfMiniChart.xaml
    /// </summary>
    public partial class WpfMiniChart : UserControl
    {
        public delegate void WaypointMovedDelegate(long uid, Point locationRelToGlobalOffsetMetres);
        public event WaypointMovedDelegate WaypointMovedEvent;

        public bool ZoomToFitIncludesBackground { get; set; }

        public WpfMiniChart()
        {
            InitializeComponent();
            // Zoom to fit includes the background unless a caller turns this off.
            ZoomToFitIncludesBackground = true;
            try
            {
                // The back-reference is set before Clear and before any handler is attached.
                m_MiniChartElement.WpfMiniChart = this;

                SizeChanged += new SizeChangedEventHandler(SizeChangedHandler);

                m_MiniChartElement.Clear();

                m_MiniChartElement.ObjectMovedEvent += m_MiniChartElement_WaypointMovedEvent;

                // Common distance units across applications.
                DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);

                Loaded += new RoutedEventHandler(WpfMiniChart_Loaded);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Restores the unit subscription when the control is loaded again; removing first keeps
        // it to a single subscription.
        private void WpfMiniChart_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }

        // Common distance units across applications.
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method and instance equals the one added, so this
            // removes the subscription and the static event's hold on this control.
            DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }

        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            m_MiniChartElement.UpdateVisuals();
        }

        /// <summary>
        /// Clears every object's flag, then redraws all visuals once.
        /// </summary>
        public void ClearAllSelected()
        {
            foreach (MiniChartObject _obj in m_MiniChartElement.MiniChartObjects)
            {
                _obj.IsSelected = false;
            }

            m_MiniChartElement.UpdateVisuals();
        }

        /// <summary>
        /// Only the first object with the UID changes; if none matches, the call still redraws and
        /// nothing else happens.
        /// </summary>
        public void SetSelectionState(long uid, bool bSelected)
        {
            //Lookup UID and look at its selection state. Take actions accordingly.
            foreach (MiniChartObject _obj in m_MiniChartElement.MiniChartObjects)
            {
                if (_obj.UID == uid)
                {
                    _obj.IsSelected = bSelected;
                    break;
                }
            }

            m_MiniChartElement.UpdateVisuals();
        }

        public void SetSelectionState(string name, bool bSelected)
        {
            foreach (MiniChartObject _obj in m_MiniChartElement.MiniChartObjects)
            {
                // String == is ordinal and case-sensitive, and only the first matching name
                // changes.
                if (_obj.Name == name)
                {
                    _obj.IsSelected = bSelected;
                    break;
                }
            }

            m_MiniChartElement.UpdateVisuals();
        }

        public MiniChartElement MiniChartElement
        {
            get { return m_MiniChartElement; }
        }

        public Point GlobalOffsetMetres
        {
            get { return m_MiniChartElement.GlobalOffsetMetres; }
            set { m_MiniChartElement.GlobalOffsetMetres = value; }
        }

        public double BoresightRadiusMetres
        {
            get { return m_MiniChartElement.BoresightRadiusMetres; }
            set { m_MiniChartElement.BoresightRadiusMetres = value; }
        }

        public bool ShowDimensions
        {
            get { return m_MiniChartElement.ShowDimensions; }
            set { m_MiniChartElement.ShowDimensions = value; }
        }

        public bool SnapToBoresightRadius
        {
            get { return m_MiniChartElement.SnapToBoresightRadius; }
            set { m_MiniChartElement.SnapToBoresightRadius = value; }
        }

        public List<MiniChartObject> MiniChartObjects
        {
            get { return m_MiniChartElement.MiniChartObjects; }
        }

        public void Clear()
        {
            m_MiniChartElement.Clear();
        }

        // position is relative to the global point
        public void AddWaypoint(long uid, string name, Point locationRelToGlobalOffset)
        {
            m_MiniChartElement.AddWaypoint(uid, name, locationRelToGlobalOffset);
        }

        public void AddMobileBeacon(long uid, string name, Point locationRelToGlobalOffset)
        {
            m_MiniChartElement.AddMobileBeacon(uid, name, locationRelToGlobalOffset);
        }

        // position is relative to the global point
        public void SetWaypointLocationRelToGlobalOffset(long uid, Point locationRelToGlobalOffset)
        {
            m_MiniChartElement.SetObjectLocationRelToGlobalOffset(uid, locationRelToGlobalOffset);
        }

        // position is relative to the global point
        public Point GetWaypointLocationRelToGlobalOffset(long uid)
        {
            Point _locationRelToGlobalOffset = m_MiniChartElement.GetObjectLocationRelToGlobalOffset(uid);
            return _locationRelToGlobalOffset;
        }

        public void SetWaypointName(long uid, string text)
        {
            m_MiniChartElement.SetObjectName(uid, text);
        }

        public string GetWaypointName(long uid)
        {
            return m_MiniChartElement.GetObjectName(uid);
        }

        /// <summary>
        /// Exceptions from the zoom are logged so that a resize cannot throw.
        /// </summary>
        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Optional background inclusion.
                m_MiniChartElement.ZoomToFit(ZoomToFitIncludesBackground);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Forwards the UID and the relative location unchanged; the null check skips the call when
        /// nothing has subscribed.
        /// </summary>
        private void m_MiniChartElement_WaypointMovedEvent(long uid, Point locationRelToGlobalOffsetMetres)
        {
            if (WaypointMovedEvent != null)
            {
                WaypointMovedEvent(uid, locationRelToGlobalOffsetMetres);
            }
        }

        /// <summary>
        /// Unlike the resize path, exceptions here reach the caller.
        /// </summary>
        public void ZoomToFit()
        {
            // Optional background inclusion.
            m_MiniChartElement.ZoomToFit(ZoomToFitIncludesBackground);
        }
    }
}
