using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// Writes C# source lines into output, indenting the lines inside each open block.
    /// </summary>
    public class CsharpCodeHelper
    {
        private readonly ICollection<string> m_output;
        private int m_level;

        public CsharpCodeHelper(ICollection<string> output)
        {
            m_output = output;
        }

        public void WriteLine(string line)
        {
            m_output.Add(new string(' ', m_level * 4) + line);
        }

        public IDisposable BeginNamespace(string name)
        {
            return BeginScope("namespace " + name, false);
        }

        public IDisposable BeginClass(string name, bool isStatic)
        {
            return BeginScope("public " + (isStatic ? "static " : string.Empty) + "class " + name, false);
        }

        /// <summary>
        /// Writes the header (when not empty) and an opening brace; disposing the result writes the
        /// closing brace, followed by a semicolon when asked.
        /// </summary>
        public IDisposable BeginScope(string header, bool endWithSemicolon)
        {
            if (!string.IsNullOrEmpty(header))
            {
                WriteLine(header);
            }
            WriteLine("{");
            m_level++;
            return new Scope(this, endWithSemicolon);
        }

        private class Scope : IDisposable
        {
            private readonly CsharpCodeHelper m_owner;
            private readonly bool m_endWithSemicolon;
            private bool m_disposed;

            public Scope(CsharpCodeHelper owner, bool endWithSemicolon)
            {
                m_owner = owner;
                m_endWithSemicolon = endWithSemicolon;
            }

            public void Dispose()
            {
                if (m_disposed) return;
                m_disposed = true;
                m_owner.m_level--;
                m_owner.WriteLine(m_endWithSemicolon ? "};" : "}");
            }
        }
    }
}
