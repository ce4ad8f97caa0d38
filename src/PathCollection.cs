/*
 * Keeps paths in an ArrayList with indexed, positional and enumerated access, and disposes every
 * held path when it is disposed.
 */
using System;
using System.Collections;

namespace FluidGeometry 
{
	/// <summary>  A collection of Path instances.  </summary>
	[Serializable]
	public class PathCollection : IDisposable
	{
		// fields
		private ArrayList list = new ArrayList(3);  // arbitrary capacity
 
		// properties
		public Path this[int index]
		{
			get {return list[index] as Path;}
			set {list[index] = value;}
		}

		public int Count 
		{get {return list.Count;}}

		// methods
		public int Add (Path path)
		{return list.Add(path);}

		/// <summary>
		/// Returns -1 when the path is not in the list.
		/// </summary>
		public int IndexOf(Path path)
		{return list.IndexOf(path);}

		public void Insert(int idx, Path path)
		{list.Insert(idx, path);}

		/// <summary>
		/// Removes only the first occurrence and does nothing if the path is absent.
		/// </summary>
		public void Remove(Path path)
		{list.Remove(path);}

		public void RemoveAt(int idx)
		{list.RemoveAt(idx);}

		public void Clear()
		{list.Clear();}

		public IEnumerator GetEnumerator()
		{return list.GetEnumerator();}

		public void Dispose()
		{
			// Each path is disposed but stays in the list.
			foreach (Path path in list)
				path.Dispose();
		}
 
	}

}
