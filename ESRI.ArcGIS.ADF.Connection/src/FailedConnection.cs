/*
 * Holds the server name that Connection keys in its failed-connections table.
 */
using System;
namespace ESRI.ArcGIS.ADF.Connection
{
	internal class FailedConnection
	{		
		public String Name;
        public FailedConnection()
		{
		}

		public FailedConnection(string name)
		{
			Name = name;
		}
	}
}
