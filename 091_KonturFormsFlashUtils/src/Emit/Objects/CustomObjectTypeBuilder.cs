using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using GrEmit;

namespace Kontur.Forms.Flash.Utils.Emit.Objects
{
    /// <summary>
    /// Builds the classes that carry a method's return value ("@self") together with its out
    /// parameters, one class for each method signature of a module.
    /// </summary>
    public static class CustomObjectTypeBuilder
    {
        public static Type BuildIfNeed(Dictionary<string, Type> fields, string methodWithSignature, Type returnedType, ModuleBuilder moduleBuilder, string namespacePrefix)
        {
            var typeName = namespacePrefix + "." + ToIdentifier(methodWithSignature);
            lock (moduleBuilder)
            {
                var existing = moduleBuilder.GetType(typeName);
                if (existing != null)
                    return existing;

                var typeBuilder = moduleBuilder.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed);
                foreach (var field in fields)
                    typeBuilder.DefineField(field.Key, field.Value, FieldAttributes.Public);
                typeBuilder.DefineDefaultConstructor(MethodAttributes.Public);
                return typeBuilder.CreateType();
            }
        }

        /// <summary>
        /// Leaves a new instance of resultType on the stack with every field filled from its local.
        /// </summary>
        public static void CreateInstance(GroboIL il, Type resultType, IEnumerable<CustomFieldInfo> fields, GroboIL.Local self, Dictionary<string, GroboIL.Local> outLocals)
        {
            il.Newobj(resultType.GetConstructor(Type.EmptyTypes));
            foreach (var field in fields)
            {
                il.Dup();
                il.Ldloc(field.SourceType == SourceType.Self ? self : outLocals[field.Name]);
                il.Stfld(resultType.GetField(field.Name) ?? throw new InvalidOperationException($"Type {resultType} has no field '{field.Name}'"));
            }
        }

        private static string ToIdentifier(string text)
        {
            var builder = new StringBuilder();
            foreach (var c in text)
                builder.Append(char.IsLetterOrDigit(c) ? c : '_');
            return builder.ToString();
        }
    }
}
