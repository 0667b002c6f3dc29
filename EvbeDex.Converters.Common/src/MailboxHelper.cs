using System;
using System.IO;
using System.Security;
using System.Text;

namespace EvbeDex.Converters.Common
{
    /// <summary>
    /// Write the index of a mailbox folder (folderIndex.xml)
    /// </summary>
    public class MailboxHelper
    {
        /// <summary>
        /// Write the folder's messages, size, uid validity and last uid to the folder's index.
        /// </summary>
        /// <param name="folderPath">The mailbox folder</param>
        /// <param name="folderInfo">The folder's index</param>
        public static void Serialize( string folderPath, FolderInfo folderInfo )
        {
            using( StreamWriter sw = new StreamWriter( Path.Combine( folderPath, "folderIndex.xml" ), false ) )
            {
                sw.WriteLine( "<?xml version=\"1.0\"?>" );
                sw.WriteLine( string.Format( "<Folder size=\"{0}\" uidValidity=\"{1}\" lastUid=\"{2}\" noSelect=\"{3}\">", folderInfo.size, folderInfo.uidValidityValue, folderInfo.lastUid, folderInfo.noSelect ) );

                foreach( MailMessageInfo message in folderInfo.messages )
                    sw.WriteLine( string.Format( "<Message uid=\"{0}\" flags=\"{1}\" date=\"{2}\" size=\"{3}\" />", message.uid, FlagNames( message.flags ), message.internalDate.ToString( "s" ), message.size ) );

                sw.Write( "</Folder>" );
            }
        }

        /// <summary>
        /// The IMAP names of the flags that are set, separated by spaces
        /// </summary>
        private static string FlagNames( MessageFlags flags )
        {
            StringBuilder sb = new StringBuilder();
            if( flags.seen ) sb.Append( "\\Seen " );
            if( flags.answered ) sb.Append( "\\Answered " );
            if( flags.flagged ) sb.Append( "\\Flagged " );
            if( flags.deleted ) sb.Append( "\\Deleted " );
            if( flags.draft ) sb.Append( "\\Draft " );
            if( flags.recent ) sb.Append( "\\Recent " );
            return sb.ToString().Trim();
        }
    }

    /// <summary>
    /// Write the index of an account's mailbox folders (accountIndex.xml)
    /// </summary>
    public class AccountHelper
    {
        /// <summary>
        /// Write every folder name to the account's index, with the size of each that has one.
        /// </summary>
        /// <param name="accountPath">The account's folder</param>
        /// <param name="mailboxes">The folders and their sizes</param>
        /// <param name="names">The names of all the account's folders</param>
        public static void Serialize( string accountPath, MailboxInfo[] mailboxes, string[] names )
        {
            using( StreamWriter sw = new StreamWriter( Path.Combine( accountPath, "accountIndex.xml" ), false ) )
            {
                sw.WriteLine( "<?xml version=\"1.0\"?>" );
                sw.WriteLine( "<Account>" );

                foreach( string name in names )
                {
                    MailboxInfo mailbox = Array.Find( mailboxes, delegate( MailboxInfo m ) { return m.name == name; } );
                    if( mailbox == null )
                        sw.WriteLine( string.Format( "<Mailbox name=\"{0}\" />", SecurityElement.Escape( name ) ) );
                    else
                        sw.WriteLine( string.Format( "<Mailbox name=\"{0}\" size=\"{1}\" />", SecurityElement.Escape( name ), mailbox.size ) );
                }

                sw.Write( "</Account>" );
            }
        }
    }
}
