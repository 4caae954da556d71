using System;
using System.Collections;

namespace ESRI.ArcGIS.ADF.Connection
{
	/// <summary>
	/// Base of the named collections, kept in a synchronized list.
	/// </summary>
	[Serializable]
	public abstract class ThreadSafeCollection
	{
		protected ArrayList m_array = ArrayList.Synchronized(new ArrayList());

		/// <summary>
		/// The number of items in the collection.
		/// </summary>
		public int Count
		{
			get { return m_array.Count; }
		}

		/// <summary>
		/// Tells whether an item of that name is in the collection.
		/// </summary>
		protected abstract bool NameExists(string name);

		/// <summary>
		/// The name (null taken as empty) followed by the lowest number from 1 that no item uses.
		/// </summary>
		protected string generateName(string name)
		{
			if (name == null)
				name = "";
			int i = 1;
			while (NameExists(name + i))
				i++;
			return name + i;
		}
	}
}
