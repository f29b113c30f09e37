/*
 * Generates a static class PropertiesBundle.XmlPropertiesCollectorBundle and a data type
 * PropertiesBundle.Property with string fields Key, Value and Description. GetProperties starts a
 * tree node through megaStartupType's Start from the rules id, plugins and scenario, collects
 * properties from an XmlReader, and maps each IProperty to a Property through the private
 * ConvertToBundleProperty method. HasRules forwards its rules id to megaStartupType's HasRules.
 * The Property type is created first because the converter calls its constructor, and the bundle
 * type is finished only after all three methods are emitted.
 */
using GrEmit;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Mimicry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    internal class XmlPropertiesCollectorBundleEmitter : IXmlPropertiesCollectorBundleEmitter
    {
        private const string @namespace = "PropertiesBundle";

        public Type Emit(ModuleBuilder module, Type megaStartupType)
        {
            // Sealed together with Abstract is how a static class appears in metadata, so the type
            // cannot be instantiated or derived from.
            var xmlPropertiesCollectorBundle = module.DefineType($"{@namespace}.XmlPropertiesCollectorBundle", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Abstract);

            // This order fixes both the constructor parameters of Property and the order in which
            // ConvertToBundleProperty pushes getter values, so the two stay in step.
            var propertyFields = new[] { "Key", "Value", "Description" };
            var (xmlPropertyType, xmlPropertyCtor) = DefineDataClass(module, $"{@namespace}.Property", propertyFields);
            var convertToBundlePropertyMethod = EmitConvertToBundlePropertyMethod(xmlPropertiesCollectorBundle, xmlPropertyType, xmlPropertyCtor, propertyFields);
            EmitGetPropertiesMethod(xmlPropertiesCollectorBundle, megaStartupType, xmlPropertyType, convertToBundlePropertyMethod);
            EmitHasRulesMethod(megaStartupType, xmlPropertiesCollectorBundle);
            return xmlPropertiesCollectorBundle.CreateTypeInfo();
        }

        private static void EmitHasRulesMethod(Type megaStartupType, TypeBuilder xmlPropertiesCollectorBundle)
        {
            // Access values combine as numbers: FamANDAssem (2) | Family (4) gives 6, the Public
            // access level, so the method is public.
            var hasRulesMethod = xmlPropertiesCollectorBundle.DefineMethod(
                "HasRules",
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                typeof(bool),
                new[] { typeof(int) });

            // Position 1 is the first real parameter, because position 0 stands for the return
            // value; this only names the parameter and does not change the IL.
            hasRulesMethod.DefineParameter(1, ParameterAttributes.In, "rulesId");

            using (var il = new GroboIL(hasRulesMethod))
            {
                // In a static method argument 0 is rulesId, passed straight through; GetMethod by
                // name alone throws AmbiguousMatchException if HasRules is overloaded.
                il.Ldarg(0);
                il.Call(megaStartupType.GetMethod("HasRules"));
                il.Ret();
            }
        }

        private static void EmitGetPropertiesMethod(
            TypeBuilder xmlPropertiesCollectorBundle,
            Type megaStartupType,
            Type xmlPropertyType,
            MethodInfo convertToBundlePropertyMethod)
        {
            var parameterTypes = new[]
            {
                (typeof(XmlReader), "documentReader"),
                (typeof(int), "rulesId"),
                (typeof(List<object>), "plugins"),
                (typeof(string), "scenario")
            };
            // The return type is IEnumerable over the generated Property type, which is why that
            // type must already be created.
            var getPropertiesMethod = xmlPropertiesCollectorBundle.DefineMethod(
                "GetProperties",
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                typeof(IEnumerable<>).MakeGenericType(xmlPropertyType),
                parameterTypes.Select(p => p.Item1).ToArray());

            // Index + 1 for the same reason as in HasRules: DefineParameter position 0 is the
            // return value.
            for (var index = 0; index < parameterTypes.Length; index++)
            {
                getPropertiesMethod.DefineParameter(index + 1, ParameterAttributes.In, parameterTypes[index].Item2);
            }

            using (var il = new GroboIL(getPropertiesMethod))
            {
                il.Ldarg(1);                                             // rulesId
                il.Ldarg(2);                                             // rulesId, plugins
                il.Newobj(typeof(PluginInstanceProvider).GetConstructor(new[] { typeof(List<object>) })); // rulesId, pluginInstanceProvider
                il.Ldarg(1);                                             // rulesId, pluginInstanceProvider, rulesId
                il.Newobj(typeof(GlobalContainer).GetConstructor(new[] { typeof(Int32) })); // rulesId, pluginInstanceProvider, globalContainer
                il.Ldarg(3);                                             // rulesId, pluginInstanceProvider, globalContainer, scenario
                // Start is looked up by name alone, so it must not be overloaded; it consumes the
                // four values built above.
                il.Call(megaStartupType.GetMethod("Start"));             // treeNode
                il.Ldarg(0);                                             // treeNode, documentReader
                il.Call(typeof(TreeNodeExtensions).GetMethod("CollectPropertiesFrom", new[] { typeof(ITreeNode), typeof(XmlReader) })); // collectedProperties
                // A delegate over a static method is built from a null target and the method
                // pointer, passed to the delegate's (object, IntPtr) constructor.
                il.Ldnull();
                il.Ldftn(convertToBundlePropertyMethod);
                var flashFuncType = typeof(FlashFunc<,>).MakeGenericType(typeof(IProperty), xmlPropertyType);
                il.Newobj(flashFuncType.GetConstructor(new[] { typeof(Object), typeof(IntPtr) })); // collectedProperties, convertToBundlePropertyFunc
                // Select is also found by name alone and must be the only method of that name on
                // the class.
                var selectMethod = typeof(EnumerableExtensionsFlashFunc).GetMethod("Select").MakeGenericMethod(typeof(IProperty), xmlPropertyType);
                il.Call(selectMethod);
                il.Ret();
            }
        }

        private static MethodBuilder EmitConvertToBundlePropertyMethod(TypeBuilder type, Type xmlPropertyType, ConstructorInfo xmlPropertyCtor, string[] propertyFields)
        {
            var staticConvertMethod = type.DefineMethod(
                "ConvertToBundleProperty",
                MethodAttributes.Private | MethodAttributes.Static,
                CallingConventions.Standard,
                xmlPropertyType,
                new[] { typeof(IProperty) });

            using (var il = new GroboIL(staticConvertMethod))
            {
                // Each pass calls one IProperty getter on the argument, leaving Key, Value and
                // Description on the stack in constructor order.
                foreach (var propertyField in propertyFields)
                {
                    il.Ldarg(0);
                    var property = typeof(IProperty).GetProperty(propertyField);
                    il.Call(property.GetMethod);
                }
                il.Newobj(xmlPropertyCtor);
                il.Ret();
            }

            return staticConvertMethod;
        }
        
        private static (Type, ConstructorInfo) DefineDataClass(ModuleBuilder module, string name, string[] fieldNames)
        {
            var dataType = module.DefineType(name, TypeAttributes.Public);

            var dataCtor = dataType.DefineConstructor(
                MethodAttributes.PrivateScope,
                CallingConventions.HasThis,
                fieldNames.Select(_ => typeof(string)).ToArray());

            using (var il = new GroboIL(dataCtor))
            {
                // Field i is stored from argument i + 1 because argument 0 is this: Key from
                // argument 1, Value from 2, Description from 3.
                for (var index = 0; index < fieldNames.Length; index++)
                {
                    var field = dataType.DefineField(
                        fieldNames[index],
                        typeof(string),
                        FieldAttributes.InitOnly | FieldAttributes.FamANDAssem | FieldAttributes.Family);

                    il.Ldarg(0);
                    il.Ldarg(index + 1);
                    il.Stfld(field);
                }

                il.Ret();
            }

            // The constructor builder is returned as is; Newobj in ConvertToBundleProperty refers
            // to it within the same module.
            return (dataType.CreateTypeInfo(), dataCtor);
        }
    }
}
