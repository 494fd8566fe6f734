/*
 * The environmental settings screen: a profile imported with Browse while loading a sound
 * speed profile is offered among the files of the manager's own kind (EnvironmentalManager lists and opens *.cc),
 * saved into the manager's profile folder and loaded from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class ProfileBrowseTests
    {
        private const string ProfileText =
            "* test profile\nm m/s\n3\nDepth SoundSpeed Residue Salinity\nv1\n0 1500 0 35\n50 1490 0 35\n100 1495 0 35\n";

        // Browse in the profile list offers the .cc profiles the manager keeps, imports the
        // chosen one into its folder and the profile then loads.
        [TestMethod]
        public void EnvironmentalForm_BrowsedProfileIsImportedAndLoaded()
        {
            string sSettingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            string[] settingsFiles = { sSettingsFile, sSettingsFile + ".bak" };
            byte[][] savedSettings = settingsFiles.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            string sStore = EnvironmentalManagerTests.NewProfileFolder();
            string sImport = Path.Combine(Path.GetTempPath(), "ImportSSP_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sImport);
            File.WriteAllText(Path.Combine(sImport, "North.cc"), ProfileText, Encoding.ASCII);
            File.WriteAllText(Path.Combine(sImport, "South.pro"), ProfileText, Encoding.ASCII);
            EnvironmentalMainForm form = null;
            try
            {
                EnvironmentalManager manager = new EnvironmentalManager(new Mock<ITracker>().Object);
                Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
                devices.Setup(d => d.GetDevicesByType(It.IsAny<Type>())).Returns(new List<IDevice>());
                form = new EnvironmentalMainForm { UserTransactionLog = new Mock<IUserTransactionLog>().Object };
                form.DeviceProviderInterface = devices.Object;
                form.EnvironmentalManagerInterface = manager;
                form.Show();
                Application.DoEvents();
                FormDriver.Field<StandardRadioButton>(form, "m_SoundSpeedProfileRadioButton").Checked = true;

                bool bBrowsed = false;
                string[] offered = null;
                List<string> messages = FormDriver.Answering(f =>
                {
                    if (f is FileBrowseForm chooser)
                    {
                        chooser.GetType().GetMethod("ShowFolder", FormDriver.Any).Invoke(chooser, new object[] { sImport });
                        ListBox list = FormDriver.Field<ListBox>(chooser, "m_List");
                        offered = list.Items.Cast<string>().ToArray();
                        list.SelectedItem = offered.FirstOrDefault(i => i.EndsWith(".cc"));
                        chooser.GetType().GetMethod("Accept", FormDriver.Any).Invoke(chooser, null);
                        return chooser.DialogResult == DialogResult.OK ? DialogResult.None : DialogResult.Cancel;
                    }
                    if (f is FileOpenBrowseForm browser)
                    {
                        if (!bBrowsed)
                        {
                            bBrowsed = true;
                            browser.BeginInvoke(new Action(() => browser.GetType().GetMethod("Browse", FormDriver.Any).Invoke(browser, null)));
                            return DialogResult.None;
                        }
                        if (offered == null || Application.OpenForms.OfType<FileBrowseForm>().Any(c => c.Visible))
                            return DialogResult.None;
                        return browser.NameText == "North" ? DialogResult.OK : DialogResult.Cancel;
                    }
                    return DialogResult.OK;
                }, () => FormDriver.Call(form, "m_LoadSSPButton_Click"), form);

                Assert.AreEqual(0, messages.Count, string.Join("|", messages));
                CollectionAssert.AreEqual(new[] { "North.cc" }, offered);
                Assert.IsTrue(File.Exists(Path.Combine(sStore, "North.cc")));
                Assert.AreEqual(SoundSpeedMethod.SoundSpeedProfileMethod, FormDriver.Field<SoundSpeedMethod>(form, "m_SoundSpeedMethod"));
                Assert.IsTrue(FormDriver.Field<Ixmebex.SSProfile.ISoundSpeedProfile>(form, "m_SoundSpeedProfile").IsPresent);
            }
            finally
            {
                form?.Dispose();
                for (int i = 0; i < settingsFiles.Length; i++)
                {
                    if (savedSettings[i] != null)
                        File.WriteAllBytes(settingsFiles[i], savedSettings[i]);
                    else if (File.Exists(settingsFiles[i]))
                        File.Delete(settingsFiles[i]);
                }
                Directory.Delete(sStore, true);
                Directory.Delete(sImport, true);
            }
        }
    }
}
