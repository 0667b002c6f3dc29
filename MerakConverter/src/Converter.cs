using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Threading;

namespace MerakConverter
{
    public class ConversionProgress
    {
        // If true, the conversion process is complete.
        public bool ConversionComplete = false;

        // The string builder responsible for creating the log.
        private StringBuilder sbLog = new StringBuilder();

        // Clears the first length characters of the log, the text already read.
        public void ClearLog(int length)
        {
            // Writes come from the conversion threads and reads from the UI, so every use of sbLog
            // takes this lock.
            lock (sbLog)
            {
                sbLog.Remove(0, length);
            } 
        }
     
        // Returns the log.
        public string Log
        {
            get
            {
                lock (sbLog)
                {
                    return sbLog.ToString();
                }
            }
        }

        // Writes a string to a log.
        public void AddLog(string text)
        {
            lock (sbLog)
            {
                sbLog.AppendLine(text);
            }
        }

        // The number of domains.
        public int DomainsTotal = 1;
        // The number of domains completed.
        public int DomainsComplete = 0;

        // The name of the domain currently being migrated.
        public string CurrentDomain = "";

        // Returns the percentage of domains complete.
        public int DomainsPercent
        {
            get
            {
                try
                {
                    // A DomainsTotal of zero throws DivideByZeroException, which is caught and
                    // reported as 0 percent. Example: 3 of 8 gives 300 / 8 = 37 with integer
                    // division.
                    return (DomainsComplete * 100 / DomainsTotal);
                }
                catch
                {
                    return 0;
                }
            }
        }

        // Returns a string stating the domains complete.
        public string DomainsText
        {
            get
            {
                // Argument {3} adds the plural "s" unless the total is exactly 1. Example: "2/5
                // domains: example.com".
                return string.Format("{0}/{1} domain{3}: {2}", DomainsComplete, DomainsTotal, CurrentDomain, (DomainsTotal == 1 ? "" : "s"));
            }
        }

        // The number of users in the current domain.
        public int UsersTotal = 1;
        // The number of users completed in the current domain.
        public int UsersComplete = 0;
        // The name of the user currently being converted.
        public string CurrentUser = "";

        // Returns the percentage of users complete.
        public int UsersPercent
        {
            get
            {
                try
                {
                    // Works the same way as DomainsPercent. Example: 5 of 12 users gives 500 / 12
                    // = 41.
                    return (UsersComplete * 100 / UsersTotal);
                }
                catch
                {
                    return 0;
                }
            }
        }

        // Returns a string stating the users complete.
        public string UsersText
        {
            get
            {
                return string.Format("{0}/{1} user{3}: {2}", UsersComplete, UsersTotal, CurrentUser, (UsersTotal == 1 ? "" : "s"));
            }
        }
    }

    public class ZallaLioConversionInfo
    {
        public bool TestMode = false; 

        // The location of the domain list.
        public string DomainListPath;
        
        public string RelativeDomainPath;

        // The ZallaLio\Domains directory.
        public string DomainPath;

        // A list of ZallaLio aliases.
        public List<DomainListAliasItem> AliasList = new List<DomainListAliasItem>();

        // A list of ZallaLio domains.
        public List<DomainListDomainItem> DomainList = new List<DomainListDomainItem>();

        // The default IP address for the domain to reply on.
        public string DefaultIP;

        // True SMTP requires authentication.
        public bool RequireSMTPAuth = true;

    }

    public class MerakConversionInfo
    {
        // The mail directory.
        public string MailPath;

        // The config directory.
        public string ConfigPath;
    }

    public class DomainListAliasItem
    {
        public string name = "";
        public string domainName = "";
    }

    public class DomainListDomainItem
    {
        public string name = "";
        public string directory = "";
    }

    public class Converter
    {
        // The list of domains to convert.
        public static List<ConversionDomain> domainsToConvert = new List<ConversionDomain>();

        // The object that stores the conversion progress.
        public static ConversionProgress progress = new ConversionProgress();
        // The Zallalio settings object.
        public static ZallaLioConversionInfo SM = new ZallaLioConversionInfo();
        // The Merak settings object.
        public static MerakConversionInfo Merak = new MerakConversionInfo();

        public static bool finished = false;

        // Called to begin the conversion process.
        public static void StartConverting()
        {
            // Initalize progress object.
            progress = new ConversionProgress();
            // A cancel of an earlier run does not carry over to this one.
            cancelConversion = false;

            // Launch conversion thread in background.
            ThreadStart ts = new ThreadStart(ConversionThread);
            // The thread is a foreground thread, so closing the window does not end the process
            // until the conversion finishes.
            Thread t = new Thread(ts);
            t.Start();

        }

        public static bool cancelConversion = false;

        // Called to stop the conversion process.
        public static void StopConverting()
        {
            // StartConverting resets this flag for the next run.
            cancelConversion = true;
        }

        // Normal import routine. This runs in the background and launches threads for each domain conversion.
        public static void ConversionThread()
        {


            progress.AddLog("Begining Conversion Process.\r\n");
            domainsToConvert = new List<ConversionDomain>();

            Dictionary<string, string> DomainTypes = ToolInterface.ExportDomainTypes();
            Dictionary<string, List<string>> aliases = new Dictionary<string, List<string>>();

            // Type "2" entries are aliases. Their target is read from the matching "@value" key
            // and grouped by it, so one domain can gather several aliases.
            foreach (string d in DomainTypes.Keys)
            {
                if (DomainTypes[d] == "2")
                {
                    if (!aliases.ContainsKey(DomainTypes[d + "@value"]))
                    {
                        aliases[DomainTypes[d + "@value"]] = new List<string>();
                    }
                    aliases[DomainTypes[d + "@value"]].Add(d);
                }
            }

            foreach (string d in ToolInterface.DomainsToConvert)
            {
                // Only type "0" domains are queued; every other selected type is skipped. A
                // selected name with no entry in DomainTypes throws here.
                if (DomainTypes[d] == "0")
                {
                    ConversionDomain cd = new ConversionDomain();

                    cd.progress = progress;
                    cd.DomainName = d;
                    cd.ThreadStart = new ThreadStart(cd.Convert);
                    cd.convertComplete += ConvertThreadComplete;
                    // The lookup uses the lower-case name, so it matches only if the "@value"
                    // targets are stored in lower case.
                    if (aliases.ContainsKey(d.ToLower()))
                    {
                        cd.Aliases = aliases[d.ToLower()];
                    }
                    domainsToConvert.Add(cd);

                }
            }
            // The total counts only the domains queued, not those skipped above.
            progress.DomainsTotal = domainsToConvert.Count;

            // Only the first domain thread is started here; each finished domain calls
            // ConvertThreadComplete, which starts the next, so domains run one at a time in list
            // order.
            LaunchDomainThread();
        }

        // This function launches the conversion threads.
        public static void LaunchDomainThread()
        {
            // The lock keeps the take-first-and-remove step whole when a completion callback
            // arrives while another caller is in here.
            lock (domainsToConvert)
            {
                // Both an empty queue and a cancel request end the run, and the domain list file
                // is written in either case. Cancelling takes effect only between domains, not
                // inside one.
                if (domainsToConvert.Count == 0 || cancelConversion)
                {
                   progress.ConversionComplete = true;
                   
                    if (cancelConversion)
                    {
                        progress.AddLog("Conversion canceled!");
                    }
                    else
                    {
                        progress.AddLog("Conversion complete!");
                        progress.AddLog("Please note that the ZallaLio service will need to be stopped\\started to reflect the new domains.");
                    }

                    // Export to ZallaLio domain list.
                    CreateDomainList();
                }
                else
                {
                    // Taking the head and removing it together means each domain is started once,
                    // in the order it was queued.
                    ConversionDomain cd = domainsToConvert[0];
                    domainsToConvert.RemoveAt(0);
                 
                    progress.CurrentDomain = cd.DomainName;
                    progress.AddLog("Begining conversion process for domain: " + cd.DomainName);

                    Thread t = new Thread(cd.ThreadStart);
                    t.Start();
                }
            }

        }

        // Called when a convert delegate has completed its job.
        public static void ConvertThreadComplete()
        {
            // This runs on the finished domain's own thread before the next one is launched, so
            // only one thread updates the count at a time.
            progress.DomainsComplete++;
            LaunchDomainThread();
        }

      

        // Called to create the ZallaLio domain list.
        private static void CreateDomainList()
        {
            // Test mode writes nothing to ZallaLio.
            if (SM.TestMode)
                return;
            // Create the domain list.
            // Save it.
            // FileMode.Create replaces any existing domain list. Aliases are written before
            // domains, both in list order.
            using (FileStream fs = new FileStream(SM.DomainListPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (XmlTextWriter xw = new XmlTextWriter(fs, Encoding.UTF8))
            {
                xw.Formatting = Formatting.Indented;
                xw.WriteStartDocument();
                // DomainList is the root element. Each alias becomes a DomainAlias with name and
                // domain attributes, and each domain becomes a Domain with name and directory
                // attributes.
                xw.WriteStartElement("DomainList");
                
                foreach (DomainListAliasItem dai in SM.AliasList)
                {
                    xw.WriteStartElement("DomainAlias");
                    xw.WriteAttributeString("name", dai.name);
                    xw.WriteAttributeString("domain", dai.domainName);
                    xw.WriteEndElement();
                }
            
                foreach (DomainListDomainItem ddi in SM.DomainList)
                {
                    xw.WriteStartElement("Domain");
                    xw.WriteAttributeString("name", ddi.name);
                    xw.WriteAttributeString("directory", ddi.directory);
                    xw.WriteEndElement();
                }

                xw.WriteEndElement();
                xw.WriteEndDocument();
                xw.Flush();
                xw.Close();
            }
        }
    }
}
