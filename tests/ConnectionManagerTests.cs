/*
 * Exercises the connection configuration layer: the item collection's add, find and remove rules,
 * how the manager renames connections whose names clash, XML written by the manager and read back
 * from a temporary file and from a local HTTP listener, and exception messages filled in with
 * their arguments. Each test builds its own objects, so no state is shared between tests.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using ESRI.ArcGIS.ADF.Connection;
using Xunit;

public class ConnectionManagerTests
{
	[Fact]
	public void ItemCollectionAddsFindsAndRemoves()
	{
		var items = new ConnectionItemCollection();
		var second = new ConnectionItem("b");
		items.Add(new ConnectionItem("a"));
		items.Add(second);
		Assert.Same(second, items.Find("b"));
		Assert.Same(second, items[1]);
		// An index past the end gives null instead of throwing.
		Assert.Null(items[2]);
		items.Remove(second);
		Assert.Null(items.Find("b"));
		Assert.Equal(1, items.Count);
	}

	[Fact]
	public void ItemCollectionRefusesNullAndTakenNames()
	{
		var items = new ConnectionItemCollection();
		items.Add(new ConnectionItem("a"));
		// Neither refused add changes the collection, as the count of 1 below confirms.
		Assert.Contains("cannot be null", Assert.Throws<ArgumentNullException>(() => items.Add(null)).Message);
		Assert.Contains("already in the collection", Assert.Throws<ArgumentException>(() => items.Add(new ConnectionItem("a"))).Message);
		Assert.Equal(1, items.Count);
	}

	[Fact]
	public void AddRenamesNullAndTakenNames()
	{
		var manager = new ConnectionManager();
		var first = new Connection("host", null, "ArcIMS");
		var taken = new Connection("host", null, "ArcIMS");
		var otherType = new Connection("host", null, "unknown");
		var unnamed = new Connection(null, null, "ArcIMS");
		manager.Add(first);
		manager.Add(taken);
		manager.Add(otherType);
		manager.Add(unnamed);
		// A name already taken gets a number appended, so the second "host" becomes "host1". The
		// clash is judged within one server type, so "host" under "unknown" keeps its name. A null
		// name becomes "1".
		Assert.Equal(new[] { "host", "host1", "host", "1" }, new[] { first.Name, taken.Name, otherType.Name, unnamed.Name });
	}

	[Fact]
	public void WrittenConnectionsLoadAgainFromFileAndUrl()
	{
		var manager = new ConnectionManager();
		// The fourth and fifth arguments end up as failedCheckInterval 3 and maxAttempts 7 in the
		// XML checked below.
		var connection = new Connection("127.0.0.1@1", ConnectionMode.Failover, null, 3, 7);
		connection.ServerType = "ArcIMS";
		connection.Items.Add(new ConnectionItem("127.0.0.1@2"));
		connection.Items.Add(new ConnectionItem("127.0.0.1@3"));
		manager.Add(connection);
		string xml = manager.WriteXml().OuterXml;
		Assert.Contains("<Connection primary=\"127.0.0.1@1\" serverType=\"ArcIMS\" mode=\"Failover\" maxAttempts=\"7\" failedCheckInterval=\"3\"><Alternate>127.0.0.1@2</Alternate><Alternate>127.0.0.1@3</Alternate></Connection>", xml);

		string path = Path.GetTempFileName();
		File.WriteAllText(path, xml);
		// The identity given here is attached to each connection loaded from the file, as the user
		// name check shows.
		var loaded = new ConnectionManager(path, new Identity("user", "secret"));
		Assert.Equal(xml, loaded.WriteXml().OuterXml);
		Assert.Equal("user", loaded[0].Identity.UserName);

		int port = ImsServer.FreePort();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// BeginGetContext answers a single request, so the manager must fetch the URL exactly once
		// for the load to succeed.
		listener.BeginGetContext(result =>
		{
			var response = listener.EndGetContext(result).Response;
			byte[] data = Encoding.UTF8.GetBytes(xml);
			response.OutputStream.Write(data, 0, data.Length);
			response.Close();
		}, null);
		Assert.Equal(xml, new ConnectionManager("http://127.0.0.1:" + port + "/connections.xml", null).WriteXml().OuterXml);
		listener.Stop();
	}

	[Fact]
	public void ExceptionMessagesComeFromResources()
	{
		// Each message has the connection name, mode or attempt count filled in.
		Assert.Equal("The connection to h failed.", new ConnectionFailedException("h").Message);
		Assert.Equal("Failover found no server for the connection h.", new FailoverException("h").Message);
		Assert.Equal("Every server of the connection h has failed.", new RecoveryFailedException("h").Message);
		Assert.Equal("Round robin found no server for the connection h.", new RoundRobinException("h").Message);
		Assert.Equal("The RoundRobin connection h does not contain redundant servers.", new EmptyServerListException("h", ConnectionMode.RoundRobin).Message);
		Assert.Equal("The connection failed after 7 unsuccessful attempts to connect.", new MaxConnectionException(7).Message);
		Assert.Equal("The server host cannot be null.", new ServerHostNullException().Message);
	}
}
