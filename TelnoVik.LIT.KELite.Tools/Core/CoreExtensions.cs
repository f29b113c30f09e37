// TelnoVik.LIT.Core.Extensions and .Tools: extensions and helpers of the program's core values.
using System;

namespace TelnoVik.LIT.Core.Extensions
{
    public static class PathExtensions
    {
        /// <summary>The file at the path.</summary>
        public static File ToFile(this string path) => new File(path);

        /// <summary>The directory at the path.</summary>
        public static Directory ToDirectory(this string path) => new Directory(path);
    }
}

namespace TelnoVik.LIT.Core.Tools
{
    public static class PathTools
    {
        /// <summary>The name with every character a file name cannot hold replaced by '_'.</summary>
        public static string MakeValidFileName(string name)
        {
            foreach (var c in System.IO.Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name;
        }
    }
}
