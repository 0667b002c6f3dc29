using System;
using System.IO;
using System.Collections;
using System.Security;
using System.Xml;

namespace EvbeDex.Converters.Common
{
    /// <summary>
    /// Write domains to the DomainList xml format
    /// </summary>
    public class DomainListXmlWriter
    {
        private string filePath = "";
        private Hashtable domainHash = new Hashtable();
        private Hashtable domainAliasHash= new Hashtable();
        private bool rewrite = false;
        private bool overwrite = true;
        private object writeLockObj = new object();

        /// <summary>
        /// DomainListXmlWriter constructor
        /// </summary>
        /// <param name="filePath">The path to the domainList.xml file</param>
        /// <param name="overwrite">True to overwrite the file, false to append the file</param>
        public DomainListXmlWriter( string filePath, bool overwrite )
        {
            // With overwrite false, the existing entries are loaded first so the rewrite in the
            // constructor keeps them; with overwrite true the list starts empty.
            this.overwrite = overwrite;
            this.filePath = filePath;

            // Load the current domains
            if( !overwrite )
                LoadCurrentDomains();

            // Rewrite the xml file
            Rewrite();
        }

        /// <summary>
        /// Load the current domain and domain alias names from the domain list file
        /// </summary>
        public void LoadCurrentDomains()
        {
            // A missing file is ignored. Any other error reaches the caller, so the constructor
            // does not rewrite a list that was read only in part.
            try
            {
                // Open the file for reading
                using (XmlTextReader xmlReader = new XmlTextReader(filePath))
                {
                    // Setting the resolver to null keeps the reader from fetching external
                    // entities or DTDs.
                    xmlReader.XmlResolver = null;

                    while( xmlReader.Read() )
                    {
                        // Check if the node is an element
                        if( xmlReader.NodeType == XmlNodeType.Element )
                        {
                            // Determine the element type
                            switch( xmlReader.Name.ToLower() )
                            {
                                case "domain":				// a domain element
                                    LoadDomain( xmlReader );
                                    break;
                                case "domainalias":			// a domain alias element
                                    LoadDomainAlias( xmlReader );
                                    break;
                            }
                        }
                    }
                }
            }
            catch( FileNotFoundException ){}
        }

        /// <summary>
        /// Load the current domain information into our domain hash
        /// </summary>
        /// <param name="reader">The XmlReader to read from</param>
        private void LoadDomain( XmlTextReader reader )
        {
            string domainName = reader.GetAttribute("name");
            string domainPath = reader.GetAttribute("directory");
            if (domainName == null || domainPath == null)
                return;

            // Keys are trimmed and lowercased so that names differing only in case or spacing
            // count as one domain; the first occurrence in the file wins.
            domainName = domainName.Trim().ToLower();
            if( !domainHash.Contains( domainName ) )
                domainHash.Add( domainName, domainPath );
        }

        /// <summary>
        /// Load the current domain alias information into our domain alias hash
        /// </summary>
        /// <param name="reader">The XmlReader to read from</param>
        private void LoadDomainAlias( XmlTextReader reader )
        {
            string domainAlias = reader.GetAttribute("name");
            string domainName = reader.GetAttribute("domain");
            if (domainAlias == null || domainName == null)
                return;

            // Alias names are normalized the same way as domain names; the target domain name is
            // kept as read.
            domainAlias = domainAlias.Trim().ToLower();
            if( !domainAliasHash.Contains( domainAlias ) )
                domainAliasHash.Add( domainAlias, domainName );
        }

        /// <summary>
        /// Rewrite the domain list file - this will overwrite the file
        /// </summary>
        private void Rewrite()
        {
            lock( writeLockObj )
            {
                // Open the file for writing
                using (StreamWriter sw = new StreamWriter(filePath, false))
                {
                    // Write the xml header
                    sw.WriteLine( "<?xml version=\"1.0\"?>" );
                    // The closing tag is written with Write rather than WriteLine, so the file
                    // ends exactly in "</DomainList>"; the appends in AddDomain and AddDomainAlias
                    // rely on that.
                    sw.WriteLine( "<DomainList>" );

                    // Loop thru the domains in the domain hash; AddDomain changes it under the
                    // same lock
                    lock( domainHash.SyncRoot )
                    foreach( string key in domainHash.Keys )
                        sw.WriteLine( string.Format( "<Domain name=\"{0}\" directory=\"{1}\" />", SecurityElement.Escape( key ), SecurityElement.Escape( (string)domainHash[ key ] ) ) );

                    // Loop thru the domain aliases in the domain alias hash
                    lock( domainAliasHash.SyncRoot )
                    foreach( string key in domainAliasHash.Keys )
                        sw.WriteLine( string.Format( "<DomainAlias name=\"{0}\" domain=\"{1}\"></DomainAlias>", SecurityElement.Escape( key ), SecurityElement.Escape( (string)domainAliasHash[ key ] ) ) );

                    // Write the xml footer
                    sw.Write( "</DomainList>" );
                }

                // Remember that we did the rewrite
                rewrite = false;
            }
        }

        /// <summary>
        /// Add a domain to the domain list.
        /// </summary>
        /// <param name="domainName">The name of the domain</param>
        /// <param name="domainPath">The path to the domain</param>
        public void AddDomain( string domainName, string domainPath )
        {
            // Lowercase everything
            domainName = domainName.Trim().ToLower();

            // Add or update the domain in our domain hash
            lock( domainHash.SyncRoot )
            {
                // Replacing an existing entry cannot be done by appending, so the whole file is
                // rewritten; a new name is appended at the end instead.
                if( domainHash.Contains( domainName ) )
                {
                    domainHash[ domainName ] = domainPath;
                    rewrite = true;
                }
                else
                    domainHash.Add( domainName, domainPath );
            }

            // Check if we are rewriting the file
            if( rewrite )
            {
                // Rewrite writes every entry from both hashes and then clears the rewrite flag.
                Rewrite();
                return;
            }

            lock( writeLockObj )
            {
                // Open the file for appending and update it
                using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
                {
                    // The 13 bytes are the length of "</DomainList>", which Rewrite writes last
                    // with no line break; the new entry overwrites that closing tag and then
                    // writes it again. This only works while the file ends exactly with that tag
                    // in a single-byte encoding.
                    sw.BaseStream.Seek(-13, SeekOrigin.End);
                    sw.WriteLine(string.Format(@"<Domain name=""{0}"" directory=""{1}"" />", SecurityElement.Escape(domainName), SecurityElement.Escape(domainPath)));
                    sw.Write("</DomainList>");
                }
            }
        }

        /// <summary>
        /// Add a domain alias to the domain list.
        /// </summary>
        /// <param name="domainAliasName">The name of the domain alias</param>
        /// <param name="domainName">The name of the domain</param>
        public void AddDomainAlias( string domainAliasName, string domainName )
        {
            // Lowercase everything
            domainAliasName = domainAliasName.Trim().ToLower();

            // Add or update the alias in our domain alias hash
            lock( domainAliasHash.SyncRoot )
            {
                // This follows the same rule as AddDomain: a changed alias forces a full rewrite,
                // and a new alias is appended.
                if( domainAliasHash.Contains( domainAliasName ) )
                {
                    domainAliasHash[ domainAliasName ] = domainName;
                    rewrite = true;
                }
                else
                    domainAliasHash.Add( domainAliasName, domainName );
            }

            // Check if we are rewriting the file
            if( rewrite )
            {
                Rewrite();
                return;
            }

            lock( writeLockObj )
            {
                // Open the file for appending and update it
                using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
                {
                    // This also steps back over the 13-byte closing tag that Rewrite and AddDomain
                    // leave at the end of the file.
                    sw.BaseStream.Seek(-13, SeekOrigin.End);
                    sw.WriteLine(string.Format(@"<DomainAlias name=""{0}"" domain=""{1}"" />", SecurityElement.Escape(domainAliasName), SecurityElement.Escape(domainName)));
                    sw.Write("</DomainList>");
                }
            }
        }
    }
}
