/*
 * Emits a node type with StatelessTreeNodeTypeEmitter into a run-only dynamic assembly for a leaf
 * whose inner text has two target paths, first and second. The test then calls the emitted
 * SetInnerText on a TextContext. TextContext joins its two fields in Execute once, so its result
 * shows whether both fields were set before Execute ran.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Xunit;

namespace Tests.KonturFormsPropertiesCollectorMe
{
    /// <summary>
    /// The node types the compiler emits fill the context and call its Execute, which raises the
    /// properties once.
    /// </summary>
    public class StatelessTreeNodeEmitTests
    {
        public class TextContext : ContextBase
        {
            public string first;
            public string second;
            public string executedWith;

            public TextContext() : base(null)
            {
            }

            /// <summary>
            /// The IsPropertiesCalculated guard makes only the first call take effect; later calls
            /// leave executedWith as it was.
            /// </summary>
            public void Execute()
            {
                if (IsPropertiesCalculated)
                    return;
                executedWith = first + "|" + second;
                IsPropertiesCalculated = true;
            }
        }

        [Fact]
        public void LeafTextReadIntoTwoFields_ExecutesAfterBothAreSet()
        {
            var module = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("LeafText"), AssemblyBuilderAccess.Run).DefineDynamicModule("LeafText");
            var leaf = new CompileTreeNode("", true);
            leaf.InnerTextPaths.Add("first");
            leaf.InnerTextPaths.Add("second");
            var type = new StatelessTreeNodeTypeEmitter().Emit(module, new ContextTypeInfo(typeof(TextContext), new List<ContextMethodInfo>()), typeof(object), leaf, false, "_");
            // The emitted type's first constructor is invoked with a single null argument.
            var node = (StatelessTreeNode<TextContext>)type.GetConstructors()[0].Invoke(new object[] {null});
            var context = new TextContext();

            node.SetInnerText(context, "2024");

            // 2024|2024 shows both fields were filled before Execute; had it run after only first
            // was set, the guard would have kept 2024|.
            Assert.Equal("2024|2024", context.executedWith);
        }
    }
}
