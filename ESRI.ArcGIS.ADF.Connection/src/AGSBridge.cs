/*
 * Creates the ArcGIS connection factory by instantiating a type, by name, from an assembly found
 * through a partial-name load; it returns null when that assembly is missing or the object is not
 * a factory.
 */
using System;
using System.Reflection;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Creates the ArcGIS server connection factory from its separately loaded assembly.
	/// </summary>
	internal class AGSBridge
	{
		private static string assemblyName;

		public static IServerConnectionFactory CreateArcGISConnectionFactory()
		{
			if (!string.IsNullOrEmpty(AssemblyName))
			{
				object connectionFactoryObject = AppDomain.CurrentDomain.CreateInstanceAndUnwrap(AssemblyName, "ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnectionFactory");
				return connectionFactoryObject as IServerConnectionFactory;
			}
			return null;
		}

		private static string AssemblyName
		{
			get 
			{
				// Only a successful load is cached, so a missing assembly is looked up again on
				// every call.
				if (string.IsNullOrEmpty(assemblyName))
				{
					Assembly a = Assembly.LoadWithPartialName("ESRI.ArcGIS.ADF.Connection.Local, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86");
					if (a == null)
						return null;
					assemblyName = a.FullName;
				}
				return assemblyName;
			}
		}
	}
}
