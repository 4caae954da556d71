using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Exception thrown when an the connection cannot be establised with a host
	/// </summary>
	public class ConnectionFailedException : Exception
	{
		private string m_host;

		/// <summary>
		/// Initializes a new instance of ConnectionFailedException class.
		/// </summary>
		public ConnectionFailedException()
		{}
        
		/// <summary>
		/// Initializes a new instance of ConnectionFailedException class.
		/// </summary>
		/// <param name="host">The host</param>
		public ConnectionFailedException(string host) 
		{ 
			m_host = host; 
		}

		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{
			// The host fills {0} of the resource text. The parameterless constructor leaves the
			// host null, and it formats as empty.
			get { return String.Format(ResourceUtility.GetResourceString("ConnectionFailedException"), m_host); }
		}

	}
}
