/*
 * Adds a pair of opposite arcs to a list in one call, so callers can build two-way graph edges
 * fluently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace UtilsLite.Graphs
{
   public static class ArcHelper
   {
      public static List<Arc<TNode, TValue>> AddArc<TNode, TValue>(this List<Arc<TNode, TValue>> self,
         TNode fromNode, TNode toNode, Func<TValue, TValue> func, Func<TValue, TValue> reverseFunc)
      {
         Check.That<PreCondition>()
            .WithId("180920103345")
            .IsNotNull(self);
         var arc = new Arc<TNode, TValue>(fromNode, toNode, func);
         self.Add(arc);
         // The list grows by two, forward arc first, and returning self allows chained AddArc
         // calls.
         self.Add(arc.Reverse(reverseFunc));
         return self;
      }
   }
}
