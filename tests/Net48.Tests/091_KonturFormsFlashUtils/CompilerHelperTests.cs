using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using GrEmit;
using Kontur.Forms.Flash.Utils;
using Kontur.Forms.Flash.Utils.Emit;
using Xunit;

namespace Tests.KonturFormsFlashUtils
{
    public class CompilerHelperTests
    {
        [Fact]
        public void EmitLoop_GeneratesMethodThatCountsNonNullElements()
        {
            var method = new DynamicMethod("CountNonNull", typeof(int), new[] { typeof(string[]) }, typeof(CompilerHelperTests).Module);
            using (var il = new GroboIL(method))
            {
                var items = il.DeclareLocal(typeof(string[]), "items");
                il.Ldarg(0);
                il.Stloc(items);
                // count is never stored before the loop; it starts at 0 because a DynamicMethod
                // zero-initializes its locals by default.
                var count = il.DeclareLocal(typeof(int), "count");
                // The body runs once per element with that element and its index; count grows only
                // for non-null items.
                CompilerHelper.EmitLoop(il, items, (item, index) =>
                    CompilerHelper.EmitIfThen(il, () => CompilerHelper.IsNotNull(il, item), () => CompilerHelper.EmitIncrement(il, count)));
                il.Ldloc(count);
                il.Ret();
            }
            var countNonNull = (Func<string[], int>)method.CreateDelegate(typeof(Func<string[], int>));

            Assert.Equal(2, countNonNull(new[] { "a", null, "b", null }));
            // An empty array must run the body zero times.
            Assert.Equal(0, countNonNull(new string[0]));
        }

        [Fact]
        public void EmitMethodCall_WrapsOutParameterIntoResultObject_AndAssemblyIsSaved()
        {
            var directory = Path.Combine(Path.GetTempPath(), "flash-utils-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var name = new AssemblyName("FlashUtilsGenerated" + Guid.NewGuid().ToString("N"));
            // RunAndSave lets the same assembly run here and be written to disk later; a Run-only
            // assembly could not be saved.
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.RunAndSave, directory);
            var module = assembly.DefineDynamicModule(name.Name, name.Name + ".dll");
            var type = module.DefineType("Generated.Parser", TypeAttributes.Public | TypeAttributes.Class);
            var methodBuilder = type.DefineMethod("Parse", MethodAttributes.Public | MethodAttributes.Static, typeof(object), new[] { typeof(string) });
            Type resultType;
            using (var il = new GroboIL(methodBuilder))
            {
                // int.TryParse(text, out value) → { @self = <returned bool>, value = <out int> }
                resultType = CompilerHelper.EmitMethodCall<int>(il, module, "Generated.Results", "TryParse",
                    new[] { new ParameterDescription(typeof(string)), new ParameterDescription(typeof(int), true, "value") },
                    () => { il.Ldnull(); return typeof(int); },
                    il.Call,
                    (description, argument) => il.Ldarg(argument),
                    new[] { 0 });
                il.Ret();
            }
            var parse = type.CreateType().GetMethod("Parse");

            var parsed = parse.Invoke(null, new object[] { "42" });
            Assert.Equal(resultType, parsed.GetType());
            Assert.Equal(true, resultType.GetField("@self").GetValue(parsed));
            Assert.Equal(42, resultType.GetField("value").GetValue(parsed));
            // A failed parse still returns a result object, with @self false.
            Assert.Equal(false, resultType.GetField("@self").GetValue(parse.Invoke(null, new object[] { "x" })));

            // The saved subdirectory does not exist yet, so Save has to create it.
            var path = Path.Combine(directory, "saved", "Generated.dll");
            AssemblyUtils.Save(assembly, path);
            // Loading from bytes leaves the file unlocked, so the directory can be deleted at the
            // end.
            var saved = Assembly.Load(File.ReadAllBytes(path));
            Assert.Equal(name.Name, saved.GetName().Name);
            var savedParse = saved.GetType("Generated.Parser").GetMethod("Parse");
            Assert.NotSame(parse, savedParse);
            var savedResult = savedParse.Invoke(null, new object[] { "7" });
            Assert.Equal(7, savedResult.GetType().GetField("value").GetValue(savedResult));
            Directory.Delete(directory, true);
        }
    }
}
