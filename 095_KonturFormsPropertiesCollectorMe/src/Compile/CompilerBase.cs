/*
 * Creates a fresh dynamic assembly and module for each compile, named after a cleaned-up id.
 */
using System.Reflection;
using System.Reflection.Emit;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile
{
    internal abstract class CompilerBase
    {
        protected ModuleBuilder PrepareAssembly(string id)
        {
            // Every ".xml" occurrence is removed, not only a suffix, so "forms/a|b.xml" becomes
            // "forms_a_b".
            id = id.Replace(".xml", "").Replace("/", "_").Replace("|", "_");
            // RunAndCollect lets the assembly be unloaded once nothing references it.
            var asmBuilder = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(id), AssemblyBuilderAccess.RunAndCollect);
            var module = asmBuilder.DefineDynamicModule(id);
            return module;
        }        
    }
}
