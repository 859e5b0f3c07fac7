/*
 * Models a directed edge between two nodes that carries a function mapping one TValue to another.
 * Arcs compare and hash by their two endpoints only, so the function plays no part in equality.
 * Reverse builds the arc for the same pair in the opposite direction.
 */
using System;
using UtilsLite.Extensions;

namespace UtilsLite.Graphs
{
   public class Arc<TNode, TValue>
   {
      private readonly Func<TValue, TValue> m_func;

      private readonly TNode m_toNode;

      private readonly TNode m_fromNode;

      public Arc(TNode fromNode, TNode toNode, Func<TValue, TValue> func)
      {
         m_fromNode = fromNode;
         m_toNode = toNode;
         // A null function is replaced by one that throws when invoked, so a missing function
         // shows up only when the arc is actually traversed.
         m_func = func ?? (x => { throw new Exception("Function was not specified"); });
      }

      public TNode ToNode { get { return m_toNode; } }
      public TNode FromNode { get { return m_fromNode; } }
      public Func<TValue, TValue> Func { get { return m_func; } }

      internal Arc<TNode, TValue> Reverse()
      {
         // Passing null leaves the reversed arc with the throwing placeholder function.
         return new Arc<TNode, TValue>(m_toNode, m_fromNode, null);
      }

      public Arc<TNode, TValue> Reverse(Func<TValue, TValue> func)
      {
         return new Arc<TNode, TValue>(m_toNode, m_fromNode, func);
      }

      public bool Contains(TNode value)
      {
         return m_fromNode.Equals(value) || m_toNode.Equals(value);
      }

      public bool Equals(Arc<TNode, TValue> other)
      {
         if (other == null)
         {
            return false;
         }
         if (this == other)
         {
            return true;
         }
         return
            object.Equals(other.FromNode, this.FromNode) &&
            object.Equals(other.ToNode, this.ToNode);
      }

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (this == obj)
         {
            return true;
         }
         if (obj.GetType() != typeof(Arc<TNode, TValue>))
         {
            return false;
         }
         return this.Equals((Arc<TNode, TValue>)obj);
      }

      public override int GetHashCode()
      {
         unchecked
         {
            // Order matters: a -> b and b -> a usually hash differently, and unchecked lets the
            // multiply wrap instead of overflowing.
            return (FromNode.GetHashCode() * 397) ^ ToNode.GetHashCode();
         }
      }

      public override string ToString()
      {
         return "{0} -> {1}".FormatMe(this.FromNode, this.ToNode);
      }
   }
}
