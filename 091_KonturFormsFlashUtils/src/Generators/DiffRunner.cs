/*
 * Opens two files or two strings side by side in an external diff tool and waits until the tool is
 * closed. Create resolves the tool to a full path once, either from a given name or from a search
 * of the current directory and PATH, and throws if nothing is found. RunForText writes both
 * strings to temporary files and hands them to RunForFiles, which builds the command line from the
 * resolved path and the stored encoding.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Kontur.Forms.Flash.Utils.Generators
{
    public class DiffRunner
    {
        /// <summary>
        /// Resolved once per process, trying kdiff3, kdiff, diff3 and diff in that order; null if
        /// none is found.
        /// </summary>
        public static readonly string StandardDiffPath = GetFullPath("kdiff3") ?? GetFullPath("kdiff") ?? GetFullPath("diff3") ?? GetFullPath("diff");

        private readonly string path;
        private readonly string encoding;

        private DiffRunner(string path, string encoding)
        {
            this.path = path;
            this.encoding = encoding;
        }

        public static DiffRunner Create()
        {
            if (string.IsNullOrEmpty(StandardDiffPath))
                ThrowHelper.ThrowNoDiff();
            return Create(StandardDiffPath);
        }
        
        /// <summary>
        /// The encoding is passed to the tool (but not to plain diff or diff3) as EncodingForA and
        /// EncodingForB, so it must be a name the tool accepts.
        /// </summary>
        public static DiffRunner Create(string diffPath, string encoding = "System")
        {
            var fullPath = GetFullPath(diffPath);
            if (fullPath == null)
                ThrowHelper.ThrowDiffCantBeFound(diffPath);

            return new DiffRunner(fullPath, encoding);
        }

        public void RunForText(string a, string b, string aFileNamePrefix = "", string bFileNamePrefix = "")
        {
            // The temporary files are deleted on dispose only after RunForFiles returns, and it
            // waits for the tool to exit, so the tool never sees them vanish.
            using (var aTempFile = new TempFile())
            using (var bTempFile = new TempFile())
            {
                File.WriteAllText(aTempFile, a);
                File.WriteAllText(bTempFile, b);

                RunForFiles(aTempFile, bTempFile);
            }
        }

        public void RunForFiles(string aFilePath, string bFilePath)
        {
            using (var process = new Process())
            {
                process.StartInfo.FileName = path;
                var toolName = Path.GetFileNameWithoutExtension(path);
                // Plain diff or diff3 get only the two quoted paths; any other tool also gets the
                // encoding options, e.g. a b --cs EncodingForA=System --cs EncodingForB=System.
                var isPlainDiff = string.Equals(toolName, "diff", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(toolName, "diff3", StringComparison.OrdinalIgnoreCase);
                process.StartInfo.Arguments = Quote(aFilePath) + " " + Quote(bFilePath)
                    + (isPlainDiff ? string.Empty : " --cs EncodingForA=" + encoding + " --cs EncodingForB=" + encoding);
                process.Start();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Wraps the argument in double quotes and escapes inner quotes, so paths with spaces stay
        /// one argument; null becomes "".
        /// </summary>
        private static string Quote(string argument)
            => "\"" + (argument ?? string.Empty).Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// An existing relative or absolute path wins; otherwise each PATH entry is tried as given
        /// and then with ".exe" added, and the first hit is returned.
        /// </summary>
        private static string? GetFullPath(string filename)
        {
            if (File.Exists(filename))
                return Path.GetFullPath(filename);

            // Throws when the PATH variable is not set at all, rather than returning null.
            var path = Environment.GetEnvironmentVariable("PATH") ?? throw new Exception("PATH evironment variable is empty");
            foreach (var dir in path.Split(Path.PathSeparator))
            {
                var fullPath = Path.Combine(dir, filename);
                if (File.Exists(fullPath))
                    return fullPath;

                if (File.Exists(fullPath + ".exe"))
                    return fullPath + ".exe";
            }

            return null;
        }
    }
}
