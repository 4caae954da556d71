using System;
using System.Xml;
using System.Collections;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Where LoadXML reads its text from.
	/// </summary>
	internal enum LoadType
	{
		URL,
		File,
		InMemoryString,
	}

	/// <summary>
	/// Loads an XML document and reads elements and attributes from it.
	/// </summary>
	internal class XmlHelper
	{
		private XmlDocument m_document = new XmlDocument();

		/// <summary>
		/// The loaded document.
		/// </summary>
		public XmlDocument Document
		{
			get { return m_document; }
		}

		/// <summary>
		/// Loads from the URL or the file path, or parses the string itself.
		/// </summary>
		public void LoadXML(string xml, LoadType type)
		{
			if (type == LoadType.InMemoryString)
				m_document.LoadXml(xml);
			else
				m_document.Load(xml);
		}

		/// <summary>
		/// The first element of that name in the document, the root element included.
		/// </summary>
		public XmlNode GetFirstChildXmlNodeFromRoot(string name)
		{
			return m_document.GetElementsByTagName(name)[0];
		}

		/// <summary>
		/// Every element of that name below the parent.
		/// </summary>
		public ArrayList GetRecursiveChildNodesFromParent(XmlNode parent, string name)
		{
			ArrayList nodes = new ArrayList();
			foreach (XmlNode node in ((XmlElement)parent).GetElementsByTagName(name))
				nodes.Add(node);
			return nodes;
		}

		/// <summary>
		/// The attribute's value, empty where the element has no such attribute.
		/// </summary>
		public string GetAttributeValue(XmlNode node, string name)
		{
			return ((XmlElement)node).GetAttribute(name);
		}

		public int GetAttributeInt32Value(XmlNode node, string name)
		{
			return Convert.ToInt32(GetAttributeValue(node, name));
		}

		/// <summary>
		/// The element's text.
		/// </summary>
		public string GetElementValue(XmlNode node)
		{
			return node.InnerText;
		}
	}
}
