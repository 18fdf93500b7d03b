/*
 * A collection keyed by each item's exact runtime type, with extra lookups that test `is T`. Those
 * lookups also match subclasses and interfaces, unlike the indexer, which needs the exact Type.
 * Find and the Remove methods return the first match in insertion order.
 */
using System;using System.Collections;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Reflection;

namespace DeepThought
{
	/// <summary>
	/// Represents a generic keyed collection with fast lookup by Type.
	/// </summary>
	public class DTKeyedByTypeCollection<TItem> : KeyedCollection<Type, TItem>
	{
		/// <summary>
		/// Initializes the empty collection.
		/// </summary>
		public DTKeyedByTypeCollection()
		{
			
		}
		/// <summary>
		/// Initializes the collection from another collection.
		/// </summary>
		/// <param name="items"></param>
		public DTKeyedByTypeCollection(IEnumerable<TItem> items)
		{
			foreach (var item in items)
			{
				Add(item);
			}
		}
		
	    /// <summary>
	    /// Returns the position of the first item that is a T, or -1 if there is none. For example,
	    /// items [A, B] where B derives from A give 0 for GetIndexForKey&lt;A&gt;() and 1 for
	    /// GetIndexForKey&lt;B&gt;().
	    /// </summary>
	    public int GetIndexForKey<T>()
	    {
	    	int i = 0;
	        foreach (TItem item in this)
	        {
	        	if (item is T)
	            {
	                return i;
	            }
	            i++;
	        }
	        return -1;
	    }
		/// <summary>
		/// The key is the exact runtime type, so adding a second item of the same type makes
		/// KeyedCollection throw ArgumentException.
		/// </summary>
		protected override Type GetKeyForItem(TItem item)
		{
			return item.GetType();
		}
		
		public T Find<T>()
		{
			foreach (TItem item in this)
	        {
	        	if (item is T)
	            {
	                return (T)(object)item;
	            }
	        }
	        return default(T);
		}	
		
		public Collection<T> FindAll<T>()
		{
			Collection<T> result = new Collection<T>();
	        foreach (TItem item in this)
	        {
	        	if (item is T)
	            {
	                result.Add((T)(object)item);
	            }
	        }
	        return result;
		}	
		
		protected override void InsertItem(int index, TItem kind)
	    {
	        base.InsertItem(index, kind);
	    }

	    protected override void SetItem(int index, TItem kind)
	    {
	        base.SetItem(index, kind);
	    } 
		
		/// <summary>
		/// Removes and returns only the first match, or default(T) if nothing matches. It returns
		/// straight after Remove, so the foreach never continues over the changed collection.
		/// </summary>
		public T Remove<T>()
		{
			foreach (TItem item in this)
	        {
	        	if (item is T)
	            {
	                Remove(item);
					return (T)(object)item;
	            }
	        }
	        return default(T);
		}
		
		public Collection<T> RemoveAll<T>()
		{
			// Matches are gathered into a separate list first, so the removals below do not change
			// the collection while it is being enumerated.
			Collection<T> result = FindAll<T>();
			foreach (T item in result)
			{
				Remove((TItem)(object)item);
			}
			return result;
		}
	}
}
