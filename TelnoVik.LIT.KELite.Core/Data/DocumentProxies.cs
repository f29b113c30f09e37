/*
 * Puts a document's source, a file on disk or bytes in memory, behind one proxy interface that
 * adds a local path and a size to the bunch-grouping proxy. The factory picks the variant: an
 * IFile gives a file proxy, and an id with content gives a memory one.
 */
using System;
using System.IO;
using TelnoVik.LIT.KELite.Tools.Data;
using IFile = TelnoVik.LIT.Core.IFile;
using BunchDocumentProxy = TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping.IDocumentProxy;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A file given to the program to become a document: its name, where it is, its size and content.</summary>
    public interface IFileDocumentProxy : BunchDocumentProxy
    {
        /// <summary>
        /// Hides the base interface's FileName, so each class's single public FileName serves both
        /// interfaces.
        /// </summary>
        new string FileName { get; }
        string LocalFileFullPath { get; }
        long Size { get; }
    }

    public class FileDocumentProxy : IFileDocumentProxy
    {
        public FileDocumentProxy(string localFileFullPath)
        {
            // An empty path is also rejected with ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(localFileFullPath)) throw new ArgumentNullException(nameof(localFileFullPath));
            // Resolved against the current directory once, so a later change of directory does not
            // move the proxy.
            LocalFileFullPath = Path.GetFullPath(localFileFullPath);
        }

        public string LocalFileFullPath { get; }
        public string FileName => Path.GetFileName(LocalFileFullPath);
        /// <summary>
        /// Read from disk on every access, so it follows changes to the file and throws if the file
        /// is gone.
        /// </summary>
        public long Size => new FileInfo(LocalFileFullPath).Length;
        public IDataWithSize Data => new FileData(LocalFileFullPath);

        public override string ToString() => LocalFileFullPath;
    }

    /// <summary>A document's content held in memory (a copy of a document already in the database): it has no local file.</summary>
    public class MemoryDocumentProxy : IFileDocumentProxy
    {
        private readonly byte[] content;

        public MemoryDocumentProxy(Guid id, byte[] content, string fileName)
        {
            Id = id;
            this.content = content ?? throw new ArgumentNullException(nameof(content));
            FileName = fileName;
        }

        public Guid Id { get; }
        public string FileName { get; }
        public string LocalFileFullPath => null;
        public long Size => content.LongLength;
        public IDataWithSize Data => new ByteArrayData(content);

        public override string ToString() => FileName;
    }

    public static class DocumentProxyFactory
    {
        public static IFileDocumentProxy Create(IFile file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            return new FileDocumentProxy(file.FullPath);
        }

        public static IFileDocumentProxy Create(Guid id, byte[] content, string fileName) => new MemoryDocumentProxy(id, content, fileName);
    }
}
