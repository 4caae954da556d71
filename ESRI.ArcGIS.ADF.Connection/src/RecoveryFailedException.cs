using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// This is the exception thrown when every server of a connection has failed
	/// </summary>
	public class RecoveryFailedException : Exception
	{
		private string m_host;

		/// <summary>
		/// Initializes a new instance of RecoveryFailedException class.
		/// </summary>
		public RecoveryFailedException()
		{}

		/// <summary>
		/// Initializes a new instance of RecoveryFailedException class.
		/// </summary>
		///<param name="host">The host</param>
		public RecoveryFailedException(string host) { m_host = host; }
		
		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{ 
			get { return String.Format(ResourceUtility.GetResourceString("ConnectionExceptionRecoveryFailed"), m_host); }
		}
	}
}
