using System.Windows.Forms;

using Ixmebex.UIControls;
using Ixmebex.Utilities;


namespace Ixmebex.UI
{
    partial class MainUIForm
    {
        #region Marksman LUSBL defaults

        public void Create_MarksmanLUSBL_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanLUSBL = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_LUSBL);

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));

            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            m_AllDefaultMenuProductVariants.Add(MarksmanLUSBL);
        }

        #endregion

        #region Marksman MRAMS defaults

        public void Create_MarksmanMRAMS_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanMRAMS = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_MRAMS);

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));


            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            m_AllDefaultMenuProductVariants.Add(MarksmanMRAMS);
        }

        #endregion

        #region Marksman Disruptor Remote defaults

        public void Create_MarksmanDR_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanDR = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_DisruptorRemote);

            MarksmanDR.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Visible));

            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            MarksmanDR.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));

            MarksmanDR.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            MarksmanDR.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            m_AllDefaultMenuProductVariants.Add(MarksmanDR);
        }

        #endregion

    }
}
