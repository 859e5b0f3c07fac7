using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// Reads a sequence forward, a few items at a time.
    /// </summary>
    public class Cursor<T> : IDisposable
    {
        private readonly IEnumerator<T> m_enumerator;
        private bool m_hasNext;

        public Cursor(IEnumerable<T> source)
        {
            m_enumerator = source.GetEnumerator();
            m_hasNext = m_enumerator.MoveNext();
        }

        public bool HasNext
        {
            get { return m_hasNext; }
        }

        public T Next()
        {
            if (!m_hasNext)
            {
                throw new InvalidOperationException("No more items");
            }
            var current = m_enumerator.Current;
            m_hasNext = m_enumerator.MoveNext();
            return current;
        }

        /// <summary>
        /// Returns at most count items; fewer when the sequence ends first.
        /// </summary>
        public IList<T> Next(int count)
        {
            var result = new List<T>(count);
            while (m_hasNext && result.Count < count)
            {
                result.Add(Next());
            }
            return result;
        }

        public void Dispose()
        {
            m_enumerator.Dispose();
        }
    }
}
