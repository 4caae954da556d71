using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// This is the exception thrown when the round robin connection is unsucessfull 
	/// </summary>
	public class RoundRobinException : Exception
	{
		private string m_host;

		/// <summary>
		/// Initializes a new instance of RoundRobinException class.
		/// </summary>
		public RoundRobinException()
		{}
        
		/// <summary>
		/// Initializes a new instance of RoundRobinException class.
		/// </summary>
		///<param name="host">The host</param>
		public RoundRobinException(string host) { m_host = host; }
		
		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{ 
			// The host fills {0} of the resource text. The parameterless constructor leaves it
			// null, and it formats as empty.
			get { return String.Format(ResourceUtility.GetResourceString("ConnectionExceptionRoundRobinConnectionFailed"), m_host); }
		}
	}
}
