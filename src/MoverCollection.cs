/*
 * Keeps the movers of a path in an ArrayList, with indexed access, enumeration and removal, and an
 * Add that caps the count at Path.MaxMovers.
 */
using System;
using System.Collections;

namespace FluidGeometry
{
	/// <summary>  A collection of Mover instances.  </summary>
	public class MoverCollection 
	{
		// fields
		private ArrayList list = new ArrayList(64);  // arbitrary capacity
 
		// properties
		public Mover this[int index]
		{
			get {return list[index] as Mover;}
			set {list[index] = value;}
		}

		public int Count 
		{get {return list.Count;}}

		// methods
		public int Add (Mover mover)
		{
			// Add throws once Count reaches Path.MaxMovers (500), so adding is limited to 500; the
			// indexer setter only replaces an existing slot.
			if (Count == Path.MaxMovers)
				throw new ApplicationException("The Movers collection cannot contain more than " + Path.MaxMovers.ToString() + " items.");

			return list.Add(mover);
		}

		public void Remove(Mover mover)
		{list.Remove(mover);}

		public void Clear()
		{list.Clear();}

		public IEnumerator GetEnumerator()
		{return list.GetEnumerator();}
	}

}
