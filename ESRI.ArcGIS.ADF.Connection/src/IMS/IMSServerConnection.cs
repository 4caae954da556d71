using System;

namespace ESRI.ArcGIS.ADF.Connection.IMS
{
	/// <summary>
	/// Base of the connections to an IMS server.
	/// </summary>
	[Serializable]
	public abstract class IMSServerConnection : IServerConnection
	{
		private string m_serviceName;

		/// <summary>
		/// Gets or sets the service that requests are sent to.
		/// </summary>
		public string ServiceName
		{
			get { return m_serviceName; }
			set { m_serviceName = value; }
		}

		/// <summary>
		/// Sends a request and returns the response.
		/// </summary>
		public abstract string Send(string request);

		/// <summary>
		/// Sends a request to a custom service and returns the response.
		/// </summary>
		public abstract string Send(string request, string customservice);

		/// <summary>
		/// Checks to see if the server is alive.
		/// </summary>
		public abstract bool IsAlive();

		/// <summary>
		/// Each request opens and closes its own connection, so nothing is held here.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
