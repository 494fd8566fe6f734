/*
 * Tests of the WinForms tool-window pieces that build so far. The comms viewer's text core
 * (FastTextCore) is granted its licence at run time, starts with nothing to draw and drops lines
 * until its Direct2D resources exist; the ASCII display helpers it copies lines back through turn
 * received bytes into mnemonic text and that text back into the raw characters.
 */
using System;
using System.ComponentModel;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class ToolWindowTests
    {
        [TestMethod]
        public void FastTextCore_LicensedAtRunTime_DropsLinesUntilInitialized()
        {
            using (var container = new Container())
            {
                var core = new FastTextCore(container);

                Assert.IsFalse(core.IsInitialized);
                core.AddLine(new DateTime(2026, 1, 2, 14, 3, 7, 250), "PING", true, 1);
                Assert.AreEqual(0, core.TotalLines);

                core.MaxBufferSize = 10;
                core.Pause();
                Assert.IsTrue(core.IsPaused());
                core.UnPause();
                Assert.IsFalse(core.IsPaused());
            }
        }

        [TestMethod]
        public void AsciiConverters_DisplayMnemonicsRoundTripToRawCharacters()
        {
            byte[] received = { 0x02, (byte)'$', (byte)'A', 0x0D, 0x0A, 0x7F, 0xB5 };
            string display = string.Empty;
            string printable = string.Empty;
            foreach (byte b in received)
            {
                display += b.ConvertUnprintableAsciiForDisplay();
                printable += b.ConvertUnprintableToEmpty();
            }

            Assert.AreEqual("<STX>$A<CR><LF><DEL><B5>", display);
            Assert.AreEqual("$A", printable);
            Assert.AreEqual("\u0002$A\r\n\u007F\u00B5", AsciiConverters.ConvertAsciiMnemonicsToByteArray(display));
            Assert.AreEqual("a<b> <XY>", AsciiConverters.ConvertAsciiMnemonicsToByteArray("a<b> <XY>"));
        }
    }
}
