/*
 * Tests of the CEF archive viewer: a CEF zip made here with SharpZipLib, its entries named
 * with Windows paths as the suite's archiver writes them, is listed by the viewer, one entry is
 * extracted, and the job is exported (job file, its siblings and the log files, with the job XML
 * repointed at the extracted copies). They drive the form's own methods under a display (xvfb).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class CefViewerTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private const string JobDir = "Users\\Public\\Documents\\Ixmebex\\Marksman\\Jobs\\Site1\\";
        private const string LogDir = "Users\\Public\\Documents\\Ixmebex\\Marksman\\LogFiles\\Site1\\";

        private static string MakeCef(string dir)
        {
            string job = "<Job><Ixmebex.NLogger.Admin.LoggerAdmin Server=\"OLD\\INST\" JobFolder=\"c:\\old\" />"
                       + "<EventRepositories>"
                       + "<Ixmebex.NLogger.Repository.RepositoryDetails Name=\"Events1\" Path=\"c:\\old\" />"
                       + "<Ixmebex.NLogger.Repository.RepositoryDetails Name=\"Events2\" Path=\"c:\\old\" />"
                       + "</EventRepositories></Job>";
            var entries = new Dictionary<string, string>
            {
                { JobDir + "Site1.djf", job },
                { JobDir + "Site1.djb", "backup of the job" },
                { LogDir + "Events1.csv", "1,2,Device,3" },
            };
            string cef = Path.Combine(dir, "Site1.cef");
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(cef)))
            {
                // Entry names keep their backslashes (no "/" rewrite): the viewer splits them on backslashes.
                zip.NameTransform = null;
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    zip.PutNextEntry(new ZipEntry(entry.Key));
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(entry.Value);
                    zip.Write(data, 0, data.Length);
                }
            }
            return cef;
        }

        [TestMethod]
        public void CefViewer_ListsArchive_ExtractsEntry_ExportsJob()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cef_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cef = MakeCef(dir);
            Type formType = typeof(CEFViewer.CEFViewerForm);

            using (CEFViewer.CEFViewerForm form = new CEFViewer.CEFViewerForm())
            {
                form.Show();
                form.CEFFile = cef;
                Assert.IsTrue((bool)formType.GetMethod("ListCEFFileContents", Private).Invoke(form, new object[] { cef }));
                ListBox list = (ListBox)formType.GetField("CEFContentsLB", Private).GetValue(form);
                TreeView tree = (TreeView)formType.GetField("CEFContentsTV", Private).GetValue(form);
                Assert.AreEqual(3, list.Items.Count);
                Assert.AreEqual(1, tree.Nodes.Count, "one root, \"Users\"");

                string extractDir = Path.Combine(dir, "extract");
                object extracted = formType.GetMethod("UnZipFiles", Private).Invoke(form,
                    new object[] { cef, extractDir, false, new List<string> { JobDir + "Site1.djb" } });
                Assert.AreEqual(1, extracted);
                Assert.AreEqual("backup of the job", File.ReadAllText(Path.Combine(extractDir, "Site1.djb")));

                string jobDir = Path.Combine(dir, "Site1");
                Assert.AreEqual(3, formType.GetMethod("UnZipJobFiles", Private).Invoke(form, new object[] { cef, jobDir }));
                Assert.AreEqual("1,2,Device,3", File.ReadAllText(Path.Combine(jobDir, "LogFiles", "Events1.csv")));
                Assert.IsTrue(File.Exists(Path.Combine(jobDir, "Site1.DJOrigF")), "the original job is kept");

                XmlDocument job = new XmlDocument();
                job.Load(Path.Combine(jobDir, "Site1.djf"));
                XmlElement admin = (XmlElement)job.SelectSingleNode("//Ixmebex.NLogger.Admin.LoggerAdmin");
                Assert.AreEqual(jobDir, Path.GetFullPath(admin.GetAttribute("JobFolder")));
                XmlNodeList repositories = job.SelectNodes("//EventRepositories/*");
                Assert.AreEqual(1, repositories.Count, "only the extracted event log is kept");
                Assert.AreEqual("Events1", ((XmlElement)repositories[0]).GetAttribute("Name"));
            }

            using (CEFViewer.ExtractToForm extractTo = new CEFViewer.ExtractToForm())
            {
                extractTo.ExtractPath = dir;
                Assert.AreEqual(dir, extractTo.ExtractPath);
                Assert.IsFalse(extractTo.IncludeFolderPath);
            }
            Directory.Delete(dir, true);
        }

        // Export Job names the app and job from the first entry under a jobs folder, whatever the
        // case of that folder's name.
        [TestMethod]
        public void CefViewer_ExportJob_NamesAppAndJobFromLowerCaseJobsFolder()
        {
            using (CEFViewer.CEFViewerForm form = new CEFViewer.CEFViewerForm())
            {
                ListBox list = (ListBox)typeof(CEFViewer.CEFViewerForm).GetField("CEFContentsLB", Private).GetValue(form);
                list.Items.Add("Users\\Public\\Documents\\Ixmebex\\Marksman\\jobs\\Site1\\Site1.djf");
                object[] names = { null, null };
                typeof(CEFViewer.CEFViewerForm).GetMethod("DetermineAppTypeAndJobNameFromJobPath", Private).Invoke(form, names);
                CollectionAssert.AreEqual(new[] { "Marksman", "Site1" }, names);
            }
        }
    }
}
