/*
 * Orders Node objects by ascending totalCost; the result is negative when x costs less.
 */
using System.Collections.Generic;

namespace game
{
    public class NodeComparer : System.Collections.IComparer
    {
        public NodeComparer()
        { }

        public int Compare(object x, object y)
        { return((Node)x).totalCost-((Node)y).totalCost;}
    }
}
