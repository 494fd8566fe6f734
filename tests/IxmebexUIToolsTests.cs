/*
 * Tests of the device colour generator: the palette cycles in order, wraps after its last entry
 * and restarts on reset; the static contrasting-colour lookup folds any integer onto its 21 entries.
 */
using System.Drawing;
using Ixmebex.UITools;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class IxmebexUIToolsTests
    {
        [TestMethod]
        public void GetColour_CyclesPaletteWrapsAfterLastAndRestartsOnReset()
        {
            var generator = new DeviceColourGenerator();
            int first = Color.FromArgb(0, 153, 9).ToArgb();

            Assert.AreEqual(first, generator.GetColour().ToArgb());
            Assert.AreEqual(Color.FromArgb(255, 93, 22).ToArgb(), generator.GetColour().ToArgb());
            for (int i = 2; i < 25; i++)
            {
                generator.GetColour();
            }
            Assert.AreEqual(Color.White.ToArgb(), generator.GetColour().ToArgb());
            Assert.AreEqual(first, generator.GetColour().ToArgb());

            generator.GetColour();
            generator.ResetColor();
            Assert.AreEqual(first, generator.GetColour().ToArgb());
        }

        [DataTestMethod]
        [DataRow(0, 0xE4, 0x1A, 0x1C)]
        [DataRow(20, 0x37, 0x7E, 0xB8)]
        [DataRow(23, 0x00, 0xFF, 0x00)]
        [DataRow(-1, 0x00, 0x00, 0xFF)]
        public void GetContrastingColour_FoldsAnyIndexOntoTheTable(int index, int red, int green, int blue)
        {
            Assert.AreEqual(Color.FromArgb(red, green, blue).ToArgb(), DeviceColourGenerator.GetContrastingColour(index).ToArgb());
        }
    }
}
