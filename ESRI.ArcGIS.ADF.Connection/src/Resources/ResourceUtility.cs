using System;
using System.Resources;

namespace ESRI.ArcGIS.ADF.Resources
{
	/// <summary>
	/// Reads strings from the resources embedded in an assembly.
	/// </summary>
	internal static class ResourceUtility
	{
		/// <summary>
		/// The string of that name from the resources of that base name in the type's assembly.
		/// </summary>
		internal static string GetString(string baseName, string name, Type type)
		{
			return new ResourceManager(baseName, type.Assembly).GetString(name);
		}
	}
}
