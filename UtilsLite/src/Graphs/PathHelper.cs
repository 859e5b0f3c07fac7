/*
 * Treats arcs as directed edges that each carry a function. A breadth-first search finds a path
 * with the fewest arcs, and the arcs' functions are composed in path order. GetFunc throws when no
 * path exists, while PathExists only tests for one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UtilsLite.Graphs
{
   /// <summary>
   /// Finds a chain of arcs from one node to another (fewest arcs first) and composes their
   /// functions along it.
   /// </summary>
   public static class PathHelper
   {
      public static bool PathExists<TNode, TValue>(IEnumerable<Arc<TNode, TValue>> arcs, TNode fromNode, TNode toNode)
      {
         return _FindPath(arcs, fromNode, toNode) != null;
      }

      public static Func<TValue, TValue> GetFunc<TNode, TValue>(IEnumerable<Arc<TNode, TValue>> arcs, TNode fromNode, TNode toNode)
      {
         var path = _FindPath(arcs, fromNode, toNode);
         if (path == null)
         {
            throw new InvalidOperationException("No path from " + fromNode + " to " + toNode);
         }

         // The path is found once, when GetFunc is called. Each arc's Func gets the previous
         // result, so for A→B (x+1) and B→C (x*2), an input of 3 gives 8. When fromNode equals
         // toNode the path is empty and the input is returned unchanged.
         return value => path.Aggregate(value, (current, arc) => arc.Func(current));
      }

      private static List<Arc<TNode, TValue>> _FindPath<TNode, TValue>(IEnumerable<Arc<TNode, TValue>> arcs, TNode fromNode, TNode toNode)
      {
         var arcList = arcs.ToArray();
         // Breadth-first search; each reached node keeps the arc it was reached by.
         var reachedBy = new Dictionary<TNode, Arc<TNode, TValue>>();
         // A node is marked when it is queued, not when it is dequeued, so no node is queued twice
         // and cycles cannot loop forever.
         var visited = new HashSet<TNode> { fromNode };
         var queue = new Queue<TNode>();
         queue.Enqueue(fromNode);

         while (queue.Count > 0)
         {
            var node = queue.Dequeue();
            if (Equals(node, toNode))
            {
               var path = new List<Arc<TNode, TValue>>();
               while (!Equals(node, fromNode))
               {
                  var arc = reachedBy[node];
                  path.Insert(0, arc);
                  node = arc.FromNode;
               }

               return path;
            }

            foreach (var arc in arcList.Where(a => Equals(a.FromNode, node) && !visited.Contains(a.ToNode)))
            {
               visited.Add(arc.ToNode);
               reachedBy[arc.ToNode] = arc;
               queue.Enqueue(arc.ToNode);
            }
         }

         return null;
      }
   }
}
