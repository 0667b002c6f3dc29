/*
 * Loads a domain-list XML file into Converter.SM.DomainList and AliasList, and Base64-encodes
 * passwords. LoadDomainlist empties both lists, then streams the file and passes each domain or
 * domainalias element, matched case-insensitively, to a helper that reads its attributes.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;


namespace MerakConverter
{
    public class Utility
    {
        public static void LoadDomainlist(string domainListXmlPath)
        {
            // Clearing first means a missing file leaves both lists empty instead of holding an
            // earlier load.
            Converter.SM.DomainList.Clear();
            Converter.SM.AliasList.Clear();

            XmlTextReader reader = null;
            try
            {
                using (reader = new XmlTextReader(domainListXmlPath))
                {
                    // With no resolver, external references in the file, such as an external DTD,
                    // are not fetched.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element: // The node is an element.
                                switch (reader.Name.ToLower())
                                {
                                    case "domain":
                                        LoadDomain(reader);
                                        break;
                                    case "domainalias":
                                        LoadDomainAlias(reader);
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            // A missing file is no error: the conversion writes a new list. Any other error
            // reaches the caller, so that a list read only in part is not rewritten.
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
        }


        private static void LoadDomain(XmlTextReader reader)
        {
            string name = reader.GetAttribute("name");
            string directory = reader.GetAttribute("directory");
            // Elements lacking either attribute are skipped; attribute names are matched
            // case-sensitively.
            if ((name == null) || (directory == null))
            {
                return;
            }
            DomainListDomainItem item = new DomainListDomainItem();
            item.name = name;
            item.directory = directory;
            Converter.SM.DomainList.Add(item);
        }

        private static void LoadDomainAlias(XmlTextReader reader)
        {
            string name = reader.GetAttribute("name");
            string domain = reader.GetAttribute("domain");
            if ((name == null) || (domain == null))
            {
                return;
            }
            DomainListAliasItem item = new DomainListAliasItem();
            item.name = name;
            item.domainName = domain;
            Converter.SM.AliasList.Add(item);
        }

        /// <summary>
        /// Encodes the password's bytes in Encoding.Default as Base64, so "abc" gives "YWJj". A
        /// null password makes GetBytes throw, which is caught and turned into an empty string.
        /// </summary>
        public static string EncodePassword(string password)
        {
            try
            {
                return Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(password));
            }
            catch { }
            return "";
        }
    }
}
