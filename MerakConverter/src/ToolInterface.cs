/*
 * Wraps the mail server's COM API object through late-bound reflection calls. InitMerak must run
 * first: it creates the API object, stores it and its type in the static Merak and MerakType
 * fields, and calls Init with a path. The export, list and server-variable methods all call
 * through those fields. Domains and accounts are opened by name, their values are read through
 * GetProperty, and the results are collected into dictionaries keyed by lower-cased names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MerakConverter
{
    public class ToolInterface
    {

        #region merak ole var and instance 

        public static string ToolPath = "";
        public static string[] DomainsToConvert = null;

        public static object Merak = null;
        public static System.Type MerakType = null;
        #endregion

        #region public

        public static bool InitMerak(string path)
        {
            try
            {
                MerakType = Type.GetTypeFromProgID("IceWarpServer.APIObject");
            }
            catch (NotImplementedException)
            {
                // No COM activation (Mono): use the stand-in assembly beside the program
                MerakType = Type.GetType("IceWarpServer.APIObject, IceWarpServer", true);
            }
            // A ProgID that is not registered gives no type, and so no object.
            Merak = MerakType == null ? null : Activator.CreateInstance(MerakType);

            // If no object was created, ProgID activation is tried once more; a second failure
            // throws, so callers get an exception rather than a false return.
            if (Merak == null)
            {
                MerakType = Type.GetTypeFromProgID("IceWarpServer.APIObject");
                Merak = MerakType == null ? null : Activator.CreateInstance(MerakType);
                if (Merak == null)
                {
                    throw new Exception("Unable to Activate APIObject!");
                }
            }

            // Init gets the path, and its boxed result is cast straight to bool.
            object isInitd = MerakType.InvokeMember("Init",
                    BindingFlags.InvokeMethod,
                    null, Merak, new object[] { path }
            );

            return (bool)isInitd;
        }


        public static Dictionary<string, string> ExportDomainTypes()
        {
            Dictionary<string, string> exports = new Dictionary<string, string>();
            string[] domains = GetDomainNames();
            object oDomain;
            System.Type oDomainType;
            foreach (string domain in domains)
            {
                oDomain = MerakType.InvokeMember("OpenDomain",
                    BindingFlags.InvokeMethod,
                    null, Merak, new object[] { domain }
                );

                oDomainType = oDomain.GetType();

                exports[domain.ToLower()] = GetProperty(oDomainType, oDomain, "D_Type");
                exports[domain.ToLower() + "@value"] = GetProperty(oDomainType, oDomain, "D_DomainValue");

            }
            return exports;
        }//end method ExportDomainTypes

        /// <summary>
        /// Gets the given domain properties into a dictionary, also lower cases the names
        /// </summary>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ExportDomain(string domainName, string[] keys)
        {
            Dictionary<string, string> exports = new Dictionary<string, string>();

            object oDomain = MerakType.InvokeMember("OpenDomain",
                    BindingFlags.InvokeMethod,
                    null, Merak, new object[] { domainName }
            );

            System.Type oDomainType = oDomain.GetType();

            // Keys are stored lower-cased; keys equal apart from case keep the later value, and
            // unreadable ones become empty strings.
            foreach (string key in keys)
            {
                exports[key.ToLower()] = GetProperty(oDomainType, oDomain, key);
            }

            return exports;
        }

        public static Dictionary<string, Dictionary<string, string>> ExportUsers(string domainName, string[] keys)
        {

            Dictionary<string, Dictionary<string, string>> exports = new Dictionary<string, Dictionary<string, string>>();


            object oDomain = MerakType.InvokeMember("OpenDomain",
                BindingFlags.InvokeMethod,
                null, Merak, new object[] { domainName });

            System.Type oDomainType = oDomain.GetType();

            object oUserList = oDomainType.InvokeMember("GetAccountList",
                BindingFlags.InvokeMethod, null, oDomain, null);
            // The list is one string: its ends are trimmed of CR, LF, NUL and spaces, then it is
            // split on ';' with empty pieces removed, so "a;b;;c\0" yields a, b and c.
            string userList = oUserList.ToString().Trim(new char[] { '\r', '\n', '\0', ' ' });


            string[] users = userList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            object oUser;
            Type oUserType;
            Dictionary<string, string> exportUser;
            foreach (string user in users)
            {
                oUser = oDomainType.InvokeMember("OpenAccount",
                    BindingFlags.InvokeMethod,
                    null, oDomain, new object[] { user });

                oUserType = oUser.GetType();

                exportUser = new Dictionary<string, string>();
                foreach (string key in keys)
                {
                    exportUser[key.ToLower()] = GetProperty(oUserType, oUser, key);
                }
                // Set after the key loop, so the original-case account name replaces any value
                // read for a "u_username" key.
                exportUser["u_username"] = user;
                // Accounts whose names are equal apart from case end up as one entry, the last one
                // read.
                exports[user.ToLower()] = exportUser;
            }

            return exports;
        }

        /// <summary>
        /// Calls the object's own GetProperty method with the name. A null result and any exception
        /// both give an empty string; other values are converted with ToString and trimmed at both
        /// ends.
        /// </summary>
        public static string GetProperty(System.Type type, object obj, string var)
        {
            try
            {
                object oValue = type.InvokeMember("GetProperty",
                    BindingFlags.InvokeMethod,
                    null, obj, new object[] { var }
                );

                if (oValue == null)
                {
                    return "";
                }
                else
                {
                    return oValue.ToString().Trim(new char[] { '\r', '\n', '\0', ' ' });
                }
            }
            catch
            {
                return "";
            }
        }//end method GetProperty

        public static string[] GetDomainNames()
        {
            object oDomainList = MerakType.InvokeMember("GetDomainList",
                BindingFlags.InvokeMethod, null, Merak, null);

            // A non-string result makes this cast throw InvalidCastException.
            string domainList = ((string)oDomainList).Trim(new char[] { '\r', '\n', '\0', ' ' });

            string[] domains = domainList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            //fluff empty entries
            List<string> lst = new List<string>();
            // RemoveEmptyEntries drops only zero-length pieces, and this loop also drops
            // whitespace-only ones. Kept names stay untrimmed, so "a.com; ;b.com" gives "a.com"
            // and "b.com", but "a.com; b.com" keeps " b.com".
            foreach (string domain in domains)
            {
                if (domain.Trim().Length > 0)
                {
                    lst.Add(domain);
                }
            }
            return lst.ToArray();
        }//end method GetDomainNames

        /// <summary>
        /// Unlike GetProperty, exceptions from this call reach the caller; only a null result
        /// becomes an empty string.
        /// </summary>
        public static string GetServerVariable(string variable)
        {
            object oValue = MerakType.InvokeMember("GetProperty",
                    BindingFlags.InvokeMethod,
                    null, Merak, new object[] { variable }
            );

            if (oValue == null)
            {
                return "";
            }
            else
            {
                return oValue.ToString().Trim(new char[] { '\r', '\n', '\0', ' ' });
            }

        }
        #endregion


    }//end of class ToolInterface
}
