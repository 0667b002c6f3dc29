/*
 * Drives frmMain and each wizard page against the sample install under stubs/sample. The tests
 * check how the form moves between pages and which settings each page's DoValidate stores in the
 * static ToolInterface and Converter state. A test that needs earlier pages first runs the Wizard
 * helpers Import, ChooseAllDomains and LocateZallaLio in that order, because each page reads what
 * the one before it stored. Since that state is static, the assembly runs its tests one at a time.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MerakConverter;
using MerakConverter.WizardPages;
using Xunit;

namespace MerakConverter.Tests
{
    public class WizardTests
    {
        [Fact]
        public void StartListsTheStepsShowsTheWelcomePageAndCancelCloses()
        {
            frmMain form = new frmMain();
            form.Show();

            // The progress panel holds one control per step, in the order shown, and each
            // control's Text is that step's title.
            string[] steps = Wizard.Find<Panel>(form, "pnlProgress").Controls.Cast<Control>().Select(c => c.Text).ToArray();
            Assert.Equal(new[] { "Welcome", "Locate IceWarp", "Choose Domains", "Locate ZallaLio", "About to Start", "Conversion" }, steps);
            // currentFrame pairs the page on show with its step in the progress panel, and the
            // current step's label is bold.
            Assert.Same(form.PageWelcome, form.currentFrame.Control);
            Assert.True(form.currentFrame.progressControl.Font.Bold);
            Assert.Contains(form.PageWelcome, Wizard.Find<Panel>(form, "SubPanel").Controls.Cast<Control>());
            // Back is disabled on the first page.
            Assert.False(Wizard.Find<Button>(form, "BackButton").Enabled);
            Assert.NotNull(form.Icon);

            // Clicking Cancel on the Welcome page closes the form and disposes it.
            Wizard.Find<Button>(form, "CancelDialogButton").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AcceptedLicenceGoesOnToLocateIceWarpAndBackReturns()
        {
            frmMain form = new frmMain();
            form.Show();
            // the Locate IceWarp warning was answered already
            typeof(wizImport).GetField("warningGiven", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form.PageImport, true);

            // The licence must be accepted before MoveNext leaves Welcome for Locate IceWarp.
            Wizard.Find<CheckBox>(form.PageWelcome, "chkAccept").Checked = true;
            form.MoveNext(true, true);
            Assert.Same(form.PageImport, form.currentFrame.Control);
            // The form's currentFrame must stay the same object as the frame list's own current
            // frame.
            Assert.Same(form.currentFrame, form.wizardFrames.GetCurrentFrame());
            Assert.True(Wizard.Find<Button>(form, "BackButton").Enabled);

            // Back is enabled from the second page on and returns to Welcome.
            Wizard.Find<Button>(form, "BackButton").PerformClick();
            Assert.Same(form.PageWelcome, form.currentFrame.Control);
            form.Close();
        }

        [Fact]
        public void LocateIceWarpConnectsAndReadsTheMailAndConfigPaths()
        {
            // Import sets the working directory to the folder holding stubs/sample, so the
            // relative tool path resolves, and its paths are checked here as that same relative
            // text.
            Wizard.Import();

            Assert.Equal("stubs/sample/tool.exe", ToolInterface.ToolPath);
            Assert.Equal("stubs/sample/mail/", Converter.Merak.MailPath);
            Assert.Equal("stubs/sample/config/", Converter.Merak.ConfigPath);
        }

        [Fact]
        public void ChooseDomainsListsStandardDomainsAndCountsTheSelection()
        {
            Wizard.Import();
            wizChooseDomains page = new wizChooseDomains();
            // The page is hosted in a form of its own so that PerformClick works on its buttons.
            Form form = Wizard.Host(page);
            // DoInit fills the list from the domains that Import read.
            page.DoInit();
            ListBox list = Wizard.Find<ListBox>(page, "DomainsListBox");
            Label total = Wizard.Find<Label>(page, "TotalText");

            // the domain alias (type 2) is left out; names are lower-cased and sorted
            Assert.Equal(new[] { "example.com", "example.org" }, list.Items.Cast<string>().ToArray());
            // The total reads selected/listed and is updated on every change to the selection.
            Assert.Equal("0/2 domains selected", total.Text);

            Wizard.Find<Button>(page, "SelectAllButton").PerformClick();
            Assert.Equal("2/2 domains selected", total.Text);
            Wizard.Find<Button>(page, "DeselectAllButton").PerformClick();
            Assert.Equal("0/2 domains selected", total.Text);

            // Index 1 is example.org, the second name after sorting, and DoValidate stores only
            // the selected names.
            list.SetSelected(1, true);
            Assert.True(page.DoValidate());
            Assert.Equal(new[] { "example.org" }, ToolInterface.DomainsToConvert);
            form.Close();
        }

        [Fact]
        public void LocateZallaLioStoresTheSettingsAndLoadsTheDomainList()
        {
            string folder = Wizard.NewFolder();
            string domainListPath = Path.Combine(folder, "domainList.xml");
            Wizard.WriteDomainList(domainListPath);
            wizSMLocations page = new wizSMLocations();
            Wizard.Find<TextBox>(page, "txtDomainListPath").Text = domainListPath;
            // A relative domains folder is joined to the domain list's folder, so Mail becomes
            // folder/Mail.
            Wizard.Find<TextBox>(page, "txtRelativeDomainPath").Text = "Mail";
            Wizard.Find<TextBox>(page, "txtDefaultIP").Text = "127.0.0.1";
            Wizard.Find<CheckBox>(page, "chkRequireSMTPAuth").Checked = false;

            Assert.True(page.DoValidate());
            Assert.Equal(domainListPath, Converter.SM.DomainListPath);
            Assert.Equal("Mail", Converter.SM.RelativeDomainPath);
            Assert.Equal(Path.Combine(folder, "Mail"), Converter.SM.DomainPath);
            Assert.Equal("127.0.0.1", Converter.SM.DefaultIP);
            Assert.False(Converter.SM.RequireSMTPAuth);
            // The written list has one domain and one alias of it, so each list holds exactly that
            // single entry.
            Assert.Equal("old.example", Converter.SM.DomainList.Single().name);
            Assert.Equal("old.example", Converter.SM.AliasList.Single().domainName);

            // a rooted domains folder stays as it is
            string rooted = Path.Combine(folder, "Elsewhere");
            // A rooted path is not joined to the list's folder.
            Wizard.Find<TextBox>(page, "txtRelativeDomainPath").Text = rooted;
            Assert.True(page.DoValidate());
            Assert.Equal(rooted, Converter.SM.DomainPath);

            // a missing list is a new one; a list that can't be read whole is not taken
            Utility.LoadDomainlist(Path.Combine(folder, "none/domainList.xml"));
            // A path that doesn't exist leaves an empty domain list instead of throwing.
            Assert.Empty(Converter.SM.DomainList);
            // Replacing the closing tag with an unfinished element makes the XML malformed, so
            // loading it throws.
            File.WriteAllText(domainListPath, Wizard.DomainListText.Replace("</DomainList>", "<Domain"));
            Assert.ThrowsAny<System.Xml.XmlException>(() => Utility.LoadDomainlist(domainListPath));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AboutToStartSummarisesTheSettingsAndSetsTestMode()
        {
            // The summary reads what the earlier pages stored, so those pages are filled in first.
            Wizard.Import();
            Wizard.ChooseAllDomains();
            string domainListPath = Path.Combine(Wizard.NewFolder(), "domainList.xml");
            Wizard.WriteDomainList(domainListPath);
            Wizard.LocateZallaLio(domainListPath);
            wizAboutToStart page = new wizAboutToStart();
            page.DoInit();

            string summary = Wizard.Find<TextBox>(page, "txtSummary").Text;
            Assert.Contains("License agreement accepted: True", summary);
            Assert.Contains("Domain List Path: " + Converter.SM.DomainListPath, summary);
            Assert.Contains("Default IP: 127.0.0.1", summary);
            // The count is the two standard domains that ChooseAllDomains selected.
            Assert.Contains("Number of Domains: 2", summary);

            Wizard.Find<CheckBox>(page, "chkTestMode").Checked = true;
            page.DoValidate();
            Assert.True(Converter.SM.TestMode);
            // TestMode is static, so it is turned off again here to keep later tests out of test
            // mode.
            Converter.SM.TestMode = false;
            // The temporary folder holding the domain list is removed along with it.
            Directory.Delete(Path.GetDirectoryName(domainListPath), true);
        }
    }
}
