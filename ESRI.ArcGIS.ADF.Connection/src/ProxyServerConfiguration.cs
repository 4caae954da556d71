using System.Net;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// The proxy settings given to every HTTP request.
	/// </summary>
	internal class ProxyServerConfiguration
	{
		/// <summary>
		/// Gives the request the machine's proxy, with the default credentials.
		/// </summary>
		public static void ApplySettings(HttpWebRequest request)
		{
			IWebProxy proxy = WebRequest.GetSystemWebProxy();
			proxy.Credentials = CredentialCache.DefaultCredentials;
			request.Proxy = proxy;
		}
	}
}
