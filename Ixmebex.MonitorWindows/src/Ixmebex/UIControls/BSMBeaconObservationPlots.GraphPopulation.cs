/*
 * Builds and feeds the per-beacon time plots for the riser view. PopulateGraphs clears and
 * rebuilds every viewport's channels from the depth-ordered riser beacons. Each beacon gets one
 * channel per plot, named by its UID string and drawn in its key colour. It then rebuilds the
 * matching legend, raises DataLoaded with false and starts a background thread to load past
 * readings. Live temperature and sound-speed readings are added to those channels by UID lookup,
 * so a reading for a beacon with no channel is dropped. UpdateUI redraws and rescales all
 * viewports and, once initialised, raises DataLoaded with true; failures throughout are logged,
 * not thrown.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIControls
{
  public partial class BSMBeaconObservationPlots : BaseUserControl
  {
    /// <summary>
    /// Adds one temperature reading for a beacon, stamped with the approximate common time at the
    /// moment of the call, and scrolls the temperature plot only if that plot is selected.
    /// </summary>
    private void UpdateTemperature(ReferenceFrameUID uid, double temperature)
    {
      try
      {
        // The key must be the same UID string the channel was named with in
        // PopulateTemperatureGraph. A null result means the beacon had no channel when the graphs
        // were last populated, so the reading is discarded.
        GraphingChannelWithDateTime graphingChannel = m_ViewPortTemperature.GetChannel(uid.ToString());

        if (graphingChannel == null)
          return;

        // The internal value is converted to the display unit so it lies on the same scale as the
        // axis limits and alarm band set for the channel.
        GraphingChannelItemWithDateTime item = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Celcius, temperature), "");
        graphingChannel.Add(item);

        // Plots that are not selected still gather points but are not rescaled here.
        if (m_bTemperatureGraphSelected)
        {
          if(m_bZoomToFit)
            m_ViewPortTemperature.ZoomToFit(true, m_bZoomToFit);
          else
          {
            // Slides the window so that the current time sits at 97% of the visible span, leaving
            // a small margin on the right. With a 10-minute span, 600000 ms × 0.97 = 582000 ms, so
            // the start becomes now minus 9 min 42 s and the newest point sits 18 s before the
            // right edge.
            m_XScaleTemperature_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - TimeSpan.FromMilliseconds(m_XScaleTemperature_DateTime.SpanUnits.TotalMilliseconds * 0.97);
            // The scale-change handler is called directly, with this control as sender and no
            // event arguments, after StartUnits is moved.
            m_XScaleTemperature_DateTime_ScaleChangedEvent(this, null);
          }
        }
      }
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    /// <summary>
    /// Same flow as UpdateTemperature for sound-speed readings: converts to the display speed unit
    /// and scrolls the sound-speed plot only when it is selected.
    /// </summary>
    private void UpdateSoundSpeed(ReferenceFrameUID uid, double soundspeed)
    {
      try
      {
        GraphingChannelWithDateTime graphingChannel = m_ViewPortSoundSpeed.GetChannel(uid.ToString());

        if (graphingChannel == null)
          return;

        GraphingChannelItemWithDateTime item = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Meters_Per_Seconds, soundspeed), "");
        graphingChannel.Add(item);

        if (m_bSoundSpeedGraphSelected)
        {
          if(m_bZoomToFit)
            m_ViewPortSoundSpeed.ZoomToFit(true, m_bZoomToFit);
          else
          {
            // Same 97% positioning as the temperature plot, applied to the sound-speed time axis.
            m_XScaleSoundSpeed_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - TimeSpan.FromMilliseconds(m_XScaleSoundSpeed_DateTime.SpanUnits.TotalMilliseconds * 0.97);
            m_XScaleSoundSpeed_DateTime_ScaleChangedEvent(this, null);
          }
        }
      }
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    /// <summary>
    /// This must run before live readings arrive, because the update methods only add to channels
    /// that already exist.
    /// </summary>
    private void PopulateGraphs()
    {
      try
      {
        PopulateDepthGraph();
        PopulatePitchRollHeadingGraph();
        PopulateTemperatureGraph();
        PopulateTiltGraph();
        PopulateHeadingGraph();
        PopulateSoundSpeedGraph();
        // The legend is built from the same depth-ordered beacon list as the channels, so swatches
        // and traces share colours and order.
        PopulateLegend();

        // False marks that the channel layout is ready but history is not yet plotted; UpdateUI
        // raises the true case.
        if (DataLoaded != null)
          DataLoaded(this, null, false);

        // Started last, after every viewport has its new channels.
        PopulateGraphHistory();
      }
      catch(Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    private void PopulateGraphHistory()
    {
      try
      {
        // A background thread does not keep the process alive at exit, and the name identifies it
        // in a debugger.
        new System.Threading.Thread(PopulateGraphHistoryThread) { IsBackground = true, Name = "BSMPopulateGraphHistoryThread" }.Start();
      }
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    /// <summary>
    /// Each viewport is redrawn and then passed m_bZoomToFit as the second ZoomToFit argument.
    /// m_ViewPortVector is the one that holds the heading traces.
    /// </summary>
    private void UpdateUI()
    {
      try
      {
        m_ViewPortDepth.Refresh();
        m_ViewPortTilt.Refresh();
        m_ViewPortVector.Refresh();
        m_ViewPortPitch.Refresh();
        m_ViewPortRoll.Refresh();
        m_ViewPortPRHeading.Refresh();
        m_ViewPortTemperature.Refresh();
        m_ViewPortSoundSpeed.Refresh();

        m_ViewPortDepth.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortTilt.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortVector.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortPRHeading.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortPitch.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortRoll.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortTemperature.ZoomToFit(true, m_bZoomToFit);
        m_ViewPortSoundSpeed.ZoomToFit(true, m_bZoomToFit);

        // Before initialisation the viewports are still redrawn, but no DataLoaded event is raised
        // and m_bHistoryPlotted is left unchanged.
        if (m_bInitialised)
        {
          if (DataLoaded != null)
            DataLoaded(this, null, true);

          m_bHistoryPlotted = true;
        }
      }
      catch(Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    /// <summary>
    /// Existing entries are cleared first, so calling this again after the beacon list changes
    /// leaves no stale items.
    /// </summary>
    private void PopulateLegend()
    {
      try
      {
        BSMBeaconDataTable.ClearAndDisposeControls(m_FlowLayoutPanel);

        foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
        {
          BSMLegendItem newItem = new BSMLegendItem();
          newItem.Label.Text = rf.GetName();
          // The control is named after the beacon, while UID ties the entry back to that beacon.
          newItem.Name = rf.GetName();
          newItem.Swatch.BackColor = rf.Data.KeyColor;
          newItem.UID = rf.GetUID();
          m_FlowLayoutPanel.Controls.Add(newItem);
        }
      }
      catch(Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    /// <summary>
    /// RemoveAllChannels runs first, so repeated calls rebuild the tilt traces rather than
    /// duplicating them.
    /// </summary>
    private void PopulateTiltGraph()
    {
      m_ViewPortTilt.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          // If the frame is not a device frame, drf is null and the constructor call below throws.
          // The inner catch logs it and the loop moves on to the next beacon.
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          try
          {
            // The alarm band is the calibrated tilt plus and minus the shared delta angle, upper
            // bound first. A calibrated tilt of 1.0 with a delta of 0.5 gives a band from 1.5 down
            // to 0.5. Tilt shares m_XScaleTiltHeading_DateTime with the heading plot, so scrolling
            // one moves the other; the Y limits passed are -2 and 4.
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Tilt, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, m_bAlarmThresholdsVisible, (float)(drf.GetBeaconSensorMonitoringCalibratedTilt() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle()), (float)(drf.GetBeaconSensorMonitoringCalibratedTilt() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle()), m_XScaleTiltHeading_DateTime, m_YScaleTilt_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
            // Bounds how many points each channel holds.
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortTilt.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    /// <summary>
    /// Heading traces go into m_ViewPortVector with no alarm band (false, 0, 0) and Y limits of 0
    /// and 360, on the time scale shared with tilt.
    /// </summary>
    private void PopulateHeadingGraph()
    {
      m_ViewPortVector.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          try
          {
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Heading, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, false, 0, 0, m_XScaleTiltHeading_DateTime, m_YScaleHeading_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, 360, false, true);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortVector.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    /// <summary>
    /// Follows the tilt pattern with a band of calibrated temperature plus and minus the delta
    /// temperature. The -5 and 30 limits are given in internal units and converted to the display
    /// unit, the same conversion UpdateTemperature applies to readings.
    /// </summary>
    private void PopulateTemperatureGraph()
    {
      m_ViewPortTemperature.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          try
          {
            // Uses the temperature time scale that UpdateTemperature scrolls.
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Temperature, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, m_bAlarmThresholdsVisible, (float)(drf.GetBeaconSensorMonitoringCalibratedTemperature() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature()), (float)(drf.GetBeaconSensorMonitoringCalibratedTemperature() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature()), m_XScaleTemperature_DateTime, m_YScaleTemperature_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Celcius, -5), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Celcius, 30), false, true);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortTemperature.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    /// <summary>
    /// The band is the calibrated sound speed plus and minus the delta sound speed. The limits are
    /// converted to the display speed unit, the same conversion UpdateSoundSpeed applies to
    /// readings.
    /// </summary>
    private void PopulateSoundSpeedGraph()
    {
      m_ViewPortSoundSpeed.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          try
          {
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.SoundSpeed, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, m_bAlarmThresholdsVisible, (float)(drf.GetBeaconSensorMonitoringCalibratedSoundSpeed() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed()), (float)(drf.GetBeaconSensorMonitoringCalibratedSoundSpeed() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed()), m_XScaleSoundSpeed_DateTime, m_YScaleSoundSpeed_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Meters_Per_Seconds, 1300), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Meters_Per_Seconds, 300), false, false);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortSoundSpeed.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    /// <summary>
    /// Each beacon gets three channels, for pitch, roll and heading, in three viewports that share
    /// m_XScalePitchRollHeading_DateTime. None of them has an alarm band.
    /// </summary>
    private void PopulatePitchRollHeadingGraph()
    {
      m_ViewPortPitch.RemoveAllChannels();
      m_ViewPortRoll.RemoveAllChannels();
      m_ViewPortPRHeading.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          // Each channel has its own try, so a failure creating one still lets the other two be
          // added for that beacon.
          try
          {
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Pitch, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime, m_YScalePitch_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortPitch.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }

          try
          {
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Roll, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime, m_YScaleRoll_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortRoll.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }

          try
          {
            // This heading channel uses Y limits of 0 and 359, against 0 and 360 on the standalone
            // heading plot.
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Heading, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime, m_YScalePRHeading_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, 359, false, true);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortPRHeading.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    /// <summary>
    /// The band is the calibrated depth plus and minus the delta depth. The Y limits run from 0 to
    /// the default operating depth, converted from metres to the display length unit.
    /// </summary>
    private void PopulateDepthGraph()
    {
      m_ViewPortDepth.RemoveAllChannels();

      foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
      {
        try
        {
          string name = rf.GetName();
          ReferenceFrameUID UID = rf.GetUID();
          IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;

          try
          {
            GraphingChannelWithDateTime graphingChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Depth, true, true, true, false, true, UID.ToString(), 1, drf.Data.KeyColor, drf.Data.KeyColor, drf.Data.KeyColor, 1.5f, GraphingChannelWithDateTime.Style.Lines, Orientation.Vertical, 2, m_bAlarmThresholdsVisible, (float)(drf.GetBeaconSensorMonitoringCalibratedDepth() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth()), (float)(drf.GetBeaconSensorMonitoringCalibratedDepth() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth()), m_XScaleDepth_DateTime, m_YScaleDepth_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Meters , m_dDefaultOperatingDepthMetres), false, false);
            graphingChannel.RingBufferSize = RINGBUFFERSIZE;
            m_ViewPortDepth.AddChannel(graphingChannel);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e);
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }
  }
}
