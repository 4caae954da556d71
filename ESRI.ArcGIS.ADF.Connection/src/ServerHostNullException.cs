using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Exception thrown when trying to connection and there is no connection endpoint specified. 
	/// </summary>
	public class ServerHostNullException : Exception
	{
        
		/// <summary>
		/// Initializes a new instance of ServerHostNullException class.
		/// </summary>
		public ServerHostNullException()
		{}

		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{ 
			// The message comes only from resources, and no host value is carried.
			get { return ResourceUtility.GetResourceString("ConnectionExceptionServerHostCannotBeNull"); }
		}

	}
}
