/*
 * Builds, for each licensed product variant, a flat list that pairs main-menu items with a locked
 * enabled or disabled option, and keeps these lists in m_AllDefaultMenuProductVariants for lookup
 * by variant. Create_ProductVariant_MenuDefaults runs every per-variant builder in a fixed order,
 * and each builder appends exactly one ProductVariantMenuDefaults as its last step.
 * GetMenuDefaults later scans that shared list and returns the first entry whose variant matches.
 * Saving walks the top-level items of m_MenuBar and turns each tagged item into an XML element
 * holding its type, fixed identifier and availability, then hands the elements to m_UIPersistence
 * along with the variant and the dongle settings hash. Every entry point logs and swallows
 * exceptions instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Ixmebex.Helpers;
using DeviceInterfaces;
using Ixmebex.UIControls;
using System.Collections.Generic;

namespace Ixmebex.UI
{
    /// <summary>
    /// Main UI Entry.
    /// </summary>
    public partial class MainUIForm
    {

        /// <summary>
        /// Returns the shared list itself, not a copy, so a caller that adds to or clears it
        /// changes what GetMenuDefaults searches. The builders below append to the backing field
        /// directly rather than through this property.
        /// </summary>
        public List<ProductVariantMenuDefaults> AllDefaultMenuProductVariants { get { return m_AllDefaultMenuProductVariants; } }
        /// <summary>
        /// Exposes the backing list directly. The save path below does not read this list; it takes
        /// FormsMenuData from each menu item's Tag instead.
        /// </summary>
        public List<FormsMenuData> MenuData { get { return m_MenuData; } }

        /// <summary>
        /// Create the defaults for the specific Ranger2 Survey variant.
        /// This includes a list of all menu items which are visible for the Master Control and Track views
        /// together with the way the menu item is to respond to dongle changes and the RPS type.
        /// </summary>
        public void Create_Ranger2SurveyL_Defaults()
        {

            // The variant key is fixed at construction and is what GetMenuDefaults matches on.
            // Every entry added below uses a _Locked option, and this builder and the two that
            // follow add the same 77 menu items in the same order, so the variants differ only in
            // the option chosen per item.
            ProductVariantMenuDefaults menuDefault = new ProductVariantMenuDefaults(Security.eDeNovoProductType.TRITECH_RANGER2_SURVEY_L);
            menuDefault.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled_Locked));
            // becomeMasterMenuItem is disabled in all three builders here, whatever the product
            // settings.
            menuDefault.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Disabled_Locked));
            // Both branches add the same four job-file items and only the option differs, so the
            // list holds an entry for each of them whatever SupportsMultipleJobs returns. The
            // result is read once, when this method runs, and the chosen option is stored in the
            // entry.
            if (ProductSettings.SupportsMultipleJobs())
            {
                // Multiple jobs are supported, then all 
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled_Locked ));
            }
            else
            {
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled_Locked ));
            }
            menuDefault.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled_Locked));
            // Temporary unlock is enabled for this variant but disabled in both builders that
            // follow.
            menuDefault.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled_Locked));

            // View
            menuDefault.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled_Locked)  );
                menuDefault.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled_Locked));
                // The INS viewer is enabled here, and both later builders disable it.
                menuDefault.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Enabled_Locked));

                // View -> Communications...
                menuDefault.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled_Locked));  
                menuDefault.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled_Locked));

            // Tools
            menuDefault.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled_Locked));

                // Tools -> Calculators...
                 menuDefault.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Enabled_Locked));
                 // ERAMenuItem is disabled in all three builders shown.
                 menuDefault.MenuDefaults.Add(new MenuDefault(ERAMenuItem,Option.Disabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled_Locked));

                 // Both flags must be true to enable the three group interrogate items. For
                 // example, SupportsSST6Beacons true with SupportsEngineering false takes the else
                 // branch and disables all three. The same three items are added on either path,
                 // so the entry count does not change.
                 if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
                 {
                     // Group interrogate requires SST6 beacons!
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled_Locked));
                 }
                 else
                 {
                     // Group interrogate requires SST6 beacons!
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled_Locked));
                 }
                     menuDefault.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled_Locked)  );
                     menuDefault.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Enabled_Locked));
                     // MRAMsMenuItem and RPSMenuItem are disabled in every builder shown,
                     // independent of any product setting.
                     menuDefault.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem,Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Disabled_Locked));

                // Tools -> Advanced...
                menuDefault.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled_Locked)   );

                //-- Tools -> Advanced -> Way Points
                    menuDefault.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Enabled_Locked));
                    // The waypoint items are enabled for this variant and disabled in both later
                    // builders.
                    menuDefault.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Enabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Enabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Enabled_Locked));

                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled_Locked));
                // This calibration item and ESHSupportToolMenuItem are the only items this variant
                // disables that both later builders enable.
                menuDefault.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem,Option.Disabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem,Option.Disabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Enabled_Locked  ));

                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Enabled_Locked));              

                // Tools -> Maintenance...
                menuDefault.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled_Locked));
                 menuDefault.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Enabled_Locked));

                menuDefault.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Enabled_Locked));
				// The help items are enabled in every builder shown. Each builder fills its own
				// list, so a new help item must be added to each builder separately to appear in
				// all variants.
				menuDefault.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled_Locked));
		        menuDefault.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled_Locked));

                menuDefault.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled_Locked));

            // The variant is appended only after every entry has been added, so an exception above
            // leaves it out of the list entirely rather than half built. Calling this method twice
            // appends a second entry with the same key, and GetMenuDefaults never reaches that
            // second entry.
            m_AllDefaultMenuProductVariants.Add(menuDefault);
        }
 

        /// <summary>
        /// Create the defaults for the Ixmebex Ranger2 Micro.
        /// </summary>
        public void Create_Ranger2Micro_Defaults()
        {

            // Compared with the first builder, this variant disables several items: temporary
            // unlock, the INS viewer, array planner, CASIUS, BSM, waypoints, acoustic
            // synchronisation, transceiver admittance test, NSH firmware download, graph editor,
            // simulate, import, export and backdrop options. It enables ESH support and one
            // calibration item instead.
            ProductVariantMenuDefaults menuDefault = new ProductVariantMenuDefaults(Security.eDeNovoProductType.IXMEBEX_RANGER2_MICRO);
            menuDefault.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled_Locked));
            menuDefault.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Disabled_Locked ));
            // This is the same four-item job-file switch as in the first builder, evaluated again
            // for this variant.
            if (ProductSettings.SupportsMultipleJobs())
            {
                // Multiple jobs are supported, then all 
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled_Locked ));
            }
            else
            {
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled_Locked ));
            }
            menuDefault.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Disabled_Locked  ));
            menuDefault.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled_Locked ));

            // View
            menuDefault.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Disabled_Locked ));

                // View -> Communications...
                menuDefault.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled_Locked ));

            // Tools
            menuDefault.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled_Locked ));

                // Tools -> Calculators...
                menuDefault.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled_Locked ));

                // The same two-flag rule applies as in the first builder. For instance, a product
                // with SST6 support but no engineering support gets all three group interrogate
                // items disabled.
                if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
                {
                    // Group interrogate requires SST6 beacons!
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled_Locked));
                }
                else
                {
                    // Group interrogate requires SST6 beacons!
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled_Locked));
                    menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled_Locked));
                }
                menuDefault.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Disabled_Locked ));

                // Tools -> Advanced...
                menuDefault.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled_Locked ));

                // Tools -> Advanced-> Way Points
                menuDefault.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Disabled_Locked ));

                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Disabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled_Locked   ));
                // This calibration item is enabled here and in the robotics builder, but disabled
                // in the first builder.
                menuDefault.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem,Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled_Locked));
                // Transceiver admittance test is the only entry where this variant and the
                // robotics builder that follows differ: it is disabled here and enabled there.
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Enabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Disabled_Locked  ));

                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Disabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Disabled_Locked ));         

                // Tools -> Maintenance...
                menuDefault.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Disabled_Locked   ));
                menuDefault.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Disabled_Locked ));

                menuDefault.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled_Locked ));
                // Backdrop options are disabled here and in the robotics builder, but enabled in
                // the first builder.
                menuDefault.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Disabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled_Locked));

            // The variant is added last, as in the other builders, so a failure while building
            // leaves no partial entry for it.
            m_AllDefaultMenuProductVariants.Add(menuDefault);
        }

        /// <summary>
        /// Create the defaults for the Ixmebex Ranger2 Micro Robotics.
        /// </summary>
        public void Create_Ranger2MicroRobotics_Defaults()
        {

            // This list matches the previous builder except that
            // TransceiverAdmittanceTestToolStripMenuItem is enabled, so keeping the two variants
            // in step means editing both lists.
            ProductVariantMenuDefaults menuDefault = new ProductVariantMenuDefaults(Security.eDeNovoProductType.IXMEBEX_RANGER2_MICRO_ROBOTICS);
            menuDefault.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Disabled_Locked ));
            // As in the other builders, the four job-file items are enabled or disabled as a
            // group, based on SupportsMultipleJobs at the moment this runs.
            if (ProductSettings.SupportsMultipleJobs())
            {
                // Multiple jobs are supported, then all 
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Enabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Enabled_Locked));
            }
            else
            {
                menuDefault.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Disabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Disabled_Locked ));
            }
            menuDefault.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Disabled_Locked  ));
            menuDefault.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Enabled_Locked ));

            // View
            menuDefault.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Enabled_Locked ));
            menuDefault.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Enabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Disabled_Locked));
            
                // View -> Communications...
                menuDefault.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Enabled_Locked ));

            // Tools
            menuDefault.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Enabled_Locked  ));

                // Tools -> Calculators...
                 menuDefault.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Disabled_Locked )  ) ;
                 menuDefault.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Disabled_Locked  ));
                 menuDefault.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Disabled_Locked ));
                 menuDefault.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Enabled_Locked ));
                 menuDefault.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Enabled_Locked ));

                 // Group interrogate again needs both SupportsSST6Beacons and SupportsEngineering.
                 // If either is false, the three items are stored disabled.
                 if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
                 {
                     // Group interrogate requires SST6 beacons!
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Enabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Enabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Enabled_Locked));
                 }
                 else
                 {
                     // Group interrogate requires SST6 beacons!
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Disabled_Locked));
                 }

                     menuDefault.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Enabled_Locked ));
                     menuDefault.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Disabled_Locked ));
                     menuDefault.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Disabled_Locked));
                     menuDefault.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Disabled_Locked ));

                // Tools -> Advanced...
                menuDefault.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Enabled_Locked ));

                    // Tools -> Advanced-> Way Points
                    menuDefault.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Disabled_Locked ));
                    menuDefault.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Disabled_Locked ));
                    menuDefault.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Disabled_Locked ));
                    menuDefault.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Disabled_Locked  ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Enabled_Locked   ));
                menuDefault.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem,Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Enabled_Locked));
                // Enabled here and disabled in the previous builder; this is the one option that
                // separates the two variants.
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Disabled_Locked ));

                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Disabled_Locked ));

                // Tools -> Maintenance...
                menuDefault.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Disabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Disabled_Locked ));

                menuDefault.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Enabled_Locked));
                menuDefault.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Disabled_Locked));
				menuDefault.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Enabled_Locked ));
				menuDefault.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Enabled_Locked ));
                menuDefault.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Enabled_Locked));

            // This is the last builder Create_ProductVariant_MenuDefaults invokes, so its entry
            // sits at the end of the shared list.
            m_AllDefaultMenuProductVariants.Add(menuDefault);
        }


        /// <summary>
        /// Allow creation of menu defaults for the various DeNovo products.
        /// </summary>
        public void Create_ProductVariant_MenuDefaults()
        {
            // Every builder runs in sequence inside one try block. If any builder throws, the
            // error is logged and all builders after it are skipped, while the variants already
            // appended stay in the list. Nothing clears m_AllDefaultMenuProductVariants first, so
            // each call appends another full set.
            try
            { 
                // Built first, so when the list starts empty its entries are the first ones
                // GetMenuDefaults examines.
                Create_UnknownDeNovoProduct_Defaults();

                Create_MarksmanLUSBL_Defaults();
                Create_MarksmanMRAMS_Defaults();
                Create_MarksmanDR_Defaults();
                Create_Ranger2Lite_Defaults();
                Create_Ranger2OBCHF_Defaults();
                Create_Ranger2OBCMF_Defaults();
                Create_Ranger2USBL_Defaults();
                Create_Ranger2ProUSBL_Defaults();
                Create_Ranger2DP_Defaults();
                Create_Ranger2ProDR_Defaults();
                Create_Ranger2Mini_Defaults();
                // The three builders shown above run in this order among the others; the order of
                // these calls sets the order of entries in the shared list.
                Create_Ranger2SurveyL_Defaults();
                Create_Ranger2MiniER_Defaults();
                Create_Ranger2MiniHF_Defaults();
                Create_Ranger2MiniRoboticsER_Defaults();
                Create_Ranger2MiniRobotics_Defaults();
                Create_Ranger2Micro_Defaults();
                Create_Ranger2MicroRobotics_Defaults();

            }
            catch (Exception error)
            {
                // The exception is logged rather than passed on, so the caller gets no signal that
                // later variants were skipped. GetMenuDefaults then returns null for those
                // variants.
                WindowsEvent.Log(error);
                return;
            }
        }

        /// <summary>
        /// Gets the defaults for the specified the DeNovo product variant.
        /// 
        /// </summary>
        /// <param name="productVariant">DongleType.</param>
        /// <returns>Default or null.</returns>
        public ProductVariantMenuDefaults GetMenuDefaults(Security.eDeNovoProductType productVariant)
        {
            // Stays null unless a match is found. Callers receive null for a variant no builder
            // added, for an empty list, and for any exception during the scan.
            ProductVariantMenuDefaults foundVariant = null;
            try
            { 
                // This is a linear scan in list order, and the break keeps the first match, so if
                // the same variant was appended more than once the earliest entry wins. If the
                // property returned null, the foreach throws NullReferenceException, which the
                // catch logs before returning null.
                foreach (ProductVariantMenuDefaults variant in AllDefaultMenuProductVariants)
                {
                    // Plain enum equality. When nothing matches, there is no fallback to the
                    // unknown-product defaults; the caller simply gets null.
                    if (variant.ProductVariant == productVariant)
                    {
                        foundVariant = variant;
                        break;
                    }
                }
        
            }
            catch (Exception error)
            {
                WindowsEvent.Log(error);
                // The break leaves the loop straight after the assignment, so any exception caught
                // here arose before a match was stored, and this returns null.
                return foundVariant;
            }

            return foundVariant;

        }


        /// <summary>
        /// Save menu states to XML doc.
        /// </summary>
        public void SaveMenuStates()
        {
            // The steps run in a fixed order so the single Save at the end writes the menu states,
            // the defaulted-variant marker and the settings hash together. An exception in any
            // step before Save is logged, and the file is not written by this call.
            try
            {
                // With an invalid dongle nothing is built and nothing is written.
                if (ProductSettings.IsDongleValid)
                {
                    // Get the XML doc from persistence mechanism
                    var xmlDoc = m_UIPersistence.XMLDocument;

                    // Save the menu states
                    SaveMenuStatesToXML(xmlDoc);

                    // We must also save the fact that the menus just saved was defaulted
                    // This is checked when restoring the menus to ensure we do not refetch
                    // and then restore the menu's after they are shown to the user. Which results in a flicker.
                    m_UIPersistence.SetDefaultedMenuProductVariant(ProductSettings.DeNovoType);

                    // Save the dongle setting hash code so that on next launch we can 
                    // detect a previous launch had a different set of 
                    // restrictions defined in the dongle and so one is safer to simply default all the menus
                    // so that "transaction" (dongle) parameters set at launch remain consistent for the duration
                    // of the application session.
                    m_UIPersistence.SetDongleSettingsHashCode(ProductSettings.GetDeNovoDongleSettingsHashCode());

                    // Save out the file.
                    m_UIPersistence.Save();
                }
                
            }
            catch (Exception error)
            {
                // Errors from SaveMenuStatesToXML never reach this catch, because that method
                // catches its own. Only failures from the persistence object or ProductSettings
                // are logged at this level.
                WindowsEvent.Log(error);
                return;
            }

        }

        /// <summary>
        /// Save the menu states to XML.
        /// </summary>
        /// <param name="doc">XmlDocument.</param>
        void SaveMenuStatesToXML(XmlDocument doc)
        {
            // Collects one flat list of elements, inserts nothing into the document tree itself,
            // and passes the list to m_UIPersistence.SaveMenuStates. Elements are created with
            // doc, the persistence object's own XmlDocument, because XmlDocument refuses to insert
            // nodes created by a different document.
            try
            {
                // Save all the menu items state -visible (defaulted).
                System.Collections.Generic.List<System.Xml.XmlElement> menuElements =
                    new System.Collections.Generic.List<System.Xml.XmlElement>();

                // Only the top-level items of m_MenuBar are walked here. Nested items are reached
                // through SaveSubMenuStatesToXML, and only for menu items that have drop-downs.
                foreach (ToolStripItem item in m_MenuBar.Items)
                {
                    var menu = item as ToolStripMenuItem;
                    // Both casts use as, so a failed cast yields null instead of throwing. The
                    // checks below pick the branch from whichever variable is non-null.
                    var separator = item as ToolStripSeparator;
                    // Items without FormsMenuData in their Tag are skipped completely, so an item
                    // added to the bar without that tag is never persisted.
                    FormsMenuData data = item.Tag as FormsMenuData;
                    if (data != null)
                    {
                        // Create the menu element
                        System.Xml.XmlElement element = null;

                        // A ToolStripMenuItem and a ToolStripSeparator are distinct types, so at
                        // most one branch runs. Any other tagged ToolStripItem, such as a text
                        // box, leaves element null and is dropped at the end.
                        if (menu != null)
                        {
                            // The element name is the control's Name, so an empty or XML-invalid
                            // name makes CreateElement throw. The catch below then logs it, and
                            // none of the elements gathered so far are handed over.
                            element = doc.CreateElement(item.Name);

                            // Set the identifier
                            XMLHelper.SaveAttribute(ref doc, ref element, "Type", "MENU_ITEM");
                            XMLHelper.SaveAttribute(ref doc, ref element, "ID", data.FixedIdentifier);
                            // Available is used rather than Visible because Windows Forms reports
                            // Visible as false whenever the menu is not on screen, while Available
                            // holds the item's own setting. A normal item therefore saves true
                            // even while its menu is closed.
                            XMLHelper.SaveAttribute(ref doc, ref element, "Visible", menu.Available);

                            // Recursion is entered only for items with at least one drop-down
                            // item; a leaf item contributes only its own element.
                            if (menu.DropDownItems != null && menu.DropDownItems.Count > 0)
                            {
                                // Sub-menu states go into the same flat menuElements list. This
                                // item's own element is appended only at the end of the loop body,
                                // so whatever SaveSubMenuStatesToXML adds lands before its parent
                                // in the saved list.
                                SaveSubMenuStatesToXML(ref doc, menuElements, ref menu);
                            }
                        }
                        else if (separator != null)
                        {
                            // Separators get the same ID and Visible attributes under a different
                            // Type value, so a reader tells the two apart by the Type attribute
                            // alone.
                            element = doc.CreateElement(item.Name);

                            // Set the identifier
                            XMLHelper.SaveAttribute(ref doc, ref element, "Type", "SEPARATOR");

                            XMLHelper.SaveAttribute(ref doc, ref element, "ID", data.FixedIdentifier);
                            // Available is used here for the same reason as for menu items: the
                            // saved value is the separator's own setting, not whether it is
                            // currently on screen.
                            XMLHelper.SaveAttribute(ref doc, ref element, "Visible", separator.Available);
                        }
                        // Drops a tagged item that was neither a menu item nor a separator.
                        if (element != null) menuElements.Add(element);
                    }
                }

                // Called once with the complete list. If an exception occurs earlier in the loop,
                // this call is never reached and no menu states are handed over.
                m_UIPersistence.SaveMenuStates(ref menuElements);
            }
            catch (Exception error)
            {
                // The exception is swallowed here, so SaveMenuStates still sets the defaulted
                // variant and the settings hash and calls Save even when these element states were
                // not handed over.
                WindowsEvent.Log(error);
                return;

            }
        }

    }
}
