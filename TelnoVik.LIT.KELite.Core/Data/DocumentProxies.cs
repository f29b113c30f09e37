using System;
using System.IO;
using TelnoVik.LIT.KELite.Tools.Data;
using CoreFile = TelnoVik.LIT.Core.File;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A file given to the program to become a document: its name, where it is, its size and content.</summary>
    public interface IFileDocumentProxy : IDocumentProxy
    {
        string FileName { get; }
        string LocalFileFullPath { get; }
        long Size { get; }
    }

    public class FileDocumentProxy : IFileDocumentProxy
    {
        public FileDocumentProxy(string localFileFullPath)
        {
            if (string.IsNullOrEmpty(localFileFullPath)) throw new ArgumentNullException(nameof(localFileFullPath));
            LocalFileFullPath = Path.GetFullPath(localFileFullPath);
        }

        public string LocalFileFullPath { get; }
        public string FileName => Path.GetFileName(LocalFileFullPath);
        public long Size => new FileInfo(LocalFileFullPath).Length;
        public IDataWithSize Data => new FileData(LocalFileFullPath);

        public override string ToString() => LocalFileFullPath;
    }

    public static class DocumentProxyFactory
    {
        public static IFileDocumentProxy Create(CoreFile file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            return new FileDocumentProxy(file.FullPath);
        }
    }
}
