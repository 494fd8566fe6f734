/*
 * Builds the default menu layout for three compact transceiver variants and adds it to the form's
 * shared collection m_AllDefaultMenuProductVariants. Each Create_..._Defaults method creates one
 * ProductVariantMenuDefaults tagged with its eDeNovoProductType. It then adds 77 MenuDefault
 * entries in a fixed order, each pairing a menu item with Visible or Hidden, and appends the
 * finished object as its last step. ProductSettings licence flags are read while the list is
 * built, so their values at call time decide the job-file and group-interrogate entries. A later
 * licence change does not alter a list that has already been appended.
 */
using System.Windows.Forms;
using Ixmebex.Security;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class MainUIForm : Ixmebex.UIControls.BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Builds the Ranger2MiniRobotics list and appends it to m_AllDefaultMenuProductVariants
        /// only after the last entry is added, so the collection never receives a half-filled list
        /// from this method. Each call creates and appends a new object, so calling it twice leaves
        /// two lists for the same product type in the collection.
        /// </summary>
        public void Create_Ranger2MiniRobotics_Defaults() 
		{
			// The product type given here is the only thing that sets this list apart from the
			// MiniRoboticsER and MiniHF lists built below, which add the same items with the same
			// options in the same order. A layout change meant for all three variants must be
			// repeated in each method.
			Ixmebex.UI.ProductVariantMenuDefaults aProductVariantMenuDefault = new Ixmebex.UI.ProductVariantMenuDefaults(eDeNovoProductType.Ranger2MiniRobotics);
			// The Job menu entry and Edit Job are marked Visible whatever the licence.
			// becomeMasterMenuItem is marked Hidden in every variant built here.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.jobMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.editJobMenuItem, Option.Visible));			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.becomeMasterMenuItem, Option.Hidden));
						
			// SupportsMultipleJobs() is asked once, and both branches add the same four items with
			// only the option differing. So every job-file item appears exactly once in the list
			// whichever branch runs. For example, a single-job licence takes the else branch: of
			// the five job-file commands (New, Open, Save As, Save As Template and Save Job
			// below), only Save Job ends up marked Visible.
			if (ProductSettings.SupportsMultipleJobs())
			{
				// Multiple-job licence: all four commands are marked Visible, which together with
				// Save Job below gives five Visible job-file commands.
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Visible));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Visible));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Visible));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Visible));
			}
			else
			{
				// The items are added as Hidden rather than left out, so the list still carries an
				// explicit setting for each of them under a single-job licence.
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Hidden));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Hidden));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Hidden));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Hidden));
			}

			// Save Job sits outside the licence branch, so it is marked Visible for every licence.
			// Temporary unlock, the next entry, is Hidden for every licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveJobMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.temporaryUnlockToolStripMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.printScreenMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exitMenuItem, Option.Visible));

			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewToolStripMenuItem, Option.Visible));
					
			// The beacon, report, comms-port, alarm-history and event-history viewers are all
			// marked Visible for every licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewBeaconsMenuItem, Option.Visible));
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.reportsMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewCommsPortsMenuItem, Option.Visible));			
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.alarmsHistoryViewerMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.eventsHistoryViewerMenuItem, Option.Visible));
			
			// Hide INS for both MiniRobotics and MiniRoboticsER.			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewINSMenuItem, Option.Hidden));
			
			// The comms menu and the clear-position-history command are Visible in every case.
			// Neither depends on the licence flags read in this method.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.commsMenuItem, Option.Visible));
										
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewClearPositionHistoryMenuItem, Option.Visible));
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.toolsMenuItem, Option.Visible));
			
			// ArrayPlannerMenuItem and ERAMenuItem are marked Hidden unconditionally, unlike the
			// group-interrogate items below, whose option depends on the licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ArrayPlannerMenuItem, Option.Hidden));
				
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ERAMenuItem, Option.Hidden));
			
			// CASIUS, Environmental and Geodesy are Visible for every licence. They come before
			// the licence-dependent block, so the order of entries never changes; only the three
			// options inside that block vary.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.CASIUSMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.EnvironmentalMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GeodesyMenuItem, Option.Visible));
			// Both flags must be true for the group-interrogate entries to be Visible. Because &&
			// short-circuits, SupportsEngineering is not read at all when SupportsSST6Beacons is
			// false. Worked cases: SST6 true with engineering true gives three Visible entries.
			// SST6 true with engineering false, or SST6 false with any engineering value, gives
			// three Hidden entries.
			if ( ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
			{
				// The three group-interrogate items always get the same option in one list. The
				// item named Root is never marked Visible while the status viewer and interrogate
				// items are Hidden, nor the reverse.
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Visible));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Visible));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Visible));
			}
			else
			{
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Hidden));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Hidden));
				aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Hidden));
			}			
			
			// From here to the end no option depends on a licence flag. Of the remaining 48
			// entries, 34 are Visible and 14 are Hidden for every licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.QuickTrackToolMenuItem, Option.Visible));
			// BSM, MRAMs and RPS are Hidden unconditionally, while AdvancedToolStripMenuItem,
			// added right after them, is Visible.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.BSMMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MRAMsMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RPSMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AdvancedToolStripMenuItem, Option.Visible));
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ManualCommandMenuItem, Option.Visible));
			
			// All four waypoint entries are Hidden together, including WayPointsMenuItem itself
			// and its remove, import and export commands. So no waypoint command is marked Visible
			// in this variant.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.WayPointsMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.removeAllUserWayPointsMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importWayPointsMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportWayPointsMenuItem, Option.Hidden));
			
			// Of these four entries only acoustic synchronisation is Hidden. Attitude/heading
			// calibration, average fix and XSENS calibration are Visible.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSynchronisationMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AverageFixToolStripMenuItem, Option.Visible));			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.XSENSCalibrationMenuItem, Option.Visible));			
			
			// All five transceiver tools, from transceiver-to-ship calibration through firmware
			// download, are Visible for every licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverToShipCalibrationToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PhasecalibrationToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.FactoryCalibrationToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
			
			// ESH support and NSH firmware download are adjacent but get opposite options, so
			// changing one does not affect the other.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ESHSupportToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NSHFirmwareDownloadToolMenuItem, Option.Hidden));
			
			// In this acoustic group GraphEditorMenuItem is the only Hidden entry.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSignalAnalysisToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticTravelTimesToolStripMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NoisePlotToolMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GraphEditorMenuItem, Option.Hidden));
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RemoteInstrumentSynchMenuItem, Option.Visible));
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.SimulateToolStripMenuItem, Option.Hidden));
			
			
			// dataExportMenuItem is Visible while exportToolStripMenuItem and
			// importToolStripMenuItem are Hidden. These are separate items with separate entries,
			// so an edit to one leaves the others unchanged.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MaintenanceToolsMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.loggingMaintenanceMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.explorerToolStripMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.dataExportMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importToolStripMenuItem, Option.Hidden));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.diskCleanupToolStripMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportToolStripMenuItem, Option.Hidden));
				
			// In the options group backdropOptionsMenuItem is the only entry marked Hidden.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.OptionsMenuItem, Option.Visible));	
			
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.generalOptionsMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.menuOptionsMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.chartOptionsMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.backdropOptionsMenuItem, Option.Hidden));

			// All eight Help entries, from the Help menu itself to About, are marked Visible.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.helpMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.configurationExportHelpMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showManualMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showHardwareManualMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showTrainingVideosMenuItem, Option.Visible));					
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.guidedHelpMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showFrequencyChartMenuItem, Option.Visible));
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.aboutMenuItem, Option.Visible));
			
			// PingerLocatorMenuItem is added last, after the Help entries, and is Visible for
			// every licence.
			aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PingerLocatorMenuItem, Option.Visible));
			
			// Appending is the single step that puts this list into the shared collection. Worked
			// totals: 77 entries in all, with 51 always Visible and 19 always Hidden. With both
			// licence checks passing that gives 58 Visible and 19 Hidden. With multiple jobs
			// allowed but no SST6 support it gives 55 Visible and 22 Hidden. With both failing it
			// gives 51 Visible and 26 Hidden.
			this.m_AllDefaultMenuProductVariants.Add(aProductVariantMenuDefault);
        }

		/// <summary>
		/// Builds the Ranger2MiniRoboticsER list with the same 77 items, order and options as the
		/// Ranger2MiniRobotics list, tagged with the ER product type, and appends it to
		/// m_AllDefaultMenuProductVariants as its final step.
		/// </summary>
		public void Create_Ranger2MiniRoboticsER_Defaults() {
            // Only this product-type argument differs from the first method's setup. A mismatch
            // here would file the list under the wrong variant even though its entries stay the
            // same.
            Ixmebex.UI.ProductVariantMenuDefaults aProductVariantMenuDefault = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Ranger2MiniRoboticsER);
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.jobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.editJobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.becomeMasterMenuItem, Option.Hidden));
            
            // Each method asks SupportsMultipleJobs() on its own. The three lists therefore agree
            // on the job-file entries only if the answer does not change between the calls.
            if (Ixmebex.ProductSettings.SupportsMultipleJobs()) {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Visible));
            } else {
                // Single-job licence: the same four items are marked Hidden, so each job-file item
                // again has exactly one entry.
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            // Save Job stays Visible outside the licence branch. Temporary unlock is Hidden here
            // just as in the other two variants.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveJobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.temporaryUnlockToolStripMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.printScreenMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exitMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewToolStripMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewBeaconsMenuItem, Option.Visible));

            // Reports, comms ports and the alarm and event history viewers are Visible for every
            // licence in this variant too.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.reportsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewCommsPortsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.alarmsHistoryViewerMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.eventsHistoryViewerMenuItem, Option.Visible));

            // Hide INS for both MiniRobotics and MiniRoboticsER.			
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewINSMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.commsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewClearPositionHistoryMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.toolsMenuItem, Option.Visible));

            // ArrayPlanner and ERA are Hidden without any licence check, the same as for the other
            // compact variants.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ArrayPlannerMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ERAMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.CASIUSMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.EnvironmentalMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GeodesyMenuItem, Option.Visible));
            // Same two-flag rule as above. For example, an engineering licence without SST6 beacon
            // support leaves all three group-interrogate items Hidden in this list.
            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering) {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Visible));
            } else {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Hidden));
            }
            
            // QuickTrack is Visible for every licence. It is the first entry after the
            // licence-dependent block, and from here on every option is fixed.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.QuickTrackToolMenuItem, Option.Visible));

            // BSM, MRAMs and RPS are Hidden for every licence. Advanced, added next, is Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.BSMMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MRAMsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RPSMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AdvancedToolStripMenuItem, Option.Visible));

            // Manual command is Visible in every case for this variant.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ManualCommandMenuItem, Option.Visible));

            // The waypoint menu and its three commands are all Hidden, so the whole waypoint group
            // is marked Hidden together.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.WayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.removeAllUserWayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importWayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportWayPointsMenuItem, Option.Hidden));

            // Acoustic synchronisation is the only Hidden entry among these four calibration and
            // fix tools.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSynchronisationMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AverageFixToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.XSENSCalibrationMenuItem, Option.Visible));

            // The transceiver calibration, admittance-test and firmware-download tools are all
            // Visible for every licence.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PhasecalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.FactoryCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverFirmwareDownloadToolMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ESHSupportToolMenuItem, Option.Visible));
            // NSH firmware download is Hidden while ESH support, just above, is Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NSHFirmwareDownloadToolMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSignalAnalysisToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticTravelTimesToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NoisePlotToolMenuItem, Option.Visible));
            // GraphEditorMenuItem is Hidden while the signal analysis, travel times and noise plot
            // tools before it are Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GraphEditorMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RemoteInstrumentSynchMenuItem, Option.Visible));

            // SimulateToolStripMenuItem is Hidden for every licence in this variant.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.SimulateToolStripMenuItem, Option.Hidden));


            // In maintenance, import and export are Hidden and the other five entries, including
            // data export, are Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MaintenanceToolsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.loggingMaintenanceMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.explorerToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.dataExportMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importToolStripMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.diskCleanupToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportToolStripMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.OptionsMenuItem, Option.Visible));

            // General, menu and chart options are Visible; backdrop options is the only Hidden
            // options entry.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.generalOptionsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.menuOptionsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.chartOptionsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.backdropOptionsMenuItem, Option.Hidden));

            // Every help entry, including the frequency chart and guided help, is marked Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.helpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.configurationExportHelpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showManualMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showHardwareManualMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showTrainingVideosMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.guidedHelpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showFrequencyChartMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.aboutMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PingerLocatorMenuItem, Option.Visible));

            // Last step: with the same entries as the first method, this list has the same visible
            // and hidden totals for the same licence flags, for example 58 Visible and 19 Hidden
            // when both licence checks pass.
            this.m_AllDefaultMenuProductVariants.Add(aProductVariantMenuDefault);
		}

        /// <summary>
        /// Builds the Ranger2MiniHF list and appends it to m_AllDefaultMenuProductVariants. Every
        /// item, option and licence rule matches the two robotics lists, so only the product type
        /// sets it apart.
        /// </summary>
        public void Create_Ranger2MiniHF_Defaults() {
            // The HF product type tags this list. The entries that follow are the same as in the
            // robotics lists.
            Ixmebex.UI.ProductVariantMenuDefaults aProductVariantMenuDefault = new Ixmebex.UI.ProductVariantMenuDefaults(Ixmebex.Security.eDeNovoProductType.Ranger2MiniHF);
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.jobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.editJobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.becomeMasterMenuItem, Option.Hidden));
            
            // The same single-job versus multiple-job branch. A multiple-job licence marks New,
            // Open, Save As and Save As Template Visible; otherwise all four are Hidden.
            if (Ixmebex.ProductSettings.SupportsMultipleJobs()) {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Visible));
            } else {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.newJobMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.openJobMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsToolStripMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveAsTemplateToolStripMenuItem, Option.Hidden));
            }

            // Save Job is Visible and temporary unlock Hidden whatever the licence flags report.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.saveJobMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.temporaryUnlockToolStripMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.printScreenMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exitMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewToolStripMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewBeaconsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.reportsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewCommsPortsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.alarmsHistoryViewerMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.eventsHistoryViewerMenuItem, Option.Visible));

            // viewINSMenuItem is Hidden in the HF list too, even though the comment in the other
            // two methods names only MiniRobotics and MiniRoboticsER.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewINSMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.commsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.viewClearPositionHistoryMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.toolsMenuItem, Option.Visible));

            // ArrayPlanner and ERA are Hidden for every licence in the HF list as well.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ArrayPlannerMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ERAMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.CASIUSMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.EnvironmentalMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GeodesyMenuItem, Option.Visible));
            // Group-interrogate entries are Visible only when SupportsSST6Beacons and
            // SupportsEngineering are both true. If SST6 support is false, the engineering flag is
            // never read.
            if (Ixmebex.ProductSettings.SupportsSST6Beacons && Ixmebex.ProductSettings.SupportsEngineering) {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Visible));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Visible));
            } else {
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateRootMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateStatusViewerMenuItem, Option.Hidden));
                aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GroupInterrogateMenuItem, Option.Hidden));
            }

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.QuickTrackToolMenuItem, Option.Visible));

            // BSM, MRAMs and RPS are Hidden, while Advanced and, below it, Manual command are
            // Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.BSMMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MRAMsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RPSMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AdvancedToolStripMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ManualCommandMenuItem, Option.Visible));

            // The four waypoint entries are Hidden, the same as in the other compact variants.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.WayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.removeAllUserWayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importWayPointsMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportWayPointsMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSynchronisationMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AverageFixToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.XSENSCalibrationMenuItem, Option.Visible));

            // All five transceiver tools are Visible in the HF list too.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverToShipCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PhasecalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.FactoryCalibrationToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.TransceiverFirmwareDownloadToolMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.ESHSupportToolMenuItem, Option.Visible));
            // NSH firmware download is Hidden while ESH support is Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NSHFirmwareDownloadToolMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticSignalAnalysisToolMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.AcousticTravelTimesToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.NoisePlotToolMenuItem, Option.Visible));
            // In this acoustic group only GraphEditorMenuItem is Hidden.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.GraphEditorMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.RemoteInstrumentSynchMenuItem, Option.Visible));

            // Simulate is Hidden for every licence.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.SimulateToolStripMenuItem, Option.Hidden));


            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.MaintenanceToolsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.loggingMaintenanceMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.explorerToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.dataExportMenuItem, Option.Visible));
            // Import and export are Hidden; data export, logging, explorer and disk clean-up are
            // Visible.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.importToolStripMenuItem, Option.Hidden));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.diskCleanupToolStripMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.exportToolStripMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.OptionsMenuItem, Option.Visible));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.generalOptionsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.menuOptionsMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.chartOptionsMenuItem, Option.Visible));
            // Backdrop options is the only Hidden entry in the options group.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.backdropOptionsMenuItem, Option.Hidden));

            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.helpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.configurationExportHelpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showManualMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showHardwareManualMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showTrainingVideosMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.guidedHelpMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.showFrequencyChartMenuItem, Option.Visible));
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.aboutMenuItem, Option.Visible));
            // Pinger locator is the last entry and is Visible, as in the other two lists.
            aProductVariantMenuDefault.MenuDefaults.Add(new Ixmebex.UI.MenuDefault(this.PingerLocatorMenuItem, Option.Visible));

            // Appending completes the HF list: 77 entries, of which 51 to 58 are Visible depending
            // on the two licence checks.
            this.m_AllDefaultMenuProductVariants.Add(aProductVariantMenuDefault);
		}
    }
}
