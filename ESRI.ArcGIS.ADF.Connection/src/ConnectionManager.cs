using System;
using System.Xml;
using System.Collections;

namespace ESRI.ArcGIS.ADF.Connection
{
    /// <summary>
    /// Represents a collection of connections
    /// </summary>
	[Serializable] 
	public class ConnectionManager : ThreadSafeCollection	
	{
		private Identity m_identity;

        ///<summary>
        ///Default Constructor
        ///</summary>
		public ConnectionManager()
		{
		}

		public ConnectionManager(Identity identity)
		{
			m_identity = identity;
		}

		/// <summary>
		/// Any string containing "http" anywhere loads as a URL, and every other string loads as a
		/// file.
		/// </summary>
		public ConnectionManager(string xmlUri, Identity identity) : this(identity)
		{
			LoadType loadType = LoadType.URL;
			if (xmlUri.IndexOf("http") < 0)
				loadType = LoadType.File;

			Init(xmlUri, loadType);
		}

		private void Init(string xmlUri, LoadType type)
		{
			XmlHelper xml = new XmlHelper();

			xml.LoadXML(xmlUri, type);
			ReadXml(xml.Document);
		}

        ///<summary>
        ///Adds a new connection to the collection
        ///</summary>
        ///<param name="newItem">The new connection to be added to the collection</param>
		public void Add(Connection newItem)
		{
            //checks to see if name has been specified when the new connection is added to the collection.
			if (newItem.Name == null || Find(newItem.Name ,newItem.ServerType) != null)
				newItem.Name = generateName(newItem.Name);

			// A null name, or one already used with the same server type, has already been
			// replaced through generateName at this point.
			m_array.Add(newItem);
		}

	    ///<summary>
	    /// Removes a connection from the collection
	    ///</summary>
	    ///<param name="item">The connection to be removed from the collection</param>
		public void Remove(Connection item)
		{
			m_array.Remove(item);
		}
		
		///<summary>
        ///Finds a connection based on name
		///</summary>
		///<param name="name">Name of the connection</param>
		///<param name="serverType">The server type i.e. ArcGIS or ArcIMS</param>
		public Connection Find(string name, string serverType)
		{
			foreach (Connection item in m_array)
			{
				if (item.Name == name && item.ServerType == serverType)
					return item;
			}
			return null;
		}

		/// <summary>
		/// An index at or beyond Count returns null instead of throwing.
		/// </summary>
		public Connection this[int index]
		{
			get 
			{
				if (m_array.Count > index)
					return m_array[index] as Connection;
				else
					return null;
			}
		}

		/// <summary>
		/// Unlike Find, this matches on name alone and ignores the server type.
		/// </summary>
		protected override bool NameExists(string name)
		{
			foreach (Connection item in m_array)
			{
				if (item.Name == name)
					return true;
			}
			return false;
		}

		public IServerConnection ServerConnection(string host, string serverType)
		{
			Connection con = Find(host, serverType);

			// if the connection manager does not have this connection, create a new basic connection
			if (con == null) 
			{
				// The connection is temporary and never added to the collection. Default mode
				// never reads the 0 interval or the 0 attempt limit.
				con = new Connection(host, ConnectionMode.Default, m_identity, 0, 0);
				con.ServerType = serverType;
				IServerConnection sc = null;
				try
				{
					// An unknown server type leaves no factory, and the resulting failure becomes
					// ConnectionNotFoundException. A factory returning null gives a null result
					// without an exception.
					sc = con.ServerConnection();
				}
				catch
				{
					throw new ConnectionNotFoundException(host);
				}
				return sc;
			}
			// For a stored connection, failover and round-robin exceptions pass through unchanged.
			return con.ServerConnection();
		}
                
		#region IXmlSerializable Members

		public XmlDocument WriteXml() 
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<ESRI.ArcGIS.ADF.Connection></ESRI.ArcGIS.ADF.Connection>");
			
			XmlNode rootNode = doc.DocumentElement;
			// The declaration goes before the root element. Under the root come ConnectionManager
			// and then one Connection element per item.
			XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", null, null); 
			doc.InsertBefore(dec, rootNode); 

			XmlNode conManNode = doc.CreateNode(XmlNodeType.Element, "ConnectionManager", ""); 

			Connection con;

			for (int i=0;i<m_array.Count;i++)
			{
				con = m_array[i] as Connection;
				XmlNode node = con.WriteXml(doc);
				conManNode.AppendChild(node);
			}

			rootNode.AppendChild(conManNode);

			return doc;
		}

		public void ReadXml(XmlDocument doc) 
		{
			XmlHelper xml = new XmlHelper();

			xml.LoadXML(doc.OuterXml, LoadType.InMemoryString);
			XmlNode connectionManager = xml.GetFirstChildXmlNodeFromRoot("ConnectionManager");
			

			ArrayList childs = xml.GetRecursiveChildNodesFromParent(connectionManager,"Connection");
			Connection con = null;
			for (int i = 0; i < childs.Count; i++) 
			{
				// Each loaded connection shares this manager's identity, and Add may rename
				// duplicates.
				con = new Connection(m_identity);
				con.ReadXml(childs[i] as XmlNode);
				Add(con);
			}
		}

		#endregion
		
    }

}
