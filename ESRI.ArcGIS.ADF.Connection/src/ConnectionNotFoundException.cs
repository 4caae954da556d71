using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Exception thrown when an the connection cannot be found for a host
	/// </summary>
	public class ConnectionNotFoundException : Exception
	{
		private string m_host;

		/// <summary>
		/// Initializes a new instance of ConnectionNotFoundException class.
		/// </summary>
		public ConnectionNotFoundException()
		{}
        
		/// <summary>
		/// Initializes a new instance of ConnectionNotFoundException class.
		/// </summary>
		/// <param name="host">The host</param>
		public ConnectionNotFoundException(string host) 
		{ 
			m_host = host; 
		}

		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{
			// This fixed English text does not come from resources. A null host leaves nothing
			// after "for".
			get { return "Connection object not found for " + m_host; }
		}

	}
}
