namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Server Group mode.
	/// </summary>
	public enum ConnectionMode
	{
		   /// <summary>
		   /// Default is zero, the value of an unset ConnectionMode field.
		   /// </summary>
		   Default = 0,
		   Failover,			// All request will go to the first try, if fail then try with the second
		   RoundRobin,			// Alternate between the server hostnames
	}
}
