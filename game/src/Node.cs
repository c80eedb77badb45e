using System;
using System.Collections;

namespace game
{
	/// <summary>
	/// One grid cell in the A* search. totalCost is the steps taken so far plus the fewest steps
	/// left to goalNode; diagonal steps count as one, as Move takes them in one stride.
	/// </summary>
	public class Node
	{
		public Node parentNode;
		public int totalCost;
		public int x;
		public int y;

		private Node goalNode;
		private int cost;

		public Node(Node parentNode, Node goalNode, int cost, int x, int y)
		{
			this.parentNode = parentNode;
			this.goalNode = goalNode;
			this.cost = cost;
			this.x = x;
			this.y = y;

			totalCost = cost;
			if (goalNode != null)
				totalCost += Math.Max(Math.Abs(goalNode.x - x), Math.Abs(goalNode.y - y));
		}

		public bool isMatch(Node n)
		{
			return n.x == x && n.y == y;
		}

		public int CompareTo(Node n)
		{
			return totalCost.CompareTo(n.totalCost);
		}

		/// <summary>
		/// The eight neighbouring cells that Map.getMap lets the current shopper enter. A diagonal
		/// step also needs both cells beside it open, so it never cuts a wall's corner.
		/// </summary>
		public ArrayList GetSuccessors()
		{
			ArrayList successors = new ArrayList();
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					if ((dx != 0 || dy != 0) && Map.getMap(x + dx, y + dy) != -1 && Map.getMap(x + dx, y) != -1 && Map.getMap(x, y + dy) != -1)
						successors.Add(new Node(this, goalNode, cost + 1, x + dx, y + dy));
				}
			}
			return successors;
		}
	}
}
