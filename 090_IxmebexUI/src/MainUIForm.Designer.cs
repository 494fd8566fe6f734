using System.Windows.Forms;

using Ixmebex.UIControls;
using Ixmebex.Utilities;
using Ixmebex.UI.Resources;


namespace Ixmebex.UI
{
    partial class MainUIForm
    {
        #region Marksman LUSBL defaults

        public void Create_MarksmanLUSBL_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanLUSBL = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_LUSBL);

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Disabled));

            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled));
            }

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled));

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled));
                MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled));
            }

            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Disabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Disabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled));
            MarksmanLUSBL.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled));

            m_AllDefaultMenuProductVariants.Add(MarksmanLUSBL);
        }

        #endregion

        #region Marksman MRAMS defaults

        public void Create_MarksmanMRAMS_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanMRAMS = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_MRAMS);

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Disabled));


            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled));
            }

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled));

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled));
                MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled));
            }

            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Disabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Disabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled));
            MarksmanMRAMS.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled));

            m_AllDefaultMenuProductVariants.Add(MarksmanMRAMS);
        }

        #endregion

        #region Marksman Disruptor Remote defaults

        public void Create_MarksmanDR_Defaults()
        {
            Ixmebex.UI.ProductVariantMenuDefaults MarksmanDR = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Marksman_DisruptorRemote);

            MarksmanDR.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Enabled));

            if (Ixmebex.ProductSettings.SupportsMultipleJobs())
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled));
            }

            MarksmanDR.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled));

            MarksmanDR.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled));

            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering)
            {
                // Enable for specific favourable cases only (supporting both
                // SST6 beacon types and Engineering mode).
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled));
            }
            else
            {
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled));
                MarksmanDR.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled));
            }

            MarksmanDR.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Disabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Disabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled));
            MarksmanDR.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled));

            m_AllDefaultMenuProductVariants.Add(MarksmanDR);
        }

        #endregion

    }
}
