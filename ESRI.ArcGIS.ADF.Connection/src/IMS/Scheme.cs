namespace ESRI.ArcGIS.ADF.Connection.IMS
{
	/// <summary>
	/// Request scheme type.
	/// </summary>
	public enum Scheme 
	{
		/// <summary>
		/// HTTP
		/// </summary>
		HTTP = 0,
		/// <summary>
		/// HTTPS
		/// </summary>
		HTTPS,
		/// <summary>
		/// TCP
		/// </summary>
		TCP,
	}
}
