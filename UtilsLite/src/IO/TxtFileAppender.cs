using System.IO;

namespace UtilsLite.IO
{
    /// <summary>
    /// Appends lines to a text file that rolls over past a size: the full file moves to ".1", the
    /// older ones one number up, and the oldest beyond the files to keep goes.
    /// </summary>
    public class TxtFileAppender : ITxtFileAppender
    {
        private readonly string m_path;
        private readonly object m_sync = new object();
        private long m_maxFileSize = long.MaxValue;
        private int m_maxFilesToKeep = 1;

        public TxtFileAppender(string path)
        {
            m_path = path;
        }

        public TxtFileAppender WithMaxFileSize(long bytes)
        {
            m_maxFileSize = bytes;
            return this;
        }

        /// <summary>
        /// The current file and the rolled ones together.
        /// </summary>
        public TxtFileAppender WithMaxFilesToKeep(int count)
        {
            m_maxFilesToKeep = count;
            return this;
        }

        public void WriteLine(string line)
        {
            lock (m_sync)
            {
                var file = new FileInfo(m_path);
                if (file.Exists && file.Length >= m_maxFileSize)
                {
                    _Roll();
                }
                File.AppendAllText(m_path, line + "\n");
            }
        }

        public void WriteLine()
        {
            WriteLine(string.Empty);
        }

        /// <summary>
        /// Each line is written through at once; nothing waits in a buffer.
        /// </summary>
        public void Flush()
        {
        }

        /// <summary>
        /// The next line starts a new file: the current one rolls over now.
        /// </summary>
        public void ForceNewFileCreation()
        {
            lock (m_sync)
            {
                if (File.Exists(m_path)) _Roll();
            }
        }

        public void Dispose()
        {
        }

        private void _Roll()
        {
            var oldest = m_path + "." + (m_maxFilesToKeep - 1);
            if (File.Exists(oldest)) File.Delete(oldest);
            for (int i = m_maxFilesToKeep - 2; i >= 1; i--)
            {
                var rolled = m_path + "." + i;
                if (File.Exists(rolled)) File.Move(rolled, m_path + "." + (i + 1));
            }
            if (m_maxFilesToKeep > 1) File.Move(m_path, m_path + ".1");
            else File.Delete(m_path);
        }
    }
}
