using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Exception thrown when the maximum number of attempts to connect is unsuccessfull.
	/// </summary>
	public class MaxConnectionException : Exception
	{
		private int m_maxAttempts;

		/// <summary>
		/// Initializes a new instance of MaxConnectionException class.
		/// </summary>
		public MaxConnectionException()
		{}
        
		/// <summary>
		/// Initializes a new instance of MaxConnectionException class.
		/// </summary>
		/// <param name="maxAttempts">The number of maximum attempts that can be made to connect</param>
		public MaxConnectionException(int maxAttempts) 
		{ 
			m_maxAttempts = maxAttempts; 
		}

		///<summary>
		/// Returns a message describing the problem once encountered.
		///</summary>
		public override string Message
		{
			// The attempt limit fills {0}. The parameterless constructor leaves it at 0, so the
			// message then reports 0 attempts.
			get { return String.Format(ResourceUtility.GetResourceString("ConnectionExceptionMaxConnectionUnsuccessfulAtemptsToConnect"), m_maxAttempts); }
		}
	}
}
