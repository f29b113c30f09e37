/*
 * Gives a path in the temp folder that is deleted on dispose, and converts implicitly to string so
 * it can be passed straight to file APIs.
 */
using System;
using System.IO;

namespace Kontur.Forms.Flash.Utils.Generators
{
    public class TempFile : IDisposable
    {
        public TempFile()
        {   
            // GetTempFileName also creates an empty file with a unique name.
            Path = System.IO.Path.GetTempFileName();
        }
        
        public TempFile(string filename)
        {
            // Any file already at this name is deleted, so the caller starts without one.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filename);
#pragma warning disable AS0017
            if (File.Exists(Path))
                File.Delete(Path);
#pragma warning restore AS0017
        }
       
        public void Dispose()
        {
#pragma warning disable AS0017
            File.Delete(Path);
#pragma warning restore AS0017
        }

        public string Path { get; }

        public override string ToString()
            => Path;

        public static implicit operator string(TempFile tempFile)
            => tempFile.Path;
    }
}
