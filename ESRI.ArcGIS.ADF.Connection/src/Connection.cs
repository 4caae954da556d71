using System;
using System.Xml;
using System.Collections;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Represents a connection collection which can include a primary connection and redundant connections
	/// </summary>
	[Serializable] 
	public class Connection
	{
		ConnectionItemCollection m_conItems;
		Hashtable m_failedConnections;
		internal IServerConnectionFactory m_serverConnectionFactory;
		private Identity m_identity;
		private static Hashtable m_factoryTable;

		private int m_activeIndex = -1;
		private string m_name;
		private int m_failedCheckInterval = 5;
		private int m_maxAttempts = 20;
		private int m_currentAttempts;
		private int m_failedChecks;
		private ConnectionMode m_mode;
		private string m_serverType = "";

		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		public Connection() 
		{
			m_conItems = new ConnectionItemCollection();
			m_failedConnections = new Hashtable(5);
			if (m_factoryTable == null)
				m_factoryTable = Hashtable.Synchronized(new Hashtable());
		}
        
		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		public Connection(Identity identity) : this()
		{
			m_identity = identity; 
		}

		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		public Connection(Identity identity, string serverType) : this()
		{
			m_identity = identity; 
			ServerType = serverType;
		}

		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		public Connection(string name, Identity identity) : this()
		{ 
			m_name = name; 
			m_identity = identity; 
		}

		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		public Connection(string name, Identity identity, string serverType) : this()
		{ 
			m_name = name; 
			m_identity = identity; 
			ServerType = serverType;
		}

		/// <summary>
		/// Initializes a new instance of a Connection.
		/// </summary>
		/// <param name="mode">Sets the ConnectionMode</param>
		/// <param name="failedCheckInterval">Sets the failed check interval</param>
		/// <param name="maxAttempts">Sets the maximum number of attempts that will be made on a host that fails</param>
		public Connection(ConnectionMode mode, Identity identity, int failedCheckInterval, int maxAttempts) : this("", mode, identity, failedCheckInterval, maxAttempts)
        {
		}
        
		/// <summary>
		/// Initializes a new instance of Connection.
		/// </summary>
		/// <param name="mode">Sets the ConnectionMode</param>
		/// <param name="failedCheckInterval">Sets the failed check interval</param>
		/// <param name="maxAttempts">Sets the maximum number of attempts that will be made on a host that fails</param>
		public Connection(string name, ConnectionMode mode, Identity identity, int failedCheckInterval, int maxAttempts) : this(name, identity)
		{
			m_mode = mode;
			m_failedCheckInterval = failedCheckInterval;
			m_maxAttempts = maxAttempts;
		}

		/// <summary>
		/// get/set the server type
		/// </summary>
        public string ServerType
        {
            get { return m_serverType; }
            set 
            {
                m_serverType = value;
                ServerConnectionFactory(m_serverType);
            }
        }

		/// <summary>
		/// The collection of connections
		/// </summary>
		public ConnectionItemCollection Items
		{
			get { return m_conItems; } 
			set { m_conItems = value; }
		}

		/// <summary>
		/// The index of the active connection. Valid values range from -1 to (Count - 1) of connections available.
		/// </summary>
		public int ActiveConnectionItemIndex 
		{ 
			get {return m_activeIndex;} 
			set {m_activeIndex = value;}
		}

		/// <summary>
		/// Gets or sets the primary connections host.
		/// </summary>
		public string Name  
		{ 
			get { return m_name; } 
			set { m_name = value; } 
		}

		/// <summary>
		/// Gets or sets the failed server check interval.
		/// </summary>
		public int FailedCheckInterval 
		{ 
			get { return m_failedCheckInterval; }
			set { m_failedCheckInterval = value; }
		}

		/// <summary>
		/// Gets or sets the connection mode.
		/// </summary>
		public ConnectionMode ConnectionMode 
		{ 
			get {return m_mode;}
			set { m_mode = value; }
		}

		/// <summary>
		/// Gets or sets the username/password.
		/// </summary>
		public Identity Identity
		{
			get {return m_identity;}
			set {m_identity = value;}
		}

		/// <summary>
		/// Checks to see if the connection is alive
		/// </summary>
		/// <param name="serverName"></param>
		/// <returns>True if connection can be made</returns>
		public bool Ping(string serverName) 
		{
			bool serverStatus = false;

			string serverNameToCheck = Name;
			if (serverName != null && serverName.Length > 0)
				serverNameToCheck = serverName;

			IServerConnection  serverConnection = null;
			try
			{
				serverConnection = m_serverConnectionFactory.CreateServerConnection(serverNameToCheck, m_identity);
				serverStatus = serverConnection.IsAlive();
			}
			catch (Exception) 
			{ 
				serverStatus = false; 
			}
			finally
			{
				if (serverConnection != null)
					serverConnection.Dispose();
			}
			return serverStatus;
		}

		internal IServerConnection Failover()
		{
			string serverName = getServerName(null);

			if (serverName == null)
			{
				throw new FailoverException(Name);
			}

			IServerConnection serverConnection = m_serverConnectionFactory.CreateServerConnection(serverName, m_identity);

			if (serverConnection == null || !serverConnection.IsAlive()) 
			{
				if (serverConnection != null)
					serverConnection.Dispose();
				throw new ConnectionFailedException(serverName);
			}

			m_activeIndex = -1;

			return serverConnection;
		}

		internal IServerConnection NextRoundRobinConnection()
		{
			string serverName = getServerName(null);

			if (serverName == null)
			{
				throw new RoundRobinException(m_name);
			}

			IServerConnection serverConnection = m_serverConnectionFactory.CreateServerConnection(serverName, m_identity);

			if (serverConnection == null || !serverConnection.IsAlive()) 
			{
				if (serverConnection != null)
					serverConnection.Dispose();
				throw new ConnectionFailedException(serverName);
			}

			// Next server in round robin...
			return serverConnection;
		}

		private string getServerName(string nm)
		{
			if (allConnectionsFailed())
			{
				throw new RecoveryFailedException(m_name);
			}

			string serverName = m_name;

			if (nm != null) 
			{
				serverName = nm;
			}

			if (m_mode.Equals(ConnectionMode.RoundRobin)) 
			{
				serverName = getNextConnectionName();
			}

			FailedConnection fcon = m_failedConnections[serverName] as FailedConnection;

			if (fcon != null) 
			{
				if (retryServerConnection(fcon)) 
				{
					serverName = fcon.Name;
				}
				else 
				{
					serverName = getNextConnectionName();
				}
			}

			if (!checkConnection(serverName)) 
			{
				if (m_currentAttempts >= m_maxAttempts) 
				{
					throw new MaxConnectionException(m_maxAttempts);
				}

				serverName = getServerName(getNextConnectionName());
			}

			return serverName;
		}

		private string getNextConnectionName()
		{
			if (!m_mode.Equals(ConnectionMode.RoundRobin) && m_activeIndex == -1)
				m_activeIndex++;

			string serverName = null;

			if (allConnectionsFailed())
			{
				throw new RecoveryFailedException(m_name);
			}

			if (m_conItems.Count == 0 && !m_mode.Equals(ConnectionMode.Default )) 
			{
				throw new EmptyServerListException(m_name,m_mode);
			}

			if (m_activeIndex < 0)
			{
				serverName = m_name;
				m_activeIndex++;
			}
			else
			{
				ConnectionItem conItem = m_conItems[m_activeIndex];
				serverName = conItem.Name;

				m_activeIndex++;
				
				if (m_activeIndex >= m_conItems.Count) 
				{
					m_activeIndex = -1;
				}
			}
			
			return serverName;
		}

		private bool allConnectionsFailed()
		{
			int totalConnectionCount = m_conItems.Count + 1;
			int failedConnectionCount = m_failedConnections.Count;

			return (failedConnectionCount == totalConnectionCount);
		}

		private bool checkConnection(String nm) 
		{
			# if DEBUG
				System.Diagnostics.Debug.WriteLine("check connection for "+nm);
			# endif
			bool status = Ping(nm);

			if (!status) 
			{
				m_currentAttempts++;
				addServerToFailedConnections(nm);
			}
			else 
			{
				m_currentAttempts = 0;
			}

			return status;
		}

		private bool retryServerConnection(FailedConnection fcon) 
		{
			bool status = false;
			m_currentAttempts++;
			m_failedChecks++;

			if (m_failedCheckInterval == 0 || (m_failedChecks % m_failedCheckInterval) == 0) 
			{
				if (checkConnection(fcon.Name)) 
				{
					m_failedConnections.Remove(fcon.Name);
					status = true;
				}
			}

			return status;
		}

		private void addServerToFailedConnections(string serverName)
		{
			if (!m_failedConnections.ContainsKey(serverName)) 
			{
				FailedConnection fcon = new FailedConnection(serverName);
				m_failedConnections.Add(serverName, fcon);
			}
		}

		/// <summary>
		/// Gets the server connection
		/// </summary>
		/// <returns></returns>
		public IServerConnection ServerConnection()
		{
			return ServerConnection(this.ConnectionMode);
		}

		/// <summary>
		/// Gets the server connection
		/// </summary>
		/// <param name="connectionMode">ConnectionMode for accesssing the server</param>
		/// <returns></returns>
		public IServerConnection ServerConnection(ConnectionMode connectionMode)
		{
				IServerConnection serverConnection = null;

				if (m_serverConnectionFactory == null)
				{
					ServerConnectionFactory(ServerType);
				}

				switch (connectionMode)
				{
					case ConnectionMode.Default:
						serverConnection = m_serverConnectionFactory.CreateServerConnection(m_name, m_identity);
						break;
					case ConnectionMode.Failover:
						serverConnection = Failover();
						break;
					case ConnectionMode.RoundRobin:
						serverConnection = NextRoundRobinConnection();
						break;
				}

			return serverConnection;
		}

		public XmlNode WriteXml(XmlDocument doc)
		{
			XmlNode conNode = doc.CreateNode(XmlNodeType.Element, "Connection", ""); 
			XmlAttribute attrib;
		
			attrib = doc.CreateAttribute("primary");
			attrib.Value = Name;
			conNode.Attributes.Append(attrib);

			attrib = doc.CreateAttribute("serverType");
			attrib.Value = m_serverType;
			conNode.Attributes.Append(attrib);

			attrib = doc.CreateAttribute("mode");
			attrib.Value = Enum.GetName(typeof(ConnectionMode),m_mode);
			conNode.Attributes.Append(attrib);
			
			attrib = doc.CreateAttribute("maxAttempts");
			attrib.Value = Convert.ToString(m_maxAttempts);
			conNode.Attributes.Append(attrib);
			
			attrib = doc.CreateAttribute("failedCheckInterval");
			attrib.Value = Convert.ToString(m_failedCheckInterval);
			conNode.Attributes.Append(attrib);
         
			XmlNode itemNode;
			ConnectionItem conItem;
			for (int i=0;i<m_conItems.Count;i++)
			{
				conItem = m_conItems[i];
				itemNode = conItem.WriteXml(doc);
				conNode.AppendChild(itemNode);
			}

			return conNode;
		}

		public void ReadXml(XmlNode node)
		{
			XmlHelper xml = new XmlHelper();

			Name = xml.GetAttributeValue(node, "primary");			
			m_serverType = xml.GetAttributeValue(node, "serverType");

			string mode = xml.GetAttributeValue(node, "mode");
			m_mode = (ConnectionMode) Enum.Parse(typeof(ConnectionMode),mode,true);
			
			m_maxAttempts = xml.GetAttributeInt32Value(node, "maxAttempts");
			m_failedCheckInterval = xml.GetAttributeInt32Value(node, "failedCheckInterval");

			ServerConnectionFactory(m_serverType);

			if (m_serverConnectionFactory == null)
			{
				throw new Exception();
			}

			// Load alternate connections
			ArrayList childNodes = xml.GetRecursiveChildNodesFromParent(node, "Alternate");
			XmlNode alternateConnectionNode;
			string nm = "";
			for (int i = 0 ; i < childNodes.Count ; i++)
			{
				alternateConnectionNode = childNodes[i] as XmlNode;
				nm = xml.GetElementValue(alternateConnectionNode);
				if (nm.Length > 0)
				{
					ConnectionItem item = new ConnectionItem(nm);
					this.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Attempts to find a ServerConnectionFactory based on the serverType. Expensive to 
		/// reconstruct factories everytime, therefore they are cached in a table like a factory
		/// collection
		/// </summary>
		/// <param name="serverType"></param>
		private void ServerConnectionFactory(string serverType) 
		{
			m_serverConnectionFactory = null;


			if (m_factoryTable.ContainsKey(serverType))
			{
				m_serverConnectionFactory = (IServerConnectionFactory)m_factoryTable[serverType];
				return;
			}
			
			if (serverType.ToLower() == "arcgis")
			{
				m_serverConnectionFactory = AGSBridge.CreateArcGISConnectionFactory();
			}
			else if (serverType.ToLower() == "arcims")
			{
				m_serverConnectionFactory = new IMS.IMSServerConnectionFactory();
			}

			if (m_serverConnectionFactory != null)
				m_factoryTable[serverType] = m_serverConnectionFactory;
		}
	}
}
