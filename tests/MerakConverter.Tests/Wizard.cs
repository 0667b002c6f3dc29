using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using MerakConverter;
using MerakConverter.WizardPages;
using Xunit;

// The wizard and the converter keep their state in static fields, as the program does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MerakConverter.Tests
{
    /// <summary>
    /// Walks the wizard's pages as frmMain joins them, against the sample IceWarp install in stubs/sample.
    /// </summary>
    internal static class Wizard
    {
        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs/sample")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "merak-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Shows a page in a form of its own, so that its buttons can be clicked.</summary>
        public static Form Host(Control page)
        {
            Form form = new Form();
            form.Controls.Add(page);
            form.Show();
            return form;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Import()
        {
            Environment.CurrentDirectory = Root;
            wizImport page = new wizImport();
            Find<TextBox>(page, "txtToolPath").Text = "stubs/sample/tool.exe";
            Assert.True(page.DoValidate());
        }

        public static void ChooseAllDomains()
        {
            wizChooseDomains page = new wizChooseDomains();
            page.DoInit();
            ListBox list = Find<ListBox>(page, "DomainsListBox");
            for (int i = 0; i < list.Items.Count; i++)
                list.SetSelected(i, true);
            Assert.True(page.DoValidate());
        }

        public static void LocateZallaLio(string domainListPath)
        {
            wizSMLocations page = new wizSMLocations();
            Find<TextBox>(page, "txtDomainListPath").Text = domainListPath;
            Find<TextBox>(page, "txtDefaultIP").Text = "127.0.0.1";
            Assert.True(page.DoValidate());
        }

        public const string DomainListText = "<?xml version=\"1.0\"?>\r\n<DomainList>\r\n"
            + "<Domain name=\"old.example\" directory=\"/zallalio/old.example\" />\r\n"
            + "<DomainAlias name=\"alias.example\" domain=\"old.example\"></DomainAlias>\r\n</DomainList>";

        public static void WriteDomainList(string domainListPath)
        {
            File.WriteAllText(domainListPath, DomainListText);
        }

        /// <summary>
        /// Walks every page up to the conversion over an existing domain list in a new folder,
        /// runs the conversion as wizProgress starts it and returns its log.
        /// </summary>
        public static string Convert(string folder, bool testMode, bool cancel)
        {
            string domainListPath = Path.Combine(folder, "domainList.xml");
            WriteDomainList(domainListPath);
            Import();
            ChooseAllDomains();
            LocateZallaLio(domainListPath);
            wizAboutToStart about = new wizAboutToStart();
            about.DoInit();
            Find<CheckBox>(about, "chkTestMode").Checked = testMode;
            about.DoValidate();

            Converter.StartConverting();
            // as Stop Conversion does, at once
            if (cancel)
                Converter.StopConverting();
            DateTime end = DateTime.Now.AddMinutes(2);
            while (!Converter.progress.ConversionComplete && DateTime.Now < end)
                Thread.Sleep(50);
            Assert.True(Converter.progress.ConversionComplete);
            // the domain list is written under this lock once the run is complete
            lock (Converter.domainsToConvert) { }
            return Converter.progress.Log;
        }

        public static XmlDocument Xml(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        public static string[] Values(XmlDocument doc, string xpath)
        {
            return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.Value).ToArray();
        }

        /// <summary>Reads a group file: each message's bytes under its uid.</summary>
        public static Dictionary<uint, byte[]> ReadGroupFile(string path)
        {
            Dictionary<uint, byte[]> messages = new Dictionary<uint, byte[]>();
            byte[] data = File.ReadAllBytes(path);
            int pos = 0;
            while (pos < data.Length)
            {
                int end = Array.IndexOf(data, (byte)'\n', pos);
                string[] header = Encoding.ASCII.GetString(data, pos, end - pos).Trim().Split(' ');
                int length = int.Parse(header[1]);
                byte[] message = new byte[length];
                Array.Copy(data, end + 1, message, 0, length);
                messages.Add(uint.Parse(header[0]), message);
                pos = end + 1 + length;
            }
            return messages;
        }
    }
}
