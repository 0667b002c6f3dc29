/*
 * Unit tests of the shared mailbox writers and of the account, alias and domain list writers. Each
 * test works in a fresh folder from Wizard.NewFolder and reads the output back through Select,
 * which loads the XML file and returns the values of all nodes matching an XPath.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using EvbeDex.Converters.Common;
using Xunit;

namespace MerakConverter.Tests
{
    public class LibraryTests
    {
        private static string[] Select(string path, string xpath)
        {
            return Wizard.Values(Wizard.Xml(path), xpath);
        }

        [Fact]
        public void GroupFilesHoldOneDayEachAndTheIndexesListTheFolder()
        {
            string folder = Wizard.NewFolder();
            string message = Path.Combine(folder, "message.tmp");
            File.WriteAllText(message, "Subject: one\r\n\r\nbody\r\n");
            MailboxGroupFileManager manager = new MailboxGroupFileManager();

            GroupFileWriter day = manager.GetGroupFileWriter(folder, new DateTime(2004, 8, 13, 9, 0, 0));
            // The writer is keyed on the folder plus the yyyyMMdd date, so 09:00 and 23:00 on the
            // same day share one writer while the next day gets another.
            Assert.Same(day, manager.GetGroupFileWriter(folder, new DateTime(2004, 8, 13, 23, 0, 0)));
            Assert.NotSame(day, manager.GetGroupFileWriter(folder, new DateTime(2004, 8, 14)));
            day.Add(message, 7, true);
            day.Add(message, 9, true);
            // Messages are appended in call order, so the same file added under uids 7 and 9 reads
            // back as 7 then 9, each with unchanged bytes.
            Assert.Equal(new uint[] { 7, 9 }, Wizard.ReadGroupFile(Path.Combine(folder, "20040813.grp")).Keys.ToArray());
            Assert.Equal(File.ReadAllBytes(message), Wizard.ReadGroupFile(Path.Combine(folder, "20040813.grp"))[9]);

            FolderInfo info = new FolderInfo();
            info.messages = new[] { new MailMessageInfo { uid = 7, size = 10, internalDate = new DateTime(2004, 8, 13), flags = new MessageFlags(true, false, false, false, true, false) } };
            info.lastUid = 7;
            MailboxHelper.Serialize(folder, info);
            // With seen and draft set, the flag names come out in FlagNames' fixed order with the
            // trailing space trimmed: "\Seen \Draft".
            Assert.Equal(new[] { "\\Seen \\Draft" }, Select(Path.Combine(folder, "folderIndex.xml"), "//Message[@uid='7']/@flags"));

            AccountHelper.Serialize(folder, new[] { new MailboxInfo("Inbox", 42) }, new[] { "Inbox", "Trash" });
            // Inbox has a MailboxInfo and so gets size 42, while Trash has none and gets only its
            // name; //Mailbox/@* yields the attributes in document order.
            Assert.Equal(new[] { "Inbox", "42", "Trash" }, Select(Path.Combine(folder, "accountIndex.xml"), "//Mailbox/@*"));
            // Empty arrays still produce an Account element, now with no Mailbox, replacing the
            // earlier file.
            AccountHelper.Serialize(folder, new MailboxInfo[0], new string[0]);
            Assert.Empty(Select(Path.Combine(folder, "accountIndex.xml"), "//Mailbox"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AccountListXmlWriterWritesEachAddressWithItsType()
        {
            string folder = Path.Combine(Wizard.NewFolder(), "example.com");
            AccountListXmlWriter writer = new AccountListXmlWriter(folder);
            writer.AddUser("ann");
            writer.AddList("news & views");
            writer.AddAlias("sales");
            writer.Close();

            Assert.Equal(new[] { "mailbox", "ann", "list", "news & views", "alias", "sales" }, Select(Path.Combine(folder, "accountList.xml"), "//Address/@*"));
            // Assert.Throws needs the exact type, so adding after Close must throw a plain
            // Exception and not a subclass of it.
            Assert.Throws<Exception>(() => writer.AddUser("late"));
        }

        [Fact]
        public void AliasListXmlWriterWritesEachAddress()
        {
            string folder = Path.Combine(Wizard.NewFolder(), "sales");
            AliasListXmlWriter writer = new AliasListXmlWriter(folder);
            writer.AddAddress("ann@example.com");
            writer.AddAddress("ben@example.com");
            writer.Close();

            Assert.Equal(new[] { "ann@example.com", "ben@example.com" }, Select(Path.Combine(folder, "aliasList.xml"), "//@*[local-name()='address']"));
        }

        [Fact]
        public void DomainListXmlWriterKeepsAddsUpdatesAndAliasesDomains()
        {
            string path = Path.Combine(Wizard.NewFolder(), "domainList.xml");
            Wizard.WriteDomainList(path);
            // With false the existing entries are kept; the file is read back with no close call,
            // so the assertions expect each call to have written it, the name to be lower-cased
            // and a repeated domain to have its directory updated rather than added twice.
            DomainListXmlWriter writer = new DomainListXmlWriter(path, false);
            writer.AddDomain("New.Example", "/zallalio/new.example");
            writer.AddDomainAlias("www.new.example", "new.example");
            writer.AddDomain("old.example", "/zallalio/moved");

            Assert.Equal(new[] { "new.example", "old.example" }, Select(path, "//Domain/@name").OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "/zallalio/moved" }, Select(path, "//Domain[@name='old.example']/@directory"));
            Assert.Equal(new[] { "alias.example", "www.new.example" }, Select(path, "//DomainAlias/@name").OrderBy(n => n).ToArray());
        }

        [Fact]
        public void DomainListXmlWriterOverwriteStartsANewList()
        {
            string path = Path.Combine(Wizard.NewFolder(), "domainList.xml");
            Wizard.WriteDomainList(path);
            // With true the seeded entries are dropped, so only the new domain remains and no
            // alias is left.
            DomainListXmlWriter writer = new DomainListXmlWriter(path, true);
            writer.AddDomain("new.example", "/zallalio/new.example");

            Assert.Equal(new[] { "new.example" }, Select(path, "//Domain/@name"));
            Assert.Empty(Select(path, "//DomainAlias"));
        }
    }
}
