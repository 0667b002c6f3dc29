using System;
using System.Collections;
using System.IO;
using System.Text;

namespace EvbeDex.Converters.Common
{
    /// <summary>
    /// Hands out the group file writers of a mailbox folder: one group file for each day on which
    /// messages arrived.
    /// </summary>
    public class MailboxGroupFileManager
    {
        private Hashtable writerHash = new Hashtable();

        /// <summary>
        /// Get the group file writer for a folder and the day of a message
        /// </summary>
        /// <param name="folderPath">The mailbox folder to write the group file to</param>
        /// <param name="date">The message's date</param>
        public GroupFileWriter GetGroupFileWriter( string folderPath, DateTime date )
        {
            string filePath = Path.Combine( folderPath, date.ToString( "yyyyMMdd" ) + ".grp" );

            lock( writerHash.SyncRoot )
            {
                if( !writerHash.Contains( filePath ) )
                    writerHash.Add( filePath, new GroupFileWriter( filePath ) );
                return (GroupFileWriter)writerHash[ filePath ];
            }
        }
    }

    /// <summary>
    /// Write messages to a group file (yyyyMMdd.grp).  Each message is stored as a header line
    /// "uid length" followed by the message's bytes, unchanged.  The file is opened for each
    /// message, so it is complete after every <see cref="Add"/>.
    /// </summary>
    public class GroupFileWriter
    {
        private string filePath = "";
        private object writeLockObj = new object();

        /// <summary>
        /// GroupFileWriter constructor
        /// </summary>
        /// <param name="filePath">The path to the group file</param>
        public GroupFileWriter( string filePath )
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Add a message to the end of the group file.
        /// </summary>
        /// <param name="messageFile">The message file to store</param>
        /// <param name="uid">The message's uid</param>
        /// <param name="copy">The message file is copied and left where it is</param>
        public void Add( string messageFile, uint uid, bool copy )
        {
            byte[] message = File.ReadAllBytes( messageFile );
            byte[] header = Encoding.ASCII.GetBytes( string.Format( "{0} {1}\r\n", uid, message.Length ) );

            lock( writeLockObj )
            {
                using( FileStream fs = new FileStream( filePath, FileMode.Append, FileAccess.Write, FileShare.Read ) )
                {
                    fs.Write( header, 0, header.Length );
                    fs.Write( message, 0, message.Length );
                }
            }
        }
    }
}
