/*
 * Abstract, serializable IList<T> that delegates every operation to a private List<T> marked
 * [SerializeField]. Length and Count both return that list's element count. The indexer, Insert
 * and RemoveAt throw as List<T> does on out-of-range indexes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Malee
{
	[Serializable]
	public abstract class ReorderableArray<T> : ICloneable, IList<T>
	{
		public ReorderableArray() : this(0)
		{

		}

		[SerializeField]
		private List<T> array = new List<T>();

		/// <summary>
		/// The argument is only the initial capacity: new ReorderableArray(5) still has Count 0.
		/// </summary>
		public ReorderableArray(int length)
		{
			array = new List<T>(length);
		}

		public int Length
		{
			get { return array.Count; }
		}

		public T this[int index]
		{
			get { return array[index]; }
			set { array[index] = value; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public int Count
		{
			get { return array.Count; }
		}

		/// <summary>
		/// Returns a new List&lt;T&gt; holding the same elements, not a ReorderableArray;
		/// reference-type items are shared, not copied.
		/// </summary>
		public object Clone()
		{
			return new List<T>(array);
		}

		public bool Contains(T value)
		{
			return array.Contains(value);
		}

		public int IndexOf(T value)
		{
			return array.IndexOf(value);
		}

		public void Insert(int index, T item)
		{
			array.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			array.RemoveAt(index);
		}

		public void Add(T item)
		{
			array.Add(item);
		}

		public void Clear()
		{
			array.Clear();
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.array.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item)
		{
			return array.Remove(item);
		}

		public T[] ToArray()
		{
			return array.ToArray();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return array.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return array.GetEnumerator();
		}
	}
}
