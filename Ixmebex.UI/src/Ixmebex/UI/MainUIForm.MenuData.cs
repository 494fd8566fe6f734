/*
 * Builds the main window's menu table and the menu defaults for one product variant.
 * GenerateAndAssignMenuData empties m_MenuData and refills it with one FormsMenuData per menu item
 * or separator. It then walks that list, writing each entry's ActualName into its item's Text and
 * storing the entry itself in the item's Tag, so code that holds only a menu item can reach its
 * key and flags. Create_UnknownDeNovoProduct_Defaults builds a separate ProductVariantMenuDefaults
 * for eDNPT_Unknown with an On or Off MenuDefault for every menu item in the master list except
 * the separators, and appends it to m_AllDefaultMenuProductVariants. The two methods share only
 * the menu item fields and keep no state of their own.
 */
using System;
using System.Windows.Forms;

using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Security;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Create the master list of FormsMenuData entities.
        /// </summary>
        private void GenerateAndAssignMenuData()
        {
            // Everything, including the Text and Tag loop, runs inside one try block. If any step
            // throws, the exception is logged and the method returns without rethrowing.
            // m_MenuData keeps the entries added so far, and items the loop has not reached keep
            // their old Text and Tag.
            try
            {
                // Re-declare the menu data each time this function is called.
                m_MenuData.Clear();
                // Enter each menu item into the list
                m_MenuData.Add(new FormsMenuData(jobMenuItem, "SYSTEM", "&System"));
                // Five-argument entries give the access flag and a toolbar button. Here the flag
                // is false, with m_JobEditButton linked. Where no button exists, as on the next
                // line, null is passed explicitly.
                m_MenuData.Add(new FormsMenuData(editJobMenuItem, "JOB_SETUP", "S&etup ...", false, m_JobEditButton));
                // Because m_MenuData is cleared first, a repeated call rebuilds the list rather
                // than adding duplicates. Each call also creates fresh FormsMenuData objects,
                // which the loop below places in the Tags in place of the earlier ones.
                m_MenuData.Add(new FormsMenuData(becomeMasterMenuItem, "DR_BECOME_MASTER", "&Become Master", true, null));
                m_MenuData.Add(new FormsMenuData(newJobMenuItem, "NEW_JOB", "&New ...", true, null));
                m_MenuData.Add(new FormsMenuData(openJobMenuItem, "OPEN_JOB", "&Open ...", true, null));
                m_MenuData.Add(new FormsMenuData(saveJobMenuItem, "SAVE_JOB", "&Save", true, null));
                m_MenuData.Add(new FormsMenuData(saveAsToolStripMenuItem, "SAVE_JOB_AS", "Save &As ...", true, null));
                // Four-argument entries give the flag but no button argument. The button is left
                // to whatever the constructor uses when it is omitted.
                m_MenuData.Add(new FormsMenuData(saveAsTemplateToolStripMenuItem, "SAVE_JOB_AS_TEMPLATE", "Save as &Template", true));
                m_MenuData.Add(new FormsMenuData(temporaryUnlockToolStripMenuItem, "OVERRIDE_UI_LOCK", "Override &UI Lock", true, null));
                m_MenuData.Add(new FormsMenuData(printScreenMenuItem, "PRINT_MAIN_UI", "&Print ...", true, m_PrintButton));
                m_MenuData.Add(new FormsMenuData(exitMenuItem, "EXIT_APPLICATION", "E&xit", false, null));
                // Three-argument entries, such as this one and Alarms, Lodestar and Tools below,
                // pass only the item, key and label. Flag and button are left to the constructor's
                // own values.
                m_MenuData.Add(new FormsMenuData(viewToolStripMenuItem, "VIEW", "&View"));
                m_MenuData.Add(new FormsMenuData(viewBeaconsMenuItem, "BEACONS_TABLE", "&Beacons", false, m_ViewBeaconsButton));
                // Keys do not follow the field names. reportsMenuItem is keyed TELEGRAMS_TABLE,
                // viewINSMenuItem VIEW_LODESTAR_PARAMETERS, and configurationExportHelpMenuItem
                // IXMEBEX_SUPPORT. Code that finds entries by key must use the string written
                // here.
                m_MenuData.Add(new FormsMenuData(reportsMenuItem, "TELEGRAMS_TABLE", "&Telegrams", true, m_ViewReportsButton));
                m_MenuData.Add(new FormsMenuData(viewCommsPortsMenuItem, "PORTS_TABLE", "&Ports", false, m_ViewCommsTableButton));
                m_MenuData.Add(new FormsMenuData(alarmsHistoryViewerMenuItem, "ALARMS_TABLE", "&Alarms"));
                m_MenuData.Add(new FormsMenuData(eventsHistoryViewerMenuItem, "EVENTS_TABLE", "&Events", false, m_ViewEventsButton));
                m_MenuData.Add(new FormsMenuData(viewINSMenuItem, "VIEW_LODESTAR_PARAMETERS", "&Lodestar"));
                m_MenuData.Add(new FormsMenuData(commsMenuItem, "LIVE_COMMS", "&Comms", true, m_ViewCommsButton));
                m_MenuData.Add(new FormsMenuData(viewClearPositionHistoryMenuItem, "CLEAR_POSITION_HISTORY", "Clear &Position History"));
                m_MenuData.Add(new FormsMenuData(toolsMenuItem, "TOOLS", "&Tools"));
                m_MenuData.Add(new FormsMenuData(ArrayPlannerMenuItem, "ARRAY_PLANNER", "&Array Planner", true));
                m_MenuData.Add(new FormsMenuData(ERAMenuItem, "ERA", "&ERA", true, null));
                m_MenuData.Add(new FormsMenuData(CASIUSMenuItem, "CASIUS", "&CASIUS", true, null));
                m_MenuData.Add(new FormsMenuData(EnvironmentalMenuItem, "ENVIRONMENTAL", "&Environmental", true, m_EnvironmentalButton));
                m_MenuData.Add(new FormsMenuData(GeodesyMenuItem, "GEODESY", "Geo&desy", true, null));
                m_MenuData.Add(new FormsMenuData(GroupInterrogateRootMenuItem, "GROUP_INTERROGATE_ROOT", "&Group Interrogate"));
                // The two group-interrogate children set the flag to false without a button, while
                // their parent entry above uses the three-argument form.
                m_MenuData.Add(new FormsMenuData(GroupInterrogateMenuItem, "GROUP_INTERROGATE", "&Controller", false));
                m_MenuData.Add(new FormsMenuData(GroupInterrogateStatusViewerMenuItem, "GROUP_REPLY_STATUS", "&Reply Status", false));
                m_MenuData.Add(new FormsMenuData(QuickTrackToolMenuItem, "QUICK_TRACK", "&Quick Track", true, m_QuickTrackToolButton));
                m_MenuData.Add(new FormsMenuData(BSMMenuItem, "SENSOR_MONITORING", "Sensor M&onitoring", true));
                m_MenuData.Add(new FormsMenuData(MRAMsMenuItem, "MRAMS", "M&RAMS", true, null));
                m_MenuData.Add(new FormsMenuData(RPSMenuItem, "RISER_PROFILING", "R&iser Profiling", true));
                m_MenuData.Add(new FormsMenuData(PingerLocatorMenuItem, "PINGER_LOCATOR", "&Pinger Locator"));
                m_MenuData.Add(new FormsMenuData(AdvancedToolStripMenuItem, "ADVANCED_TOOLS", "&Advanced"));
                m_MenuData.Add(new FormsMenuData(ManualCommandMenuItem, "MANUAL_COMMAND", "&Manual Command", true));
                m_MenuData.Add(new FormsMenuData(WayPointsMenuItem, "TOOLS_WAYPOINTS", "&Waypoints"));
                m_MenuData.Add(new FormsMenuData(importWayPointsMenuItem, "IMPORT_WAYPOINTS", "&Import...", true));
                m_MenuData.Add(new FormsMenuData(exportWayPointsMenuItem, "EXPORT_WAYPOINTS", "&Export...", true));
                m_MenuData.Add(new FormsMenuData(removeAllUserWayPointsMenuItem, "REMOVE_ALL_USER_WAYPOINTS", "&Remove All", true));
                m_MenuData.Add(new FormsMenuData(AcousticSynchronisationMenuItem, "ACOUSTIC_SYNCHRONISATION", "&Acoustic Synchronisation", true));
                m_MenuData.Add(new FormsMenuData(AttitudeHeadingCalibrationToolMenuItem, "ATTITUDE_HEADING_CALIBRATION", "&Attitude/Heading Calibration", true));
                m_MenuData.Add(new FormsMenuData(AverageFixToolStripMenuItem, "AVERAGE_FIX_TOOL", "A&verage Fix Tool", true));
                m_MenuData.Add(new FormsMenuData(XSENSCalibrationMenuItem, "MAGNETIC_COMPASS_CALIBRATION", "&Magnetic Compass Calibration"));
                m_MenuData.Add(new FormsMenuData(TransceiverToShipCalibrationToolMenuItem, "TRANSCEIVER_TO_SHIP_CALIBRATION", "Transceiver To &Ship Calibration", true));
                // Unlike its neighbours, this label has no ampersand, so the item gets no mnemonic
                // letter when the loop writes it into Text.
                m_MenuData.Add(new FormsMenuData(PhasecalibrationToolMenuItem, "TRANSCEIVER_PHASE_CALIBRATION", "Transceiver Phase Calibration", true));
                m_MenuData.Add(new FormsMenuData(FactoryCalibrationToolMenuItem, "TRANSCEIVER_FACTORY_CALIBRATION", "Transceiver &Factory Calibration", true));
                m_MenuData.Add(new FormsMenuData(TransceiverAdmittanceTestToolStripMenuItem, "TRANSCEIVER_ADMITTANCE_TEST", "Transceiver Admittan&ce Test", true));
                m_MenuData.Add(new FormsMenuData(TransceiverFirmwareDownloadToolMenuItem, "TRANSCEIVER_FIRMWARE_DOWNLOAD", "&Transceiver Firmware Download", true));
                m_MenuData.Add(new FormsMenuData(ESHSupportToolMenuItem, "ESH_SUPPORT_TOOL", "&ESH Support"));
                m_MenuData.Add(new FormsMenuData(NSHFirmwareDownloadToolMenuItem, "NSH_FIRMWARE_DOWNLOAD", "&NSH Firmware Download"));
                m_MenuData.Add(new FormsMenuData(AcousticSignalAnalysisToolMenuItem, "ACOUSTIC_SIGNAL_ANALYSIS", "Aco&ustic Signal Analysis", true, null));
                m_MenuData.Add(new FormsMenuData(AcousticTravelTimesToolStripMenuItem, "ACOUSTIC_TRAVEL_TIMES", "Ac&oustic Travel Times", true));
                m_MenuData.Add(new FormsMenuData(NoisePlotToolMenuItem, "NOISE_PLOT", "&Noise Plot", true, null));
                m_MenuData.Add(new FormsMenuData(GraphEditorMenuItem, "GRAPHS", "&Graphs", true, null));
                m_MenuData.Add(new FormsMenuData(RemoteInstrumentSynchMenuItem, "REMOTE_INSTRUMENT_TIME_SYNCHRONISATION", "&Remote Instrument Time Synchronisation", true, null));
                m_MenuData.Add(new FormsMenuData(SimulateToolStripMenuItem, "SIMULATE", "&Simulate", true));
                m_MenuData.Add(new FormsMenuData(MaintenanceToolsMenuItem, "MAINTENANCE", "Main&tenance"));
                m_MenuData.Add(new FormsMenuData(loggingMaintenanceMenuItem, "LOGGING", "&Logging"));
                m_MenuData.Add(new FormsMenuData(explorerToolStripMenuItem, "EXPLORE_FILES", "E&xplore Files"));
                m_MenuData.Add(new FormsMenuData(dataExportMenuItem, "DATA_EXPORT", "&Data Export..."));
                m_MenuData.Add(new FormsMenuData(importToolStripMenuItem, "JOB_IMPORT", "Job &Import...", true));
                m_MenuData.Add(new FormsMenuData(diskCleanupToolStripMenuItem, "DISK_CLEANUP", "Disk &Cleanup...", true));
                m_MenuData.Add(new FormsMenuData(exportToolStripMenuItem, "JOB_EXPORT", "Job Ex&port...", true, null));
                m_MenuData.Add(new FormsMenuData(OptionsMenuItem, "OPTIONS", "&Options"));
                m_MenuData.Add(new FormsMenuData(generalOptionsMenuItem, "GENERAL_OPTIONS", "&General..."));
                m_MenuData.Add(new FormsMenuData(menuOptionsMenuItem, "MENU_OPTIONS", "&Menu..."));
                m_MenuData.Add(new FormsMenuData(chartOptionsMenuItem, "CHART_OPTIONS", "&Chart..."));
                m_MenuData.Add(new FormsMenuData(backdropOptionsMenuItem, "BACKDROP_OPTIONS", "&Backdrop...", true));
                m_MenuData.Add(new FormsMenuData(helpMenuItem, "HELP", "&Help"));
                m_MenuData.Add(new FormsMenuData(configurationExportHelpMenuItem, "IXMEBEX_SUPPORT", "&Ixmebex Support ..."));
                m_MenuData.Add(new FormsMenuData(showManualMenuItem, "OPERATORS_MANUAL", "&Operators Manual (PDF)"));
                m_MenuData.Add(new FormsMenuData(showHardwareManualMenuItem, "HARDWARE_MANUAL", "&Hardware Manuals (PDF)"));
                m_MenuData.Add(new FormsMenuData(showTrainingVideosMenuItem, "TRAINING_VIDEOS", "&Training Videos"));
                m_MenuData.Add(new FormsMenuData(guidedHelpMenuItem, "GUIDED_HELP", "&Guided Help", true));
                m_MenuData.Add(new FormsMenuData(showFrequencyChartMenuItem, "FREQUENCY_CHART", "&Frequency Chart"));
                m_MenuData.Add(new FormsMenuData(aboutMenuItem, "ABOUT", "&About ..."));
                // Separator entries take only the item and a key, with no label. They are still
                // tagged by the loop below, so every separator can also be traced back to its
                // entry.
                m_MenuData.Add(new FormsMenuData(toolStripSeparator1, "TOOL_STRIP_SEPARATOR_1"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator2, "TOOL_STRIP_SEPARATOR_2"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator3, "TOOL_STRIP_SEPARATOR_3"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator4, "TOOL_STRIP_SEPARATOR_4"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator5, "TOOL_STRIP_SEPARATOR_5"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator6, "TOOL_STRIP_SEPARATOR_6"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator7, "TOOL_STRIP_SEPARATOR_7"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator8, "TOOL_STRIP_SEPARATOR_8"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator9, "TOOL_STRIP_SEPARATOR_9"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator10, "TOOL_STRIP_SEPARATOR_10"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator11, "TOOL_STRIP_SEPARATOR_11"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator12, "TOOL_STRIP_SEPARATOR_12"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator13, "TOOL_STRIP_SEPARATOR_13"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator14, "TOOL_STRIP_SEPARATOR_14"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator15, "TOOL_STRIP_SEPARATOR_15"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator16, "TOOL_STRIP_SEPARATOR_16"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparator17, "TOOL_STRIP_SEPARATOR_17"));
                m_MenuData.Add(new FormsMenuData(toolStripSeparatorEND, "TOOL_STRIP_SEPARATOR_END"));
                // The END separator is added just before START. The entries' order in m_MenuData
                // is simply the order of these calls, and the loop below follows that same order.
                m_MenuData.Add(new FormsMenuData(toolStripSeparatorSTART, "TOOL_STRIP_SEPARATOR_START"));                

                // Update the menu-item text and Tag fields
                foreach (FormsMenuData d in m_MenuData)
                {
                    // Only ToolStripMenuItem instances have their Text replaced. Any other item,
                    // such as the label-less separator entries, keeps its existing Text. The Tag
                    // assignment below runs for every entry whatever its type.
                    if (d.MenuItem is ToolStripMenuItem)
                    {
                        // Assign the ActualName to the menu item text.
                        d.MenuItem.Text = d.ActualName;
                    }
                    // Associate the menu data with the menu item
                    d.MenuItem.Tag = d;
                }
            }
            catch (Exception ex)
            {
                // Errors are only recorded in the Windows event log. The caller gets no sign that
                // the menu table is incomplete.
                WindowsEvent.Log(ex);
            }
        } // private void GenerateAndAssignMenuData()                

        #region AddProductEntries

        /// <summary>
        /// Create entries for a future product here.
        /// </summary>
        public void Create_UnknownDeNovoProduct_Defaults()
        {
            // Create a product-variant entry and initialise the list of defaults
            ProductVariantMenuDefaults pvmd = new ProductVariantMenuDefaults(eDeNovoProductType.eDNPT_Unknown);
            // Add a MenuDefault entry for each menu item whose defaults you are going to control for this product variation
            pvmd.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
            // There is no try block here: an exception propagates to the caller. Since pvmd is
            // appended to m_AllDefaultMenuProductVariants only after the last entry, a failure
            // partway through leaves that collection unchanged. Every item from Setup down to
            // Print defaults to Off, so under this variant the System menu starts with just Exit
            // on.
            pvmd.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Hidden));
            // Exit is On while the rest of the System menu's children are Off. Together with
            // jobMenuItem being On, this leaves the user a visible way to close the application.
            pvmd.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
            // The whole View menu and all its children default to Off. The same holds for Tools,
            // Advanced, Maintenance and Options further down, apart from the single On entry at
            // the end.
            pvmd.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
            // Entries here need not follow the order of m_MenuData.
            // GroupInterrogateStatusViewerMenuItem comes before GroupInterrogateMenuItem, and
            // removeAllUserWayPointsMenuItem before the import and export items, the reverse of
            // the master list.
            pvmd.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
            // Under Help, the parent, the operator and hardware manuals, the training videos and
            // About are On. Support, Guided Help and Frequency Chart are Off.
            pvmd.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
            pvmd.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
            pvmd.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
            pvmd.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
            pvmd.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Hidden));
            pvmd.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
            // PingerLocatorMenuItem is added last, out of the master list's order, and is On. Each
            // call to this method appends another eDNPT_Unknown entry to
            // m_AllDefaultMenuProductVariants, with no check for one already there.
            pvmd.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));
            // Add the product-variant defaults to the collection
            m_AllDefaultMenuProductVariants.Add(pvmd);
        }
        #endregion AddProductEntries
    } // public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
} // namespace Ixmebex.UI
