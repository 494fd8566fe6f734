/*
 * Builds, for each of three product types, one fixed list of menu-item defaults and appends it to
 * the form's shared m_AllDefaultMenuProductVariants collection. Each Create_*_Defaults method
 * creates a ProductVariantMenuDefaults tagged with its eDeNovoProductType. It then adds one
 * MenuDefault per menu item, pairing that item with Option.Visible or Option.Hidden, and adds
 * the finished list to the collection as its last step. The three lists hold the same 77 items in
 * the same order and differ only in the option for TransceiverAdmittanceTestToolStripMenuItem. Two
 * ProductSettings checks are read during each call and their result is fixed into the list, so a
 * setting that changes afterwards leaves a list that is already built unchanged.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.Security;
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
	public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{
		/// <summary>
		/// Builds the list for PT_RANGERII_LITE and returns nothing. Its only lasting effect is one
		/// more element in m_AllDefaultMenuProductVariants. Each call appends another list for this
		/// product type, and nothing here checks whether one is already present. The options chosen
		/// depend on what ProductSettings reports at the moment of the call.
		/// </summary>
		public void Create_Ranger2Lite_Defaults()
		{
			// The product type passed to the constructor is the only thing that ties this list to
			// a variant. The entries added below never name the type again, so a list built with
			// another type value here would be attached to that variant instead.
			ProductVariantMenuDefaults productVariantMenuDefaults = new ProductVariantMenuDefaults(eDeNovoProductType.PT_RANGERII_LITE);
			// Each MenuDefault pairs one of this form's menu item fields with one option. The
			// field's value is read at this point, so an item field that is still null now is
			// passed in as null and is not picked up later.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
			// becomeMasterMenuItem is DISABLED with no condition, in all three variants, unlike
			// the four job-file items that follow, which depend on a product setting.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
			// SupportsMultipleJobs is evaluated once per call. Both branches add the same four
			// items in the same order and differ only in the option, so the list has the same
			// length and item order whichever way the check goes.
			if (ProductSettings.SupportsMultipleJobs())
			{
				// Example: when SupportsMultipleJobs returns true, newJobMenuItem,
				// openJobMenuItem, saveAsToolStripMenuItem and saveAsTemplateToolStripMenuItem all
				// get VISIBLE. After this block the list holds 7 entries: the 3 added before plus
				// these 4.
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
			}
			else
			{
				// Without multiple-job support, the same four items are added as DISABLED.
				// saveJobMenuItem sits outside the branch and stays VISIBLE either way, as do
				// jobMenuItem and editJobMenuItem above.
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
			}
			// From here through GeodesyMenuItem the entries have no condition: 19 items, all
			// VISIBLE except ArrayPlannerMenuItem and ERAMenuItem.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
			// toolsMenuItem is VISIBLE while two of the three entries after it are DISABLED. Each
			// entry carries its own option, and nothing in this method derives one item's option
			// from another's.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
			// Both settings must be true for the three group-interrogation items to be VISIBLE.
			// Because && short-circuits, SupportsEngineering is not read when SupportsSST6Beacons
			// is false. Example: SST6 support true with engineering false takes the else branch,
			// and all three items become DISABLED.
			if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
			{
				// The root item and its two companions always share one option, since each branch
				// adds all three together. The list never has the root VISIBLE while the other two
				// are DISABLED, or the reverse.
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
			}
			else
			{
				// After either branch the list holds 29 entries: 7 job entries, the 19 entries
				// with no condition, and these 3.
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
			}
			// The remaining 48 entries have no condition, which brings the total to 77. Among
			// them, 13 are DISABLED: BSMMenuItem, MRAMsMenuItem, RPSMenuItem, the four way-point
			// items, XSENSCalibrationMenuItem, ESHSupportToolMenuItem, SimulateToolStripMenuItem,
			// importToolStripMenuItem, exportToolStripMenuItem and backdropOptionsMenuItem. All
			// the others are VISIBLE.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
			// TransceiverAdmittanceTestToolStripMenuItem is VISIBLE for this type and for
			// PT_RANGERII_OBC_MF, but DISABLED for PT_RANGERII_OBC_HF. It is the one entry in
			// which the three lists differ, so a change meant for every variant has to be made in
			// each method separately.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
			// The options group has four entries, from OptionsMenuItem to backdropOptionsMenuItem,
			// and only backdropOptionsMenuItem is DISABLED.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
			// The help entries, from helpMenuItem through aboutMenuItem, are VISIBLE in every
			// variant.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
			// PingerLocatorMenuItem is added last, after aboutMenuItem, and is VISIBLE in all
			// three variants.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));
			// The list is added to the shared collection only after every entry is in place, so an
			// exception earlier in the method leaves the collection without a partly built list.
			// m_AllDefaultMenuProductVariants must already exist when this runs, or this Add
			// throws a NullReferenceException and nothing is stored.
			m_AllDefaultMenuProductVariants.Add(productVariantMenuDefaults);
		}

		/// <summary>
		/// Builds the PT_RANGERII_OBC_HF list. It has the same 77 items, the same order and the
		/// same two ProductSettings branches as Create_Ranger2Lite_Defaults, and its only
		/// difference is a DISABLED TransceiverAdmittanceTestToolStripMenuItem. Like the other
		/// methods, it appends a list on every call.
		/// </summary>
		public void Create_Ranger2OBCHF_Defaults()
		{
			// Only this product type value and the admittance-test option tell this list apart
			// from the Lite one. Keeping the three lists alike item for item means editing each
			// method in the same way.
			ProductVariantMenuDefaults productVariantMenuDefaults = new ProductVariantMenuDefaults(eDeNovoProductType.PT_RANGERII_OBC_HF);
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
			// Evaluated afresh for this variant rather than shared with the other methods, so each
			// list records the value returned during its own call.
			if (ProductSettings.SupportsMultipleJobs())
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
			}
			else
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
			}
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
			// As in the other variants, VISIBLE needs both SupportsSST6Beacons and
			// SupportsEngineering to be true. Any other combination disables all three
			// group-interrogation items.
			if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
			}
			else
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
			}
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
			// DISABLED here. That raises this variant's DISABLED entries after the
			// group-interrogation block to 14, against 13 for the other two types.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));
			// Appended as a new element. This method does not look up or replace any earlier
			// PT_RANGERII_OBC_HF list that is already in the collection.
			m_AllDefaultMenuProductVariants.Add(productVariantMenuDefaults);
		}

		/// <summary>
		/// Builds the PT_RANGERII_OBC_MF list. It matches the Lite list entry for entry, including
		/// a VISIBLE admittance-test item, and differs only in the product type it is tagged with.
		/// </summary>
		public void Create_Ranger2OBCMF_Defaults()
		{
			// Because the entries equal the Lite ones, this constructor argument is the only thing
			// that tells the two lists apart once they sit in the shared collection.
			ProductVariantMenuDefaults productVariantMenuDefaults = new ProductVariantMenuDefaults(eDeNovoProductType.PT_RANGERII_OBC_MF);
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(jobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(editJobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(becomeMasterMenuItem, Option.Hidden));
			// Example: with SupportsMultipleJobs false, the four job-file items are DISABLED here
			// exactly as in the other variants. jobMenuItem, editJobMenuItem and saveJobMenuItem
			// stay VISIBLE.
			if (ProductSettings.SupportsMultipleJobs())
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Visible));
			}
			else
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(newJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(openJobMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsToolStripMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveAsTemplateToolStripMenuItem, Option.Hidden));
			}
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(saveJobMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(temporaryUnlockToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(printScreenMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exitMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewBeaconsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(reportsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewCommsPortsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(alarmsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(eventsHistoryViewerMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewINSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(commsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(viewClearPositionHistoryMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(toolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ArrayPlannerMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ERAMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(CASIUSMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(EnvironmentalMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GeodesyMenuItem, Option.Visible));
			// If this variant is built while SupportsSST6Beacons is true but SupportsEngineering
			// is false, the else branch runs, and the 29th entry, GroupInterrogateMenuItem, is
			// DISABLED along with the two before it.
			if (ProductSettings.SupportsSST6Beacons && ProductSettings.SupportsEngineering)
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Visible));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Visible));
			}
			else
			{
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateRootMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateStatusViewerMenuItem, Option.Hidden));
				productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GroupInterrogateMenuItem, Option.Hidden));
			}
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(QuickTrackToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(BSMMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MRAMsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RPSMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AdvancedToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ManualCommandMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(WayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(removeAllUserWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportWayPointsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSynchronisationMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AttitudeHeadingCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AverageFixToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(XSENSCalibrationMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverToShipCalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PhasecalibrationToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(FactoryCalibrationToolMenuItem, Option.Visible));
			// VISIBLE, matching the Lite list and differing from the OBC HF list. This is the
			// entry to check when comparing the three methods.
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverAdmittanceTestToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(TransceiverFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(ESHSupportToolMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NSHFirmwareDownloadToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticSignalAnalysisToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(AcousticTravelTimesToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(NoisePlotToolMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(GraphEditorMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(RemoteInstrumentSynchMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(SimulateToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(MaintenanceToolsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(loggingMaintenanceMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(explorerToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(dataExportMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(importToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(diskCleanupToolStripMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(exportToolStripMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(OptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(generalOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(menuOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(chartOptionsMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(backdropOptionsMenuItem, Option.Hidden));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(helpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(configurationExportHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showHardwareManualMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showTrainingVideosMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(guidedHelpMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(showFrequencyChartMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(aboutMenuItem, Option.Visible));
			productVariantMenuDefaults.MenuDefaults.Add(new MenuDefault(PingerLocatorMenuItem, Option.Visible));
			// Completes this variant by adding its 77-entry list to
			// m_AllDefaultMenuProductVariants. As in the other methods, nothing is stored if an
			// exception occurs earlier in the body.
			m_AllDefaultMenuProductVariants.Add(productVariantMenuDefaults);
		}
	}
}
