/*
 * Builds the default enabled or disabled state of every main-menu entry for three product types,
 * so that each variant starts from a complete menu profile. Each method creates one
 * ProductVariantMenuDefaults for an eDeNovoProductType value and adds one MenuDefault per menu
 * item in a fixed sequence. It then appends that object to the shared
 * m_AllDefaultMenuProductVariants collection. Most options are fixed per variant, but two groups,
 * the multi-job commands and the group-interrogate commands, are decided from ProductSettings when
 * the method runs. The menu item fields are also read at call time, so an item not yet created
 * would be passed to MenuDefault as null.
 */
using System.Linq.Expressions;
using System.Management;
using System.Media;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using DeviceInterfaces;
using Ixmebex.Devices;
using Devices;
using Ixmebex.Security;
using Ixmebex.UI.Interfaces;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UI
{
	public partial class MainUIForm : Ixmebex.UIControls.BaseForm, IMainUIHost, IUserTransactionLog
	{
        /// <summary>
        /// Ranger 2 Pro Defaults
        /// </summary>
        public void Create_Ranger2ProDR_Defaults()
        {
            // The profile is keyed by eDeNovoProductType.Ranger2ProFleetDR. Every entry added
            // below belongs to this object, which stays local until it is appended to
            // m_AllDefaultMenuProductVariants as the last step.
            ProductVariantMenuDefaults ranger2ProVariant = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2ProFleetDR);

            // Job commands come first. In this profile all three are enabled. becomeMasterMenuItem
            // is one of the differences from the two Mini profiles, which disable it.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Visible));

            // Both branches add the same four items with opposite options, so the number of
            // entries does not depend on the result of the check. For example, if
            // SupportsMultipleJobs() returns false, all four items get Option.Hidden, while
            // saveJobMenuItem, which sits outside this condition, stays Enabled.
            if (ProductSettings.SupportsMultipleJobs())
            {
                // Reached only when the multi-job check passes. The four job-file commands are
                // then all enabled together.
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                // Without multi-job support, the same four items are still listed but marked
                // Option.Hidden rather than left out. Each item therefore keeps an explicit
                // default in this profile.
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            // saveJobMenuItem sits outside the multi-job condition and is enabled in every
            // profile. temporaryUnlockToolStripMenuItem on the next line is enabled only here;
            // both Mini profiles disable it.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
            // printScreenMenuItem, exitMenuItem and the two view entries that follow are enabled
            // in all three profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));

            // Reporting and history viewers. Of this block, only viewINSMenuItem differs between
            // profiles: it is enabled here and disabled in both Mini profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            // toolsMenuItem is enabled in every profile, whatever options the tool entries after
            // it receive.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));

            // ArrayPlannerMenuItem is enabled in this profile only. The other two profiles disable
            // it.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Visible));

            // ERAMenuItem is Disabled in all three profiles, as are MRAMsMenuItem and RPSMenuItem
            // further down. Each profile states this separately, so changing one of them means
            // editing all three methods.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            // CASIUSMenuItem, EnvironmentalMenuItem and GeodesyMenuItem are enabled in every
            // profile.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            // Both flags must be true for the group-interrogate commands to be enabled. For
            // example, SupportsSST6Beacons true with SupportsEngineering false makes the && false,
            // so the else branch runs and all three entries are Disabled. The same check is
            // repeated word for word in the other two methods.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                // The root entry and its two companions are switched by one condition. As a
                // result, they always share the same option in this profile.
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                // The else branch lists the same three items as Disabled rather than omitting
                // them. This keeps the entry count identical for both outcomes of the check.
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            // QuickTrackToolMenuItem is enabled everywhere. BSMMenuItem is enabled only in this
            // profile; both Mini profiles disable it.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            // AdvancedToolStripMenuItem and ManualCommandMenuItem are enabled in all three
            // profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));

            // The five entries starting here, the waypoint commands and
            // AcousticSynchronisationMenuItem, are enabled in this profile. Both Mini profiles
            // disable all five.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
            // AttitudeHeadingCalibrationToolMenuItem and AverageFixToolStripMenuItem are enabled
            // in every profile.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            // XSENSCalibrationMenuItem is Disabled here but Enabled in both Mini profiles. It is
            // one of the only two items that a Mini profile turns on while this profile does not;
            // the other is ESHSupportToolMenuItem below.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            // The transceiver calibration, admittance and firmware entries from here through
            // TransceiverFirmwareDownloadToolMenuItem are enabled in all three profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            // ESHSupportToolMenuItem is disabled here and enabled in the Mini profiles.
            // NSHFirmwareDownloadToolMenuItem on the next line follows the opposite pattern:
            // enabled here and disabled in both Mini profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            // GraphEditorMenuItem, and SimulateToolStripMenuItem two lines down, are enabled only
            // in this profile.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Visible));
            // The maintenance entries are enabled in every profile. The exceptions are
            // importToolStripMenuItem and exportToolStripMenuItem, which only this profile
            // enables; dataExportMenuItem stays enabled in all three.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Visible));
            // The options entries are enabled everywhere except backdropOptionsMenuItem, which is
            // enabled in this profile alone.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Visible));
            // The help block, from helpMenuItem through aboutMenuItem, carries the same Enabled
            // option in all three profiles.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            // PingerLocatorMenuItem is the last entry in every profile and is enabled in each.
            ranger2ProVariant.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // The profile is appended only after all entries are added. That makes 3 + 4 + 6 + 8 +
            // 1 + 4 + 3 + 6 + 42 = 77 entries whichever branches ran. Each call appends a new
            // object rather than replacing one, so calling this method twice leaves two profiles
            // for Ranger2ProFleetDR in the collection.
            m_AllDefaultMenuProductVariants.Add(ranger2ProVariant);
        }
        /// <summary>
        /// Ranger 2 Mini
        /// </summary>
        public void Create_Ranger2Mini_Defaults()
        {
            // This profile is keyed by eDeNovoProductType.Ranger2MiniDR. It follows the same item
            // sequence and the same two ProductSettings conditions as the Pro profile, and differs
            // only in some fixed options.
            ProductVariantMenuDefaults ranger2MiniVariant = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2MiniDR);

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            // becomeMasterMenuItem is disabled here, unlike the Pro profile. The job root and edit
            // entries stay enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));

            // This is the same multi-job rule as in the other profiles. The four commands flip
            // together, and saveJobMenuItem below is unaffected.
            if (ProductSettings.SupportsMultipleJobs())
            {
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                // Each item is still listed as Disabled, so this profile also keeps an explicit
                // default for it when multi-job support is absent.
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            // temporaryUnlockToolStripMenuItem is disabled in this profile. The rest of the block
            // matches the Pro profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            // viewINSMenuItem is disabled here. The other reporting and history viewers in this
            // block stay enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));

            // ArrayPlannerMenuItem is disabled, as in the environmental recorder profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            // Both SST6 beacon support and engineering support are required. Otherwise the three
            // group-interrogate entries fall to Disabled, exactly as in the Pro profile.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                // Listing the three items as Disabled keeps the entry count at 77 whatever the
                // flags are.
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            // BSMMenuItem is disabled in this profile. MRAMsMenuItem and RPSMenuItem stay disabled
            // as in every profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));

            // All four waypoint entries and AcousticSynchronisationMenuItem are disabled here,
            // where the Pro profile enables them.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            // XSENSCalibrationMenuItem is enabled here, whereas the Pro profile disables it.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            // ESHSupportToolMenuItem is enabled and NSHFirmwareDownloadToolMenuItem on the next
            // line is disabled. This is the reverse of the Pro profile for both.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            // GraphEditorMenuItem is disabled here, and so is SimulateToolStripMenuItem two lines
            // down. The surrounding acoustic analysis entries stay enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            // importToolStripMenuItem is disabled, and so is exportToolStripMenuItem two lines
            // down. dataExportMenuItem and diskCleanupToolStripMenuItem stay enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            // backdropOptionsMenuItem is the only options entry disabled in this profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // This profile holds 77 entries, the same count as the Pro profile. Each call adds
            // another Ranger2MiniDR profile to the shared collection.
            m_AllDefaultMenuProductVariants.Add(ranger2MiniVariant);
        }

        /// <summary>
        /// Ranger 2 Mini Environmental Recorder
        /// </summary>
        public void Create_Ranger2MiniER_Defaults()
        {
            // This profile is keyed by eDeNovoProductType.Ranger2MiniEnvironmentalRecorder. Its
            // option values match the Ranger2MiniDR profile entry for entry, but they are written
            // out separately, so a change to one Mini profile is not carried to the other.
            ProductVariantMenuDefaults ranger2MiniVariant = new ProductVariantMenuDefaults(eDeNovoProductType.Ranger2MiniEnvironmentalRecorder);

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
            // As in the Ranger2MiniDR profile, becomeMasterMenuItem is disabled while the job root
            // and edit entries are enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));

            // The multi-job check is evaluated again here rather than reused from another method.
            // It still reads the same ProductSettings value at call time.
            if (ProductSettings.SupportsMultipleJobs())
            {
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
            }
            else
            {
                // This is the disabled fallback for the four job-file commands. It matches the
                // other two profiles.
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
            // temporaryUnlockToolStripMenuItem is disabled, as in the other Mini profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
            // viewINSMenuItem is disabled. The other viewers here keep the options shared by all
            // profiles.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));

            // ArrayPlannerMenuItem is disabled, and ERAMenuItem two lines down is disabled in
            // every profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));

            // This is the same two-flag gate for group interrogation. If either ProductSettings
            // flag is false, all three entries below the else are used.
            if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
            {
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
            }
            else
            {
                // The three entries are disabled together, matching the other profiles' else
                // branch.
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            }

            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
            // BSMMenuItem, MRAMsMenuItem and RPSMenuItem are all disabled in this profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));

            // The waypoint and acoustic synchronisation entries are disabled, mirroring the
            // Ranger2MiniDR profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
            // XSENSCalibrationMenuItem is enabled here, as in the other Mini profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
            // ESHSupportToolMenuItem is enabled and NSHFirmwareDownloadToolMenuItem on the next
            // line is disabled, matching the other Mini profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
            // GraphEditorMenuItem is disabled, and so is SimulateToolStripMenuItem two lines down.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
            // importToolStripMenuItem and exportToolStripMenuItem are disabled. The maintenance
            // entries around them remain enabled.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
            // backdropOptionsMenuItem is disabled. The help entries that follow are enabled as in
            // every profile.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            // PingerLocatorMenuItem closes the sequence, giving this profile 77 entries like the
            // other two.
            ranger2MiniVariant.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));

            // The environmental recorder profile joins the shared collection last. Each call
            // appends another copy for this product type.
            m_AllDefaultMenuProductVariants.Add(ranger2MiniVariant);
        }
    }
}
