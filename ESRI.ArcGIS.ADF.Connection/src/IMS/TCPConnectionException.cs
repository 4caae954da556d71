using System;

namespace ESRI.ArcGIS.ADF.Connection.IMS{


	/// <summary>
	/// Summery description for TCPConnectionException.
	/// </summary>
	[Serializable]
	public sealed class TCPConnectionException: Exception
	{
		/// <summary>
		/// TCPConnection
		/// </summary>
		public TCPConnectionException(){}

		/// <summary>
		/// TCPConnection
		/// </summary>
		/// <param name="message">Message</param>
		public TCPConnectionException(String message) : base(message){}
		/// <summary>
		/// TCPConnection
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="innerEx">Inner Exception</param>
		public TCPConnectionException(String message, Exception innerEx) : base (message, innerEx)
		{
		}
	}

}
