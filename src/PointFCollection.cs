using System;
using System.Drawing;
using System.Collections;

namespace FluidGeometry 
{
  /// <summary>  A collection of PointF instances.  </summary>
  public class PointFCollection 
  {
    // fields
    private ArrayList list = new ArrayList(100);  // arbitrary capacity
    
    // properties
    public PointF this[int index]
    {
      get {return (PointF) list[index];}
      set {list[index] = value;}
    }

    public int Count 
    {get {return list.Count;}}

    // methods
    public int Add (PointF pt)
    {return list.Add(pt);}

        public int IndexOf(PointF pt)
        {return list.IndexOf(pt);}

		public void Remove(PointF pt)
		{list.Remove(pt);}

		public void Clear()
		{list.Clear();}

		public IEnumerator GetEnumerator()
		{return list.GetEnumerator();}

        /// <summary>
        /// Returns the next index after prevIdx.  The next index
        /// will be wrapped around if prevIdx denotes the end of the
        /// collection.
        /// </summary>
        /// <returns>Next index</returns>
        public int GetNextIndex(int prevIdx)
        {
            // Wraps the last index back to 0, so movers loop around the closed path. An index of
            // -1 returns 0.
            if (prevIdx == Count - 1)
                return 0;
            else
                return prevIdx + 1;
        }
   
	}

}
