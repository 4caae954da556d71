namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Interface which help in getting the Server Connection object.
	/// </summary>
	public interface IServerConnectionFactory
	{
		/// <summary>
		/// To create Server Connection object from the connection string.
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="identity"></param>
		/// <returns>IServerConnection</returns>
		IServerConnection CreateServerConnection(string connectionString, Identity identity);	
	}
}
