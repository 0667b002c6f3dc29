/*
 * Converts one mail domain from an exported source format into a target directory layout of XML
 * configs, mailbox folders, list files and alias files. Convert drives it: it reads the domain and
 * user settings through ToolInterface, writes the domain folders and domainConfig.xml, then
 * converts each account as a user, an alias or a mailing list. It ends by writing the alias and
 * account lists and registering the domain and its aliases in the shared Converter.SM lists. In
 * TestMode no files or folders are written, but the domain and alias lists are still updated.
 * Settings are read through GetStringValue, GetIntValue and GetBoolValue, which fall back to an
 * empty string, 0 or false.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using EvbeDex.Converters.Common;

namespace MerakConverter
{
    /// <summary>
    /// Called by a ConversionDomain when its domain is done
    /// </summary>
    public delegate void convertCompleteDelegate();

    /// <summary>
    ///  This class contains the logic to do the actual conversion for the domain assigned to it
    /// </summary>
    public class ConversionDomain
    {
        public ThreadStart ThreadStart;
        public convertCompleteDelegate convertComplete;
        public ConversionProgress progress;
        /// <summary>
        /// Per-account settings keyed by account name, filled by GetUsersInfo. CreateAccountList
        /// reads it again after the conversion loop, so it must stay populated until then.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> userInfo;
        private Dictionary<string, string> domainInfo;
        /// <summary>
        /// Maps a lower-cased alias name to the lower-cased user names that listed it in U_Alias.
        /// ConvertUser fills it and CreateUserAliases turns each entry into an alias account.
        /// </summary>
        private Dictionary<string, List<string>> userAliases = new Dictionary<string, List<string>>();
        /// <summary>
        /// Accounts the loop in ConvertUsers has reached, in order, including ones whose conversion
        /// threw. CreateAccountList lists only these, so a cancelled run lists just the accounts
        /// handled before it stopped.
        /// </summary>
        private List<string> convertedUsers = new List<string>();
        /// <summary>
        /// Domain alias names that ConvertFinished adds to Converter.SM.AliasList. They are matched
        /// case-insensitively against entries already there.
        /// </summary>
        public List<string> Aliases = new List<string>();
        public string DomainName;
        /// <summary>
        /// Set by GetDomainInfo from D_AdminEmail. Stays the full address unless it ends with this
        /// domain's name, and is empty when no admin is set.
        /// </summary>
        public string PrimaryDomainAdmin;

        /// <summary>
        /// Starts conversion for this domain
        /// </summary>
        public void Convert()
        {
            // The steps depend on each other: ConvertDomain needs domainInfo, and ConvertUsers
            // needs userInfo and the Users, Alias and Lists folders that ConvertDomain creates.
            // Any exception stops the remaining steps and is logged, and ConvertFinished still
            // runs, so the domain is registered and convertComplete fires even after a failure.
            try
            {
                GetDomainInfo();
                GetUsersInfo();
                ConvertDomain();
                ConvertUsers(); // must be called before convertComplete() because CreateAccountList() has access to userInfo
            }
            catch (Exception ex)
            {
                progress.AddLog("Unable to process domain '" + DomainName + "':\r\n" + ex.ToString());
            }
            ConvertFinished();
        }

        /// <summary>
        /// Registers the domain and its aliases in the shared Converter.SM lists, then logs and
        /// signals completion. This runs after every Convert call, whether or not the earlier steps
        /// succeeded.
        /// </summary>
        private void ConvertFinished()
        {
            bool add = true;
            DomainListDomainItem domain = new DomainListDomainItem();
            domain.name = DomainName;
            domain.directory = Path.Combine(Converter.SM.DomainPath, DomainName);

            // The duplicate check lower-cases both names, so "Example.com" and "example.com" count
            // as the same domain and only the first entry is kept.
            foreach (DomainListDomainItem i in Converter.SM.DomainList)
                if (i.name.ToLower() == domain.name.ToLower())
                    add = false;
            if (add)
                Converter.SM.DomainList.Add(domain);

            foreach (String s in Aliases)
            {
                add = true;
                DomainListAliasItem alias = new DomainListAliasItem();
                alias.name = s;
                alias.domainName = DomainName;
                // Each alias is compared with every entry already in AliasList, including aliases
                // of other domains. A name held by any domain is skipped without a log line.
                foreach (DomainListAliasItem i in Converter.SM.AliasList)
                    if (i.name.ToLower() == alias.name.ToLower())
                        add = false;
                if (add)
                {
                    Converter.SM.AliasList.Add(alias);
                    progress.AddLog("Adding domain alias '" + s + "' for domain '" + DomainName + "'");
                }
            }

            progress.AddLog("Done converting domain: " + DomainName + "\r\n");
            if (convertComplete != null)
                convertComplete();
        }

        private void ConvertDomain()
        {
            // The domain folder is the domain name under Converter.SM.DomainPath. The user, stats,
            // list and alias paths built later all sit below it.
            string destDir = Path.Combine(Converter.SM.DomainPath, DomainName);
            CreateDomainDirectories(destDir);
            CreateDomainConfig(destDir);
        }

        private void GetDomainInfo()
        {
            // Asks the export tool for only the listed settings. The result is read through
            // GetStringValue, so a setting that was not returned reads as "" and not as an error.
            domainInfo = ToolInterface.ExportDomain(DomainName, ("D_Description D_Type D_AccountNumber D_DiskQuota " +
                "D_DisableLogin D_AdminEmail D_UserMailbox D_UserMsg D_IPAddress D_Folderpath").Split(' '));
            PrimaryDomainAdmin = GetStringValue(domainInfo, "D_AdminEmail");
            if (PrimaryDomainAdmin.Contains("@") && PrimaryDomainAdmin.ToLower().EndsWith(DomainName.ToLower()))
                PrimaryDomainAdmin = PrimaryDomainAdmin.Split('@')[0];
            if (PrimaryDomainAdmin == "")
            {
                progress.AddLog("No primary domain admin was found for domain: " + DomainName);
            }
        }

        private void CreateDomainConfig(string destDir)
        {
            // In TestMode nothing is written. ConvertDomain still runs this method, and it returns
            // at once.
            if (Converter.SM.TestMode)
                return;
            using (FileStream fs = new FileStream(Path.Combine(destDir, "domainConfig.xml"), FileMode.Create))
            using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("DomainConfigDataSet");
                writer.WriteStartElement("DomainConfig");

                // The export stores a disable flag, so it is negated here. When D_DisableLogin is
                // missing it reads as false, so the domain is written as enabled.
                writer.WriteElementString("isEnabled", (!GetBoolValue(domainInfo, "D_DisableLogin")).ToString());
                writer.WriteElementString("isSmtpAuthenticationRequired", Converter.SM.RequireSMTPAuth.ToString());
                writer.WriteElementString("listCommandAddress", "stServ");

                // The admin element is written only when the domain has an admin.
                if (PrimaryDomainAdmin != null && PrimaryDomainAdmin.Length > 0)
                    writer.WriteElementString("mainDomainAdmin", PrimaryDomainAdmin);

                writer.WriteElementString("maxAliases", 0.ToString()); // Merak doesn't seem to have an UI enforced limit                
                writer.WriteElementString("maxLists", 0.ToString()); // Merak doesn't seem to have an UI enforced limit
                // These limits are copied as raw strings from the export, with no unit conversion.
                // A missing value is written as an empty element.
                writer.WriteElementString("maxMailboxSize", GetStringValue(domainInfo, "D_UserMailbox"));
                writer.WriteElementString("maxMessageSize", GetStringValue(domainInfo, "D_UserMsg"));
                writer.WriteElementString("maxUsers", GetStringValue(domainInfo, "D_AccountNumber"));
                writer.WriteElementString("maxSize", GetStringValue(domainInfo, "D_DiskQuota"));

                // An empty D_IPAddress falls back to the converter-wide default address, so
                // serverIP is never left blank because the domain has no IP.
                string ip = GetStringValue(domainInfo, "D_IPAddress");
                if (ip == "") ip = Converter.SM.DefaultIP;
                writer.WriteElementString("serverIP", ip);

                writer.WriteElementString("showContentFilteringMenu", true.ToString());
                writer.WriteElementString("showDomainAliasMenu", true.ToString());
                writer.WriteElementString("showListMenu", true.ToString());
                writer.WriteElementString("showSpamMenu", true.ToString());
                writer.WriteElementString("showStatMenu", true.ToString());
                writer.WriteElementString("reloadAllUsers", "true");

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }

        /// <summary>
        /// Rebuilds the domain folder from scratch, deleting any existing one so that files from an
        /// earlier run do not mix with new ones. Any failure surfaces as a plain Exception, which
        /// Convert logs before it skips the user conversion.
        /// </summary>
        private void CreateDomainDirectories(string destDir)
        {
            if (Converter.SM.TestMode)
                return;
            if (Directory.Exists(destDir))
            {
                try
                {
                    // The plain delete works only on an empty folder. A non-empty one throws, and
                    // DeleteRecursiveDirs then removes the contents first. If that also fails, the
                    // original error is replaced by a message that names the path.
                    Directory.Delete(destDir);
                }
                catch
                {
                    try
                    {
                        DeleteRecursiveDirs(new DirectoryInfo(destDir));
                    }
                    catch
                    {
                        throw new Exception("Failed to recursive delete: " + destDir);
                    }
                }
            }

            // These subfolders must exist before users, aliases and lists are converted, because
            // the later writers create files under Users, Alias and Lists.
            try
            {
                Directory.CreateDirectory(destDir);
                Directory.CreateDirectory(Path.Combine(destDir, "Users"));
                Directory.CreateDirectory(Path.Combine(destDir, "Stats"));
                Directory.CreateDirectory(Path.Combine(destDir, "Lists"));
                Directory.CreateDirectory(Path.Combine(destDir, "Alias"));
            }
            catch
            {
                throw new Exception("Unable to create directory structure for: " + destDir);
            }
        }

        private void GetUsersInfo()
        {
            // The field list asks for both user fields (U_) and mailing-list fields (M_) at once,
            // because ConvertUsers decides the account kind per entry from U_Type.
            userInfo = ToolInterface.ExportUsers(DomainName, ("U_UserName U_Type U_Alias U_Name U_EmailAlias " +
                "U_Mailbox U_Password U_Authmode U_AccountType U_Admin U_DomainAdmin U_AccountDisabled U_UseRemoteAddress " +
                "U_RemoteAddress U_ForwardTo U_MailboxPath U_MaxBox U_MaxBoxSize U_Respond M_Alias M_Name M_OwnerAddress " +
                "M_SendAllLists M_ListFile M_AddToSubject M_HeaderFile M_FooterFile M_MembersOnly M_DigestConfirmed " +
                "M_ModeratedPassword M_MaxList M_MaxListSize").Split(' '));
        }

        private void ConvertUsers()
        {
            // The progress counters are reset for each domain, so UsersTotal and UsersComplete
            // describe only this domain's accounts.
            progress.UsersTotal = userInfo.Keys.Count;
            progress.UsersComplete = 0;
            foreach (string user in userInfo.Keys)
            {
                progress.CurrentUser = user;
                Dictionary<string, string> ui = userInfo[user];
                try
                {
                    string type = GetStringValue(ui, "U_Type");
                    // U_Type "0" is a mailbox account, converted as an alias when
                    // U_UseRemoteAddress is true and as a user otherwise. "1" is a mailing list,
                    // and any other value is only logged. CreateAccountList repeats this branching
                    // when it labels each account.
                    if (type == "0")
                    {
                        bool remoteAddress = GetBoolValue(ui, "U_UseRemoteAddress");
                        if (remoteAddress)
                            ConvertAlias(user, ui);
                        else
                            ConvertUser(user, ui);
                    }
                    else if (type == "1")
                        ConvertMailingList(user, ui);
                    else
                        progress.AddLog("Unsupported account type: " + user);
                }
                catch (Exception ex)
                {
                    progress.AddLog("Unable to process user '" + user + "':\r\n" + ex.ToString());
                }

                // The counter and convertedUsers advance even when the account threw or was
                // skipped. The cancel flag is checked only after an account finishes, so the
                // account in progress is always completed and listed.
                progress.UsersComplete++;
                convertedUsers.Add(user);
                if (Converter.cancelConversion) break;
            }
            // Runs after the loop because userAliases is filled by ConvertUser as each user is
            // converted. CreateAccountList comes last so the alias names gathered here can be
            // listed too.
            CreateUserAliases();
            CreateAccountList();
        }

        private void CreateUserAliases()
        {
            foreach (string acct in userAliases.Keys)
            {
                // Users that share an alias are joined with ';', so alias "sales" claimed by users
                // "amy" and "bob" becomes the remote address "amy;bob". A minimal settings
                // dictionary is built with lower-cased keys so that ConvertAlias can read it
                // through GetStringValue.
                string s = string.Join(";", userAliases[acct].ToArray());
                Dictionary<string, string> d = new Dictionary<string, string>();
                d["U_UserName".ToLower()] = acct;
                d["U_RemoteAddress".ToLower()] = s;
                ConvertAlias(acct, d);
            }
        }

        /// <summary>
        /// Converts a user account that is type alias by creating the correct settings for Genesis
        /// </summary>
        /// <param name="user"></param>
        /// <param name="settings"></param>
        private void ConvertAlias(string user, Dictionary<string, string> settings)
        {
            // Writes Alias\<name>\aliasList.xml for a remote-address account or a gathered user
            // alias. The file is built as text, with its own XML schema embedded ahead of the
            // data.
            if (Converter.SM.TestMode)
                return;

            // The folder is named from the U_UserName setting, not from the user argument.
            // CreateDirectory does nothing if the folder already exists.
            string destDir = Path.Combine(Path.Combine(Converter.SM.DomainPath, DomainName + "\\Alias"), GetStringValue(settings, "U_UserName"));
            Directory.CreateDirectory(destDir);
            using (FileStream fs = new FileStream(Path.Combine(destDir, "aliasList.xml"), FileMode.Create))
            using (StreamWriter w = new StreamWriter(fs))
            {
				// Each ';'-separated entry becomes one Address element, so "a@x;b@y" gives two.
				// Entries are not trimmed, and an empty U_RemoteAddress still yields one Address
				// with an empty value.
				string [] addresses = GetStringValue(settings, "U_RemoteAddress").Split(';');
				StringBuilder sb = new StringBuilder();
				sb.Append("<?xml version=\"1.0\" standalone=\"yes\"?>\r\n");
				sb.Append("<AliasDataSet xmlns=\"http://tempuri.org/AliasDataSet.xsd\">\r\n");
				sb.Append("  <xs:schema id=\"AliasDataSet\" targetNamespace=\"http://tempuri.org/AliasDataSet.xsd\" xmlns:mstns=\"http://tempuri.org/AliasDataSet.xsd\" xmlns=\"http://tempuri.org/AliasDataSet.xsd\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\" attributeFormDefault=\"qualified\" elementFormDefault=\"qualified\">\r\n");
				sb.Append("    <xs:element name=\"AliasDataSet\" msdata:IsDataSet=\"true\">\r\n");
				sb.Append("      <xs:complexType>\r\n");
				sb.Append("        <xs:choice maxOccurs=\"unbounded\">\r\n");
				sb.Append("          <xs:element name=\"AliasConfig\">\r\n");
				sb.Append("            <xs:complexType>\r\n");
				sb.Append("              <xs:sequence>\r\n");
				sb.Append("                <xs:element name=\"name\" type=\"xs:string\" minOccurs=\"0\" />\r\n");
				sb.Append("              </xs:sequence>\r\n");
				sb.Append("            </xs:complexType>\r\n");
				sb.Append("          </xs:element>\r\n");
				sb.Append("          <xs:element name=\"Address\">\r\n");
				sb.Append("            <xs:complexType>\r\n");
				sb.Append("              <xs:attribute name=\"address\" type=\"xs:string\" />\r\n");
				sb.Append("            </xs:complexType>\r\n");
				sb.Append("          </xs:element>\r\n");
				sb.Append("        </xs:choice>\r\n");
				sb.Append("      </xs:complexType>\r\n");
				sb.Append("    </xs:element>\r\n");
				sb.Append("  </xs:schema>\r\n");
				sb.Append("  <AliasConfig>\r\n");
				// The name and addresses are inserted into the text as they are, so the file holds
				// exactly the characters found in the settings.
				sb.Append(String.Format("    <name>{0}</name>\r\n", GetStringValue(settings, "U_UserName")));
				sb.Append("  </AliasConfig>\r\n");
				foreach (string address in addresses)
					sb.Append(String.Format("  <Address d2p1:address=\"{0}\" xmlns:d2p1=\"http://tempuri.org/AliasDataSet.xsd\" />\r\n", address));
				sb.Append("</AliasDataSet>");
				w.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Writes accountList.xml, which lists every account reached in ConvertUsers followed by
        /// every alias gathered from users. It must run after ConvertUsers and CreateUserAliases,
        /// because it reads both convertedUsers and userAliases.
        /// </summary>
        private void CreateAccountList()
        {
            if (Converter.SM.TestMode)
                return;
            string destDir = Path.Combine(Converter.SM.DomainPath, DomainName);
            using (FileStream fs = new FileStream(Path.Combine(destDir, "accountList.xml"), FileMode.Create))
            using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("AddressList");
                // The type written comes only from U_Type and U_UseRemoteAddress. A list skipped
                // as unsupported, or a user skipped for a bad mailbox path, is still listed here.
                foreach (string key in convertedUsers)
                {
                    Dictionary<string, string> ui = userInfo[key];
                    string type = GetStringValue(ui, "U_Type");
                    // The type written here must match the branch taken in ConvertUsers, and only
                    // the accounts it reached are listed. U_Type values other than "0" and "1"
                    // are not converted.
                    if (type != "0" && type != "1")
                        continue;
                    writer.WriteStartElement("Address");
                    writer.WriteAttributeString("name", GetStringValue(ui, "U_UserName"));
                    bool remoteAddress = GetBoolValue(ui, "U_UseRemoteAddress");
                    if (type == "0" && remoteAddress)
                        writer.WriteAttributeString("type", "Alias");
                    else
                        writer.WriteAttributeString("type", type == "0" ? "User" : "List");
                    writer.WriteEndElement();
                }
                // User aliases are added after the converted accounts. An alias name that is also
                // a converted account's name is written twice, once under each type.
                foreach (string acct in userAliases.Keys)
                {
                    writer.WriteStartElement("Address");
                    writer.WriteAttributeString("name", acct);
                    writer.WriteAttributeString("type", "Alias");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Creates user mailbox folders
        /// </summary>
        /// <param name="settings">The user settings collection</param>
        /// <param name="subFolders">The sub folders of the exising user mailbox from Merak</param>
        /// <returns>An array of folder names that were created in the new mailbox structure</returns>
        private string[] CreateUserDirectories(Dictionary<string, string> settings, DirectoryInfo[] subFolders)
        {
            // Creates the user and stats folders and copies the source folder tree. It returns
            // relative paths such as "Inbox" or "Archive\2019", parent names first, and
            // CopyPOPFolders and CopyMailFolders use these to locate source and target folders.
            // Any IO error becomes a generic Exception that names the user path.
            List<string> foldersToCopy = new List<string>();
            bool inboxExists = false;            
            
            string domainPath = Path.Combine(Converter.SM.DomainPath, DomainName);
            string userPath = Path.Combine(domainPath, @"Users\" + GetStringValue(settings, "U_UserName"));
            string statsPath = Path.Combine(domainPath, @"Stats\" + GetStringValue(settings, "U_UserName"));
            try
            {
                Directory.CreateDirectory(userPath);
                Directory.CreateDirectory(statsPath);
            }
            catch
            {
                throw new Exception("Could not create user directory: " + userPath);
            }
            
            try
            {
                // loop through all the sub folders in the Merak user mailbox and create the corresponding folder
                // structure in the new user mailbox
                foreach (DirectoryInfo dirInfo in subFolders)
                {
                    string destDir = Path.Combine(userPath, dirInfo.Name);
                    // Only the folder name is recorded at this level. Deeper levels get
                    // parent-prefixed paths from CreateUserSubDirectories, so every entry is
                    // relative to the user folder.
                    foldersToCopy.Add(dirInfo.Name);
                    Directory.CreateDirectory(destDir);
                    // The inbox test ignores case, so a source "INBOX" keeps its own spelling and
                    // no second "Inbox" folder is added.
                    if (dirInfo.Name.ToLowerInvariant() == "inbox")
                        inboxExists = true;

                    DirectoryInfo[] subSubFolders = dirInfo.GetDirectories();
                    if (subSubFolders.Length > 0)
                    {
                        CreateUserSubDirectories(destDir, subSubFolders, ref foldersToCopy, dirInfo.Name);
                    }
                }               
                // since the user mailbox must have an inbox this is a catch all to insure we have one
                if (!inboxExists)
                {
                    Directory.CreateDirectory(Path.Combine(userPath, "Inbox"));
                    foldersToCopy.Add("Inbox");
                }
            }
            catch
            {
                throw new Exception("Could not create user sub-directory: " + userPath);
            }
            return foldersToCopy.ToArray();
        }

        /// <summary>
        /// Used by CreateUserDirectories() to recursively create folder structures for sub-folders
        /// </summary>
        /// <param name="folderPath">The path to create</param>
        /// <param name="subFolders">The sub-folders of interest for the supplied path (this will likely be the subfolders of DirectoryInfo.GetDirectories())</param>
        /// <param name="foldersToCopy">We want to keep a list of what folders were copied</param>
        private void CreateUserSubDirectories(string folderPath, DirectoryInfo[] subFolders, ref List<string> foldersToCopy, string parent)
        {
            // Depth-first. Each folder's relative path is added before its children, so the list
            // always names a parent ahead of anything inside it.
            foreach (DirectoryInfo dirInfo in subFolders)
            {
                string destDir = Path.Combine(folderPath, dirInfo.Name);
                foldersToCopy.Add(Path.Combine(parent, dirInfo.Name));
                Directory.CreateDirectory(destDir);
                DirectoryInfo[] subSubFolders = dirInfo.GetDirectories();
                if (subSubFolders.Length > 0)
                {
                    CreateUserSubDirectories(destDir, subSubFolders, ref foldersToCopy, Path.Combine(parent, dirInfo.Name));
                }
            }
        }

        /// <summary>
        /// Converts a user account from the Merak format to Genesis format
        /// </summary>
        /// <param name="userName">The name of the user to convert</param>
        /// <param name="settings">The user settings</param>
        private void ConvertUser(string userName, Dictionary<string, string> settings)
        {
            // Every step below writes files, so TestMode skips the whole user, including alias
            // gathering and the user config.
            if (Converter.SM.TestMode)
                return;

            string mailboxPath = GetStringValue(settings, "U_MailboxPath").Trim();
            // The mailbox path must be at least one character longer than the user name. User
            // "bob" needs four or more characters, and a shorter or empty U_MailboxPath skips the
            // account with a log line and no folders.
            if (mailboxPath.Length < (userName.Length + 1))
            {
                Converter.progress.AddLog("Skipping user '" + userName + "' due to possibly corrupt MailBoxPath");
                return;
            }

            // the user may have alias' as well (which are unsupported into Genesis)
            string aliases = GetStringValue(settings, "U_Alias");
            if (aliases.Length > 0)
            {
                string[] alias = aliases.Split(';');

                
                // yes, this recorded alias' by user name, but we'll spruce that up later
                foreach (string a in alias)
                {
                    // Aliases are trimmed and lower-cased, and one equal to the user's own name is
                    // dropped. With user "Bob" and U_Alias "bob; Robert", only "robert" is
                    // recorded, mapped to "bob".
                    string alTrim = a.Trim();
                    if (alTrim.ToLower() == userName.ToLower())
                        continue;
                    List<string> users;
                    // A user named twice for the same alias is added once. The list is stored back
                    // under the alias key so a newly created list is kept.
                    if (!userAliases.TryGetValue(alTrim.ToLower(), out users))
                        users = new List<string>();
                    if (!users.Contains(userName.ToLower()))
                    {
                        users.Add(userName.ToLower());
                        userAliases[alTrim.ToLower()] = users;
                    }
                }   
            }
           
            // The source mailbox is U_MailboxPath below the source mail path. If it is missing, an
            // empty mailbox is created, and the user still gets a config file.
            DirectoryInfo userDirInfo = new DirectoryInfo(Path.Combine(Converter.Merak.MailPath.Trim(), mailboxPath));
            if (userDirInfo.Exists)
            {
                DirectoryInfo[] subFolders = userDirInfo.GetDirectories();              
                string[] foldersToCopy = CreateUserDirectories(settings, subFolders);
                // U_AccountType 0 copies POP-style *.tmp files, and any other value, including a
                // non-numeric one that GetIntValue turns into 0, picks the POP branch only when it
                // parses to 0.
                if (GetIntValue(settings, "U_AccountType") == 0) // POP
                {
                    CopyPOPFolders(settings, userDirInfo, foldersToCopy);
                }
                else
                {
                    CopyMailFolders(settings, userDirInfo, foldersToCopy);
                }
            }
            else
            {
                // create empty mailbox with default folders                
                CreateUserDirectories(settings, new DirectoryInfo[0]);
            }
            CreateUserConfig(settings);
        }

        private void CreateUserConfig(Dictionary<string, string> settings)
        {
            // The user folder must already exist, which CreateUserDirectories ensures on both
            // paths through ConvertUser, or opening the file throws.
            string userPath = Path.Combine(Path.Combine(Converter.SM.DomainPath, DomainName + "\\Users"), GetStringValue(settings, "U_UserName"));
            using (FileStream fs = new FileStream(Path.Combine(userPath, "userConfig.xml"), FileMode.Create))
            using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("UserDataSet");
                writer.WriteStartElement("UserConfig");
                writer.WriteElementString("userName", GetStringValue(settings, "U_UserName"));
                // Only the encoded password is written, through Utility.EncodePassword.
                writer.WriteElementString("importpassword", Utility.EncodePassword(GetStringValue(settings, "U_Password")));
                // An account marked admin or domain admin gets domainAdmin security. Otherwise no
                // securityLevel element is written.
                if (GetBoolValue(settings, "U_Admin") || GetBoolValue(settings, "U_DomainAdmin"))
                    writer.WriteElementString("securityLevel", "domainAdmin");
                writer.WriteElementString("fullName", GetStringValue(settings, "U_Name"));
                // U_MaxBoxSize is divided by 1024 with integer division, so 51200 becomes 50 and
                // 1000 becomes 0. The element appears only when U_MaxBox reads as true.
                if (GetBoolValue(settings, "U_MaxBox"))
                    writer.WriteElementString("maxMailboxSize", (GetIntValue(settings, "U_MaxBoxSize") / 1024).ToString());
                writer.WriteEndElement();

                // Forward targets are split on ';' and trimmed, one address element each. An empty
                // U_ForwardTo writes no ForwardList at all.
                if (GetStringValue(settings, "U_ForwardTo").Length > 0)
                {
                    writer.WriteStartElement("ForwardList");
                    string[] addys = GetStringValue(settings, "U_ForwardTo").Split(';');
                    foreach (string addy in addys)
                        writer.WriteElementString("address", addy.Trim());
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("AutoCleanOptions");
                writer.WriteElementString("OverrideActive", false.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("UserSettings");
                // The export stores a disabled flag, so it is negated. A missing U_AccountDisabled
                // gives isEnabled True.
                writer.WriteElementString("isEnabled", (!GetBoolValue(settings, "U_AccountDisabled")).ToString());
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Used to copy folders from Merak to Genesis
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="originalDir"></param>
        /// <param name="newFolders"></param>
        private void CopyPOPFolders(Dictionary<string, string> settings, DirectoryInfo originalDir, string[] newFolders)
        {
            // Builds one mailbox per target folder from *.tmp files. Every target folder,
            // including one with no files, gets a serialized folder index and an entry in the
            // account file.
            string userDir = Path.Combine(Path.Combine(Converter.SM.DomainPath, DomainName), @"Users\" + GetStringValue(settings, "U_UserName"));
            List<MailboxInfo> mailboxInfo = new List<MailboxInfo>();
            List<string> actualMailboxNames = new List<string>();

            foreach (string newDir in newFolders)
            {                
                MailboxGroupFileManager grpManager = new MailboxGroupFileManager();
                string newDirPath = Path.Combine(userDir, newDir);
                actualMailboxNames.Add(newDir);

                DirectoryInfo fromDir;
                // For POP accounts the inbox messages sit directly in the mailbox root, so "Inbox"
                // reads the root while every other folder reads the matching subfolder.
                if (newDir.ToLowerInvariant() == "inbox")
                    fromDir = new DirectoryInfo(originalDir.FullName);
                else
                    fromDir = new DirectoryInfo(Path.Combine(originalDir.FullName, newDir));                

                // Files come in the order GetFiles returns them, and that order decides the uids
                // assigned by the counter below.
                FileInfo[] fileInfo = fromDir.GetFiles("*.tmp");

                FolderInfo SMFI = new FolderInfo();
                List<MailMessageInfo> messages = new List<MailMessageInfo>();
                long dirSize = 0;
                UInt32 uidValue = 0;

                foreach (FileInfo file in fileInfo)
                {
                    // POP files get uids in GetFiles order starting at 1, because POP folders
                    // carry no uid index.
                    CopyPOPMessage(++uidValue, newDirPath, ref grpManager, SMFI, messages, ref dirSize, file);
                }

                SMFI.messages = messages.ToArray();
                SMFI.noSelect = false;
                SMFI.size = dirSize;
                SMFI.uidValidityValue = 0; // probably does not matter for POP users

                // write out the mailbox
                MailboxHelper.Serialize(newDirPath, SMFI);
                mailboxInfo.Add(new MailboxInfo(newDir, dirSize));
            }
            AccountHelper.Serialize(userDir, mailboxInfo.ToArray(), actualMailboxNames.ToArray());
        }

        private void CopyMailFolders(Dictionary<string, string> settings, DirectoryInfo originalDir, string[] newFolders)
        {
            // Unlike the POP path, every folder including Inbox is read from a subfolder of the
            // same relative name. A target folder whose source folder does not exist is left
            // without an index and without a size entry, though its name is still passed in
            // actualMailboxNames.
            string userDir = Path.Combine(Path.Combine(Converter.SM.DomainPath, DomainName), @"Users\" + GetStringValue(settings, "U_UserName"));
            List<MailboxInfo> mailboxInfo = new List<MailboxInfo>();
            List<string> actualMailboxNames = new List<string>();

            foreach (string newDir in newFolders)
            {
                // update the grp file for every folder
                MailboxGroupFileManager grpManager = new MailboxGroupFileManager();
                string newDirPath = Path.Combine(userDir, newDir);
                actualMailboxNames.Add(newDir);
                
                DirectoryInfo fromDir = new DirectoryInfo(Path.Combine(originalDir.FullName, newDir));

                // read the uidv file to get the uid value of the folder first
                // read the flags dat file to determine the message flags for each message                
                UInt32 uidValue = 0;
                // The folder uid-validity comes from flags.dat, and per-message uids and flags
                // come from imapindex.dat. A missing or unreadable file leaves 0 or empty maps,
                // and CopyMessage then falls back to the file name for uids.
                if (fromDir.Exists)
                {
                    string imapIndex = Path.Combine(fromDir.FullName, "imapindex.dat");
                    string imapFlags = Path.Combine(fromDir.FullName, "flags.dat");
                    uidValue = GetFolderUid(imapFlags);
                    Dictionary<string, int> imapFlagsValues = new Dictionary<string, int>();
                    Dictionary<string, uint> uidValues = new Dictionary<string, uint>();
                    if (File.Exists(imapIndex))
                    {                        
                        GetImapFlags(imapIndex, imapFlagsValues, uidValues);
                    }

                    // Only *.imap files are treated as messages, so the .dat index files in the
                    // same folder are never copied.
                    FileInfo[] fileInfos = fromDir.GetFiles("*.imap");

                    FolderInfo SMFI = new FolderInfo();
                    List<MailMessageInfo> messages = new List<MailMessageInfo>();
                    long dirSize = 0;
                    foreach (FileInfo file in fileInfos)
                    {
                        CopyMessage(newDirPath, imapFlagsValues, uidValues, ref grpManager, SMFI, messages, ref dirSize, file);
                    }

                    SMFI.messages = messages.ToArray();
                    SMFI.noSelect = false;
                    SMFI.size = dirSize;
                    // The uid-validity read from flags.dat is kept so existing client caches can
                    // still match. It is 0 when that file was missing or unparsable.
                    SMFI.uidValidityValue = uidValue;

                    // write out the mailbox
                    MailboxHelper.Serialize(newDirPath, SMFI);
                    mailboxInfo.Add(new MailboxInfo(newDir, dirSize));
                }

            }
            AccountHelper.Serialize(userDir, mailboxInfo.ToArray(), actualMailboxNames.ToArray());
        }

        /// <summary>
        /// Records one POP message with all six flags false, its date from the file name, and the
        /// uid given by the caller. The file is handed to the group file writer for the folder and
        /// day of its date.
        /// </summary>
        private void CopyPOPMessage(UInt32 uid, string newDir, ref MailboxGroupFileManager grpManager, FolderInfo SMFI, List<MailMessageInfo> messages, ref long totalSize, FileInfo file)
        {
            MailMessageInfo m = new MailMessageInfo();
            
            // 20040813163641.AA0000000000.TMP
            DateTime internalDate = DateTimeFromFilename(file);

            // uid comes from a counter that starts at 1 and goes up once per file, so lastUid
            // tracks the last one assigned.
            if (uid > SMFI.lastUid)
                SMFI.lastUid = uid;

            m.flags = new MessageFlags(false, false, false, false, false, false);
            m.internalDate = internalDate;
            // The size is cast to int for the message entry, but the folder total stays a long.
            m.size = (int)file.Length;
            totalSize += file.Length;
            m.uid = uid;

            // The writer is chosen by target folder and message date, so grpManager groups
            // messages of one folder by date. A new manager is made per folder in the callers.
            GroupFileWriter gfw = grpManager.GetGroupFileWriter(newDir, internalDate);
            gfw.Add(file.FullName, uid, true);

            messages.Add(m);
        }

        private void CopyMessage(string newDir, Dictionary<string, int> imapFlags, Dictionary<string, uint> imapUid, ref MailboxGroupFileManager grpManager, FolderInfo SMFI, List<MailMessageInfo> messages, ref long totalSize, FileInfo file)
        {
            // Looks up the uid and flags by lower-cased file name in the maps GetImapFlags built.
            // Missing keys throw KeyNotFoundException and are swallowed, leaving uid 0 and flag 0.
            MailMessageInfo m = new MailMessageInfo();
            DateTime internalDate = DateTimeFromFilename(file);            

            uint uid = 0;
            int flag = 0;
            try
            {
                uid = imapUid[file.Name.ToLower()];
            }
            catch { }
            // Only two flag bits are used here: 0x2 sets the first MessageFlags argument and 0x20
            // sets the fourth. A flag of 34 (0x22) sets both, and every other bit is ignored.
            try
            {
                flag = imapFlags[file.Name.ToLower()];
            }
            catch { }
            
            // 1 (Old), 2 (Draft), 4 (Deleted), 8 (PooBox), 
            // 16 (Always Fetch), 32 (Deleted by Pass3 Cleaner)
            m.flags = new MessageFlags(
                (flag & 0x2) > 0,
                false,
                false,
                (flag & 0x20) > 0,
                false,
                false
                );
            m.internalDate = internalDate;
            m.size = (int)file.Length;
            totalSize += file.Length;
            
            if (uid == 0)
            {                
                int i = 8;
                int j = file.Name.IndexOf('.');
                // With no index entry the uid is taken from the file name, from the ninth
                // character up to the first dot; a name of eight characters or less before the
                // dot is taken from its second character, so R0000123.imap yields 123. A name
                // without such digits makes uint.Parse throw, and ConvertUsers logs that and
                // moves on to the next account.
                if (j <= i)
                    i = 1;
                string c = file.Name.Substring(i, j - i);
                uid = uint.Parse(c);
            }
            // lastUid must end up as the highest uid in the folder, so it only ever grows as each
            // message is added, the file-name fallback included.
            if (uid > SMFI.lastUid)
                SMFI.lastUid = uid;
            m.uid = uid;

            GroupFileWriter gmw = grpManager.GetGroupFileWriter(newDir, internalDate);            
            gmw.Add(file.FullName, uid, true);

            messages.Add(m);
        }

        /// <summary>
        /// Used to write an account config file that is required to generate information into the GUI of the 
        /// CP for new converted domains/users, yea, seems kinda silly to me too...
        /// </summary>
        /// <param name="UserPath">Should be the same path that is supplied to AccountHelper.Serialize</param>
        public void MakeMailboxRootConfigFile(string UserPath)
        {           
            // Writes an account file that lists no mailboxes, for folders such as a list directory
            // that need the file but hold no converted mail.
            AccountHelper.Serialize(UserPath, new MailboxInfo[0], new string[0]);
        }

        /// <summary>
        /// Converts a Merak mailing list into the appropriate Genesis format
        /// </summary>
        /// <param name="userName">The name of the list to convert</param>
        /// <param name="settings">The user mailbox settings</param>
        private void ConvertMailingList(string userName, Dictionary<string, string> settings)
        {            
            // Converts a type "1" account into a Lists\<name> folder with Digest, Inbox and Send
            // subfolders, copied header and footer files, subscriber files and list.xml.
            if (Converter.SM.TestMode)
                return;

            // Only a list whose M_SendAllLists reads "0" is converted. Any other value, including
            // a missing one that reads as "", is logged as unsupported.
            if (GetStringValue(settings, "M_SendAllLists") != "0") // @AllDomain.Name list
            {
                progress.AddLog("Unsupported list type: " + userName);
                return;
            }

            string destDir = Path.Combine(Converter.SM.DomainPath, DomainName + "\\Lists\\" + userName);
            Directory.CreateDirectory(destDir);
            Directory.CreateDirectory(Path.Combine(destDir, "Digest"));
            Directory.CreateDirectory(Path.Combine(destDir, "Inbox"));
            Directory.CreateDirectory(Path.Combine(destDir, "Send"));

            // An empty file name leaves just the config folder path, for which File.Exists is
            // false, so nothing is copied. Copy errors, such as a target that already exists, are
            // ignored, so the list still converts.
            string footer = Path.Combine(Converter.Merak.ConfigPath, GetStringValue(settings, "M_FooterFile"));
            string header = Path.Combine(Converter.Merak.ConfigPath, GetStringValue(settings, "M_HeaderFile"));
            if (footer.Length > 0)
                if (File.Exists(footer))
                {
                    try
                    {
                        File.Copy(footer, Path.Combine(destDir, "footer.txt"));
                        File.Copy(footer, Path.Combine(destDir, "digestfooter.txt"));
                    }
                    catch { }
                }
            if (header.Length > 0)
                if (File.Exists(header))
                {
                    try
                    {
                        File.Copy(header, Path.Combine(destDir, "header.txt"));
                        File.Copy(header, Path.Combine(destDir, "digestheader.txt"));  
                    }
                    catch { }
                }
            MakeMailboxRootConfigFile(destDir);

            List<string> whiteListed;
            // GetSubscribers writes users.lst and digest.lst and returns the editor addresses,
            // which CreateListXml writes as the post list.
            GetSubscribers(GetStringValue(settings, "M_ListFile"), destDir, out whiteListed);

            CreateListXml(settings, destDir, whiteListed);
        }

        /// <summary>
        /// Creates the list.xml file for Genesis
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="newDir"></param>
        private void CreateListXml(Dictionary<string, string> settings, string newDir, List<string> whiteListed)
        {
            using (FileStream fs = new FileStream(Path.Combine(newDir, "list.xml"), FileMode.Create))
            using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("List");

                writer.WriteStartElement("ListInfo");
                // Description and moderator are copied as raw strings. A missing M_OwnerAddress
                // writes an empty moderator element.
                writer.WriteElementString("description", GetStringValue(settings, "M_Name"));
                writer.WriteElementString("moderator", GetStringValue(settings, "M_OwnerAddress"));
                writer.WriteEndElement();

                writer.WriteStartElement("ListOptions");
                // Posting defaults to moderator-only and becomes subscribers-only when
                // M_MembersOnly reads as true.
                string type = "Moderator";
                if (GetBoolValue(settings, "M_MembersOnly"))
                    type = "Subscribers";
                writer.WriteElementString("postingPermissions", type);
                if (GetStringValue(settings, "M_AddToSubject").Length > 0)
                {
                    writer.WriteElementString("prependSubject", true.ToString());
                    writer.WriteElementString("subject", GetStringValue(settings, "M_AddToSubject"));
                }
                writer.WriteElementString("enableDigest", GetBoolValue(settings, "M_DigestConfirmed").ToString());
                writer.WriteElementString("password", GetStringValue(settings, "M_ModeratedPassword"));
                // useHeader and useTrailer follow only whether a file name was set, not whether
                // the file existed and was copied.
                if (GetStringValue(settings, "M_HeaderFile").Length > 0)
                    writer.WriteElementString("useHeader", true.ToString());
                if (GetStringValue(settings, "M_FooterFile").Length > 0)
                    writer.WriteElementString("useTrailer", true.ToString());
                if (GetBoolValue(settings, "M_MaxList"))
                    writer.WriteElementString("maxMessageSize", GetStringValue(settings, "M_MaxListSize"));
                writer.WriteEndElement();

                // The PostList element is written only when at least one subscriber had the editor
                // bit, so a list without editors has no PostList.
                if (whiteListed.Count > 0)
                {
                    writer.WriteStartElement("PostList");
                    foreach (string s in whiteListed)
                    {
                        writer.WriteElementString("address", s);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Gets the subscribers of a mailing list and creates the necessary files for Genesis
        /// </summary>
        /// <param name="path">The path to the subscribers file</param>
        /// <param name="newDir">The directory of the Genesis mailing list</param>
        private void GetSubscribers(string path, string newDir, out List<string> whiteListed)
        {            
            // Subscribers
            string s = Path.Combine(Converter.Merak.ConfigPath, path);
            // A missing subscriber file gives an empty editor list, and no users.lst or digest.lst
            // is written.
            if (!File.Exists(s))
            {
                whiteListed = new List<string>();
                return;
            }

            List<string> allUsers = new List<string>();
            List<string> digestUsers = new List<string>();
            List<string> whiteUsers = new List<string>();
            using (StreamReader reader = new StreamReader(s))
            {
                while (!reader.EndOfStream)
                {
                    string a = reader.ReadLine();
                    try
                    {
                        // A line of the form "user;flags" is sorted by its bits. "a@x;3" goes to
                        // both the member and editor lists, while "a@x;4" goes only to digest. A
                        // line without ';' is a plain member. A line whose flags do not parse is
                        // skipped.
                        if (a.Contains(";"))
                        {
                            string[] userFlags = a.Split(';');
                            string user = userFlags[0];
                            int flags = int.Parse(userFlags[1]);
                            // 1 = member, 2 = editor (whitelist), 4 = digest
                            if ((flags & 0x4) > 0) digestUsers.Add(user);
                            if ((flags & 0x2) > 0) whiteUsers.Add(user);
                            if ((flags & 0x1) > 0) allUsers.Add(user);
                        }
                        else
                            allUsers.Add(a);
                    }
                    catch { }
                }

                // Assigned inside the using block after the whole file is read, so the out
                // parameter is set on every normal return.
                whiteListed = whiteUsers;
            }

            // Both files are created on every call, so a list whose file exists but holds no
            // digest members still gets an empty digest.lst.
            using (StreamWriter usersList = new StreamWriter(Path.Combine(newDir, "users.lst")))
            {
                foreach (string user in allUsers)
                {
                    usersList.WriteLine(user);
                }
            }

            using (StreamWriter digestList = new StreamWriter(Path.Combine(newDir, "digest.lst")))
            {
                foreach (string user in digestUsers)
                {
                    digestList.WriteLine(user);
                }
            }
        }

        /// <summary>
        /// Retrieves an imap folder uid
        /// </summary>
        /// <param name="flagsDat">The path to the merak flags.dat file</param>
        /// <returns>The IMAP uid for the mailbox or 0</returns>
        private uint GetFolderUid(string flagsDat)
        {
            // flags.dat is read as ASCII. The first line is skipped and the second is parsed as
            // hexadecimal, so "1A" yields 26. A missing file or a bad value returns 0.
            if (File.Exists(flagsDat))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(flagsDat, Encoding.ASCII))
                    {
                        reader.ReadLine(); // discard the first line (value should 'flg')
                        string uid = reader.ReadLine();
                        return uint.Parse(uid, System.Globalization.NumberStyles.HexNumber);                        
                    }
                }
                catch { }
            }
            return 0;
        }

        /// <summary>
        /// Retrieves the DateTime value of a message/file based on its file name
        /// </summary>
        /// <param name="file">The FileInfo object</param>
        /// <returns>The DateTime of the file or its creation date on error</returns>
        private DateTime DateTimeFromFilename(FileInfo file)
        {
            string fileName = file.Name;
            string path = file.FullName;
            try
            {
                // The first fourteen characters are read as year, month, day, hour, minute and
                // second. A shorter name, a non-digit or an impossible date throws, and the file's
                // creation time is used instead.
                int year = int.Parse(fileName.Substring(0, 4));
                int month = int.Parse(fileName.Substring(4, 2));
                int day = int.Parse(fileName.Substring(6, 2));
                int hour = int.Parse(fileName.Substring(8, 2));
                int minute = int.Parse(fileName.Substring(10, 2));
                int second = int.Parse(fileName.Substring(12, 2));
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch
            {
                return new FileInfo(path).CreationTime;
            }            
        }

        /// <summary>
        /// Loads the imapflags/imapuid of a merak mailbox
        /// </summary>
        /// <param name="imapIndex">The merak imapindex.dat file path</param>
        /// <param name="imapFlags">A collection that will contain the IMAP flags for a message</param>
        /// <param name="imapUid">A collection that will contain the IMAP uid value for a message</param>
        private void GetImapFlags(string imapIndex, Dictionary<string, int> imapFlags, Dictionary<string, uint> imapUid)
        {
            // Each line "name,uid,flags" fills both maps under the lower-cased key name + ".imap",
            // so CopyMessage finds a message only when the first field is its file name without
            // the extension. Lines with other field counts are ignored. A later duplicate key
            // overwrites an earlier one.
            using (StreamReader reader = new StreamReader(imapIndex, Encoding.ASCII))
            {
                while (!reader.EndOfStream)
                {
                    string s = reader.ReadLine();

                    try
                    {
                        // R0000000.IMAP,1,1
                        string[] data = s.Split(',');
                        if (data.Length == 3)
                        {                            
                            // Flags are stored before the uid is parsed, so a line with a bad uid
                            // but good flags leaves a flags entry with no uid entry.
                            imapFlags[(data[0] + ".imap").ToLower()] = int.Parse(data[2]);
                            imapUid[(data[0] + ".imap").ToLower()] = uint.Parse(data[1]);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Recursively deletes directories
        /// </summary>
        /// <param name="di">The DirectoryInfo object</param>
        private void DeleteRecursiveDirs(DirectoryInfo di)
        {
            // Children are removed first, then files, then the folder itself, because
            // Directory.Delete without recursion needs an empty folder. Any failure propagates to
            // CreateDomainDirectories.
            foreach (DirectoryInfo d in di.GetDirectories())
            {
                DeleteRecursiveDirs(d);
            }

            foreach (FileInfo f in di.GetFiles())
            {
                f.Delete();
            }

            di.Delete();
        }

        private string GetStringValue(Dictionary<string, string> dict, string key)
        {
            // The key is lower-cased before lookup, so callers pass mixed-case names such as
            // "U_UserName". A value is found only if the dictionary was keyed in lower case, and a
            // missing key returns "".
            if (dict.ContainsKey(key.ToLower()))
                return dict[key.ToLower()];
            return "";
        }

        private int GetIntValue(Dictionary<string, string> dict, string key)
        {
            // A missing key is treated as "0", and a value TryParse rejects, such as "abc" or "",
            // also gives 0.
            string val = "0";
            if (dict.ContainsKey(key.ToLower()))
                val = dict[key.ToLower()];
            int value = 0;
            Int32.TryParse(val, out value);
            return value;
        }

        private bool GetBoolValue(Dictionary<string, string> dict, string key)
        {
            string val = "false";
            if (dict.ContainsKey(key.ToLower()))
                val = dict[key.ToLower()];
            // "1" and "0" are decided first. Any other value goes through Boolean.TryParse, so
            // "True" or "false" in any case are read, and a missing key or something like "yes"
            // gives false.
            if (val == "1")
                return true;
            else if (val == "0")
                return false;
            bool value = false;
            Boolean.TryParse(val, out value);
            return value;
        }
    }
}
