/*
 * End-to-end tests of the converter run over the sample install below Wizard.Root. ConversionRun
 * is an xUnit class fixture: it runs one conversion into a fresh folder, keeps the log and deletes
 * the folder once the class's tests are done, so every test in ConversionTests reads the same
 * output and none of them may change it. ConversionModeTests runs its own conversions, calling
 * Wizard.Convert with (true, false) for the test-mode run and (false, true) for the stopped run,
 * against (false, false) in the fixture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace MerakConverter.Tests
{
    /// <summary>One conversion of the sample install, over an existing domain list.</summary>
    public class ConversionRun : IDisposable
    {
        /// <summary>
        /// Domain maps a path below this folder's "Domains" folder, e.g.
        /// Domain("example.com/accountList.xml") gives Folder/Domains/example.com/accountList.xml.
        /// </summary>
        public readonly string Folder = Wizard.NewFolder();
        public readonly string Log;

        public ConversionRun()
        {
            // The conversion runs once, in the constructor, so a failure surfaces in every test of
            // the class.
            Log = Wizard.Convert(Folder, false, false);
        }

        public string Domain(string path)
        {
            return Path.Combine(Path.Combine(Folder, "Domains"), path);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    public class ConversionTests : IClassFixture<ConversionRun>
    {
        private readonly ConversionRun run;

        public ConversionTests(ConversionRun run)
        {
            this.run = run;
        }

        [Fact]
        public void ConvertsEachDomainAndKeepsTheDomainListEntries()
        {
            Assert.Contains("Conversion complete!", run.Log);
            Assert.Contains("Adding domain alias 'example.net' for domain 'example.com'", run.Log);
            Assert.DoesNotContain("Unable to process", run.Log);

            XmlDocument list = Wizard.Xml(Path.Combine(run.Folder, "domainList.xml"));
            // The order is checked exactly: "old.example" was in the list before the conversion
            // and is kept ahead of the converted domains, and "alias.example" is kept the same way
            // below.
            Assert.Equal(new[] { "old.example", "example.com", "example.org" }, Wizard.Values(list, "/DomainList/Domain/@name"));
            // The directory is the absolute path under the run's Domains folder, i.e. the list's
            // own folder joined with the relative domains folder.
            Assert.Equal(run.Domain("example.com"), list.SelectSingleNode("//Domain[@name='example.com']/@directory").Value);
            Assert.Equal(new[] { "alias.example", "example.net" }, Wizard.Values(list, "/DomainList/DomainAlias/@name"));
            Assert.Equal("example.com", list.SelectSingleNode("//DomainAlias[@name='example.net']/@domain").Value);

            XmlDocument accounts = Wizard.Xml(run.Domain("example.com/accountList.xml"));
            // Addresses are compared in file order, name and type together, so the users, aliases
            // and list must be written in exactly this sequence.
            Assert.Equal(new[] { "john User", "mary User", "sales Alias", "news List", "jsmith Alias" },
                accounts.SelectNodes("//Address").Cast<XmlElement>().Select(a => a.GetAttribute("name") + " " + a.GetAttribute("type")).ToArray());
        }

        [Fact]
        public void WritesTheDomainAdminOnlyWhenThereIsOne()
        {
            XmlDocument withAdmin = Wizard.Xml(run.Domain("example.com/domainConfig.xml"));
            Assert.Equal("john", withAdmin.SelectSingleNode("//mainDomainAdmin").InnerText);
            Assert.Equal("127.0.0.1", withAdmin.SelectSingleNode("//serverIP").InnerText);

            XmlDocument withoutAdmin = Wizard.Xml(run.Domain("example.org/domainConfig.xml"));
            // A domain without an admin must have no mainDomainAdmin element at all, not an empty
            // one.
            Assert.Null(withoutAdmin.SelectSingleNode("//mainDomainAdmin"));
        }

        [Fact]
        public void ConvertsAdministratorsAndDomainAdministratorsAsDomainAdmins()
        {
            // Null stands for no securityLevel element, which is what an ordinary user such as
            // mary must get.
            Func<string, XmlNode> level = user => Wizard.Xml(run.Domain(user + "/userConfig.xml")).SelectSingleNode("//securityLevel");
            Assert.Equal("domainAdmin", level("example.com/Users/john").InnerText);
            Assert.Equal("domainAdmin", level("example.org/Users/bob").InnerText);
            Assert.Null(level("example.com/Users/mary"));
        }

        [Fact]
        public void StoresPopMessagesUnderUidsFromOne()
        {
            string inbox = run.Domain("example.com/Users/john/Inbox");
            XmlDocument index = Wizard.Xml(Path.Combine(inbox, "folderIndex.xml"));
            // POP messages are numbered from 1, so two messages give uids 1 and 2 and lastUid 2;
            // sorting as strings is enough for single digits.
            Assert.Equal(new[] { "1", "2" }, Wizard.Values(index, "//Message/@uid").OrderBy(u => u).ToArray());
            Assert.Equal("2", index.DocumentElement.GetAttribute("lastUid"));

            // All day files of the inbox are merged by uid; ToDictionary throws on a repeated uid,
            // so the same uid in two group files fails the test.
            Dictionary<uint, byte[]> stored = Directory.GetFiles(inbox, "*.grp").SelectMany(f => Wizard.ReadGroupFile(f)).ToDictionary(p => p.Key, p => p.Value);
            Assert.Equal(2, stored.Count);
            foreach (XmlElement message in index.SelectNodes("//Message"))
            {
                // The source message is found by its date formatted as yyyyMMddHHmmss used as a
                // file name prefix, taking the first match, and the stored bytes must equal it
                // byte for byte.
                string source = Directory.GetFiles(Path.Combine(Wizard.Root, "stubs/sample/mail/example.com/john"),
                    DateTime.Parse(message.GetAttribute("date")).ToString("yyyyMMddHHmmss") + "*.tmp")[0];
                Assert.Equal(File.ReadAllBytes(source), stored[uint.Parse(message.GetAttribute("uid"))]);
            }

            XmlDocument account = Wizard.Xml(run.Domain("example.com/Users/john/accountIndex.xml"));
            // Mailbox names are compared in the order they are written to the account index.
            Assert.Equal(new[] { "Sent", "Inbox" }, Wizard.Values(account, "//Mailbox/@name"));
            // The Inbox size in the account index must equal the size attribute of the Inbox's own
            // folder index.
            Assert.Equal(index.DocumentElement.GetAttribute("size"), account.SelectSingleNode("//Mailbox[@name='Inbox']/@size").Value);
        }

        [Fact]
        public void StoresImapMessagesUnderTheirUidsWithTheirFlags()
        {
            string mail = Path.Combine(Wizard.Root, "stubs/sample/mail/example.com/mary/Inbox");
            string inbox = run.Domain("example.com/Users/mary/Inbox");
            // The group file is picked by the date prefix of the message file's name, and the
            // message is looked up under its uid inside it.
            Assert.Equal(File.ReadAllBytes(Path.Combine(mail, "20050502101500.AA0000000001.imap")), Wizard.ReadGroupFile(Path.Combine(inbox, "20050502.grp"))[1]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(mail, "20050503110000.AB0000000002.imap")), Wizard.ReadGroupFile(Path.Combine(inbox, "20050503.grp"))[2]);

            XmlDocument index = Wizard.Xml(Path.Combine(inbox, "folderIndex.xml"));
            // The uid validity is written in decimal, so 0x4A5B must appear as "19035".
            Assert.Equal(0x4A5B.ToString(), index.DocumentElement.GetAttribute("uidValidity"));
            Assert.Equal("\\Seen", index.SelectSingleNode("//Message[@uid='1']/@flags").Value);
            XmlDocument sub = Wizard.Xml(Path.Combine(Path.Combine(inbox, "Projects"), "folderIndex.xml"));
            Assert.Equal("\\Deleted", sub.SelectSingleNode("//Message[@uid='1']/@flags").Value);
            // R0000123.imap has no entry in imapindex.dat: its uid comes from its name
            Assert.Equal(new[] { "1", "123" }, Wizard.Values(sub, "//Message/@uid").OrderBy(u => u).ToArray());
            Assert.Equal("123", sub.DocumentElement.GetAttribute("lastUid"));

            XmlDocument account = Wizard.Xml(run.Domain("example.com/Users/mary/accountIndex.xml"));
            // A subfolder's name is the parent and child joined with the platform's path
            // separator.
            Assert.Equal(new[] { "Inbox", Path.Combine("Inbox", "Projects") }, Wizard.Values(account, "//Mailbox/@name"));
        }

        [Fact]
        public void WritesAliasesAndMailingLists()
        {
            // local-name() matches attributes named address whatever namespace they carry.
            Func<string, string[]> addresses = alias => Wizard.Values(Wizard.Xml(run.Domain("example.com/Alias/" + alias + "/aliasList.xml")), "//@*[local-name()='address']");
            Assert.Equal(new[] { "john@example.com", "mary@example.com" }, addresses("sales"));
            // The jsmith alias points at the bare local name "john", which must be kept without a
            // domain.
            Assert.Equal(new[] { "john" }, addresses("jsmith"));

            string list = run.Domain("example.com/Lists/news");
            // Subscribers are compared line by line in order, so users.lst must keep the source
            // order.
            Assert.Equal(new[] { "john@example.com", "mary@example.com", "friend@example.org" }, File.ReadAllLines(Path.Combine(list, "users.lst")));
            Assert.Equal(new[] { "john@example.com" }, File.ReadAllLines(Path.Combine(list, "digest.lst")));
            Assert.Equal(File.ReadAllText(Path.Combine(Wizard.Root, "stubs/sample/config/lists/news-footer.txt")), File.ReadAllText(Path.Combine(list, "footer.txt")));
            Assert.True(File.Exists(Path.Combine(list, "header.txt")));
            Assert.True(File.Exists(Path.Combine(list, "accountIndex.xml")));
            Assert.Equal("Subscribers", Wizard.Xml(Path.Combine(list, "list.xml")).SelectSingleNode("//postingPermissions").InnerText);
        }
    }

    public class ConversionModeTests
    {
        [Fact]
        public void TestModeReadsEverythingAndWritesNothing()
        {
            string folder = Wizard.NewFolder();
            string log = Wizard.Convert(folder, true, false);

            Assert.Contains("Done converting domain: example.com", log);
            Assert.Contains("Conversion complete!", log);
            // In test mode the folder must hold only the domain list, and its text must be exactly
            // what was seeded before the run.
            Assert.Equal(new[] { "domainList.xml" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).ToArray());
            Assert.Equal(Wizard.DomainListText, File.ReadAllText(Path.Combine(folder, "domainList.xml")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StopConversionLogsCanceledAndStillWritesTheDomainList()
        {
            string folder = Wizard.NewFolder();
            string log = Wizard.Convert(folder, false, true);

            Assert.Contains("Conversion canceled!", log);
            // The stop takes effect after the first domain, so example.org is never begun and gets
            // no folder, yet the list is still rewritten and keeps old.example.
            Assert.DoesNotContain("Begining conversion process for domain: example.org", log);
            string domainList = File.ReadAllText(Path.Combine(folder, "domainList.xml"));
            Assert.NotEqual(Wizard.DomainListText, domainList);
            Assert.Contains("old.example", domainList);
            Assert.False(Directory.Exists(Path.Combine(folder, "Domains", "example.org")));

            // the cancel does not carry over to the next conversion
            Assert.Contains("Conversion complete!", Wizard.Convert(folder, true, false));
            Directory.Delete(folder, true);
        }
    }
}
