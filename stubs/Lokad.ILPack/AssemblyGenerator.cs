// Stand-in for Lokad.ILPack (not served by any registry): writes an assembly built at run time
// with System.Reflection.Emit to a file. This replacement relies on the framework's own writer
// (AssemblyBuilder.Save), so the assembly must be defined with AssemblyBuilderAccess.Save or
// RunAndSave and its module with a file name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Lokad.ILPack
{
    public class AssemblyGenerator
    {
        public void GenerateAssembly(Assembly assembly, string path)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));
            if (!(assembly is AssemblyBuilder assemblyBuilder))
                throw new NotSupportedException($"Assembly '{assembly.FullName}' was not built with System.Reflection.Emit.");

            // The manifest goes into the first module that has a file of its own; Save writes every
            // persistable module beside it, in the directory the assembly was defined with.
            var module = assemblyBuilder.GetModules().OfType<ModuleBuilder>()
                                        .FirstOrDefault(m => Path.IsPathRooted(m.FullyQualifiedName));
            if (module == null)
                throw new NotSupportedException($"Assembly '{assembly.FullName}' has no module that can be saved; define it with AssemblyBuilderAccess.RunAndSave and a module file name.");

            var fileName = Path.GetFileName(module.FullyQualifiedName);
            assemblyBuilder.Save(fileName);

            var written = Path.GetFullPath(module.FullyQualifiedName);
            var target = Path.GetFullPath(path);
            if (!string.Equals(written, target, StringComparison.Ordinal))
            {
                var directory = Path.GetDirectoryName(target);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.Copy(written, target, true);
            }
        }
    }
}
