/*
 * Holds named connection entries in a collection that refuses a second entry with the same name,
 * and lets each entry write or read its name as an XML element. Add consults the NameExists
 * override, which searches with Find, so duplicate checking and lookup share one case-sensitive
 * comparison of names.
 */
using System;
using System.Xml;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Summary description for ConnectionItemCollection.
	/// </summary>
	[Serializable]
	public class ConnectionItemCollection: ThreadSafeCollection
	{
		public ConnectionItemCollection()
		{
		}

		#region Public methods
		public void Add(ConnectionItem newItem)
		{
			// A null item is rejected before the name check because that check reads newItem.Name.
			// An item whose name matches an existing one is refused, and that includes two null
			// names.
			if (null == newItem)
				throw new ArgumentNullException(ResourceUtility.GetResourceString("ConnectionCollectionExceptionNewItem"),
					ResourceUtility.GetResourceString("ConnectionCollectionExceptionArgumentCannotBeNull"));
			if (NameExists(newItem.Name))
				throw new ArgumentException(ResourceUtility.GetResourceString("ConnectionCollectionExceptionConnectionItemAlreadyExists"),
					ResourceUtility.GetResourceString("ConnectionCollectionExceptionConnectionItem"));
			m_array.Add(newItem);
		}

		public void Remove(ConnectionItem item)
		{
			m_array.Remove(item);
		}

		public ConnectionItem Find(string name)
		{
			for (int i = 0; i < m_array.Count; i++)
				if (((ConnectionItem)m_array[i]).Name == name) return m_array[i] as ConnectionItem;
			return null;
		}

		public ConnectionItem this[int index]
		{
			get
			{
				// An index at or past Count yields null instead of throwing, so callers must test
				// the result.
				if (m_array.Count > index)
					return m_array[index] as ConnectionItem;
				else
					return null;
			}
		}
		#endregion

		#region Overridden methods
		protected override bool NameExists(string name)
		{
			ConnectionItem item = Find(name);
			if (item != null)
				return true;
			return false;
		}
		#endregion
	}

	/// <summary>
	/// Summary description for ConnectionItem.
	/// </summary>
	[Serializable]
	public class ConnectionItem
	{
		#region Private variables
		private string m_name;
		#endregion

		#region Constructors
		public ConnectionItem()
		{
			m_name = "";
		}

		public ConnectionItem(string name)
		{
			m_name = name;
		}
		#endregion

		#region Properties
		public string Name
		{
			get 
			{
				return m_name;
			}
			set 
			{
				m_name = value;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Emits an element named Alternate whose only content is the name, and ReadXml takes the
		/// name back from such a node.
		/// </summary>
		public XmlNode WriteXml(XmlDocument doc)
		{
			XmlNode child = doc.CreateNode(XmlNodeType.Element, "Alternate", "");
			child.InnerText = Name;
			return child;
		}

		public void ReadXml(XmlNode node)
		{
			XmlHelper helper = new XmlHelper();
			this.Name = helper.GetElementValue(node);
		}
		#endregion
	}
}
