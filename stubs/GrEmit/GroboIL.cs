// Stand-in for GrEmit (not served by any registry): GroboIL, a thin typed wrapper over
// System.Reflection.Emit.ILGenerator with the instructions Kontur.Forms.Flash.Utils and the
// properties collector emit. Every call writes the real IL instruction.
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace GrEmit
{
    /// <summary>
    /// Unlike GrEmit's GroboIL, which tracks the evaluation stack and throws when an instruction
    /// does not fit the types on it, this stub checks nothing and passes every instruction straight
    /// to ILGenerator, so ill-typed IL only shows up when the built method is compiled or run.
    /// </summary>
    public sealed class GroboIL : IDisposable
    {
        private readonly ILGenerator il;

        public GroboIL(MethodBuilder method)
            : this(method.GetILGenerator())
        {
        }

        public GroboIL(ConstructorBuilder constructor)
            : this(constructor.GetILGenerator())
        {
        }

        public GroboIL(DynamicMethod method)
            : this(method.GetILGenerator())
        {
        }

        private GroboIL(ILGenerator il)
        {
            this.il = il;
        }

        public void Dispose()
        {
        }

        public Local DeclareLocal(Type type) => DeclareLocal(type, null, false);

        public Local DeclareLocal(Type type, bool pinned) => DeclareLocal(type, null, pinned);

        public Local DeclareLocal(Type type, string name, bool pinned = false)
            => new Local(il.DeclareLocal(type, pinned), name);

        /// <summary>
        /// appendUniquePrefix only shapes the name shown in listings; the local is the same.
        /// </summary>
        public Local DeclareLocal(Type type, string name, bool pinned, bool appendUniquePrefix)
            => DeclareLocal(type, name, pinned);

        public Label DefineLabel(string name) => new Label(il.DefineLabel(), name);

        public Label DefineLabel(string name, bool appendUniquePrefix) => DefineLabel(name);

        public void MarkLabel(Label label) => il.MarkLabel(label.Inner);

        public void Br(Label label) => il.Emit(OpCodes.Br, label.Inner);

        public void Brfalse(Label label) => il.Emit(OpCodes.Brfalse, label.Inner);

        public void Brtrue(Label label) => il.Emit(OpCodes.Brtrue, label.Inner);

        public void Bge(Label label, bool unsigned = false) => il.Emit(unsigned ? OpCodes.Bge_Un : OpCodes.Bge, label.Inner);

        public void Ldc_I4(int value)
        {
            switch (value)
            {
                case -1: il.Emit(OpCodes.Ldc_I4_M1); return;
                case 0: il.Emit(OpCodes.Ldc_I4_0); return;
                case 1: il.Emit(OpCodes.Ldc_I4_1); return;
                case 2: il.Emit(OpCodes.Ldc_I4_2); return;
                case 3: il.Emit(OpCodes.Ldc_I4_3); return;
                case 4: il.Emit(OpCodes.Ldc_I4_4); return;
                case 5: il.Emit(OpCodes.Ldc_I4_5); return;
                case 6: il.Emit(OpCodes.Ldc_I4_6); return;
                case 7: il.Emit(OpCodes.Ldc_I4_7); return;
                case 8: il.Emit(OpCodes.Ldc_I4_8); return;
            }
            if (value >= sbyte.MinValue && value <= sbyte.MaxValue)
                il.Emit(OpCodes.Ldc_I4_S, (sbyte)value);
            else
                il.Emit(OpCodes.Ldc_I4, value);
        }

        public void Ldc_I8(long value) => il.Emit(OpCodes.Ldc_I8, value);

        public void Ldstr(string value) => il.Emit(OpCodes.Ldstr, value);

        public void Ldnull() => il.Emit(OpCodes.Ldnull);

        public void Ldarg(int index)
        {
            switch (index)
            {
                case 0: il.Emit(OpCodes.Ldarg_0); return;
                case 1: il.Emit(OpCodes.Ldarg_1); return;
                case 2: il.Emit(OpCodes.Ldarg_2); return;
                case 3: il.Emit(OpCodes.Ldarg_3); return;
            }
            if (index <= byte.MaxValue)
                il.Emit(OpCodes.Ldarg_S, (byte)index);
            else
                il.Emit(OpCodes.Ldarg, (short)index);
        }

        public void Ldloc(Local local) => il.Emit(OpCodes.Ldloc, local.Builder);

        public void Ldloca(Local local) => il.Emit(OpCodes.Ldloca, local.Builder);

        public void Stloc(Local local) => il.Emit(OpCodes.Stloc, local.Builder);

        public void Ldfld(FieldInfo field) => il.Emit(field.IsStatic ? OpCodes.Ldsfld : OpCodes.Ldfld, field);

        public void Stfld(FieldInfo field) => il.Emit(field.IsStatic ? OpCodes.Stsfld : OpCodes.Stfld, field);

        /// <summary>
        /// Static methods and methods of value types are called directly; instance methods of reference
        /// types go through callvirt, which also checks the instance for null.
        /// </summary>
        public void Call(MethodInfo method)
        {
            if (method == null)
                throw new ArgumentNullException(nameof(method));
            var direct = method.IsStatic || (method.DeclaringType != null && method.DeclaringType.IsValueType);
            il.Emit(direct ? OpCodes.Call : OpCodes.Callvirt, method);
        }

        /// <summary>
        /// Always a plain call (no virtual dispatch); with tailcall the call is prefixed by tail.
        /// </summary>
        public void Callnonvirt(MethodInfo method, bool tailcall = false)
        {
            if (method == null)
                throw new ArgumentNullException(nameof(method));
            if (tailcall)
                il.Emit(OpCodes.Tailcall);
            il.Emit(OpCodes.Call, method);
        }

        /// <summary>
        /// With a constrained type the call is a constrained callvirt, so a method can be called on
        /// a value type through the address of the value.
        /// </summary>
        public void Call(MethodInfo method, Type constrained)
        {
            if (constrained == null)
            {
                Call(method);
                return;
            }
            il.Emit(OpCodes.Constrained, constrained);
            il.Emit(OpCodes.Callvirt, method);
        }

        /// <summary>
        /// A direct call of a constructor, e.g. of the base type from a constructor being built.
        /// </summary>
        public void Call(ConstructorInfo constructor) => il.Emit(OpCodes.Call, constructor);

        public void Newobj(ConstructorInfo constructor) => il.Emit(OpCodes.Newobj, constructor);

        public void Ldflda(FieldInfo field) => il.Emit(field.IsStatic ? OpCodes.Ldsflda : OpCodes.Ldflda, field);

        public void Sub() => il.Emit(OpCodes.Sub);

        public void Initobj(Type type) => il.Emit(OpCodes.Initobj, type);

        public void Newarr(Type elementType) => il.Emit(OpCodes.Newarr, elementType);

        public void Ldelem(Type elementType) => il.Emit(OpCodes.Ldelem, elementType);

        public void Ldelema(Type elementType) => il.Emit(OpCodes.Ldelema, elementType);

        public void Stelem(Type elementType) => il.Emit(OpCodes.Stelem, elementType);

        public void Stobj(Type type) => il.Emit(OpCodes.Stobj, type);

        public void Box(Type type) => il.Emit(OpCodes.Box, type);

        public void Unbox_Any(Type type) => il.Emit(OpCodes.Unbox_Any, type);

        public void Castclass(Type type) => il.Emit(OpCodes.Castclass, type);

        public void Ldftn(MethodInfo method) => il.Emit(OpCodes.Ldftn, method);

        public void Pop() => il.Emit(OpCodes.Pop);

        public void Dup() => il.Emit(OpCodes.Dup);

        public void Add() => il.Emit(OpCodes.Add);

        public void And() => il.Emit(OpCodes.And);

        public void Or() => il.Emit(OpCodes.Or);

        public void Ceq() => il.Emit(OpCodes.Ceq);

        public void Ret() => il.Emit(OpCodes.Ret);

        public sealed class Local
        {
            internal Local(LocalBuilder builder, string name)
            {
                Builder = builder;
                Name = name;
            }

            internal LocalBuilder Builder { get; }

            public string Name { get; }

            public Type Type => Builder.LocalType;

            public override string ToString() => Name ?? "local" + Builder.LocalIndex;
        }

        public sealed class Label
        {
            internal Label(System.Reflection.Emit.Label inner, string name)
            {
                Inner = inner;
                Name = name;
            }

            internal System.Reflection.Emit.Label Inner { get; }

            public string Name { get; }

            public override string ToString() => Name;
        }
    }
}
