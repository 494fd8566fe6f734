/*
 * Builds, for each of three product variants, a list that pairs main-window menu items with a
 * default Visible or Hidden option, and appends that list to the shared collection
 * m_AllDefaultMenuProductVariants. Each Create method makes a fresh ProductVariantMenuDefaults
 * tagged with its eDeNovoProductType, adds 77 MenuDefault entries in one fixed order, then appends
 * the finished object. Two groups of entries read ProductSettings at call time: the four job-file
 * items follow SupportsMultipleJobs(), and the three group-interrogate items follow
 * SupportsSST6Beacons combined with SupportsEngineering. The methods share only that collection
 * and don't call each other, so the order in which they are called sets the order of variants in
 * it.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Management;

using Ixmebex.Security;


using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    /// <summary>
    /// Main UI Form.
    /// </summary>
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Fills the Ranger2USBL list, the most restrictive of the three: compared with Ranger2DP
        /// it also hides ArrayPlannerMenuItem, SimulateToolStripMenuItem and the four way-point
        /// items. Each call builds a new object and appends it, and nothing here looks for an
        /// existing Ranger2USBL entry, so calling it twice leaves two entries for the variant in
        /// m_AllDefaultMenuProductVariants.
        /// </summary>
        public void Create_Ranger2USBL_Defaults()
        {
            // The product type passed here is what marks these 77 entries as belonging to
            // Ranger2USBL rather than to the other two variants built below.
            ProductVariantMenuDefaults temp = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2USBL);

            // Entries are added in call order, so the list keeps the same sequence in all three
            // methods, and entry N names the same menu item in every variant whichever branches
            // are taken.
            temp.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            // becomeMasterMenuItem is Hidden in all three variants, and so are ERAMenuItem,
            // MRAMsMenuItem, RPSMenuItem, XSENSCalibrationMenuItem and ESHSupportToolMenuItem; a
            // change to any of these must be made in each method to keep the variants in line.
            temp.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
            // Both branches add the same four items in the same order and differ only in the
            // option, so the list always has 77 entries. For example, with SupportsMultipleJobs()
            // false, newJobMenuItem, openJobMenuItem and both save-as items get Hidden, while
            // saveJobMenuItem below stays Visible either way.
            if (ProductSettings.SupportsMultipleJobs())
            {
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                // Reached when only one job is supported; the single job can still be edited and
                // saved through editJobMenuItem and saveJobMenuItem, which are Visible whichever
                // branch runs.
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }
            // From here the options no longer depend on settings until the group-interrogate
            // check, so these 19 entries are the same on every call for this variant.
            temp.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            // ArrayPlannerMenuItem is Hidden only for Ranger2USBL; both Ranger2ProUSBL and
            // Ranger2DP set it Visible.
            temp.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
            // Both flags must be true for the three group-interrogate items to be Visible. Because
            // && short-circuits, SupportsEngineering is only read when SupportsSST6Beacons is
            // true. Example: SST6 true and engineering false gives Hidden for all three items.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                // Reached when either flag is false; the same three items are still added so that
                // the entry count and order match the Visible branch.
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }
            temp.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            // BSMMenuItem is Hidden here and in Ranger2DP; only Ranger2ProUSBL sets it Visible.
            temp.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            // The way-point parent and its three child items are Hidden together for this variant;
            // Ranger2ProUSBL and Ranger2DP set all four Visible. Keeping parent and children the
            // same avoids a Visible child under a Hidden parent in the defaults.
            temp.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            // SimulateToolStripMenuItem is Hidden only for Ranger2USBL; the other two variants set
            // it Visible.
            temp.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            // importToolStripMenuItem and exportToolStripMenuItem two lines down are Hidden here
            // and in Ranger2DP, while dataExportMenuItem and diskCleanupToolStripMenuItem stay
            // Visible in every variant.
            temp.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            // backdropOptionsMenuItem is Hidden for Ranger2USBL and Ranger2DP; Ranger2ProUSBL is
            // the only variant that sets it Visible.
            temp.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            // PingerLocatorMenuItem is the last entry and is Visible in all three variants.
            temp.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // The list only reaches the shared collection here, after all 77 entries are added, so
            // the collection never holds a partly built Ranger2USBL list. The options are stored
            // as evaluated now, and later changes to ProductSettings don't alter them.
            m_AllDefaultMenuProductVariants.Add(temp);
        }
        /// <summary>
        /// Fills the Ranger2ProUSBL list, the most permissive of the three: every item that any
        /// variant shows is Visible here, and it is the only variant that shows BSMMenuItem,
        /// importToolStripMenuItem, exportToolStripMenuItem and backdropOptionsMenuItem. It shares
        /// the entry order, the setting-dependent branches and the append-without-check behaviour
        /// of the other two methods.
        /// </summary>
        public void Create_Ranger2ProUSBL_Defaults()
        {
            // Tagged Ranger2ProUSBL; apart from this type and the options on the fixed lines
            // below, the object is built the same way as the Ranger2USBL one.
            ProductVariantMenuDefaults temp = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2ProUSBL);

            temp.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
            // Same job-file rule as the other variants, read from ProductSettings when this method
            // runs, so all three variants agree on these four items for a given setting.
            if (ProductSettings.SupportsMultipleJobs())
            {
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }
            temp.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            // Visible here and in Ranger2DP; Ranger2USBL is the only variant that hides
            // ArrayPlannerMenuItem.
            temp.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
            // Same rule as the other variants: the group-interrogate items are Visible only when
            // the product supports both SST6 beacons and engineering.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }
            temp.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            // Ranger2ProUSBL is the only variant whose default shows BSMMenuItem; the other two
            // set it Hidden.
            temp.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            // The way-point parent and its three child items are all Visible, matching Ranger2DP.
            temp.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            // SimulateToolStripMenuItem is Visible here and in Ranger2DP.
            temp.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            // importToolStripMenuItem and exportToolStripMenuItem two lines down are Visible only
            // in this variant.
            temp.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            // backdropOptionsMenuItem is Visible only in this variant.
            temp.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // Appends the finished Ranger2ProUSBL list, with 77 entries as in the other variants,
            // to the collection shared by all three methods.
            m_AllDefaultMenuProductVariants.Add(temp);
        }
        /// <summary>
        /// Fills the Ranger2DP list, which sits between the other two: it matches Ranger2ProUSBL
        /// except that BSMMenuItem, importToolStripMenuItem, exportToolStripMenuItem and
        /// backdropOptionsMenuItem are Hidden. It matches Ranger2USBL except that
        /// ArrayPlannerMenuItem, SimulateToolStripMenuItem and the four way-point items are
        /// Visible.
        /// </summary>
        public void Create_Ranger2DP_Defaults()
        {
            // Tagged Ranger2DP; the entries added below follow the same order and count as the
            // other two variants.
            ProductVariantMenuDefaults temp = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2DP);
            temp.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
            // Same job-file rule as the other variants; with SupportsMultipleJobs() true, all four
            // items are Visible.
            if (ProductSettings.SupportsMultipleJobs())
            {
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                temp.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }
            temp.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
            // Visible, as in Ranger2ProUSBL; Ranger2USBL hides it.
            temp.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
            // Same two-flag check as the other variants, evaluated when this method runs.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                temp.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }
            temp.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            // Hidden, as in Ranger2USBL; only Ranger2ProUSBL shows BSMMenuItem.
            temp.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
            // The four way-point items are Visible together, as in Ranger2ProUSBL.
            temp.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            // Visible, as in Ranger2ProUSBL.
            temp.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            // importToolStripMenuItem and exportToolStripMenuItem two lines down are Hidden, as in
            // Ranger2USBL.
            temp.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            // Hidden, as in Ranger2USBL; only Ranger2ProUSBL shows backdropOptionsMenuItem.
            temp.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
            temp.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            temp.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // Appends the finished Ranger2DP list to the shared collection. Where it lands
            // relative to the other two variants depends only on the order in which the three
            // Create methods are called.
            m_AllDefaultMenuProductVariants.Add(temp);
        }


    }
}
