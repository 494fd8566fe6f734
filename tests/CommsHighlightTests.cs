/*
 * The log highlighter through its own form: a log opened with its Open button from a fresh
 * start, lines coloured by their first key and find-next walking the matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class CommsHighlightTests
    {
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        [TestMethod]
        public void LogOpenedFromAFreshStart_LinesColouredByKey_FindNextWalksMatches()
        {
            string log = Path.Combine(Path.GetTempPath(), "comms_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(log, new[] { "EVT12 ping", "EVT7 reply", "EVT12 FAILED", "no key" });
            using (CommsHighlight.Form1 form = new CommsHighlight.Form1())
            {
                form.Show();
                // A fresh start: the first Open starts from the public folder; the log is named in the dialog.
                FormDriver.Answering(f =>
                {
                    ComboBox name = FormDriver.AllControls(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (name == null)
                        return DialogResult.OK;
                    name.Text = log;
                    FormDriver.AllControls(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    return DialogResult.None;
                }, () => Call(form, "m_OpenFileButton_Click", null, EventArgs.Empty), form);

                Dictionary<string, RtfColor> colours = (Dictionary<string, RtfColor>)Field(form, "m_ColorMap");
                Assert.AreEqual(RtfColor.Yellow, colours["EVT12"]);
                Assert.AreEqual(RtfColor.Lime, colours["EVT7"]);

                ExRichTextBox box = (ExRichTextBox)Field(form, "m_RichTextBox");
                StringAssert.StartsWith(box.Text, "EVT12 ping\nEVT7 reply\nEVT12 FAILED");

                form.GetType().GetField("m_SearchText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "EVT12");
                Call(form, "m_FindNextButton_Click", null, null);
                Assert.AreEqual(1, Field(form, "m_nLastFindStartPosition"));
                Call(form, "m_FindNextButton_Click", null, null);
                Assert.AreEqual(box.Text.IndexOf("EVT12 FAILED") + 1, Field(form, "m_nLastFindStartPosition"));
            }
            File.Delete(log);
        }
    }
}
