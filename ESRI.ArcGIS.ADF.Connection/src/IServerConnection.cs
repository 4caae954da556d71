using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Interface which represent the server connection.
	/// </summary>
	public interface IServerConnection : IDisposable
	{
		/// <summary>
		/// To Check if the connection is alive
		/// </summary>
		/// <returns>bool</returns>
		bool  IsAlive();
	}	
}
