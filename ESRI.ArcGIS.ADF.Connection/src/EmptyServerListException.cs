using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Exception thrown when a failover occurs and no connections exist. 
	/// </summary>
	public class EmptyServerListException : Exception
	{
		private ConnectionMode m_connectionMode;
		private string m_host;

		/// <summary>
		/// Initializes a new instance of EmptyServerListException class.
		/// </summary>
		public EmptyServerListException()
		{}
        
		/// <summary>
		/// Initializes a new instance of EmptyServerListException class.
		/// </summary>
		/// <param name="host">The host</param>
		/// <param name="connectionMode">The ConnectionMode</param>
		public EmptyServerListException(string host, ConnectionMode connectionMode) 
		{
			m_host = host;
			m_connectionMode = connectionMode;
		}

		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{
			get 
			{ 
				// The mode name fills {0} and the host fills {1}. The resource text depends on
				// this order. The parameterless constructor leaves the host null.
				return String.Format(ResourceUtility.GetResourceString("ConnectionExceptionEmptyServerListConnectionModeDoesNotContainRedundantServers"), m_connectionMode.ToString(), m_host); 
			}
		}
	}
}
