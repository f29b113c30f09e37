/*
 * Builds, inside a dynamic module, a static dispatcher type that maps integer gfv values to
 * delegates over the Start methods of per-id startup types. Emit defines the type and a private
 * static dictionary field. It then emits a static constructor that fills the dictionary, a Start
 * method that looks up the gfv and invokes the matching delegate, and a HasRules method that
 * reports whether the gfv has an entry. The field is written only by the static constructor, which
 * the runtime runs before Start or HasRules read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Common.Mimicry;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
	internal class MegaStartupTypeEmitter : IMegaStartupTypeEmitter
	{
		public Type Emit(ModuleBuilder module, Dictionary<string, (Type startupType, List<int> gfvs)> idToStartupTypeAndGfvs)
		{
			var megaStartupType = module.DefineType("MegaStartup",
				TypeAttributes.AnsiClass);
			var dictField = megaStartupType.DefineField("gfvToStartupFunc",
				dictType, FieldAttributes.Private | FieldAttributes.Static);

			EmitCctor(idToStartupTypeAndGfvs, megaStartupType, dictField);
			EmitStartMethod(megaStartupType, dictField);
			EmitHasRulesMethod(megaStartupType, dictField);

			return megaStartupType.CreateTypeInfo();
		}

		private static void EmitCctor(Dictionary<string, (Type startupType, List<int> gfvs)> idToStartupTypeAndGfvs,
			TypeBuilder megaStartupType,
			FieldBuilder dictField)
		{
			var cctor = megaStartupType.DefineConstructor(MethodAttributes.Static | MethodAttributes.Family | MethodAttributes.FamANDAssem, CallingConventions.Standard, new Type[0]);

			using (var il = new GroboIL(cctor))
			{
				il.Newobj(dictType.GetConstructor(new Type[0]));

				var dict = il.DeclareLocal(dictType);
				il.Stloc(dict);

				// Flattens the input so each gfv points at its startup type; ToDictionary throws
				// if the same gfv appears under two ids or twice in one list.
				var gfvToStartupType = (from x in idToStartupTypeAndGfvs
										from gfv in x.Value.gfvs
										select new { gfv, x.Value.startupType }).ToDictionary(x => x.gfv, x => x.startupType);

				// A startup type shared by several gfvs gets one delegate built up front and kept
				// in a local, so its entries reuse a single instance. For example, gfvs 3 and 7
				// both mapping to type A yield one local, while a type with only one gfv gets its
				// delegate built inline in the loop below.
				var startupTypeToFuncLocal = (from x in gfvToStartupType
											  group x.Value by x.Value into g
											  where g.Count() > 1
											  select g.Key).ToDictionary(x => x, x =>
											  {
												  EmitFuncConstruction(il, x, funcType);

												  var funcLocal = il.DeclareLocal(funcType);
												  il.Stloc(funcLocal);
												  return funcLocal;
											  });

				foreach (var kvp in gfvToStartupType)
				{
					var gfv = kvp.Key;
					var startupType = kvp.Value;

					// Add expects the dictionary, then the key, then the value on the stack, so
					// the delegate is pushed last.
					il.Ldloc(dict);
					il.Ldc_I4(gfv);

					if (startupTypeToFuncLocal.ContainsKey(startupType))
						il.Ldloc(startupTypeToFuncLocal[startupType]);
					else
						EmitFuncConstruction(il, startupType, funcType);

					il.Call(dictType.GetMethod("Add"));
				}

				// The dictionary is stored into the static field only after every entry has been
				// added.
				il.Ldloc(dict);
				il.Stfld(dictField);

				il.Ret();
			}
		}

		private static void EmitHasRulesMethod(TypeBuilder megaStartupType,
			FieldBuilder dictField)
		{
			var mb = megaStartupType.DefineMethod("HasRules",
				MethodAttributes.Static | MethodAttributes.FamANDAssem | MethodAttributes.Family,
				typeof(bool),
				new Type[] { typeof(int) });

			using (var il = new GroboIL(mb))
			{
				il.Ldfld(dictField);
				il.Ldarg(0);
				il.Call(dictType.GetMethod("ContainsKey"));
				il.Ret();
			}
		}

		private static void EmitFuncConstruction(GroboIL il,
			Type startupType,
			Type nextFuncType)
		{
			// A null target plus the function pointer of the static Start method is how a delegate
			// over a static method is created, using the delegate's (object, IntPtr) constructor.
			il.Ldnull();
			il.Ldftn(startupType.GetMethod("Start"));
			il.Newobj(nextFuncType.GetConstructor(new[] { typeof(object), typeof(IntPtr) }));
		}

		private static void EmitStartMethod(TypeBuilder megaStartupType,
			FieldBuilder dictField)
		{
			var mb = megaStartupType.DefineMethod("Start",
				MethodAttributes.Static | MethodAttributes.FamANDAssem | MethodAttributes.Family,
				typeof(ITreeNode),
				new Type[]
						{
							typeof(int),
							typeof(IPluginInstanceProvider),
							typeof(GlobalContainer),
							typeof(string)
						});
			mb.DefineParameter(1, ParameterAttributes.None, "gfv");
			mb.DefineParameter(2, ParameterAttributes.None, "pluginInstanceProvider");
			mb.DefineParameter(3, ParameterAttributes.None, "globalContainer");
			mb.DefineParameter(4, ParameterAttributes.None, "scenario");

			using (var il = new GroboIL(mb))
			{
				// For a known gfv, fetches the delegate with the dictionary indexer and invokes it
				// with the remaining three arguments, returning its tree node; an unknown gfv
				// falls through to return null.
				il.EmitIfThen(_il =>
				{
					_il.Ldfld(dictField);
					_il.Ldarg(0);
					_il.Call(dictType.GetMethod("ContainsKey"));
				},
					_il =>
					{
						_il.Ldfld(dictField);
						_il.Ldarg(0);
						_il.Call(HackHelpers.GetMethodDefinition<Dictionary<int, FlashFunc<IPluginInstanceProvider, GlobalContainer, string, ITreeNode>>>(x => x[0]));
						_il.Ldarg(1);
						_il.Ldarg(2);
						_il.Ldarg(3);
						_il.Call(funcType.GetMethod("Invoke"));
						_il.Ret();
					});

				il.Ldnull();
				il.Ret();
			}
		}

		/// <summary>
		/// Delegate type used for the dictionary values; its parameters match the three arguments
		/// Start forwards to Invoke.
		/// </summary>
		private static readonly Type funcType =
			typeof(FlashFunc<IPluginInstanceProvider, GlobalContainer, string, ITreeNode>);

		private static readonly Type dictType =
			typeof(Dictionary<,>).MakeGenericType(typeof(int),
				funcType);
	}
}
