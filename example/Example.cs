// Example CONFIG HOST SERVERTYPE [SERVICE REQUEST]: loads the connections in CONFIG (a file or an
// http URL), gets the server connection for HOST and SERVERTYPE, tells whether it is alive and,
// where SERVICE is given, sends REQUEST to that service and prints the reply.
using System;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Connection.IMS;

public static class Example
{
	public static void Main(string[] args)
	{
		ConnectionManager manager = new ConnectionManager(args[0], new Identity("", ""));
		IServerConnection connection = manager.ServerConnection(args[1], args[2]);
		Console.WriteLine(connection.GetType().Name + " alive: " + connection.IsAlive());
		if (args.Length > 4)
		{
			IMSServerConnection imsConnection = (IMSServerConnection)connection;
			imsConnection.ServiceName = args[3];
			Console.WriteLine(imsConnection.Send(args[4]));
		}
	}
}
