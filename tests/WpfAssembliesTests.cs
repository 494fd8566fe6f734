/*
 * The non-WPF logic of the WPF assemblies, run under Mono: the address cells of the quick-track
 * address grid (assembly WpfFastAddressForQuickTrack). Each grid's cells are made as its
 * FastAddressGridElement makes them, row by row, and checked against the part's own band flags,
 * address records and the ranges its range restrictions test. Every image the WPF code loads by
 * pack URI is a resource of the assembly the URI names, read from the built assemblies' WPF
 * resources (<assembly>.g.resources).
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class WpfAssembliesTests
    {
        // The images named by pack URI in the WPF code: the assembly (the one compiling the code,
        // whose file name the URIs take, or the one the URI names), the path under ";component/"
        // and the names.
        static readonly string[][] PackImages =
        {
            new[] { "BeaconSetup", "Images/{0}.png", "FrequencyChart PVT_200_S SST_200_S SST6_200_S OBC_200_S NanoTransponder_200_S HiResLightWeightRelease_200_S 6G_OEM_Modem_S " +
                "AODC_Omni_200_S AvTrak2_Omni_200_S AvTrak6_Omni_200_S Compatt5_Omni_200_S Compatt6_Omni_200_S Compatt6Mega_Omni_200_S DPT_Omni_200_S DPT6G_Omni_200_S " +
                "DPTi_Omni_200_S DPTi6G_Omni_200_S GyroCompatt5_Omni_200_S GyroCompatt6_Omni_200_S HPR_Omni_200_S NanoResponder_Omni_200_S PGT_Omni_200_S PGT6_Omni_200_S " +
                "RovNav6_Omni_200_S WMT_Omni_200_S WRT6_Omni_200_S WRT6_6000_Omni_200_S WSM_Omni_200_S WSM6_Omni_200_S WSM6_Plus_Omni_200_S " +
                "AODC_Dir_200_S AvTrak2_Dir_200_S AvTrak6_Dir_200_S Compatt5_Dir_200_S Compatt6_Dir_200_S Compatt6Mega_Dir_200_S DPT_Dir_200_S DPT6G_Dir_200_S " +
                "DPTi_Dir_200_S DPTi6G_Dir_200_S GyroCompatt5_Dir_200_S GyroCompatt6_Dir_200_S HPR_Dir_200_S NanoResponder_Dir_200_S PGT_Dir_200_S PGT6_Dir_200_S " +
                "RovNav6_Dir_200_S WMT_Dir_200_S WRT6_Dir_200_S WRT6_6000_Dir_200_S WSM_Dir_200_S WSM6_Dir_200_S WSM6_Plus_Dir_200_S" },
            new[] { "WpfControlGrid", "WpfImages/{0}.ico", "MarksmanLUSBL Ranger2" },
            new[] { "WpfMiniViewer", "Images/{0}.png", "Wait000 Wait015 Wait030 Wait045 Wait060 Wait075 Wait090 Wait105 Wait120 Wait135 Wait150 Wait165 " +
                "Wait180 Wait195 Wait210 Wait225 Wait240 Wait255 Wait270 Wait285 Wait300 Wait315 Wait330 Wait345" },
            new[] { "WpfMiniChart", "Images/{0}.png", "MobileBeacon19x19 MobileBeaconSelected19x19 Waypoint19x19 WaypointSelected19x19" },
            new[] { "WpfFastAddressGrid", "{0}.png", "Gripper3Stroke11x11" },
            new[] { "CommsPortUI", "Images/{0}.png", "EditProperties24x24 DirectionIn24x24 DirectionOut24x24 DirectionBoth24x24 ViewComms24x24" },
            new[] { "WpfControls", "Images/{0}.png", "BrowserCDIcon24x24 BrowserDiskIcon24x24 BrowserFileIcon24x24 BrowserFloppyIcon24x24 BrowserFolderClosedIcon24x24 " +
                "BrowserFolderIcon24x24 BrowserMemoryStickIcon24x24 AcousticCycles24x24 AcousticCyclesFailed24x24 LostConnections24x24 ReConnections24x24 Telemetry24x24 " +
                "TelemetryFail24x24 TransceiverResets24x24 TransceiverDBVspan24x24 Alarm24x24 Events24x24 GlobalExceptions24x24 Information24x24 RunTimeClock24x24 " +
                "Shutdown24x24 Startup24x24 TrackingTimeClock24x24 UserTransaction24x24 Warning24x24 AlarmCritical24x24 AlarmHigh24x24 AlarmLow24x24 Leaf16x16" },
            new[] { "WpfTable", "Images/{0}.png", "ComboImage16x24 ComboImageBlack16x24 ComboImageGrey16x24 CheckboxLarge_Checked18x18 CheckboxLarge_Checked_Grey_18x18 " +
                "CheckboxLarge_Checked_Inverted18x18 CheckboxLarge_UnChecked18x18 CheckboxLarge_UnChecked_Grey_18x18 CheckboxLarge_UnChecked_Inverted18x18 " +
                "CheckboxLarge_SemiChecked18x18 Locked20x20 FullLocked20x20 FullUnlocked20x20 SemiLocked20x20 SortChevronAscending12x6 SortChevronDescending12x6" },
        };

        [TestMethod]
        public void PackImages_EveryImageTheWpfCodeLoadsIsAResourceOfItsAssembly()
        {
            string bin = Path.GetDirectoryName(typeof(WpfAssembliesTests).Assembly.Location);
            foreach (string[] images in PackImages)
            {
                // WPF keeps a Resource item under its lower-cased path in <assembly>.g.resources.
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(Path.Combine(bin, images[0] + ".dll"));
                List<string> resources;
                using (ResourceReader reader = new ResourceReader(assembly.GetManifestResourceStream(images[0] + ".g.resources")))
                    resources = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                foreach (string path in images[2].Split(' ').Select(name => string.Format(images[1], name).ToLowerInvariant()))
                    CollectionAssert.Contains(resources, path, images[0] + ";component/" + path);
            }
        }

        static List<AddressCell> Grid(BandType band, int rows, int columns)
        {
            var cells = new List<AddressCell>();
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    cells.Add(new AddressCell(row, column, "Compatt 6", band, rows, columns, false));
                }
            }
            return cells;
        }

        [TestMethod]
        public void AddressGrid_WidebandCellsCoverTheFamiliesTheRangeChecksTest()
        {
            // WB2 is 14 rows by 15 columns; the grid's restrictions read the first two digits in 17..30.
            List<AddressCell> wb2 = Grid(BandType.WB2, 14, 15);
            Assert.AreEqual(210, wb2.Select(c => c.Address).Distinct().Count());
            Assert.IsTrue(wb2.All(c => c.Address.Length == 4 && c.State == Status.Unused && c.BandType == BandType.WB2));
            CollectionAssert.AreEqual(Enumerable.Range(17, 14).ToList(),
                wb2.Select(c => int.Parse(c.Address.Substring(0, 2))).Distinct().OrderBy(x => x).ToList());

            // WB2 Plus rows are the families 49..62 that its LMF and restriction ranges name.
            List<AddressCell> wb2Plus = Grid(BandType.WB2_Plus, 14, 15);
            Assert.AreEqual(49, wb2Plus.Min(c => int.Parse(c.Address.Substring(0, 2))));
            Assert.AreEqual(62, wb2Plus.Max(c => int.Parse(c.Address.Substring(0, 2))));

            // WB1 (15 by 14): the LMF check reads the last two digits, codes 1..14.
            List<AddressCell> wb1 = Grid(BandType.WB1, 15, 14);
            Assert.AreEqual("0101", wb1.First().Address);
            Assert.AreEqual("1514", wb1.Last().Address);
        }

        [TestMethod]
        public void AddressGrid_SortsNumericallyAndFindsCellsByNumber()
        {
            // SST numbers its 20 by 21 cells from 1, row by row, as SetSelectedRange walks them.
            List<AddressCell> sst = Grid(BandType.SST, 20, 21);
            Assert.AreEqual(1, sst[0].AddressAsNumber());
            Assert.AreEqual(420, sst[419].AddressAsNumber());
            Assert.AreEqual("0022", sst[21].Address);

            var selection = new List<AddressCell> { sst[99], sst[8], sst[35] };
            selection.Sort(new CellComparer());
            CollectionAssert.AreEqual(new[] { 9, 36, 100 }, selection.Select(c => c.AddressAsNumber()).ToArray());
        }

        [TestMethod]
        public void AddressGrid_RecordsMatchTheBandFlagsOfThePart()
        {
            // AnyMF bundles every MF band, 1021 as the part says; an address record keeps what it is given.
            Assert.AreEqual(1021, (int)BandType.AnyMF);
            AddressCell hpr = new AddressCell(0, 0, "HPR", BandType.HPR300_400, 9, 9, false);
            Assert.AreEqual(AddressCell.HPR_BASE + 11, hpr.AddressAsNumber());
            Assert.AreEqual(Status.Unused, hpr.State);

            var info = new BeaconAddressInfo(hpr.Address, "I1", "R2", hpr.BandType, Status.Used);
            Assert.AreEqual("1911", info.Address);
            Assert.AreEqual(BandType.HPR300_400, info.BandType);
            Assert.IsFalse(info.ResponderMode);
        }
    }
}
