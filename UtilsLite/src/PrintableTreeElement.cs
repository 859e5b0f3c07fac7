using System.Collections.Generic;
using System.Text;

namespace UtilsLite
{
    /// <summary>
    /// A node of a tree to be printed as indented text.
    /// </summary>
    public class PrintableTreeElement : IPrintableTreeElement
    {
        private readonly List<IPrintableTreeElement> m_children = new List<IPrintableTreeElement>();

        public PrintableTreeElement(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public IEnumerable<IPrintableTreeElement> Children
        {
            get { return m_children; }
        }

        /// <summary>
        /// Adds a child and returns it, so the caller can go on under it.
        /// </summary>
        public PrintableTreeElement Add(string text)
        {
            var child = new PrintableTreeElement(text);
            m_children.Add(child);
            return child;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            _Write(this, 0, sb);
            return sb.ToString();
        }

        private static void _Write(IPrintableTreeElement element, int level, StringBuilder sb)
        {
            sb.Append(new string(' ', level * 2)).AppendLine(element.Text);
            foreach (var child in element.Children)
            {
                _Write(child, level + 1, sb);
            }
        }
    }
}
