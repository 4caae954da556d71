/*
 * Drives the TCP, HTTP and ArcGIS server connections against one in-process ImsServer and against
 * raw sockets. The static server is built with zero ports, and its real ports are read back
 * through TcpPort and HttpPort. All tests share that server. DeadTcp and FreePort supply ports
 * with no listener to stand in for dead hosts. The Manager helper wraps one ArcIMS connection with
 * given alternates. Together the tests cover request framing, login, timeouts, ping, failover
 * recovery, round robin and the factory for the second server type.
 */
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Connection.IMS;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class ServerConnectionTests
{
	static readonly ImsServer Server = new ImsServer(0, 0);
	static readonly string Tcp = "127.0.0.1@" + Server.TcpPort;
	static readonly string Http = "http://127.0.0.1:" + Server.HttpPort + "/";

	/// <summary>
	/// A fresh free port on each call, so connecting to it is expected to fail.
	/// </summary>
	static string DeadTcp()
	{
		return "127.0.0.1@" + ImsServer.FreePort();
	}

	static ConnectionManager Manager(string primary, ConnectionMode mode, int maxAttempts, params string[] alternates)
	{
		// The fourth argument is the failed-check interval, set to 1 here. Tests that need another
		// value overwrite it.
		var connection = new Connection(primary, mode, null, 1, maxAttempts);
		connection.ServerType = "ArcIMS";
		foreach (string alternate in alternates)
			connection.Items.Add(new ConnectionItem(alternate));
		var manager = new ConnectionManager();
		manager.Add(connection);
		return manager;
	}

	[Fact]
	public void TcpSendCarriesServiceCustomServiceAndSpatialProperties()
	{
		var tcp = (TCPConnection)new ConnectionManager().ServerConnection(Tcp, "ArcIMS");
		Assert.True(tcp.IsAlive());
		tcp.ServiceName = "world";
		// The expected strings show how a request is framed: a controller line with ServiceName
		// and ClientVersion, then the request. The é checks that non-ASCII text survives the round
		// trip.
		Assert.Equal("controller=ServiceName=world&ClientVersion=4.0\nrequest=<a>é</a>", tcp.Send("<a>é</a>"));
		// A custom service adds a CustomService pair to the controller line.
		Assert.Equal("controller=ServiceName=world&ClientVersion=4.0&CustomService=query\nrequest=<b/>", tcp.Send("<b/>", "query"));
		tcp.SpatialProperties = "<sp/>";
		// Once SpatialProperties is set, a spatial line follows the request.
		Assert.Equal("controller=ServiceName=world&ClientVersion=4.0\nrequest=<c/>\nspatial=<sp/>", tcp.Send("<c/>"));
	}

	[Fact]
	public void HttpSendLogsInWhenTheIdentityHasAUser()
	{
		var http = (HTTPConnection)new ConnectionManager(new Identity("alice", "secret")).ServerConnection(Http, "ArcIMS");
		Assert.True(http.IsAlive());
		http.ServiceName = "world";
		Assert.Equal("query=ServiceName=world&ClientVersion=9.0&CustomService=query\nuser=alice\nbody=<a>é</a>", http.Send("<a>é</a>", "query"));

		var anonymous = (HTTPConnection)new ConnectionManager().ServerConnection(Http, "ArcIMS");
		anonymous.ServiceName = "world";
		// Without a user in the identity, the user line is empty.
		Assert.Equal("query=ServiceName=world&ClientVersion=9.0\nuser=\nbody=<b/>", anonymous.Send("<b/>"));
		Assert.False(new HTTPConnection("http://127.0.0.1:" + ImsServer.FreePort() + "/").IsAlive());
		// Sending to a dead HTTP endpoint gives an empty string instead of throwing.
		Assert.Equal("", new HTTPConnection("http://127.0.0.1:" + ImsServer.FreePort() + "/") { User = "alice" }.Send("<a/>"));
	}

	[Fact]
	public void TcpSendGivesUpAfterTheReceiveTimeOut()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// The accepted socket stays silent for 3000 ms, well past the 300 ms receive timeout, so
		// Send must fail before the peer shuts down.
		listener.BeginAcceptSocket(result =>
		{
			Socket silent = listener.EndAcceptSocket(result);
			Thread.Sleep(3000);
			silent.Shutdown(SocketShutdown.Send);
		}, null);
		var tcp = new TCPConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		tcp.ReceiveTimeOut = 300;
		Assert.Throws<IOException>(() => tcp.Send("<a/>"));
		listener.Stop();
	}

	[Fact]
	public void PingAndSendTellLiveFromDeadServers()
	{
		// Ping works on a connection with a null name.
		var connection = new Connection(null, "ArcIMS");
		Assert.True(connection.Ping(Tcp));
		Assert.False(connection.Ping(DeadTcp()));
		var dead = (TCPConnection)new ConnectionManager().ServerConnection(DeadTcp(), "ArcIMS");
		Assert.Equal("An error occurred while opening the TCP connection.", Assert.Throws<TCPConnectionException>(() => dead.Send("<a/>")).Message);
		// A server type with no factory throws instead of returning null.
		Assert.Throws<ConnectionNotFoundException>(() => new ConnectionManager().ServerConnection(Tcp, "unknown"));
	}

	[Fact]
	public void FailoverUsesTheAlternateUntilThePrimaryRecovers()
	{
		string primary = DeadTcp();
		var manager = Manager(primary, ConnectionMode.Failover, 20, Tcp);
		// With an interval of 3, the two calls after the primary restarts still go to the
		// alternate, and the third returns to the primary.
		manager[0].FailedCheckInterval = 3;
		Assert.Equal(Server.TcpPort, ((TCPConnection)manager.ServerConnection(primary, "ArcIMS")).Port);
		// The recovered server reuses the dead primary's port.
		var recovered = new ImsServer(int.Parse(primary.Split('@')[1]), 0);
		Assert.Equal(Server.TcpPort, ((TCPConnection)manager.ServerConnection(primary, "ArcIMS")).Port);
		Assert.Equal(Server.TcpPort, ((TCPConnection)manager.ServerConnection(primary, "ArcIMS")).Port);
		Assert.Equal(recovered.TcpPort, ((TCPConnection)manager.ServerConnection(primary, "ArcIMS")).Port);
	}

	[Fact]
	public void FailoverErrorPaths()
	{
		string primary = DeadTcp();
		// With every server dead the result is RecoveryFailedException. With maxAttempts 1, a live
		// alternate still gives MaxConnectionException.
		Assert.Throws<RecoveryFailedException>(() => Manager(primary, ConnectionMode.Failover, 20, DeadTcp()).ServerConnection(primary, "ArcIMS"));
		Assert.Throws<MaxConnectionException>(() => Manager(primary, ConnectionMode.Failover, 1, Tcp).ServerConnection(primary, "ArcIMS"));
	}

	[Fact]
	public void RoundRobinMovesThroughPrimaryAndAlternates()
	{
		// Both entries reach the same server under different host names, so Host shows which one
		// was chosen, and the third call wraps back to the primary.
		var manager = Manager(Tcp, ConnectionMode.RoundRobin, 20, "localhost@" + Server.TcpPort);
		string[] hosts = new string[3];
		for (int i = 0; i < hosts.Length; i++)
			hosts[i] = ((TCPConnection)manager.ServerConnection(Tcp, "ArcIMS")).Host;
		Assert.Equal(new[] { "127.0.0.1", "localhost", "127.0.0.1" }, hosts);
		// Round robin with no alternates throws at once.
		Assert.Throws<EmptyServerListException>(() => Manager(Tcp, ConnectionMode.RoundRobin, 20).ServerConnection(Tcp, "ArcIMS"));
	}

	[Fact]
	public void SecondServerTypeConnectsThroughTheLoadedFactory()
	{
		// The primary host cannot resolve, so failover settles on the alternate "localhost".
		var connection = new Connection("no-such-host.invalid", ConnectionMode.Failover, null, 5, 20);
		connection.ServerType = "ArcGIS";
		connection.Items.Add(new ConnectionItem("localhost"));
		Assert.Equal("localhost", ((AGSServerConnection)connection.ServerConnection()).Host);
	}
}
