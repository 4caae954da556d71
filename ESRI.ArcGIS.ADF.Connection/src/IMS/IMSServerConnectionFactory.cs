namespace ESRI.ArcGIS.ADF.Connection.IMS
{
	/// <summary>
	/// Creates HTTP or TCP connections to ArcIMS servers.
	/// </summary>
	/// <exclude/>
	public class IMSServerConnectionFactory : IServerConnectionFactory
	{
		public IMSServerConnectionFactory()
		{
		}
	
		/// <summary>
		/// Strings starting with "http" give an HTTPConnection. Any other string must be
		/// "host@port". Other forms return null, and a non-numeric port throws.
		/// </summary>
		public IServerConnection CreateServerConnection(string connectionString, Identity identity)
		{
			IMSServerConnection serverConnection = null;

			// Create HTTP connection
			if (connectionString.StartsWith("http"))
			{
				serverConnection = new HTTPConnection(connectionString);
				// With a null identity, no credentials are set.
				if (identity != null)
				{
					((HTTPConnection)serverConnection).User = identity.UserName;
					((HTTPConnection)serverConnection).Password = identity.Password;
				}
			}
			else 
			{
				// try to  create TCP connection
				string[] conStr = connectionString.Split('@');
				if((conStr != null) && (conStr.Length == 2))
					serverConnection = new TCPConnection(conStr[0],int.Parse(conStr[1]));
			}
			return serverConnection;
		}
	}
}
