// TelnoVik.LIT.Core: the program's file and directory values (a path with the operations its callers use).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TelnoVik.LIT.Core
{
    public interface IFile
    {
        string FullPath { get; }
        string Name { get; }
        string NameWithoutExtension { get; }
        string Extension { get; }
        bool Exists { get; }
        long Length { get; }
        Directory Directory { get; }
        byte[] Content { get; }
        void Delete();
    }

    /// <summary>A file by its full path; equal when the paths are equal (case-insensitive, as on Windows).</summary>
    public class File : IFile, IEquatable<File>
    {
        /// <summary>
        /// A relative path is resolved against the current directory once, here, and the file need
        /// not exist. Null or empty throws ArgumentException; other malformed paths throw from
        /// Path.GetFullPath.
        /// </summary>
        public File(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("Empty file path", nameof(path));
            FullPath = Path.GetFullPath(path);
        }

        public string FullPath { get; }
        public string Name => Path.GetFileName(FullPath);
        public string NameWithoutExtension => Path.GetFileNameWithoutExtension(FullPath);
        /// <summary>Extension without the leading dot.</summary>
        public string Extension => Path.GetExtension(FullPath).TrimStart('.');
        public bool Exists => System.IO.File.Exists(FullPath);
        /// <summary>
        /// Throws FileNotFoundException when the file is missing, so check Exists first.
        /// </summary>
        public long Length => new FileInfo(FullPath).Length;
        public Directory Directory => new Directory(Path.GetDirectoryName(FullPath));
        /// <summary>
        /// Reads the whole file again on every access; nothing is cached.
        /// </summary>
        public byte[] Content => System.IO.File.ReadAllBytes(FullPath);
        public void Delete() => System.IO.File.Delete(FullPath);
        public void WriteAllBytes(byte[] bytes) => System.IO.File.WriteAllBytes(FullPath, bytes);


        /// <summary>
        /// GetHashCode uses the same case-insensitive comparer, so files that are equal hash alike
        /// and a File can serve as a dictionary key.
        /// </summary>
        public bool Equals(File other) => other != null && string.Equals(FullPath, other.FullPath, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => Equals(obj as File);
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(FullPath);
        public override string ToString() => FullPath;
        /// <summary>
        /// A null File converts to a null string rather than throwing.
        /// </summary>
        public static implicit operator string(File file) => file?.FullPath;
    }

    /// <summary>A directory by its full path.</summary>
    public class Directory : IEquatable<Directory>
    {
        public Directory(string path)
        {
            // The same rules as File: null or empty throws, and the path becomes absolute once,
            // here.
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("Empty directory path", nameof(path));
            FullPath = Path.GetFullPath(path);
        }

        public string FullPath { get; }
        /// <summary>
        /// The trailing separator is trimmed first, so a path ending in a separator still gives the
        /// last directory's name rather than an empty one.
        /// </summary>
        public string Name => Path.GetFileName(FullPath.TrimEnd(Path.DirectorySeparatorChar));
        public bool Exists => System.IO.Directory.Exists(FullPath);
        /// <summary>
        /// Null at a root, which has no parent.
        /// </summary>
        public Directory Parent => System.IO.Directory.GetParent(FullPath) is DirectoryInfo p ? new Directory(p.FullName) : null;
        public File GetFile(string name) => new File(Path.Combine(FullPath, name));
        public Directory GetDirectory(string name) => new Directory(Path.Combine(FullPath, name));
        public void Create() => System.IO.Directory.CreateDirectory(FullPath);

        /// <summary>
        /// A missing directory gives an empty array instead of the exception Directory.GetFiles
        /// would throw. The pattern takes the usual * and ? wildcards.
        /// </summary>
        public File[] GetFiles(string pattern = "*", bool recursive = false)
        {
            if (!Exists) return new File[0];
            return System.IO.Directory.GetFiles(FullPath, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Select(f => new File(f)).ToArray();
        }

        public bool Equals(Directory other) => other != null && string.Equals(FullPath, other.FullPath, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => Equals(obj as Directory);
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(FullPath);
        public override string ToString() => FullPath;
    }
}
