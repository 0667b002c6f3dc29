using System;

namespace EvbeDex.Converters.Common
{
    /// <summary>
    /// The index of a mailbox folder, written by <see cref="MailboxHelper.Serialize"/>
    /// </summary>
    public class FolderInfo
    {
        public MailMessageInfo[] messages = new MailMessageInfo[0];
        public bool noSelect = false;
        public long size = 0;
        public uint uidValidityValue = 0;
        public uint lastUid = 0;
    }

    /// <summary>
    /// One message of a mailbox folder
    /// </summary>
    public class MailMessageInfo
    {
        public MessageFlags flags;
        public DateTime internalDate;
        public int size;
        public uint uid;
    }

    /// <summary>
    /// The IMAP system flags of a message
    /// </summary>
    public class MessageFlags
    {
        public bool seen;
        public bool answered;
        public bool flagged;
        public bool deleted;
        public bool draft;
        public bool recent;

        public MessageFlags( bool seen, bool answered, bool flagged, bool deleted, bool draft, bool recent )
        {
            this.seen = seen;
            this.answered = answered;
            this.flagged = flagged;
            this.deleted = deleted;
            this.draft = draft;
            this.recent = recent;
        }
    }

    /// <summary>
    /// A mailbox folder of an account and its size, written by <see cref="AccountHelper.Serialize"/>
    /// </summary>
    public class MailboxInfo
    {
        public string name;
        public long size;

        public MailboxInfo( string name, long size )
        {
            this.name = name;
            this.size = size;
        }
    }
}
