/*
 * Emits a public Startup type under the given namespace prefix whose static Start method builds a
 * tree node for a scenario string. The scenario argument is checked against each compiled result's
 * scenario, and a match constructs that result's context and root. Otherwise it falls back to the
 * result whose scenario is "default"; exactly one such result must exist, or Single throws while
 * emitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GrEmit;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
	internal class StartupTypeEmitter : IStartupTypeEmitter
	{
		public Type Emit(ModuleBuilder module, List<InternalCompilationResult> compilationResults, string namespacePrefix)
		{
			var startupType = module.DefineType($"{namespacePrefix}.Startup",
				TypeAttributes.Public);
			var mb = startupType.DefineMethod("Start",
				MethodAttributes.Static | MethodAttributes.Family | MethodAttributes.FamANDAssem,
				typeof(ITreeNode),
				new[] { typeof(IPluginInstanceProvider), typeof(GlobalContainer), typeof(string) });
			using (var il = new GroboIL(mb))
			{
				// The scenario argument is pushed before EmitIfs, which receives the scenario list
				// and a callback given an index into it.
				il.Ldarg(2);

				var scenarios = compilationResults.Select(result => result.Scenario).ToArray();
				ControlsTreeCompilationEmitHelper.EmitIfs(il,
					scenarios,
					(_il, idx, _) =>
					{
						// The context type is the single generic argument of the root type's base
						// class.
						var contextType = compilationResults[idx].RootType.BaseType.GetGenericArguments().Single();
						EmitTreeNodeConstruction(_il, contextType, compilationResults[idx].RootType);

						_il.Ret();
					});
				var defautResult = compilationResults.Single(result =>
					result.Scenario == "default").RootType;

				var context = defautResult.BaseType.GetGenericArguments().Single();
				EmitTreeNodeConstruction(il,
					context,
					defautResult);
				il.Ret();
			}

			return startupType.CreateTypeInfo();
		}

		/// <summary>
		/// Leaves a new TreeNode of the context type on the stack. The context is built from the
		/// provider and container arguments, and the root is built with a null StatelessTreeNode
		/// argument. They are pushed in that order because the TreeNode constructor takes the
		/// context first, then the root.
		/// </summary>
		private void EmitTreeNodeConstruction(GroboIL il, Type contextType, Type rootType)
		{
			il.Ldarg(0);
			il.Ldarg(1);
			il.Newobj(contextType.GetConstructor(new[] { typeof(IPluginInstanceProvider), typeof(GlobalContainer) }));
			il.Ldnull();
			il.Newobj(rootType.GetConstructor(new[] { typeof(StatelessTreeNode<>).MakeGenericType(contextType) }));
			il.Newobj(typeof(TreeNode<>).MakeGenericType(contextType).GetConstructor(new[]
			{
				contextType,
				rootType
			}));
		}
	}
}
