// A plain stand-in for the GIS server's connection assembly, which the library loads by name for
// its second server type. A connection is alive when its host name resolves on this machine.
using System.Net;
using System.Net.Sockets;

namespace ESRI.ArcGIS.ADF.Connection.AGS
{
	public class AGSServerConnectionFactory : IServerConnectionFactory
	{
		public IServerConnection CreateServerConnection(string connectionString, Identity identity)
		{
			return new AGSServerConnection(connectionString);
		}
	}

	public class AGSServerConnection : IServerConnection
	{
		private string m_host;

		public AGSServerConnection(string host)
		{
			m_host = host;
		}

		public string Host
		{
			get { return m_host; }
		}

		public bool IsAlive()
		{
			try
			{
				Dns.GetHostEntry(m_host);
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public void Dispose()
		{
		}
	}
}
