using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// This is the exception thrown when the failover connection is unsuccessful
	/// </summary>
	public class FailoverException : Exception
	{
		private string m_host;

		/// <summary>
		/// Initializes a new instance of FailoverException class.
		/// </summary>
		public FailoverException()
		{}

		/// <summary>
		/// Initializes a new instance of FailoverException class.
		/// </summary>
		///<param name="host">The host</param>
		public FailoverException(string host) { m_host = host; }
		
		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{ 
			get { return String.Format(ResourceUtility.GetResourceString("ConnectionExceptionFailoverConnectionFailed"), m_host); }
		}
	}
}
