/*
 * Part of the main operator form that wraps the Direct2D navigation chart behind a set of Chart_
 * helpers, which the rest of the form calls for units, banners, history, brightness, backdrops,
 * beacon symbols, error ellipses and watch circles. The chart exists only when Chart_Create runs
 * on Windows 7 or later, and every helper checks m_W7Chart for null, so all of them do nothing
 * otherwise. Backdrop data and beacon or watch-circle state come from the reference frame manager
 * and reference frames held by m_MainUICore, are pushed into ChartCore, and are then refreshed.
 * Chart_SaveJobSpecificSettings and Chart_LoadJobSpecificSettings write and read matching
 * TextDisplay and ChartDisplay elements under the form's job XML element, so names and defaults in
 * both must change together. The remaining declarations are fields, Win32 message constants and
 * designer-created controls used across the form.
 */
#region Using Directives

using System;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Management;
using Microsoft.Win32;

using Ixmebex;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.UIControls;
using Ixmebex.Helpers;


using Ixmebex.Filters;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.RemoteControl;


using Ixmebex.Wpf;
using Ixmebex.WpfControls;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;

using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.DeviceManager.BeaconInterface;

using Ixmebex.DeviceManager.TransceiverInterface;



#endregion

// Having using directives here is needed to disambiguate between the interface based intellisense of NChartWindow and class based intellisense of NChartCore

using SharpDX.Direct2D1;

using Ixmebex.BeaconSetup;


namespace Ixmebex.UI
{
    /// <summary>
    /// Main user interface for the Cerberus navigation system.
    /// </summary>
    public partial class MainUIForm : Ixmebex.UIControls.BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Fields

        // W7Chart
        private NavChart m_W7Chart;

        private bool m_bPositioningUpdateOccurred;
        private bool m_bFirstZoomToFitOccurred;
        /// <summary>
        /// Receives the result of the chart's LoadJobSpecificXML in Chart_LoadJobSpecificSettings;
        /// it keeps its earlier value when no chart exists, because the assignment is skipped then.
        /// </summary>
        private bool m_bChartPositionDefinedOnLoadXML;

        // Frame of reference.
        private FrameOfReferenceSelectionChangedDelegate FrameOfReferenceSelectionChangedEvent;
        private ReferenceFrameUID m_PreviousSelectedReferenceFrame;

        private bool m_bFormWellAndTruelyLoaded;

        // Chart code
        private bool m_bRedefineChartOffsetAfterFrameOfReferenceChangeOccurred;
        private bool m_bSuspendSavingOfChartStateDuringLoadFromExistingJob;

        /// <summary>
        /// Restored from the job XML with an as-cast, so it becomes null when the stored UID is
        /// missing or is not a vehicle reference frame; saved back as a BaseUID under the
        /// ReferenceFrameForPitchRollHeadingBoxes attribute.
        /// </summary>
        private VehicleReferenceFrameUID m_ReferenceFrameForPitchRollHeadingBoxes;

        private WpfSplashWindow m_WpfSplashWindow;

        private bool m_bAllowCommsViewersToStayOpenForever;

        // Background change non-cached form.
        private ChangeBackdropForm m_ChangeBackdropForm = null;

        // Event/Alarm handling
        private MainUICore m_MainUICore;

        private ITimeProvider m_TimeProvider;

        // Used when populating popup help windows so displayed values always relate to a valid device, as long as valid one exists.
        private Ixmebex.DeviceManager.Interface.IDevice m_INSDevice;
        private Ixmebex.DeviceManager.TODInterface.ITOD m_TODDevice;

        // Popups.
        private PopupWindowHelper m_PopupHelper;

        private ReferenceFrameUID m_ChartCurrentlySubscribedToFrameOfReference;
        private ReferenceFrameUID m_TextCurrentlySubscribedToFrameOfReference;

        // Observation manager events are used to display the latest position
        // As the updates are at the hardware rate, we need to filter
        private DataObjectUID m_KalmanUID, m_LeastSquaresUID, m_InsPassThroughUID;
        private WorldReferenceFrameUID m_WorldUID;
        private DataObjectUID m_ActiveJobUID;

        private CmdLineParser m_CommandLineParser;

        private int m_nTabIndex;

        private bool m_bNewJobBeingCreated = false;

        private ReferenceFrameUID m_SelectedChartObject;
        private AlarmButtonForm m_AlarmButton;
        private JobState m_LocalJobState;
        private bool m_bClosingJob;
        private bool m_bSystemShuttingDown;
        private bool m_bForcedSimulationCheckChange;
        private BufferedReferenceFramePositionChangedEventArgs m_LastChartAcousticReferenceFramePositionChangedEventArgs;
        private ManualResetEvent m_WaitForUpdate;
        private bool m_bDontUseClickThroughMenus;
        private bool m_bNoUi;

        #endregion

        #region Chart

        /// <summary>
        /// Builds the chart only on Windows 7 or later; on older systems m_W7Chart stays null and
        /// every Chart_ helper below does nothing because of its null check. When the product has
        /// no backdrop support, the backdrop entries are removed from both the Options menu and the
        /// chart background context menu, and the Chart_Backdrop helpers also return early on the
        /// same setting.
        /// </summary>
        private void Chart_Create()
        {
            if (ProductSettings.Windows7orLater)
            {
                CreateW7Chart();
                if (!ProductSettings.SupportsBackdrops)
                {
                    OptionsMenuItem.DropDownItems.Remove(backdropOptionsMenuItem);
                    m_ChartBackgroundContextMenu.Items.Remove(backdropMenuItem);
                }
            }
        }

        /// <summary>
        /// Passes the maximum range to the chart's slider; the value is dropped, not kept for
        /// later, when the chart was never created.
        /// </summary>
        private void SetMaxSliderRange(int maxRange)
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.MaxSliderRange = maxRange;
            }
        }

        /// <summary>
        /// Picks the chart's distance unit. A world-frame system that displays grid positions (any
        /// format other than latitude/longitude) always uses UTM metres, whatever unitValue says:
        /// for example Imperial units with easting/northing display still gives UTMMetre, not Foot.
        /// Otherwise Metric gives Metre, Imperial gives Foot, and any other value falls back to
        /// Metre.
        /// </summary>
        private void Chart_SetDisplayUnits(Ixmebex.UIControls.UnitValue unitValue)
        {
            if (m_W7Chart != null)
            {
                if(DisplayUnits.CurrentWorldFramePositionDisplayFormat != Ixmebex.UIControls.WorldFramePositionDisplayFormat.DecimalDegrees 
                   && Ixmebex.UIControls.DisplayUnits.IsSystemInWorldFrame)
                {
                    // The return that follows keeps the unitValue switch below from replacing the
                    // UTM choice.
                    m_W7Chart.ChartCore.Unit = Unit.UTMMetre;
                    return;
                }
                switch (unitValue)
                {
                    case Ixmebex.UIControls.UnitValue.Metric:
                        m_W7Chart.ChartCore.Unit = Unit.Metres;
                        return;
                    case Ixmebex.UIControls.UnitValue.Imperial:
                        m_W7Chart.ChartCore.Unit = Unit.FeetAndDecimalFeet;
                        return;
                    default:
                        m_W7Chart.ChartCore.Unit = Unit.Metres;
                        return;
                }
            }
        }

        /// <summary>
        /// A null or empty message hides the banner and any other text shows it; the banner colour
        /// is left as it was.
        /// </summary>
        private void Chart_SetBannerMessage(string msg)
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.Bannermessage = msg;
                m_W7Chart.ChartCore.ShowBannerMessage = !string.IsNullOrEmpty(msg);
            }
        }

        private void Chart_ClearHistory()
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.ResetChartHistory (true);
            }
        }

        /// <summary>
        /// Clears the chart history (the same call Chart_ClearHistory makes), then sets a
        /// translucent red banner reading Simulate. The text and colour are set even when bShow is
        /// false, so the banner is only hidden, not cleared.
        /// </summary>
        private void Chart_Simulate(bool bShow)
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.ResetChartHistory (true);
                m_W7Chart.ChartCore.BannerColor = new SharpDX.Color4 (0.7f, 0.0f, 0.0f, 0.3f);
                m_W7Chart.ChartCore.Bannermessage = "Simulate";
                m_W7Chart.ChartCore.ShowBannerMessage = bShow;
            }
        }

        /// <summary>
        /// Derives the banner from the scheduler settings. Suspended acoustics take priority over
        /// simulation: both set gives Acoustics Off, only Simulate gives Simulate, and neither
        /// gives an empty string, which hides the banner. Unlike Chart_Simulate, this leaves the
        /// position history alone.
        /// </summary>
        private void Chart_ShowHidePauseTracking(SchedulerConfigData scd)
        {
            bool bSimulate = scd.Simulate;
            bool bPauseTracking = scd.SuspendAllAcoustics;

            if (m_W7Chart != null)
            {
                // The same translucent red as Chart_Simulate, applied even when no banner will be
                // shown.
                m_W7Chart.ChartCore.BannerColor = new SharpDX.Color4 (0.7f, 0.0f, 0.0f, 0.3f);

                string szBannerMessage = string.Empty;

                if (bPauseTracking)
                {
                    szBannerMessage = "Acoustics Off";
                }
                else
                {
                    if (bSimulate)
                    {
                        szBannerMessage = "Simulate";
                    }
                }

                m_W7Chart.ChartCore.Bannermessage = szBannerMessage;
                m_W7Chart.ChartCore.ShowBannerMessage = szBannerMessage.Length > 0;
            }
        }

        /// <summary>
        /// Maps the scheme index to a brightness between 0 and 1 by dividing by the last valid
        /// index. With maxSchemes 5, nScheme 0 gives 0.0, 2 gives 0.5 and 4 gives 1.0.
        /// </summary>
        private void Chart_DayNight(int nScheme, int maxSchemes)
        {
            if (m_W7Chart != null)
            {
                // Both operands are cast to double first; integer division would give 0 for every
                // scheme but the last.
                double dValue = (double)nScheme / (double)(maxSchemes - 1);
                m_W7Chart.SetBrightness (dValue);
            }
        }

        private void Chart_Refresh()
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.RefreshAll();
            }
        }


        /// <summary>
        /// Asks the chart core to recompute its global metre offset from the extents of the data it
        /// currently holds.
        /// </summary>
        private void Chart_RedefineChartOffsetAfterFrameOfReferenceChangeOccurred()
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.CalculateGlobalOffsetMetresFromExtents();
            }
        }

        private void Chart_ZoomToFit()
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.ZoomToFit();
            }
        }

        /// <summary>
        /// Rebuilds the backdrop from the reference frame manager's editor data. Three cases follow
        /// from the file name: an empty name or NoFile removes the backdrop; any other name loads
        /// the DXF text, but only when that text is non-empty. A named file with no DXF content
        /// therefore leaves the current backdrop untouched and skips the refresh.
        /// </summary>
        private void Chart_BackdropChanged()
        {
            if (!ProductSettings.SupportsBackdrops)
            {
                return;
            }
            if (m_W7Chart != null)
            {
                Ixmebex.NReferenceFrame.IReferenceFrameManager iRFMan = m_MainUICore.ReferenceFrameManager;

                string szDxfString = iRFMan.GetEditorDataBackdropAsString();
                string szFileName  = iRFMan.GetEditorDataBackdropFileName();

                // UnitSystem defaults to metric, but is overwritten if the file name is either in metric or imperial format.
                UnitValue unitValue = DisplayUnits.GetUnitValueFromShapeFileName(szFileName);

                if (!string.IsNullOrEmpty(szFileName))
                {
                    if (szFileName == NoFile)
                    {
                        m_W7Chart.ChartCore.RemoveBackdrop(true);
                        m_W7Chart.ChartCore.RefreshAll();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(szDxfString))
                        {
                            // The user offset is set before the backdrop is built from the DXF
                            // text, and a single RefreshAll follows both steps.
                            PointF backdropOffset = iRFMan.GetEditorDataBackdropOffset();

                            m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(backdropOffset.X, backdropOffset.Y), true);

                            // The unit read from the file name is converted to the chart's unit
                            // type and passed along with the DXF text.
                            Unit chartUnits = ConvertUnitValueToChartUnit(unitValue);

                            m_W7Chart.ChartCore.CreateBackdropFromDxfString(szDxfString, chartUnits);
                            m_W7Chart.ChartCore.RefreshAll();
                        }
                    }
                }
                else
                {
                    m_W7Chart.ChartCore.RemoveBackdrop (true);
                    m_W7Chart.ChartCore.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Reapplies only the offset from the editor data without reloading the DXF; unlike the
        /// other backdrop helpers it calls no RefreshAll.
        /// </summary>
        private void Chart_BackdropOffsetChanged()
        {
            if (!ProductSettings.SupportsBackdrops)
            {
                return;
            }
            if (m_W7Chart != null)
            {
                PointF po = m_MainUICore.ReferenceFrameManager.GetEditorDataBackdropOffset();
                m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(po.X, po.Y), true);
            }
        }

        /// <summary>
        /// Removes the backdrop and refreshes, whatever the reference frame manager still holds as
        /// backdrop editor data.
        /// </summary>
        private void Chart_ClearBackdrop()
        {
            if (!ProductSettings.SupportsBackdrops)
            {
                return;
            }
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.RemoveBackdrop (true);
                m_W7Chart.ChartCore.RefreshAll();
            }
        }

        /// <summary>
        /// Chooses the chart symbol for a beacon frame. A beacon with no parent frame becomes
        /// BeaconNotUsedForPositioning; otherwise its calibration state picks
        /// FieldCalibratedBeacon, SupraBeacon or plain Beacon. Only the three special types get
        /// the frame's key colour, so a plain beacon keeps whatever colour the chart already gives
        /// it.
        /// </summary>
        private void Chart_UpdateBeaconState(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if (m_W7Chart != null)
            {
                // The as-cast yields null for any UID that is not a BeaconDeviceUID, which ends
                // the method before the chart is touched.
                if (iRF.GetUID() as BeaconDeviceUID == (BaseUID)null)
                {
                    return;
                }

                long nUIDVal = iRF.GetUID().Value;
                ObjectType otState = ObjectType.Beacon;

                if (iRF.GetParentUID() == (Ixmebex.UID.ReferenceFrameUID)null)
                {
                    // It's an orphan !
                    otState = ObjectType.BeaconNotUsedForPositioning;
                }
                else
                {
                    // Look after colour
                    Ixmebex.Tracking.BeaconCalibrationState bcs = iRF.GetBeaconCalibrationState();
                    // Any other calibration state keeps the plain Beacon type set above.
                    if (bcs == Ixmebex.Tracking.BeaconCalibrationState.IsFieldCalibrated)
                    {
                        otState = ObjectType.FieldCalibratedBeacon;
                    }
                    else if (bcs == Ixmebex.Tracking.BeaconCalibrationState.IsSupraBeacon)
                    {
                        otState = ObjectType.SupraBeacon;
                    }
                }

                // Both chart calls pass false, and a single RefreshAll follows at the end.
                m_W7Chart.ChartCore.ChangeBeaconType (nUIDVal, otState, false);
                if (otState == ObjectType.BeaconNotUsedForPositioning || otState == ObjectType.FieldCalibratedBeacon || otState == ObjectType.SupraBeacon)
                {
                    m_W7Chart.ChartCore.SetObjectPrimaryColor (nUIDVal, iRF.GetKeyColor(), false);
                }

                m_W7Chart.ChartCore.RefreshAll();
            }
        }

        private void Chart_ToggleChartProperties()
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ShowChartProperties();
            }
        }

        /// <summary>
        /// Returns false when there is no chart, so a save without a chart records raw positions as
        /// hidden.
        /// </summary>
        private bool Chart_GetRawAcousticPositionsVisible()
        {
            bool bVisible = false;
            if (m_W7Chart != null)
            {
                bVisible = m_W7Chart.ChartCore.ShowRawAcousticPositions;
            }
            return bVisible;
        }


        private void Chart_SetRawAcousticPositionsVisible(bool bVisible)
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.ShowRawAcousticPositions = bVisible;
            }
        }

        /// <summary>
        /// Without a chart the outputs are false and 0.0, and Chart_SaveJobSpecificSettings then
        /// writes those values into the job.
        /// </summary>
        private void Chart_GetErrorEllipseParameters(out bool bVisible, out double dScaleFactor)
        {
            bVisible = false;
            dScaleFactor = 0.0;
            if (m_W7Chart != null)
            {
                bVisible = m_W7Chart.ChartCore.ShowErrorEllipses;
                dScaleFactor = m_W7Chart.ChartCore.GetErrorEllipseScaleFactor();
            }
        }

        /// <summary>
        /// Applies both values together; with no chart they are dropped, not stored for a later
        /// chart.
        /// </summary>
        private void Chart_SetErrorEllipseParameters(bool bVisible, double dScaleFactor)
        {
            if (m_W7Chart != null)
            {
                m_W7Chart.ChartCore.SetErrorEllipseScaleFactor (dScaleFactor, true);
                m_W7Chart.ChartCore.ShowErrorEllipses = bVisible;
            }
        }

        /// <summary>
        /// Writes the form's display state under two new child elements of mainUIFormElement.
        /// TextDisplay holds the frame of reference, the pitch/roll/heading rate and frame, the
        /// error ellipse settings, raw position visibility and the alarm button and audio flags,
        /// while ChartDisplay is filled by the chart itself. Both elements are appended first, so
        /// ChartDisplay exists but stays empty when there is no chart. Any exception is logged and
        /// swallowed, so the job may be saved with only the attributes written before the failure.
        /// </summary>
        private void Chart_SaveJobSpecificSettings(ref System.Xml.XmlDocument doc, System.Xml.XmlElement mainUIFormElement)
        {
            try
            {
                System.Xml.XmlElement textDisplayNode = doc.CreateElement ("TextDisplay");
                System.Xml.XmlElement chartDisplayNode = doc.CreateElement ("ChartDisplay");

                mainUIFormElement.AppendChild (textDisplayNode);
                mainUIFormElement.AppendChild (chartDisplayNode);

                BaseUID.SaveUIDToXML(ref doc, ref textDisplayNode, "FrameOfReference", m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame());
                XMLHelper.SaveAttribute(ref doc, ref textDisplayNode, "MaxPitchRollHeadingValueUpdateRate", m_nPitchRollHeadingUpdateRateHertz);
                BaseUID.SaveUIDToXML(ref doc, ref textDisplayNode, "ReferenceFrameForPitchRollHeadingBoxes", m_ReferenceFrameForPitchRollHeadingBoxes);

                // These start values are overwritten by the getter, which supplies false and 0.0
                // when no chart exists.
                bool berrorEllipseVisible = false;
                double derrorEllipseScaleFactor = 1.0;

                Chart_GetErrorEllipseParameters (out berrorEllipseVisible, out derrorEllipseScaleFactor);
                bool bShowRawAcousticChartPositions = Chart_GetRawAcousticPositionsVisible();

                // Attribute names here must match the ones read in Chart_LoadJobSpecificSettings,
                // or loading falls back to its defaults.
                XMLHelper.SaveAttribute (ref doc, ref textDisplayNode, "INSErrorEllipseScaleFactor", derrorEllipseScaleFactor);
                XMLHelper.SaveAttribute (ref doc, ref textDisplayNode, "INSErrorEllipseVisible", berrorEllipseVisible);
                XMLHelper.SaveAttribute (ref doc, ref textDisplayNode, "ShowRawPositionsOnChartCheckBox", bShowRawAcousticChartPositions);
                XMLHelper.SaveAttribute (ref doc, ref textDisplayNode, "AlarmButtonVisible", m_bAlarmButtonVisible);
                XMLHelper.SaveAttribute (ref doc, ref textDisplayNode, "AlarmAudioEnabled", m_bAlarmAudioEnabled);

                if (m_W7Chart != null)
                {
                    m_W7Chart.SaveJobSpecifiXML (ref doc, ref chartDisplayNode);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads back what Chart_SaveJobSpecificSettings wrote. Missing attributes take defaults:
        /// update rate 2, ellipse scale 10, ellipses visible, raw positions hidden, alarm button
        /// visible and alarm audio on. The saved frame of reference is applied only when
        /// bReloadFrameOfReferenceToUseAfterJobLoad is true, and then as the combo's preferential
        /// frame rather than as a direct selection. Errors are logged and swallowed, so settings
        /// read before a failure stay applied and the rest keep their previous values.
        /// </summary>
        private void Chart_LoadJobSpecificSettings(System.Xml.XmlElement mainUIFormElement, bool bReloadFrameOfReferenceToUseAfterJobLoad)
        {
            try
            {
                // The as-casts give null when the element is missing or the node found is not an
                // element.
                System.Xml.XmlElement textDisplayNode = (mainUIFormElement.SelectSingleNode ("TextDisplay")) as System.Xml.XmlElement;
                System.Xml.XmlElement chartDisplayNode = (mainUIFormElement.SelectSingleNode ("ChartDisplay")) as System.Xml.XmlElement;

                if (bReloadFrameOfReferenceToUseAfterJobLoad)
                {
                    // An as-cast, so a stored UID of another kind becomes null.
                    m_FrameOfReferenceCombo.Model.UserPreferentialFrameOfReference = BaseUID.LoadUIDFromXML(textDisplayNode, "FrameOfReference") as ReferenceFrameUID;
                }

                // Applies the current distance unit settings to the chart
                Chart_SetDisplayUnits(DisplayUnits.CurrentDistanceUnits);

                // Pitch roll and heading update rate.
                m_nPitchRollHeadingUpdateRateHertz = XMLHelper.LoadAttribute(textDisplayNode, "MaxPitchRollHeadingValueUpdateRate", 2);
                m_ReferenceFrameForPitchRollHeadingBoxes = BaseUID.LoadUIDFromXML(textDisplayNode, "ReferenceFrameForPitchRollHeadingBoxes") as VehicleReferenceFrameUID;

                // The fallback 10 differs from the 1.0 start value used on save; it applies only
                // to jobs without this attribute.
                double derrorEllipseScaleFactor = XMLHelper.LoadAttribute(textDisplayNode, "INSErrorEllipseScaleFactor", 10);
                bool berrorEllipseVisible = XMLHelper.LoadAttribute(textDisplayNode, "INSErrorEllipseVisible", true);
                bool bShowRawAcousticChartPositions = XMLHelper.LoadAttribute(textDisplayNode, "ShowRawPositionsOnChartCheckBox", false);

                // Applied through the Chart_ helpers, so these values are lost when no chart
                // exists.
                Chart_SetErrorEllipseParameters(berrorEllipseVisible, derrorEllipseScaleFactor);
                Chart_SetRawAcousticPositionsVisible(bShowRawAcousticChartPositions);

                // The alarm settings are only stored in fields here; nothing in this method
                // applies them to the alarm button or to audio.
                m_bAlarmButtonVisible = XMLHelper.LoadAttribute(textDisplayNode, "AlarmButtonVisible", true);
                m_bAlarmAudioEnabled = XMLHelper.LoadAttribute(textDisplayNode, "AlarmAudioEnabled", true);

                if (m_W7Chart != null)
                {
                    // Records whether the chart's own XML defined a chart position.
                    m_bChartPositionDefinedOnLoadXML = m_W7Chart.LoadJobSpecificXML (chartDisplayNode, true);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Shows one or two watch circles around a frame. Two circles need both the alarm and the
        /// warning enabled. A warning enabled without the alarm is treated like no circle, since
        /// bSingle is false and both visibilities end up false. In the single case the ring shows
        /// Outside when the alarm is set and Inside otherwise. In the double case the alarm and
        /// warning radii go to the chart, and the inner and outer states come from
        /// GetWatchCircleInnerOuterStatus.
        /// </summary>
        private void Chart_SetNavigationChartWatchCircle(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            bool bSingle = iRF.GetWatchCircleAlarmEnabled();
            bool bDouble = bSingle && iRF.GetWatchCircleWarningEnabled();

            Ixmebex.UID.ReferenceFrameUID Iuid = iRF.GetUID();

            if (m_W7Chart != null)
            {
                // The double circle is hidden before the single one is configured, so only one
                // style stays visible after a switch between them.
                if (!bDouble)
                {
                    m_W7Chart.ChartCore.SetObjectDoubleWatchCircleVisibility (Iuid.Value, false, false);
                    m_W7Chart.ChartCore.SetObjectSingleWatchCircleVisibility (Iuid.Value, bSingle, false);
                    m_W7Chart.ChartCore.SetObjectSingleWatchCircleRadius (Iuid.Value, iRF.GetWatchCircleAlarmRadius(), false);
                    m_W7Chart.ChartCore.SetObjectSingleWatchCircleStatus (Iuid.Value,  iRF.GetWatchCircleAlarmSet() ? WatchStatus.Outside : WatchStatus.Inside, false);
                }
                else
                {
                    // Mirror of the single case: the single ring is hidden before the double ring
                    // is shown.
                    m_W7Chart.ChartCore.SetObjectSingleWatchCircleVisibility (Iuid.Value, false, false);
                    m_W7Chart.ChartCore.SetObjectDoubleWatchCircleVisibility (Iuid.Value, true, false);
                    m_W7Chart.ChartCore.SetObjectDoubleWatchCircleRadius (Iuid.Value, iRF.GetWatchCircleAlarmRadius(), iRF.GetWatchCircleWarningRadius(), false);

                    // Start values only; the out parameters of GetWatchCircleInnerOuterStatus
                    // replace them.
                    WatchStatus wsInner = WatchStatus.Inside;
                    WatchStatus wsOuter = WatchStatus.Inside;
                    GetWatchCircleInnerOuterStatus (ref iRF, out wsInner, out wsOuter);

                    m_W7Chart.ChartCore.SetObjectDoubleWatchCircleStatus (Iuid.Value, wsInner, wsOuter, false);
                }
                m_W7Chart.ChartCore.RefreshAll();
            }
        }

        #endregion

        #region Win32 API / P-Invoke

        /// <summary>
        /// Windows API for emptying the clipboard
        /// </summary>
        [DllImportAttribute("user32.dll")]
        private static extern bool EmptyClipboard();

        #endregion

        #region Constants

        /// <summary>
        /// Standard Win32 identifiers: the close system command, the system-command message, the
        /// two clipboard viewer chain messages and the device change message.
        /// </summary>
        private const int SC_CLOSE = 0xF060;
        private const int WM_SYSCOMMAND = 0x0112;
        
        private const int WM_DRAWCLIPBOARD = 0x0308;
        private const int WM_CHANGECBCHAIN = 0x030D;

        private const int WM_DEVICECHANGE = 0x0219;
        #endregion

        #region Fields

        private int m_nUSBDK2Attached;
        private bool m_DongleDisabled;//dedicated UTP or S2R used.

        /// <summary>
        /// MFM needs to know how many calibrated transcievers are there to estimate its processing load typical load
        /// </summary>
        private System.Collections.Generic.List<ITransceiver> m_mfmTransceiverList = new System.Collections.Generic.List<ITransceiver> ();

        // Clipboard buffer copy of paint event thus allowing printer screen shot to banked (then formatted into an html doc).
        private System.Drawing.Bitmap m_FormBitmap;

        /// <summary>
        /// Window handle held as a native integer; it starts at zero, meaning no handle is held
        /// yet.
        /// </summary>
        private nint nextClipboardViewer = System.IntPtr.Zero;
        private bool m_bRequestedScreenDump = false;

        /// <summary>
        /// Starts with no print action pending.
        /// </summary>
        private ePrintAction m_ePrintAction = ePrintAction.ePrintActionNone;

        // Alarms
        private AlarmInfo m_CurrentAlarm, m_PreviousAlarm;

        private TestResourceMonitorForm m_TestResourceMonitorForm;

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its Model supplies the selected frame that is saved with the job and receives the
        /// preferential frame on load.
        /// </summary>
        private FrameOfReferenceComboHost m_FrameOfReferenceCombo;
        private Ixmebex.UIControls.NavDeviceStatusPanel m_DeviceStatusPanel;
        private Ixmebex.UIControls.NavText m_NavTextControl1;
        private Ixmebex.UIControls.NavText m_NavTextControl2;
        private MenuStrip m_MenuBar;
        private StandardButton m_DayNightButton;
        private StandardButton m_EnvironmentalButton;
        private StandardButton m_JobEditButton;
        private StandardButton m_ViewBeaconsButton;
        private StandardButton m_ViewCommsButton;
        private StandardButton m_ViewCommsTableButton;
        private StandardButton m_ViewEventsButton;
        private StandardButton m_PrintButton;
        private StandardButton m_QuickTrackToolButton;
        private StandardButton m_ViewReportsButton;
        private ContextMenuStrip m_BeaconCalibrationStateContextMenu;
        /// <summary>
        /// Loses backdropMenuItem in Chart_Create when the product has no backdrop support.
        /// </summary>
        private ContextMenuStrip m_ChartBackgroundContextMenu;
        private ContextMenuStrip m_DeleteWayPointContextMenu;
        private FlowLayoutPanel m_NavToolBarFlowLayoutPanel;
        private FlowLayoutPanel m_NavTrackingBarPanel;
        private FlowLayoutPanel m_SpecialFlowlayoutPanel;
        private ElementHost m_MiniViewerElementHost;
        private System.Windows.Forms.OpenFileDialog m_OpenJobDialog;
        private System.Windows.Forms.SaveFileDialog m_SaveJobDialog;
        private SplitContainer m_Chart_EverythingElse_SplitCont;
        private SplitContainer m_DeviceStatusTrackingButtons_EverythingElse_SplitCont;
        private SplitContainer m_DeviceStatus_TrackingButtons_SplitCont;
        private SplitContainer m_DualNavText_MiniViewer_SplitCont;
        private SplitContainer m_MenuBar_EverythingElse_SplitCont;
        private SplitContainer m_NavText1_NavText2_SplitCont;
        private SplitContainer m_StatusBar_EverythingElse_SplitCont;
        private StatusStrip m_StatusBar;
        private System.Windows.Forms.Timer m_StatusBarAlarmTimer;
        private ToolStripMenuItem BSMMenuItem;
        private ToolStripMenuItem MRAMsMenuItem;
        private ToolStripMenuItem RPSMenuItem;
        private ToolStripMenuItem TransceiverFirmwareDownloadToolMenuItem;
        private ToolStripMenuItem ESHSupportToolMenuItem;
        private ToolStripMenuItem NSHFirmwareDownloadToolMenuItem;
        private ToolStripMenuItem XSENSCalibrationMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem AcousticSignalAnalysisToolMenuItem;
        private ToolStripMenuItem WayPointsMenuItem;
        private ToolStripMenuItem removeAllUserWayPointsMenuItem;
        private ToolStripMenuItem importWayPointsMenuItem;
        private ToolStripMenuItem exportWayPointsMenuItem;
        private ToolStripMenuItem AcousticSynchronisationMenuItem;
        private ToolStripMenuItem AcousticTravelTimesToolStripMenuItem;
        private ToolStripMenuItem AdvancedToolStripMenuItem;
        private ToolStripMenuItem alarmsHistoryViewerMenuItem;
        private ToolStripMenuItem AttitudeHeadingCalibrationToolMenuItem;
        /// <summary>
        /// Removed from the chart background context menu at chart creation when backdrops are
        /// unsupported; backdropOptionsMenuItem is likewise removed from OptionsMenuItem.
        /// </summary>
        private ToolStripMenuItem backdropMenuItem;
        private ToolStripMenuItem backdropOptionsMenuItem;
        private ToolStripMenuItem becomeMasterMenuItem;
        private ToolStripMenuItem chartOptionsMenuItem;
        private ToolStripMenuItem clearPositionHistoryMenuItem;
        private ToolStripMenuItem commsMenuItem;
        private ToolStripMenuItem configurationExportHelpMenuItem;
        private ToolStripMenuItem dataExportMenuItem;
        private ToolStripMenuItem deleteWayPointMenuItem;
        private ToolStripMenuItem doNotEditToolStripMenuItem;
        private ToolStripMenuItem editJobMenuItem;
        private ToolStripMenuItem EnvironmentalMenuItem;
        private ToolStripMenuItem eventsHistoryViewerMenuItem;
        private ToolStripMenuItem GroupInterrogateStatusViewerMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem explorerToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem FactoryCalibrationToolMenuItem;
        private ToolStripMenuItem generalOptionsMenuItem;
        private ToolStripMenuItem GeodesyMenuItem;
        private ToolStripMenuItem GraphEditorMenuItem;
        private ToolStripMenuItem guidedHelpMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem diskCleanupToolStripMenuItem;
        private ToolStripMenuItem jobMenuItem;
        private ToolStripMenuItem loggingMaintenanceMenuItem;
        private ToolStripMenuItem MaintenanceToolsMenuItem;
        private ToolStripMenuItem ManualCommandMenuItem;
        private ToolStripMenuItem menuOptionsMenuItem;
        private ToolStripMenuItem newJobMenuItem;
        private ToolStripMenuItem NoisePlotToolMenuItem;
        private ToolStripMenuItem openJobMenuItem;
        private ToolStripMenuItem OptionsMenuItem;
        private ToolStripMenuItem PhasecalibrationToolMenuItem;
        private ToolStripMenuItem printScreenMenuItem;
        private ToolStripMenuItem reportsMenuItem;
        private ToolStripMenuItem saveAsTemplateToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem saveJobMenuItem;
        private ToolStripMenuItem showFrequencyChartMenuItem;
        private ToolStripMenuItem showManualMenuItem;
        private ToolStripMenuItem showHardwareManualMenuItem;
        private ToolStripMenuItem showTrainingVideosMenuItem;
        private ToolStripMenuItem SimulateToolStripMenuItem;
        private ToolStripMenuItem AverageFixToolStripMenuItem;
        private ToolStripMenuItem temporaryUnlockToolStripMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripMenuItem TransceiverAdmittanceTestToolStripMenuItem;
        private ToolStripMenuItem TransceiverToShipCalibrationToolMenuItem;
        private ToolStripMenuItem ArrayPlannerMenuItem;
        private ToolStripMenuItem viewBeaconsMenuItem;
        private ToolStripMenuItem CASIUSMenuItem;
        private ToolStripMenuItem viewClearPositionHistoryMenuItem;
        private ToolStripMenuItem viewCommsPortsMenuItem;
        private ToolStripMenuItem ERAMenuItem;
        private ToolStripMenuItem GroupInterrogateMenuItem;
        private ToolStripMenuItem GroupInterrogateRootMenuItem;
        private ToolStripMenuItem viewINSMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem QuickTrackToolMenuItem;
        private ToolStripSeparator m_StatusBarSplitter0;
        private ToolStripSeparator m_StatusBarSplitter1;
        private ToolStripSeparator m_StatusBarSplitter2;
        private ToolStripSeparator m_StatusBarSplitter3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripSeparator toolStripSeparatorEND;
        private ToolStripSeparator toolStripSeparatorSTART;
        private ToolStripStatusLabel m_StatusBarAlarmIcon;
        private ToolStripStatusLabel m_StatusBarAlarmText;
        private ToolStripStatusLabel m_StatusBarConnectionNumber;
        private ToolStripStatusLabel m_StatusBarDualRedundantState;
        private ToolStripStatusLabel m_StatusBarJobName;
        private ToolStripStatusLabel m_TimeOfDay;
        private System.Windows.Forms.ToolTip m_MainTooltip;
        private Ixmebex.WpfControls.WpfMiniViewer m_WpfMiniViewer;
        private ToolStripMenuItem RemoteInstrumentSynchMenuItem;
        private ToolStripMenuItem PingerLocatorMenuItem;

        #endregion
    }
}
