using System;
using System.Net;
using System.Text;
using System.IO;


namespace ESRI.ArcGIS.ADF.Connection.IMS
{
	/// <summary>
	/// HTTP connection to an ArcIMS http connector.
	/// </summary>
	/// 
	/// <exclude/>
	/// 
	[Serializable]
	public class HTTPConnection :IMSServerConnection
	{
		/// <summary>
		/// 60*100 gives 6000, which IsAlive, Send and GetURLContent pass to HttpWebRequest.Timeout
		/// in milliseconds.
		/// </summary>
		private int m_timeout = 60*100;
		private int m_port = 80;
		private string m_User = string.Empty;
		private string m_Password = string.Empty;
		private string m_path = "servlet/com.esri.esrimap.Esrimap";
		private string m_response;
		/// <summary>
		/// Web objects are not serialized; they are created again for each request.
		/// </summary>
		[NonSerialized()]
		private HttpWebRequest m_webreq; 
		[NonSerialized()]
		private HttpWebResponse m_webresp; 
		/// <summary>
		/// After deserialization this is null, and the UriBuilder property rebuilds it from
		/// initialUri.
		/// </summary>
		[NonSerialized()]
		private UriBuilder uriBuilder = null;
		private string initialUri;

		public HTTPConnection(string uri)
		{
			initialUri = uri;
			InitURI(initialUri);
		}

		private void InitURI(string uri)
		{
			uriBuilder = new UriBuilder(uri);
			m_port = uriBuilder.Port;
			if (uriBuilder.Path != "/")
				m_path = uriBuilder.Path;
		}

		/// <summary>
		/// Path and Port are applied again on every read, so changes made through the setters take
		/// effect on the next request.
		/// </summary>
		private UriBuilder UriBuilder
		{
			get 
			{
				if (uriBuilder == null)
					InitURI(initialUri);

				if (uriBuilder.Path != m_path) 
					uriBuilder.Path = m_path;

				if (uriBuilder.Port != m_port)
					uriBuilder.Port = m_port;

				return uriBuilder; 
			}
		}

		/// <summary>
		/// Gets or sets the port number to connect to ArcIMS http connector
		/// </summary>
		public int Port { get { return m_port; } set { m_port = value; } }
		/// <summary>
		/// Gets or sets the user name for basic authentication
		/// </summary>
		public string User { get { return m_User; } set { m_User = value; } }
		/// <summary>
		/// Gets or sets the password for basic authentication
		/// </summary>
		public string Password { get { return m_Password; } set { m_Password = value; } }
		/// <summary>
		/// Gets or sets the timeout for no response from ArcIMS http connector
		/// </summary>
		public int Timeout { get { return m_timeout; } set { m_timeout = value; } }
        /// <summary>
        /// Gets or sets the ArcIMS HTTP connector servlet path
        /// </summary>
        public string Path { get { return m_path; } set { m_path = value; } }

		/// <summary>
		/// Sends a XML request and returns a XML response.
		/// </summary>
		/// <param name="request">
		/// Current with the IMS Server list service.
		/// </param>
		/// <returns>
		/// Currently supports the IMS Server list service
		/// </returns>
		public override string Send(string request)
		{
			return Send(request, null);
		}


		/// <summary>
		/// Sends a XML request and returns a XML response. Allows to pass customn services
		/// from ars file.
		/// </summary>
		/// <param name="request">
		/// Current with the IMS Server list service.
		/// </param>
		/// <param name="customservice">
		/// custom service from a ims ars file.
		/// </param>
		/// <returns>
		/// Currently supports the IMS Server list service
		/// </returns>
		public override string Send(string request, string customservice)
		{
			m_response = SendReceiveRequest(request, customservice);
			
			return m_response;
		}

		/// <summary>
		/// Checks to see if ArcIMS http connector request servlet is active and ready for reqeusts
		/// </summary>
		/// <returns>True if the connector is alive</returns>
		public override bool IsAlive()
		{
			if (UriBuilder == null || UriBuilder.Uri == null || string.IsNullOrEmpty(UriBuilder.Uri.AbsoluteUri))
				return false;
			
			try
			{
				// HTTPRequest test
				UriBuilder ub = new UriBuilder(UriBuilder.Uri.AbsoluteUri);
				// This replaces any query that was in the configured URI.
				ub.Query = "cmd=ping";

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ub.Uri.AbsoluteUri);
				ProxyServerConfiguration.ApplySettings(request);

				request.Method="GET";
				
				request.ContentType = "application/x-www-form-urlencoded";

				request.Timeout = m_timeout;

				// Any exception, including a timeout or an error status, counts as not alive. The
				// body is read but not checked.
				WebResponse response = request.GetResponse();
				StreamReader sr= new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

				sr.ReadToEnd();
				sr.Close();
				response.Close();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// One builder produces two URLs: the login URL first, then the service URL.
		/// </summary>
		private string SendReceiveRequest(string request, string customService)
		{
			HttpWebResponse resp = null, webResp = null;
			HttpWebRequest webreq = null;
			HttpWebRequest webreqPost = null;
			UTF8Encoding enc =new System.Text.UTF8Encoding();
			CookieContainer cookies = null;

			UriBuilder ub = new UriBuilder(UriBuilder.Uri.AbsoluteUri);
			string authServiceName = "ServiceName=Login";
			ub.Query = authServiceName;
			// This is captured before Query is overwritten below.
			string authUrl = ub.Uri.AbsoluteUri;

			// With ServiceName "world" and custom "x", the query becomes
			// "ServiceName=world&ClientVersion=9.0&CustomService=x".
			string serviceName = "ServiceName=" + ServiceName + "&ClientVersion=9.0";
			
			if (!string.IsNullOrEmpty(customService)) 
				serviceName += "&CustomService="+customService; 

			ub.Query = serviceName;
			string url = ub.Uri.AbsoluteUri;

			// for the case when there is a custom authentication scheme used
			// the IMS API takes in NTLM and HTTP BASIC authentication only
			if (!string.IsNullOrEmpty(User))
			{
				// The login POST runs only when User is set. Cookies it receives go into the
				// shared container, which the main POST reuses.
				webreq = (HttpWebRequest)WebRequest.Create(authUrl);
				ProxyServerConfiguration.ApplySettings(webreq);
				string authReq = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><dummy/>";
				byte[] authReqData = enc.GetBytes(authReq);
			
				webreq.Method="POST";

				// The container must be attached before GetResponse, or the login response's
				// cookies are not kept.
				cookies = new CookieContainer();
				webreq.CookieContainer = cookies;

				webreq.Credentials = new NetworkCredential(User, Password);
				webreq.Timeout = m_timeout;
				// ContentLength counts bytes and must be set before GetRequestStream.
				webreq.ContentLength = authReqData.Length;

				Stream authWriter = null;
				try
				{
					authWriter= webreq.GetRequestStream();
					authWriter.Write(authReqData, 0, authReqData.Length);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (authWriter!=null)
						authWriter.Close();
				}

				// A failed login response is not rethrown, so the main request is still sent.
				try
				{
					resp =(HttpWebResponse)webreq.GetResponse();
				}
				catch (WebException webEx)
				{
					HttpWebResponse webResponse = (HttpWebResponse)webEx.Response;
					if (webResponse != null)
					{
						webResponse.Close();
					}
				}
				finally
				{
					if (resp!=null)
						resp.Close();
				}
			}

			webreqPost =(HttpWebRequest)WebRequest.Create(url);
			ProxyServerConfiguration.ApplySettings(webreqPost);

			if (cookies!=null)
				webreqPost.CookieContainer = cookies;

			// The length is counted in UTF-8 bytes, not characters: "é" counts as 2.
			byte[] data = enc.GetBytes(request);
			webreqPost.Method="POST";
			webreqPost.Timeout = m_timeout;
			webreqPost.ContentLength = data.Length;

			Stream webWriter=null;

			try 
			{
				webWriter = webreqPost.GetRequestStream();
				webWriter.Write(data, 0, data.Length);
			}
			catch
			{
			}
			finally
			{
				if (webWriter!=null)
					webWriter.Close();
			}

			StreamReader sr = null;
			// This is reset so that a failed send or read returns an empty string, not an earlier
			// response.
			m_response = "";

			try
			{
				webResp =(HttpWebResponse)webreqPost.GetResponse();
				// With no encoding given, StreamReader reads UTF-8 and detects a byte order mark.
				sr = new StreamReader(webResp.GetResponseStream());
				m_response = sr.ReadToEnd();
			}
			catch
			{
			}
			finally
			{
				if (sr!=null)
					sr.Close();

				if (webResp!=null)
					webResp.Close();
			}

			return m_response;
		}

		/// <summary>
		/// Gets the web reponse of a request to ArcIMS http connector request
		/// </summary>
		/// <param name="url">the url pointing to the http connector and also
		/// passing in a request as a query string.</param>
		/// <returns>The web response of the request</returns>
		private string GetURLContent(string url)
		{
			// Callers get a plain Exception that carries only the original message.
			try
			{
				// Create a request for the URL. 		
				m_webreq  = (HttpWebRequest)WebRequest.Create(url);
				ProxyServerConfiguration.ApplySettings(m_webreq);
				m_webreq.Timeout = m_timeout;

				// Get the response.
				m_webresp = (HttpWebResponse)m_webreq.GetResponse();

				// Get the stream containing content returned by the server.
				StreamReader sr = new StreamReader (m_webresp.GetResponseStream(), Encoding.UTF8);

				// Read the content.
				m_response = sr.ReadToEnd();

				// Close the stream.
				sr.Close();
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return m_response;
		}

		/// <summary>
		/// Gets the web reponse of a request to ArcIMS http connector request
		/// </summary>
		/// <param name="url">the url pointing to the http connector and also
		/// passing in a request as a query string.</param>
		/// <param name="user">A user name for Basic authentication</param>
		/// <param name="pwd">A password for Basic authentication</param>
		/// <returns>The web response of the request</returns>
		private string GetURLContent(string url, string user, string pwd)
		{
			try
			{
				// Create a new webrequest to the mentioned URL. 		
				m_webreq  = (HttpWebRequest)WebRequest.Create(url);
				ProxyServerConfiguration.ApplySettings(m_webreq);

				// This sends the given user and password, not the User and Password properties.
				m_webreq.Credentials = new NetworkCredential (user, pwd);

				m_webreq.Timeout = m_timeout;

				// Get the response instance.
				m_webresp = (HttpWebResponse)m_webreq.GetResponse();

				// Get the stream containing content returned by the server.
				StreamReader sr = new StreamReader (m_webresp.GetResponseStream(), Encoding.UTF8);

				// Read the content.
				m_response = sr.ReadToEnd();

				// Close the stream.
				sr.Close();
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return m_response;
		}

	}
}
