using System;
using System.IO;
using System.Security;

namespace EvbeDex.Converters.Common
{
	/// <summary>
	/// Write accounts to <see cref="AccountList"/> xml format (accountList.xml).
	/// It is the caller's responsibility to call <see cref="AccountListXmlWriter.Close"/> to
	/// properly format the xml document.
	/// Depends on:
	/// <ul>
	/// <li>System.IO</li>
	/// </ul>
	/// </summary>
	public class AccountListXmlWriter
	{
		private string filePath = "";
		private bool isHeaderWritten = false;
		private bool isClosed = false;
		private object writeLockObj = new object();

		/// <summary>
		/// AccountListXmlWriter constructor
		/// </summary>
		/// <param name="directory">The directory to write the accountList.xml file to</param>
		public AccountListXmlWriter( string directory )
		{
			// create the directory if it doesn't exist
			if( !Directory.Exists( directory ) )
				Directory.CreateDirectory( directory );

			filePath = Path.Combine( directory, "accountList.xml" );
		}

		/// <summary>
		/// Open the xml file and write the header information.  This should only be called
		/// if the caller doesn't know if any addresses will be written to the file.
		/// </summary>
		public void Open()
		{
			// Check if we're already closed
            if (isClosed)
                throw (new Exception("Can't open accountList.xml.  The file has already been closed."));

			// The lock makes the header check and the file creation one step, so two callers
			// cannot both recreate the file and wipe out each other's addresses.
			lock( writeLockObj )
			{
				// Check if the header was already written
				if( isHeaderWritten )
					return;

				// Open the xml file for writing
				using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read)))
				{
					// Write the xml header
					sw.WriteLine( "<?xml version=\"1.0\"?>" );
					// The root element is left open here; every later write appends inside it, and
					// only Close adds the closing tag.
					sw.WriteLine( "<AddressesDataSet>" );
				}

				// Remember that the header was written
				isHeaderWritten = true;
			}
		}

		/// <summary>
		/// Add a user node to the xml file.
		/// </summary>
		/// <param name="userName">The user's email address</param>
		public void AddUser( string userName )
		{
            // Users are written with the type "mailbox".
            AddAddress(userName, "mailbox");
		}

		/// <summary>
		/// Add a list node to the xml file.
		/// </summary>
		/// <param name="userName">The list's email address</param>
		public void AddList( string userName )
		{
            AddAddress(userName, "list");
		}

		/// <summary>
		/// Add an alias node to the xml file.
		/// </summary>
		/// <param name="aliasName">The alias' name</param>
		public void AddAlias( string aliasName )
		{
			AddAddress( aliasName, "alias" );
		}

		/// <summary>
		/// Add an address node to the xml file.
		/// </summary>
		/// <param name="name">The address' name</param>
		/// <param name="type">The address' type (i.e. "alias", "list", etc.)</param>
		public void AddAddress( string name, string type )
		{
			// Check if we're already closed
			if( isClosed )
				throw (new Exception( "Can't add an address to accountList.xml.  The file has already been closed." ));

			// Make sure the header was written
			if( !isHeaderWritten )
				Open();

			// Each address reopens the file in append mode, so nothing stays open between calls,
			// and the file is not a well formed document until Close has run.
			lock( writeLockObj )
			{
				// Open the xml file for appending
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    // Write the xml
                    sw.WriteLine(string.Format(@"<Address type=""{1}"" name=""{0}"" />", SecurityElement.Escape(name), SecurityElement.Escape(type)));
                }
			}
		}

		/// <summary>
		/// Close the xml file and write the footer information.  This should always be
		/// called once when you are done writing addresses.
		/// </summary>
		public void Close()
		{
			// Make sure the header was written first
			if( !isHeaderWritten )
				Open();

			// Calling Close twice writes a second closing tag, because nothing here checks
			// isClosed first.
			lock( writeLockObj )
			{
				// Open the xml file for appending
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    // Write the xml footer
                    sw.WriteLine("</AddressesDataSet>");
                }

				// Remember that we're closed
				isClosed = true;
			}
		}
	}
}
