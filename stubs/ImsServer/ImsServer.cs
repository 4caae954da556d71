// A plain stand-in for the IMS map server, listening on loopback only. Over TCP it reads one
// request as TCPConnection frames it and answers with what it read; over HTTP it answers the ping,
// the Basic login and any other POST with what it received.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ImsServer
{
	private TcpListener m_tcp;
	private HttpListener m_http = new HttpListener();

	public int TcpPort { get; private set; }
	public int HttpPort { get; private set; }

	/// <summary>
	/// Starts listening; a port of 0 takes a free one.
	/// </summary>
	public ImsServer(int tcpPort, int httpPort)
	{
		m_tcp = new TcpListener(IPAddress.Loopback, tcpPort);
		m_tcp.Start();
		TcpPort = ((IPEndPoint)m_tcp.LocalEndpoint).Port;
		HttpPort = httpPort == 0 ? FreePort() : httpPort;
		m_http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
		m_http.Start();
		new Thread(ServeTcp) { IsBackground = true }.Start();
		new Thread(ServeHttp) { IsBackground = true }.Start();
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static void Main(string[] args)
	{
		ImsServer server = new ImsServer(int.Parse(args[0]), int.Parse(args[1]));
		Console.WriteLine("IMS stand-in: TCP 127.0.0.1@" + server.TcpPort + ", HTTP http://127.0.0.1:" + server.HttpPort + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	private void ServeTcp()
	{
		while (true)
		{
			using (TcpClient client = m_tcp.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				string controller = ReadString(stream);
				// A connection closed without a request is a liveness check.
				if (controller == null)
					continue;
				int clientDataType = ReadInt(stream);
				string reply = "controller=" + controller + "\nrequest=" + ReadString(stream);
				if (clientDataType == 3)
					reply += "\nspatial=" + ReadString(stream);
				byte[] data = Encoding.UTF8.GetBytes(reply);
				stream.Write(data, 0, data.Length);
			}
		}
	}

	private static byte[] ReadBytes(Stream stream, int count)
	{
		byte[] data = new byte[count];
		for (int read = 0, n; read < count; read += n)
		{
			n = stream.Read(data, read, count - read);
			if (n == 0)
				return null;
		}
		return data;
	}

	// A 4-byte big-endian number, or -1 at the end of the stream.
	private static int ReadInt(Stream stream)
	{
		byte[] data = ReadBytes(stream, 4);
		return data == null ? -1 : IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 0));
	}

	private static string ReadString(Stream stream)
	{
		int length = ReadInt(stream);
		return length < 0 ? null : Encoding.UTF8.GetString(ReadBytes(stream, length));
	}

	private void ServeHttp()
	{
		while (true)
		{
			HttpListenerContext context = m_http.GetContext();
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string query = request.Url.Query.TrimStart('?');
			string reply = "";
			if (request.HttpMethod == "GET" && query == "cmd=ping")
				reply = "ping";
			else if (request.HttpMethod == "POST" && query == "ServiceName=Login")
			{
				string authorization = request.Headers["Authorization"];
				if (authorization == null || !authorization.StartsWith("Basic "))
				{
					response.StatusCode = 401;
					response.AddHeader("WWW-Authenticate", "Basic realm=\"ims\"");
				}
				else
				{
					string user = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(':')[0];
					response.AppendCookie(new Cookie("imsuser", user, "/"));
				}
			}
			else if (request.HttpMethod == "POST")
			{
				Cookie user = request.Cookies["imsuser"];
				reply = "query=" + query + "\nuser=" + (user == null ? "" : user.Value) + "\nbody=" + new StreamReader(request.InputStream).ReadToEnd();
			}
			else
				response.StatusCode = 404;
			byte[] data = Encoding.UTF8.GetBytes(reply);
			response.OutputStream.Write(data, 0, data.Length);
			response.Close();
		}
	}
}
