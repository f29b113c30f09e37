/*
 * Builds, at runtime, one class per compiled tree node that derives from StatelessTreeNode over
 * the given context type, with its hooks overridden by IL emitted through GroboIL. Emit defines
 * one field per child first. It then builds a constructor that creates every child with this node
 * as its parent, and a child lookup by name. The remaining hooks copy attribute values and inner
 * text into context fields, mark the node visited and decide when the context's Execute runs.
 * Optional hooks are emitted only when the node's data calls for them; otherwise the base class
 * behaviour stays.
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
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    internal class StatelessTreeNodeTypeEmitter : IStatelessTreeNodeTypeEmitter
    {
        /// <summary>
        /// Child node types must be emitted before their parent, because each child field is typed
        /// with the child's StatelessNodeType and the constructor looks up that type's constructor
        /// taking the parent node. The type name is the prefix plus Root for the root, or the full
        /// name with dots replaced by underscores, so node a.b under prefix P becomes P.a_b.
        /// </summary>
        public Type Emit(ModuleBuilder module, ContextTypeInfo contextTypeInfo, Type visitedTreeNodeType, CompileTreeNode compileTreeNode, bool forcedExecute, string namespacePrefix)
        {
            var contextType = contextTypeInfo.Type;

            var typeName = namespacePrefix + "." + (compileTreeNode.IsRoot ? "Root" : compileTreeNode.FullName.Replace(".", "_"));
            var parentType = typeof(StatelessTreeNode<>).MakeGenericType(contextType);
            var typeBuilder = module.DefineType(typeName, TypeAttributes.Public, parentType);

            // Fields are defined first because both the constructor and GetChild read this
            // name-to-field map.
            var childFieldInfos = BuildChildFields(compileTreeNode, typeBuilder);

            BuildCtor(typeBuilder, parentType, childFieldInfos.Values.ToArray(), contextType);
            BuildGetChild(typeBuilder, childFieldInfos, parentType, contextType, forcedExecute);
            BuildIncStartCount(compileTreeNode, contextTypeInfo, typeBuilder, parentType);
            BuildFillExists(compileTreeNode, contextType, parentType, typeBuilder);
            BuildSetAttributes(compileTreeNode, typeBuilder, parentType, contextType, visitedTreeNodeType);
            BuildCheckAllChildrenVisited(typeBuilder, contextType, compileTreeNode, visitedTreeNodeType);
            BuildCalculateProperties(contextType, typeBuilder, parentType, compileTreeNode.ExecutionMarker);
            BuildCalculateMultipleElements(compileTreeNode, contextTypeInfo, typeBuilder, parentType);
            BuildSetInnerText(compileTreeNode, typeBuilder, parentType, contextType);
            BuildForceCalculateProperties(compileTreeNode, contextTypeInfo, typeBuilder, parentType);
            // CreateTypeInfo finishes the type, so no member can be added after this call.
            return typeBuilder.CreateTypeInfo();
        }

        /// <summary>
        /// The override is emitted only when one context method info has this node's full name as
        /// prefix and carries a count-start method; SingleOrDefault throws if two infos share the
        /// prefix. In every other case the base implementation is kept.
        /// </summary>
        private void BuildIncStartCount(CompileTreeNode node, ContextTypeInfo contextTypeInfo, TypeBuilder typeBuilder, Type parent)
        {
            var methodInfo = contextTypeInfo.ContextMethodInfos.SingleOrDefault(x => x.Prefix == node.FullName);
            if (methodInfo == null)
                return;
            var countIncStartMethod = methodInfo.CountIncStartMethod;
            if (countIncStartMethod == null)
                return;

            var contextType = contextTypeInfo.Type;
            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                $"IncStartCount",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            // Parameter 1 is the context, because argument 0 of an instance method is the node
            // itself.
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            using (var _il = new GroboIL(methodBuilder))
            {
                // Only the context is pushed, so the count-start method must take just the
                // context, either as its parameter or as its receiver.
                _il.Ldarg(1);
                _il.Call(countIncStartMethod);

                _il.Ret();
            }
            // The base method is looked up as non-public, so these binding flags must match the
            // base declaration; otherwise GetMethod returns null and DefineMethodOverride throws.
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        /// <summary>
        /// Skipped when the node has no exists path or the context type has no public field of that
        /// name, since GetField with a name alone finds only public members.
        /// </summary>
        private void BuildFillExists(CompileTreeNode compileTreeNode, Type contextType, Type parent, TypeBuilder typeBuilder)
        {
            if (compileTreeNode.ExistsPath == null)
                return;
            var field = contextType.GetField(compileTreeNode.ExistsPath);
            if (field == null)
                return;

            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                $"FillExists",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            using (var _il = new GroboIL(methodBuilder))
            {
                _il.Ldarg(1);
                // The literal string "exists" is stored into the context field, so that field must
                // accept a string.
                _il.Ldstr("exists");
                _il.Stfld(field);

                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        /// <summary>
        /// Only multiple nodes that have a matching method info get this override.
        /// </summary>
        private void BuildCalculateMultipleElements(CompileTreeNode node, ContextTypeInfo contextTypeInfo, TypeBuilder typeBuilder, Type parent)
        {
            if (!node.IsMultiple)
                return;

            var methodInfo = contextTypeInfo.ContextMethodInfos.SingleOrDefault(x => x.Prefix == node.FullName);
            if (methodInfo == null)
                return;

            var contextType = contextTypeInfo.Type;
            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                $"CalculateMultipleElements",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            using (var _il = new GroboIL(methodBuilder))
            {
                // The calls run in a fixed order on the same context: count and aggregate, then
                // the cooldown end when the info has one, then clear.
                _il.Ldarg(1);
                _il.Call(methodInfo.CountAndAggregateMethod);
                if (methodInfo.EndCooldownMethod != null)
                {
                    _il.Ldarg(1);
                    _il.Call(methodInfo.EndCooldownMethod);
                }
                _il.Ldarg(1);
                _il.Call(methodInfo.ClearMethod);

                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        /// <summary>
        /// The emitted method returns true when every child's flag on context.visitedTreeNode is
        /// set. It also returns true for a node without children, since the loop then emits no
        /// checks.
        /// </summary>
        private void BuildCheckAllChildrenVisited(TypeBuilder typeBuilder, Type contextType, CompileTreeNode compileTreeNode, Type visitedTreeNodeType)
        {
            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                $"CheckAllChildrenVisited",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(bool),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            var parent = typeof(StatelessTreeNode<>).MakeGenericType(contextType);
            using (var _il = new GroboIL(methodBuilder))
            {
                var label = _il.DefineLabel("returnFalse");
                // The loop runs while emitting, so the IL holds one unrolled check per child, and
                // any zero flag jumps to the shared returnFalse label.
                foreach (var node in compileTreeNode.Children)
                {

                    // The flag field is named by the child's full name, the same name
                    // SetAttributes writes when it marks a node visited.
                    var fieldInfo = visitedTreeNodeType.GetField(node.Value.FullName);
                    _il.Ldarg(1);
                    _il.Ldfld(contextType.GetField("visitedTreeNode"));
                    _il.Ldfld(fieldInfo);
                    _il.Brfalse(label);
                }

                _il.Ldc_I4(1);
                _il.Ret();

                _il.MarkLabel(label);
                _il.Ldc_I4(0);
                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        private void BuildCalculateProperties(Type contextType, TypeBuilder typeBuilder, Type parent, bool executionMarker)
        {
            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                "CalculateProperties",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            using (var _il = new GroboIL(methodBuilder))
            {
                // With the execution marker the node calls Execute unconditionally; otherwise
                // Execute runs only when CheckChildrenOfAncestorsVisited returns true for this
                // node and the context.
                if (executionMarker)
                {
                    _il.Ldarg(1);
                    // GetMethod by name alone throws AmbiguousMatchException when the context type
                    // has overloads named Execute, so it needs exactly one public Execute.
                    _il.Call(contextType.GetMethod("Execute"));
                }
                else
                {
                    CompilerHelper.EmitIfThen(_il, il =>
                    {
                        il.Ldarg(0);
                        il.Ldarg(1);
                        il.Call(typeof(StatelessTreeNode<>).MakeGenericType(contextType).GetMethod("CheckChildrenOfAncestorsVisited", BindingFlags.Instance | BindingFlags.NonPublic));
                    }, il =>
                    {
                        il.Ldarg(1);
                        il.Call(contextType.GetMethod("Execute"));
                    });
                }
                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        private void BuildSetAttributes(CompileTreeNode node, TypeBuilder typeBuilder, Type parent, Type contextType, Type visitedTreeNodeType)
        {
            var argumentTypes = new[] { contextType, typeof(List<IAttribute>) };
            var methodBuilder = typeBuilder.DefineMethod(
                "SetAttributes",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            methodBuilder.DefineParameter(2, ParameterAttributes.In, "attributes");

            using (var _il = new GroboIL(methodBuilder))
            {
                // The list is walked from the last index down to zero, with the remaining count
                // kept in a local; an empty list jumps straight to the end.
                var iCount = _il.DeclareLocal(typeof(int), "count");
                _il.Ldarg(2);
                _il.Call(typeof(List<IAttribute>).GetProperty("Count").GetMethod);
                _il.Stloc(iCount);

                var startIterate = _il.DefineLabel("startIterate");
                var endIterate = _il.DefineLabel("endIterate");
                _il.MarkLabel(startIterate);
                _il.Ldloc(iCount);
                _il.Brfalse(endIterate);

                _il.Ldarg(2);
                _il.Ldloc(iCount);
                _il.Ldc_I4(1);
                _il.Sub();
                // Loads attributes[count - 1] through the list indexer. A copy is kept in the attr
                // local while its name stays on the stack for EmitIfs to compare against the known
                // attribute names.
                _il.Call(HackHelpers.GetMethodDefinition<List<IAttribute>>(x => x[0]));
                _il.Dup();
                var local = _il.DeclareLocal(typeof(IAttribute), "attr");
                _il.Stloc(local);
                _il.Call(typeof(IAttribute).GetProperty("Name").GetMethod);

                // AttributePaths pairs a context field path with an attribute name, and grouping
                // by name lets one attribute fill several fields: (f1, id), (f2, id), (f3, x) give
                // id mapped to [f1, f2] and x mapped to [f3].
                var attrNameToFieldNames = node.AttributePaths
                                               .GroupBy(x => x.Item2)
                                               .ToDictionary(x => x.Key, x => x.Select(y => y.Item1).ToList());
                ControlsTreeCompilationEmitHelper.EmitIfs(
                    _il,
                    attrNameToFieldNames.Keys.ToArray(),
                    (il, index, value) =>
                    {
                        foreach (var path in attrNameToFieldNames[value])
                        {
                            var field = contextType.GetField(path);
                            // Each field is written only while it still tests as null, so among
                            // duplicate names the attribute nearer the end of the list wins. For
                            // [id=1, id=2], index 1 is read first and stores 2, and index 0 then
                            // finds the field already filled.
                            CompilerHelper.EmitIfThen(il,
                            i =>
                            {
                                i.Ldarg(1);
                                i.Ldfld(field);
                                CompilerHelper.IsNull(i, field.FieldType);
                            },
                            i =>
                            {
                                i.Ldarg(1);
                                i.Ldloc(local);
                                i.Call(typeof(IAttribute).GetProperty("Value")?.GetMethod);
                                i.Stfld(field);
                            });
                        }
                    });

                // The count is decremented before jumping back to the zero test, so the loop ends
                // after index 0.
                _il.Ldloc(iCount);
                _il.Ldc_I4(1);
                _il.Sub();
                _il.Stloc(iCount);

                _il.Br(startIterate);

                _il.MarkLabel(endIterate);

                // Root and multiple nodes are not flagged here. Every other node sets its flag
                // before the execution check below, so that check runs with this node already
                // marked.
                if (!node.IsRoot && !node.IsMultiple)
                {
                    _il.Ldarg(1);
                    _il.Ldfld(contextType.GetField("visitedTreeNode"));
                    _il.Ldc_I4(1);
                    _il.Stfld(visitedTreeNodeType.GetField(node.FullName));
                }

                // A leaf without inner text paths runs the execution check here, while a leaf with
                // inner text leaves it to SetInnerText; nodes with children emit no check in this
                // method.
                if (!node.Children.Any() && node.InnerTextPaths.Count == 0)
                    EmitExecutionCall(contextType, _il);

                _il.Ret();
            }
            // Unlike most hooks in this emitter, SetAttributes is found as a public base method.
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.Instance | BindingFlags.Public));
        }

        /// <summary>
        /// Emits the guarded call that SetAttributes and SetInnerText share: Execute runs only if
        /// CheckChildrenOfAncestorsVisited returns true for this node and the context.
        /// </summary>
        private static void EmitExecutionCall(Type contextType, GroboIL il)
        {
            CompilerHelper.EmitIfThen(il,
                i =>
                {
                    i.Ldarg(0);
                    i.Ldarg(1);
                    i.Call(typeof(StatelessTreeNode<>).MakeGenericType(contextType).GetMethod("CheckChildrenOfAncestorsVisited", BindingFlags.Instance | BindingFlags.NonPublic));
                },
                i =>
                {
                    i.Ldarg(1);
                    i.Call(contextType.GetMethod("Execute"));
                });
        }

        /// <summary>
        /// The override exists only when the node has inner text paths. The same text is copied
        /// into each listed field that is still null, so values stored earlier are kept.
        /// </summary>
        private void BuildSetInnerText(CompileTreeNode node, TypeBuilder typeBuilder, Type parent, Type contextType)
        {
            if (node.InnerTextPaths.Count == 0)
                return;

            var argumentTypes = new[] { contextType, typeof(string) };
            var methodBuilder = typeBuilder.DefineMethod(
                "SetInnerText",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            methodBuilder.DefineParameter(2, ParameterAttributes.In, "value");
            using (var _il = new GroboIL(methodBuilder))
            {
                foreach (var path in node.InnerTextPaths)
                {
                    var field = contextType.GetField(path);

                    CompilerHelper.EmitIfThen(_il,
                        i =>
                        {
                            i.Ldarg(1);
                            i.Ldfld(field);
                            CompilerHelper.IsNull(i, field.FieldType);
                        },
                        i =>
                        {
                            i.Ldarg(1);
                            i.Ldarg(2);
                            i.Stfld(field);
                        });
                }

                // For a leaf, the execution check is emitted once, after every path is stored, so
                // Execute sees all the fields the text fills.
                if (!node.Children.Any())
                    EmitExecutionCall(contextType, _il);

                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.Instance | BindingFlags.Public));
        }

        private void BuildGetChild(TypeBuilder typeBuilder, Dictionary<string, FieldInfo> childFieldInfos, Type parent, Type contextType, bool forcedExecute)
        {
            var argumentTypes = new[] { contextType, typeof(string) };
            var methodBuilder = typeBuilder.DefineMethod(
                "GetChild",
                MethodAttributes.Public | MethodAttributes.Virtual,
                parent,
                argumentTypes);
            using (var _il = new GroboIL(methodBuilder))
            {
                // With forcedExecute, the method runs Execute and returns null before any name
                // lookup, so such a node hands out no children.
                if (forcedExecute)
                {
                    _il.Ldarg(1);
                    _il.Call(contextType.GetMethod("Execute"));
                    _il.Ldnull();
                    _il.Ret();
                }

                var pairs = childFieldInfos.Select(x => new { key = x.Key, value = x.Value }).ToArray();
                var childrenNames = pairs.Select(x => x.key).ToArray();
                var childFields = pairs.Select(x => x.value).ToArray();
                // The requested name is pushed for EmitIfs. The branch for the child at index idx
                // returns that child's field, and a name that matches no child falls through to
                // return null.
                _il.Ldarg(2);
                ControlsTreeCompilationEmitHelper.EmitIfs(_il, childrenNames,
                                     (il, idx, _) =>
                                     {
                                         il.Ldarg(0);
                                         il.Ldfld(childFields[idx]);
                                         il.Ret();
                                     });

                _il.Ldnull();
                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        private static void BuildCtor(TypeBuilder typeBuilder, Type parentType, FieldInfo[] childFieldInfos, Type contextType)
        {
            var argumentTypes = new[] { parentType };
            var constructorBuilder = typeBuilder.DefineConstructor(
                MethodAttributes.Public,
                CallingConventions.HasThis,
                argumentTypes);
            constructorBuilder.DefineParameter(1, ParameterAttributes.In, "parent");

            using (var _il = new GroboIL(constructorBuilder))
            {
                // The base constructor receives the parent node before any child is created.
                _il.Ldarg(0);
                _il.Ldarg(1);
                _il.Call(typeof(StatelessTreeNode<>).MakeGenericType(contextType).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { parentType }, new ParameterModifier[0]));

                foreach (var fieldInfo in childFieldInfos)
                {
                    // This node is pushed twice: newobj consumes one copy as the child's parent
                    // argument and stfld uses the other as its target, so each child gets this
                    // node as its parent.
                    _il.Ldarg(0);
                    _il.Dup();
                    var ctorInfo = fieldInfo.FieldType.GetConstructor(argumentTypes);
                    _il.Newobj(ctorInfo);
                    _il.Stfld(fieldInfo);
                }

                _il.Ret();
            }
        }

        /// <summary>
        /// Keys are the children's runtime names, which GetChild matches against requested names;
        /// each public field is named child_ plus that name, so a child keyed Row gets field
        /// child_Row.
        /// </summary>
        private Dictionary<string, FieldInfo> BuildChildFields(CompileTreeNode node, TypeBuilder typeBuilder) =>
            node.Children
                .Select(nameAndChild =>
                {
                    var childType = nameAndChild.Value.StatelessNodeType;
                    var childRuntimeName = nameAndChild.Key;
                    var fieldInfo = typeBuilder.DefineField("child_" + childRuntimeName, childType, FieldAttributes.Public);
                    return new { name = childRuntimeName, value = (FieldInfo)fieldInfo };
                })
                .ToDictionary(x => x.name, x => x.value);


        /// <summary>
        /// Emitted only for multiple nodes whose method info has a force method, and it passes
        /// nothing but the context to that method.
        /// </summary>
        private void BuildForceCalculateProperties(CompileTreeNode node, ContextTypeInfo contextTypeInfo, TypeBuilder typeBuilder, Type parent)
        {
            if (!node.IsMultiple)
                return;

            var methodInfo = contextTypeInfo.ContextMethodInfos.SingleOrDefault(x => x.Prefix == node.FullName);
            if (methodInfo == null)
                return;

            if (methodInfo.ForceCalculatePropertiesMethod == null)
                return;

            var contextType = contextTypeInfo.Type;
            var argumentTypes = new[] { contextType };
            var methodBuilder = typeBuilder.DefineMethod(
                $"ForceCalculateProperties",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(void),
                argumentTypes);
            methodBuilder.DefineParameter(1, ParameterAttributes.In, "context");
            using (var _il = new GroboIL(methodBuilder))
            {
                _il.Ldarg(1);
                _il.Call(methodInfo.ForceCalculatePropertiesMethod);
                _il.Ret();
            }
            typeBuilder.DefineMethodOverride(methodBuilder, parent.GetMethod(methodBuilder.Name, BindingFlags.Instance | BindingFlags.Public));
        }
    }
}
