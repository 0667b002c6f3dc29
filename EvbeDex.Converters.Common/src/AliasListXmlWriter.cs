using System;
using System.IO;
using System.Security;

namespace EvbeDex.Converters.Common
{
	/// <summary>
	/// Write aliases to <see cref="AliasList"/> xml format (aliasList.xml).
	/// It is the caller's responsibility to call <see cref="AliasListXmlWriter.Close"/> to
	/// properly format the xml document.
	/// Depends on:
	/// <ul>
	/// <li>System.IO</li>
	/// </ul>
	/// </summary>
	public class AliasListXmlWriter
	{
		private string filePath = "";
		private bool isHeaderWritten = false;
		private bool isClosed = false;
		private object writeLockObj = new object();

		/// <summary>
		/// AliasListXmlWriter constructor
		/// </summary>
		/// <param name="directory">The directory to write the aliasList.xml file to</param>
		public AliasListXmlWriter( string directory )
		{
			// create the directory if it doesn't exist
			if( !Directory.Exists( directory ) )
				Directory.CreateDirectory( directory );

			filePath = Path.Combine( directory, "aliasList.xml" );
		}

		/// <summary>
		/// Open the xml file and write the header information.  This should only be called
		/// if the caller doesn't know if any addresses will be written to the file.
		/// </summary>
		public void Open()
		{
			// Check if we're already closed
            if (isClosed)
                throw (new Exception("Can't open aliasList.xml.  The file has already been closed."));

			// As in AccountListXmlWriter, the header check and the file creation happen under one
			// lock so that a second Open cannot truncate addresses already written.
			lock( writeLockObj )
			{
				// Check if the header was already written
				if( isHeaderWritten )
					return;

				// Open the xml file for writing
                using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    // Write the xml header
                    sw.WriteLine("<?xml version=\"1.0\" standalone=\"yes\"?>");
                    // Every Address element must sit inside this default namespace, and it stays
                    // open until Close writes the closing tag.
                    sw.WriteLine("<AliasDataSet xmlns=\"http://tempuri.org/AliasDataSet.xsd\">");
                }

				// Remember that the header was written
				isHeaderWritten = true;
			}
		}

		/// <summary>
		/// Add an address node to the xml file.
		/// </summary>
		/// <param name="name">The address' name</param>
		public void AddAddress( string name )
		{
			// Check if we're already closed
			if( isClosed )
				throw (new Exception( "Can't add an address to aliasList.xml.  The file has already been closed." ));

			// Make sure the header was written
			if( !isHeaderWritten )
				Open();

			// The file is opened again for each address, so it is incomplete until Close appends
			// the closing tag.
			lock( writeLockObj )
			{
				// Open the xml file for appending
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    // Write the xml
                    sw.WriteLine(string.Format( @"<Address d2p1:address=""{0}"" xmlns:d2p1=""http://tempuri.org/AliasDataSet.xsd"" />", SecurityElement.Escape(name)));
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

			// A second Close appends another closing tag, because isClosed is not checked here.
			lock( writeLockObj )
			{
				// Open the xml file for appending
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    // Write the xml footer
                    sw.WriteLine("</AliasDataSet>");
                }

				// Remember that we're closed
				isClosed = true;
			}
		}
	}
}
