// Stands in for AlphaFS (Alphaleonis.Win32.Filesystem): the served package calls kernel32 and, under Mono on Linux,
// answers false for every path. The Reports sender asks it only whether a file or a folder exists; these answer
// through System.IO.
namespace Alphaleonis.Win32.Filesystem
{
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(path);
    }
}
