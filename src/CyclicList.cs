/*
 * A list whose indexer and ToArray read from a rotating start offset, wrapping any index, whether
 * negative or past the end, back into range.
 */
using System.Collections.Generic;

public class CyclicList<T> : List<T>
{
	int offset = 0;
	
	public int Offset
	{
		get
		{
			return WrapIndex(offset);
		}
		set
		{
			offset = WrapIndex(value);
		}
	}
	
	public new T this[int indexer]
	{
		get
		{
			return base[WrapIndex(indexer + offset)];
		}
		set
		{
			base[WrapIndex(indexer + offset)] = value;
		}
	}
	
	public new T[] ToArray()
	{
		var newArray = new T[this.Count];

		int startIndex = this.Offset;
		this.CopyTo(startIndex, newArray, 0, this.Count - startIndex);
		this.CopyTo(0, newArray, this.Count - startIndex, startIndex);
		
	    return newArray;
	}
	
	private int WrapIndex(int index)
	{
		if(index < 0)
		{
			// With Count 5, index -7 gives (-7 % 5 + 5) % 5 = (-2 + 5) % 5 = 3.
			return (index % Count + Count) % Count;
		}
		
		return index % Count;
	}
}
