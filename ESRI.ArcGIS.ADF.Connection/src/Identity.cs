using System;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// The user name and password that connections pass on to the server.
	/// </summary>
	[Serializable]
	public class Identity
	{
		private string m_userName;
		private string m_password;

		/// <summary>
		/// Initializes a new instance of Identity.
		/// </summary>
		/// <param name="userName">The user name</param>
		/// <param name="password">The password</param>
		public Identity(string userName, string password)
		{
			m_userName = userName;
			m_password = password;
		}

		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		public string UserName
		{
			get { return m_userName; }
			set { m_userName = value; }
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		public string Password
		{
			get { return m_password; }
			set { m_password = value; }
		}
	}
}
