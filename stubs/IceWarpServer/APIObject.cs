// Stand-in for IceWarp's API object (the COM object IceWarpServer.APIObject), which this machine
// lacks. It answers only the calls that MerakConverter.ToolInterface makes, from the plain data
// file apiobject.ini in the IceWarp folder handed to Init:
//
//   C_ConfigPath=config/            server variables, before the first section
//   [Domain example.com]            a domain, followed by its properties
//   D_Type=0
//   [Account john]                  an account of the domain above, followed by its properties
//   U_Type=0
//
// Values are returned as written; a property that isn't there comes back empty. Lines starting
// with ';' are comments.
using System;
using System.Collections.Generic;
using System.IO;

namespace IceWarpServer
{
    /// <summary>
    /// Something with properties: the server, a domain or an account
    /// </summary>
    public class PropertyObject
    {
        public Dictionary<string, string> Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string GetProperty(string name)
        {
            string value;
            return Properties.TryGetValue(name, out value) ? value : "";
        }
    }

    public class APIObject : PropertyObject
    {
        private List<string> domainNames = new List<string>();
        private Dictionary<string, Domain> domains = new Dictionary<string, Domain>(StringComparer.OrdinalIgnoreCase);

        public bool Init(string path)
        {
            string dataFile = Path.Combine(path, "apiobject.ini");
            if (!File.Exists(dataFile))
                return false;

            PropertyObject current = this;
            Domain domain = null;
            foreach (string line in File.ReadAllLines(dataFile))
            {
                string text = line.Trim();
                if (text.StartsWith("[Domain ") && text.EndsWith("]"))
                {
                    domain = new Domain();
                    string name = text.Substring(8, text.Length - 9).Trim();
                    domainNames.Add(name);
                    domains[name] = domain;
                    current = domain;
                }
                else if (text.StartsWith("[Account ") && text.EndsWith("]") && domain != null)
                {
                    string name = text.Substring(9, text.Length - 10).Trim();
                    domain.AccountNames.Add(name);
                    domain.Accounts[name] = new PropertyObject();
                    current = domain.Accounts[name];
                }
                else if (text.Length > 0 && !text.StartsWith(";") && text.IndexOf('=') > 0)
                {
                    int split = line.IndexOf('=');
                    current.Properties[line.Substring(0, split).Trim()] = line.Substring(split + 1);
                }
            }
            return true;
        }

        public string GetDomainList()
        {
            return string.Join(";", domainNames.ToArray());
        }

        public Domain OpenDomain(string name)
        {
            Domain domain;
            return domains.TryGetValue(name, out domain) ? domain : null;
        }
    }

    public class Domain : PropertyObject
    {
        public List<string> AccountNames = new List<string>();
        public Dictionary<string, PropertyObject> Accounts = new Dictionary<string, PropertyObject>(StringComparer.OrdinalIgnoreCase);

        public string GetAccountList()
        {
            return string.Join(";", AccountNames.ToArray());
        }

        public PropertyObject OpenAccount(string name)
        {
            PropertyObject account;
            return Accounts.TryGetValue(name, out account) ? account : null;
        }
    }
}
