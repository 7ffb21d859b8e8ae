/*
 * A ring of a fixed capacity: adding to a full ring drops its oldest item. Index 0 is the oldest.
 */
using System.Collections;
using System.Collections.Generic;

namespace Assets.PigeonCoopUtil
{
	public class CircularBuffer<T> : IEnumerable<T>
	{
		private readonly T[] _items;
		/// <summary>
		/// Array slot of the oldest item; the _count items after it wrap past the end of the array.
		/// </summary>
		private int _start;
		private int _count;

		public CircularBuffer( int capacity )
		{
			_items = new T[ capacity ];
		}

		public int Capacity { get { return _items.Length; } }
		public int Count { get { return _count; } }

		public T this[ int index ]
		{
			get { return _items[ ( _start + index ) % _items.Length ]; }
		}

		public void Add( T item )
		{
			// Writes to the slot after the newest; when the ring is full that slot holds the
			// oldest, so _start moves past it. With capacity 3 holding a, b, c from slot 0, adding
			// d overwrites slot 0 and index 0 then reads b.
			_items[ ( _start + _count ) % _items.Length ] = item;
			if( _count == _items.Length )
				_start = ( _start + 1 ) % _items.Length;
			else
				_count++;
		}

		public void Clear()
		{
			System.Array.Clear( _items, 0, _items.Length );
			_start = 0;
			_count = 0;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for( int i = 0; i < _count; i++ )
				yield return this[ i ];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
