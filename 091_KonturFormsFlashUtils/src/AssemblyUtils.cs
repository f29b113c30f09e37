/*
 * Save writes an assembly to a file at the given path, using Lokad.ILPack's AssemblyGenerator to
 * produce its image.
 */
using System.Reflection;
using Lokad.ILPack;

namespace Kontur.Forms.Flash.Utils
{
    public static class AssemblyUtils
    {
        public static void Save(Assembly assembly, string path)
            => new AssemblyGenerator().GenerateAssembly(assembly, path);
    }
}
