/*
 * Generic registry of distinct objects. Register and Unregister keep numRegistrants equal to the
 * list length. Destroy unregisters from the front until the count reaches zero, then drops the
 * list.
 */
using System.Collections.Generic;

public class Manager<T>
{
    public List<T> collection;
    public int numRegistrants;

    public Manager()
    {
		collection = new List<T>();
	}
	
    public void Destroy()
    {
		while(numRegistrants > 0)
			Unregister(collection[0]);

        collection = null;
	}
	
    // returns true if added
    public bool Register(T obj)
    {
        // don't allow double entries
        if (collection.Contains(obj))
            return false;

        // add it
  		collection.Add(obj);
        numRegistrants++;
        return true;
	}
	
    // returns true if removed
    public bool Unregister(T obj)
    {
		// IndexOf uses the default equality for T, so the first equal element is the one removed.
		int idx = collection.IndexOf(obj);
        if (idx != -1)
        {
	        collection.RemoveAt(idx);
			numRegistrants--;
            return true;
        }
        return false;
	}
	
	public T GetObjectAtIndex(int idx)
	{
		return this.collection[idx];
	}

    public bool Contains(T obj)
    {
        return this.collection.Contains(obj);
    }


}
