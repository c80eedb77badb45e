using System;
using System.Collections;

namespace game
{	
	/// <summary>
	/// Nodes are kept sorted by NodeComparer, so pop returns the cheapest.
	/// </summary>
	public class SortedCostNodeList
	{
		private ArrayList _list;
		private NodeComparer _nodeComparer;
		
		
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}
		public SortedCostNodeList()
		{
			_list = new ArrayList();
			_nodeComparer = new NodeComparer();
		}

		public Node NodeAt(int i)
		{
			return (Node) _list[i];
		}

		public void RemoveAt(int i)
		{
			_list.RemoveAt(i);
		}

		// Comparing x and y values will work becuz points in map are unique
		public int IndexOf(Node n)
		{
			for (int i=0; i < _list.Count; i++)
			{
				Node item = (Node) _list[i];
					
				if (item.isMatch(n))
					return i;
			}
			return -1;
		}

		public int push(Node n)
		{
			int count;
			
			count = _list.BinarySearch(n, _nodeComparer);

			// -1 is ~0, so this is the same front insert the next branch would make.
			if (count == -1)
			{   // Still can't dertermine where to insert. Put it at the front!
                _list.Insert(0,n);
			}
			else
			if (count < 0)
			{   // Lets be absolute sure .... get the *negative* compliment of result
                count = ~count;         // We will insert at the count position
				_list.Insert(count,n);
			}
			else
			{   // Array.BinarySearch can return non-negative positive O_o
				// A non-negative result means an equal-cost node was found, and n goes in at its
				// position.
				_list.Insert(count,n);
			}

			return count;
		}

		public Node pop()
		{
			Node n = (Node) _list[0];
			_list.RemoveAt(0);
			return n;
		}
	}
}
