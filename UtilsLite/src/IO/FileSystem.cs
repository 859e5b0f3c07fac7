/*
 * Answers IFileSystem queries from the local disk through System.IO, wrapping each FileInfo in a
 * private adapter that passes its properties through as IFileInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UtilsLite.IO
{
    /// <summary>
    /// The device's own file system.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        public IFileInfo GetFileInfo(string filePath)
        {
            return new FileInfoImpl(new FileInfo(filePath));
        }

        public IEnumerable<IFileInfo> EnumerateFiles(string folderPath, bool recursive, string searchPattern)
        {
            // A null pattern means "*", every file, and recursive takes in all subfolders. Paths
            // are read lazily, and each one is wrapped only when the sequence reaches it.
            return Directory.EnumerateFiles(folderPath, searchPattern ?? "*",
                    recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Select(path => (IFileInfo)new FileInfoImpl(new FileInfo(path)));
        }

        private class FileInfoImpl : IFileInfo
        {
            /// <summary>
            /// FileInfo caches its state when it is first read, so Length and the times may be
            /// stale after the file changes.
            /// </summary>
            private readonly FileInfo m_info;

            public FileInfoImpl(FileInfo info)
            {
                m_info = info;
            }

            public string Name => m_info.Name;
            public string DirectoryName => m_info.DirectoryName;
            public string FullName => m_info.FullName;
            public string Extension => m_info.Extension;
            public DateTime LastWriteTimeUtc => m_info.LastWriteTimeUtc;
            public DateTime LastAccessTimeUtc => m_info.LastAccessTimeUtc;
            public long Length => m_info.Length;

            public void Delete() => m_info.Delete();
        }
    }
}
