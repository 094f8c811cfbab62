using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

public static class ArrayHelper
{
	public static T[] Insert<T>(this T[] source, int index, T item)
	{
		if (source == null)
	        throw new ArgumentNullException("source");
	
	    if (index < 0 || index > source.Length)
	        throw new ArgumentOutOfRangeException("index");
	
	    // Index may equal Length, which appends the item at the end.
	    var newArr = new T[source.Length + 1];
	    for (var i = 0; i < index; i++)
	    {
	        newArr[i] = source[i];
	    }
	    newArr[index] = item;
	    for (var i = index; i < source.Length; i++)
	    {
	        newArr[i + 1] = source[i];
	    }
	    return newArr;
	}
	
	public static T[] Remove<T, TI>(this T[] source, TI item)
	{
		// IndexOf runs before the null checks, so a null source fails here rather than at the
		// check below.
		var removeIndex = Array.IndexOf(source, item);
		
		if (source == null)
	        throw new ArgumentNullException("source");
	
	    if (item == null)
	        throw new ArgumentNullException("item");
		
		// An item not in the array leaves it as it is; otherwise the new array is one element shorter.
		if (removeIndex < 0)
			return source;
		
		T[] newArr = new T[source.Length - 1];
		int index = 0;
		for(int i = 0; i < source.Length; i++) 
		{
			Debug.Log(index + " " + i + " " + removeIndex);
			if(i == removeIndex) continue;
			newArr[index] = source[i];
			index++;
		}
		
		return (newArr);
	}
	
	/// <summary>
	/// One element chosen uniformly at random; an empty sequence gives default, which callers
	/// treat as nothing to pick.
	/// </summary>
	public static T RandomElement<T>(this IEnumerable<T> source)
	{
		List<T> items = source.ToList();
		return items.Count == 0 ? default(T) : items[UnityEngine.Random.Range(0, items.Count)];
	}
	
	/// <summary>
	/// Removes all white space, not only at the ends, so "chestCount == 2" becomes "chestCount==2".
	/// </summary>
	public static string RemoveWhitespace(this string source)
	{
		return new string(source.Where(c => !char.IsWhiteSpace(c)).ToArray());
	}
}
