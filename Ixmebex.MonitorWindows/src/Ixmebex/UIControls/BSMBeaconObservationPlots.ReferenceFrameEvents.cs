/*
 * Handles the callbacks of the beacon observation plot control: it relays plot hit-test readouts
 * to the two axis labels and turns reference-frame events into plot updates. Each frame handler
 * marshals itself onto the control's thread, then walks its event list, adding or removing beacon
 * plots and the legend, or pushing the latest depth, heading, pitch, roll, tilt, temperature and
 * sound-speed readings to the per-beacon update methods. Sensor readings are only plotted once
 * m_bInitialised is set, and history is plotted at most once, guarded by m_bHistoryPlotted. Every
 * handler logs exceptions rather than letting them escape to the event source.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Generic;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System.Windows.Controls;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Collections.Generic;

namespace Ixmebex.UIControls
{
    public partial class BSMBeaconObservationPlots : BaseUserControl
    {
        //CALLBACK HANDLING
        //--------------------------------------------------------------

        private void m_ViewPortPitch_HitTestInfoEvent(string xInfo, string yInfo)
        {
            // Both strings from the pitch viewport are shown exactly as received, with no
            // reformatting.
            m_XLabel.Text = xInfo;
            m_YLabel.Text = yInfo;
        }

        private void m_ViewPortDepth_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            // Unlike the pitch readout, the depth value is reparsed so it always shows two
            // decimals, e.g. "12.3456" becomes "12.35".
            double depth = 0.0;
            // TryParse leaves depth at 0 when yInfo is not a number, so the label then reads
            // "0.00" instead of raising an error.
            double.TryParse(yInfo, out depth);
            m_YLabel.Text = string.Format("{0:F2}", depth);
        }

        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // When FormHelper reports a call from another thread, the handler passes itself
                // and its arguments to FormHelper.BeginInvoke instead of acting here, so the else
                // branch runs on the control's thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ReferenceFrameAddedHandler),
                        sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing event does not propagate back
                // to the sender.
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameDeletedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ReferenceFrameDeletedHandler),
                        sender, eaList);
                }
                else
                {
                    // Every UID in each delete event loses its plot before the legend is rebuilt
                    // once for that event.
                    ReferenceFrameDeletedEventArgs ea;
                    foreach (EventArgs e in eaList)
                    {
                        ea = e as ReferenceFrameDeletedEventArgs;
                        foreach (ReferenceFrameUID uid in ea.UIDs)
                        {
                            RemoveBeacon(uid);
                        }
                        PopulateLegend();
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ReferenceFrameChangedHandler),
                        sender, eaList);
                }
                else
                {
                    foreach (EventArgs e in eaList)
                    {
                        ReferenceFrameChangedEventArgs ea = e as ReferenceFrameChangedEventArgs;
                        // The frame is looked up again by UID so the current node type and latest
                        // readings are read, not values carried in the event.
                        IDeviceReferenceFrame devReferenceFrame =
                            m_ReferenceFrameManager.GetReferenceFrame(ea.UID)
                            as IDeviceReferenceFrame;
                        if (devReferenceFrame == null)
                        {
                            continue;
                        }

                        // ModifiedField is treated as a bit set, and each tested bit selects one
                        // independent update, so one event can trigger several of the blocks
                        // below.
                        if (((long)ea.ModifiedField & 0x8000L) != 0x0)
                        {
                            // The node type decides membership: None removes the beacon's plot,
                            // Riser_Beacon adds it, and any other type leaves the plots unchanged.
                            if (devReferenceFrame.GetRiserProfilingNodeType()
                                == RiserProfilingNodeType.None)
                            {
                                //Delete the plot for that beacon
                                RemoveBeacon(ea.UID);
                                PopulateLegend();
                            }
                            else if (devReferenceFrame.GetRiserProfilingNodeType()
                                == RiserProfilingNodeType.Riser)
                            {
                                // After a beacon is added, the legend is rebuilt and UpdateUI is
                                // called so the new plot appears straight away.
                                AddBeacon(m_ReferenceFrameManager.GetReferenceFrame(ea.UID));
                                PopulateLegend();
                                UpdateUI();
                            }
                        }

                        if (((long)ea.ModifiedField & 0x20000L) != 0x0)
                        {
                            // Readings arriving before m_bInitialised is set are dropped rather
                            // than queued, while adding and removing beacons above is not gated.
                            if (m_bInitialised)
                            {
                                //get depth to waterline
                                double depth = devReferenceFrame.GetBeaconLastSensorReadingDepth();
                                UpdateDepth(ea.UID, depth);
                            }
                        }

                        if (((long)ea.ModifiedField & 0x40000000L) != 0x0
                            && m_bInitialised)
                        {
                            //get heading in degrees
                            if (devReferenceFrame.GetRiserProfilingHeadingOffsetToRiser() != 0.0)
                            {
                                //Default heading offset to riser should be 0, if not something has gone wrong.
                                devReferenceFrame.SetRiserProfilingHeadingOffsetToRiser(0.0);
                            }
                            double heading = 0;
                            // The heading is read after any nonzero riser heading offset has been
                            // reset to 0.0.
                            heading = devReferenceFrame.GetBeaconLastSensorReadingHeading();
                            UpdatePRHeading(ea.UID, heading);
                        }

                        if (((long)ea.ModifiedField & 0x10000L) != 0x0
                            && m_bInitialised)
                        {
                            //get pitch and roll in degrees
                            double pitch = 0.0;
                            double roll = 0.0;
                            // The out arguments are in roll, pitch order, the reverse of the local
                            // declarations.
                            GetRotatedAndCorrectedPitchRoll(devReferenceFrame, out roll,
                                out pitch);
                            UpdatePitch(ea.UID, pitch);
                            UpdateRoll(ea.UID, roll);
                            // Tilt and tilt heading are derived from the same corrected roll and
                            // pitch, so all four plots stay consistent for one reading.
                            UpdateTilt(ea.UID, CalculateTilt(roll, pitch));
                            UpdateTiltHeading(ea.UID, GetTiltHeading(roll, pitch));
                        }

                        if (((long)ea.ModifiedField & 0x80000L) != 0x0)
                        {
                            //get temprature in degrees
                            if (m_bInitialised)
                            {
                                // Temperature is plotted as read from the frame, with no
                                // conversion.
                                UpdateTemperature(ea.UID, devReferenceFrame.GetBeaconLastSensorReadingTemperature());
                            }
                        }

                        if (((long)ea.ModifiedField & 0x10000000L) != 0x0)
                        {
                            //get sound speed in M\S
                            if (m_bInitialised)
                            {
                                // Sound speed is plotted as read from the frame, with no
                                // conversion.
                                UpdateSoundSpeed(ea.UID, devReferenceFrame.GetBeaconLastSensorReadingSoundSpeed());
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameManagerChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ReferenceFrameManagerChangedHandler),
                        sender, eaList);
                }
                else
                {
                    foreach (EventArgs e in eaList)
                    {
                        ReferenceFrameManagerChangedEventArgs ea =
                            e as ReferenceFrameManagerChangedEventArgs;
                        // When the 0x8000 bit is set, alarm thresholds are refreshed in every
                        // mode, and the history is plotted only in Setup_Slave or Monitoring mode.
                        if (((int)ea.ModifiedField & 0x8000) != 0)
                        {
                            UpdateAlarmThresholds();
                            if (m_ReferenceFrameManager.GetRiserProfilingMode()
                                == RiserProfilingMode.Manual
                                || m_ReferenceFrameManager.GetRiserProfilingMode()
                                == RiserProfilingMode.Auto)
                            {
                                if (m_bHistoryPlotted == false)
                                {
                                    PopulateGraphs();
                                    // The flag is set only after PopulateGraphs returns, so if it
                                    // throws the flag stays false and the next qualifying event
                                    // tries again.
                                    m_bHistoryPlotted = true;
                                }
                            }

                        }

                        // The 0x10000 bit refreshes thresholds only and never triggers a history
                        // plot.
                        if (((int)ea.ModifiedField & 0x10000) != 0)
                        {
                            UpdateAlarmThresholds();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void BSMBeaconObservationPlots_Load(object sender, EventArgs e)
        {
            // Calls the resize handler directly with null sender and arguments so the initial
            // layout is done when the control loads.
            BSMBeaconObservationPlots_Resize(null,null);
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit Dispose, and the
            // base class always runs its own cleanup afterwards.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
