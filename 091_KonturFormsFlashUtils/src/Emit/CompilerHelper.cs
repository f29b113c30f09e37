using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.Flash.Utils.Emit.Objects;
using Kontur.Forms.Interoperability;

namespace Kontur.Forms.Flash.Utils.Emit
{
    // ReSharper disable ParameterTypeCanBeEnumerable.Local
    // ReSharper disable ParameterTypeCanBeEnumerable.Global
    public static class CompilerHelper
    {
        /// <summary>
        /// Выводит на консоль строку
        /// </summary>
        /// <param name="il"></param>
        public static void EmitCWL(this GroboIL il, string s)
        {
            il.Ldstr(s);
            il.Callnonvirt(typeof(string).GetMethod(nameof(ToString), Type.EmptyTypes), false);
            il.Call(typeof(Console).GetMethod("WriteLine", new[] { typeof(string) }));
        }

        /// <summary>
        /// Выводит на консоль значение со стека
        /// </summary>
        /// <param name="il"></param>
        public static void EmitCWL(this GroboIL il, Type inputType)
        {
            LoadRefIfValueType(il, inputType);
            il.Callnonvirt(inputType.GetMethod(nameof(ToString), Type.EmptyTypes), false);
            il.Call(typeof(Console).GetMethod("WriteLine", new[] { typeof(string) }));
        }

        /// <summary>
        /// Ставит на стек значение даты
        /// </summary>
        /// <param name="il"></param>
        /// <param name="value"></param>
        public static void LoadNullableDate(this GroboIL il, DateTime value)
        {
            // The value is rebuilt from ticks and Kind, so the Kind of the constant survives into
            // the generated code.
            il.Ldc_I8(value.Ticks); // ticks
            il.Ldc_I4((int)value.Kind); //date kind
            il.Newobj(typeof(DateTime).GetConstructor(new[] { typeof(long), typeof(DateTimeKind) })); // dateTime
            ConvertCompilerHelper.ConvertType(il, typeof(DateTime), typeof(DateTime?));
        }

        /// <summary>
        /// Ставит на стек значение decimal
        /// </summary>
        /// <param name="il"></param>
        /// <param name="value"></param>
        public static void LoadDecimal(this GroboIL il, decimal value)
        {
            // decimal.GetBits returns four ints: low, mid and high 96-bit magnitude words, then a
            // flags word with the sign in bit 31 and the scale in bits 16 to 23.
            var pInt = decimal.GetBits(value);
            // Arithmetic shift leaves 0 for positive and -1 for negative; any nonzero int works as
            // true for the bool sign parameter of the constructor.
            int s = pInt[3] >> 31;
            // Scale is 0 to 28, so masking with 0x7f keeps it whole; for 1.25m the words are 125,
            // 0, 0 and the scale is 2.
            byte e = (byte)((pInt[3] >> 16) & 0x7f);

            il.Ldc_I4(pInt[0]); // low
            il.Ldc_I4(pInt[1]); // mid
            il.Ldc_I4(pInt[2]); // hi
            il.Ldc_I4(s); // sign
            il.Ldc_I4(e); // exp

            // Rebuilding from the raw parts keeps the scale, so 1.50m stays 1.50m rather than
            // becoming 1.5m.
            ConstructorInfo decimalConstructor = typeof(decimal).GetConstructor(new[] { typeof(int), typeof(int), typeof(int), typeof(bool), typeof(byte) });
            il.Newobj(decimalConstructor);
        }

        /// <summary>
        /// Ставит на стек значение bool
        /// </summary>
        /// <param name="il"></param>
        /// <param name="value"></param>
        public static void LoadBool(this GroboIL il, bool value)
        {
            il.Ldc_I4(value ? 1 : 0);
        }

        /// <summary>
        /// Ставит на стек значение decimal?
        /// </summary>
        /// <param name="il"></param>
        /// <param name="value"></param>
        public static void LoadNullableDecimal(this GroboIL il, decimal value)
        {
            LoadDecimal(il, value);
            ConvertCompilerHelper.ConvertType(il, typeof(decimal), typeof(decimal?));
        }

        /// <summary>
        /// Ставит на стек значение bool?
        /// </summary>
        /// <param name="il"></param>
        /// <param name="value"></param>
        public static void LoadNullableBool(this GroboIL il, bool value)
        {
            LoadBool(il, value);
            ConvertCompilerHelper.ConvertType(il, typeof(bool), typeof(bool?));
        }

        /// <summary>
        /// Ставит на стек значение null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="nullableType">Тип Nullable</param>
        public static void LoadNull(this GroboIL il, Type nullableType)
        {
            // Reference types get a plain null; value types, nullable or not, get a
            // zero-initialized local, which for Nullable<T> means HasValue is false.
            if (nullableType.IsValueType == false && Nullable.GetUnderlyingType(nullableType) == null)
            {
                il.Ldnull();
                return;
            }
            var locals = il.DeclareLocal(nullableType, false); // nullable
            il.Ldloca(locals);
            il.Initobj(nullableType);
            il.Ldloc(locals);
        }

        /// <summary>
        /// Получить системный ClrType по имени
        /// </summary>
        /// <param name="clrTypeName">Имя типа: int, int?, string, bool, decimal, decimal? или полное имя типа</param>
        /// <returns></returns>
        public static Type ToType(this string clrTypeName)
        {
            // Short aliases are matched first because Type.GetType does not understand C# keywords
            // such as "int?".
            switch (clrTypeName)
            {
                case "int":
                    return typeof(int);
                case "int?":
                    return typeof(int?);
                case "string":
                    return typeof(string);
                case "bool":
                    return typeof(bool);
                case "decimal":
                    return typeof(decimal);
                case "decimal?":
                    return typeof(decimal?);
            }

            // Type.GetType resolves only assembly-qualified names or types from mscorlib and the
            // calling assembly; anything else ends in the exception below.
            var type = Type.GetType(clrTypeName);
            if (type == null)
                throw new InvalidOperationException($"Not found clrType: '{clrTypeName}'");
            return type;
        }

        /// <summary>
        /// Извлекает из типа reference-объект со значением (если не null)
        /// </summary>
        /// <param name="il"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static void LoadRefValueOrDefault(this GroboIL il, Type type)
        {
            // Non-nullable values go through LoadRefIfValueType, which leaves a reference type
            // unchanged and a value type as an address.
            if (Nullable.GetUnderlyingType(type) == null)
            {
                LoadRefIfValueType(il, type);
                return;
            }
            // A null Nullable becomes default(T), so the address pushed below always points at a
            // real T, for example 0 for an empty int?.
            LoadValueOrDefaultOfNullableType(il, type); // x ?: default
            var elementType = Nullable.GetUnderlyingType(type);
            // Call needs an address for a value-type instance, so the unwrapped value is spilled
            // to a local and its address is pushed.
            var local = il.DeclareLocal(elementType); // элемент
            il.Stloc(local); // сохраняем его
            il.Ldloca(local); // загружаем адрес элемента
        }

        /// <summary>
        /// Извлекает из типа объект со значением (если не null)
        /// </summary>
        /// <example>Type int? -> Nullable.GetValueOrDefault(int?) -> int</example>
        public static Type LoadValueOrDefault(this GroboIL il, Type type)
        {
            var elementType = Nullable.GetUnderlyingType(type);

            if (elementType == null)
            {
                // A null string becomes the value StringValueOrEmpty returns, so callers get the
                // same type back, never a wrapped one.
                if (type == typeof(string))
                    il.Call(typeof(LazyCoderMethods).GetMethod(nameof(LazyCoderMethods.StringValueOrEmpty), new[] { typeof(string) })); // x ?: default
                return type;
            }

            // For Nullable<T> the returned type is T, so the caller must treat the stack value as
            // T from here on.
            LoadValueOrDefaultOfNullableType(il, type);
            return elementType;
        }

        /// <summary>
        /// Извлекает значений из объека типа System.Nullable
        /// </summary>
        /// <example>Type int? -> Nullable.GetValueOrDefault(int?)</example>
        private static void LoadValueOrDefaultOfNullableType(GroboIL il, Type type) => il.Call(typeof(LazyCoderMethods).GetMethod(nameof(LazyCoderMethods.GetValueOrDefault)).MakeGenericMethod(Nullable.GetUnderlyingType(type)));

        /// <summary>
        /// Добавляет в стек результат проверки значения локала != null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="localValue"></param>
        public static void IsNotNull(this GroboIL il, GroboIL.Local localValue)
        {
            IsNotNull(il, localValue.Type, localValue);
        }

        /// <summary>
        /// Добавляет в стек результат проверки значения локала != null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="type"></param>
        /// <param name="localValue"></param>
        public static void IsNotNull(this GroboIL il, Type type, GroboIL.Local localValue)
        {
            il.Ldloc(localValue);
            IsNotNull(il, type);
        }

        /// <summary>
        /// Добавляет в стек результат проверки значения локала == null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="type"></param>
        /// <param name="localValue"></param>
        public static void IsRealNull(this GroboIL il, Type type, GroboIL.Local localValue)
        {
            // A value-type local is never null, so the constant false is pushed without reading
            // the local.
            if (type.IsValueType)
            {
                il.Ldc_I4(0);
                return;
            }

            // Brfalse branches on a null reference, so a non-null local pushes 0 and a null one
            // pushes 1.
            EmitIfThenElse(il, 
                           _il =>
                           {
                               _il.Ldloc(localValue);
                           },
                           _il =>
                           {
                               _il.Ldc_I4(0);
                           },
                           _il =>
                           {
                               _il.Ldc_I4(1);
                           });
        }

        /// <summary>
        /// Добавляет в стек результат проверки значения на стеке != null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="type"></param>
        public static void IsNotNull(this GroboIL il, Type type)
        {
            // Nullable<T> is tested through HasValue; a boxed reference test would not be valid on
            // the struct itself.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                il.Call(typeof(LazyCoderMethods).GetMethod(nameof(LazyCoderMethods.HasValue)).MakeGenericMethod(Nullable.GetUnderlyingType(type)));
            }
            else if (type.IsValueType)
            {
                // A plain value type is always non-null, but the value must still be popped so the
                // stack keeps one result.
                il.Pop(); // со стека убирается 1 элемент
                il.Ldc_I4(1);
            }
            else
            {
                // если значение на стеке != null
                EmitIfThenElse(il, 
                                () =>
                                {
                                }, 
                                () =>
                                {
                                    il.Ldc_I4(1);
                                }, 
                                () =>
                                {
                                    il.Ldc_I4(0);
                                });
            }
        }

        /// <summary>
        /// Добавляет в стек результат проверки значения на стеке == null
        /// </summary>
        /// <param name="il"></param>
        /// <param name="type"></param>
        public static void IsNull(this GroboIL il, Type type)
        {
            // Relies on IsNotNull leaving exactly 0 or 1, since EmitNot only inverts those two
            // values.
            IsNotNull(il, type);
            EmitNot(il);
        }

        /// <summary>
        /// Rounding is always away from zero, so 2.5m rounds to 3 and -2.5m to -3, not to the even
        /// neighbour.
        /// </summary>
        private static readonly MethodInfo mathRoundMethod = HackHelpers.GetMethodDefinition<decimal>(x => Math.Round(x, 0, MidpointRounding.AwayFromZero));

        /// <summary>
        /// Обрабатывает decimal округляя до заданного числа знаков после запятой
        /// </summary>
        /// <param name="il"></param>
        /// <param name="fractionDigits"></param>
        public static void EmitRound(this GroboIL il, int fractionDigits)
        {
            // Expects a decimal already on the stack; the digit count and mode are pushed after it
            // to match Round(decimal, int, MidpointRounding).
            il.Ldc_I4(fractionDigits);
            il.Ldc_I4((int)MidpointRounding.AwayFromZero);
            il.Call(mathRoundMethod);
        }

        /// <summary>
        /// Добавляет на стек not, то есть если на стеке было true, то после этого метода там будет false, или наоборот
        /// </summary>
        /// <param name="il"></param>
        public static void EmitNot(this GroboIL il)
        {
            // Comparing with 0 gives 1 only for 0, so this inverts 0 and 1 but maps any other
            // nonzero value to 0 as well.
            il.Ldc_I4(0); //false
            il.Ceq();
        }

        /// <summary>
        /// Выполняет операцию инкремента
        /// </summary>
        /// <param name="il"></param>
        public static void EmitIncrement(this GroboIL il)
        {
            // Adds 1 to the int32 on the stack; overflow wraps because plain Add is unchecked.
            il.Ldc_I4(1);
            il.Add();
        }

        /// <summary>
        /// Увеличивает значение локала на 1
        /// </summary>
        /// <param name="il"></param>
        /// <param name="local"></param>
        public static void EmitIncrement(this GroboIL il, GroboIL.Local local)
        {
            il.Ldloc(local);
            il.Ldc_I4(1);
            il.Add();
            il.Stloc(local);
        }

        public static GroboIL.Local LoadDefaultValue(this GroboIL il, Type type)
        {
            // The default value stays in the local; only its address is used for Initobj, and the
            // caller must load it itself.
            var defaultValue = il.DeclareLocal(type);
            il.Ldloca(defaultValue);
            il.Initobj(type);
            return defaultValue;
        }

        public static Type LoadValueForDecimal(this GroboIL il, Type type) => type != typeof(decimal?) ? type : LoadValueOrDefault(il, type);

        public static void LoadDefault(this GroboIL il, Type type)
        {
            // bool and int are both int32 on the IL stack, so a constant 0 replaces a temporary
            // local.
            if (type == typeof(bool) || type == typeof(int))
            {
                il.Ldc_I4(0);
                return;
            }
            if (type.IsValueType)
            {
                var loc = LoadDefaultValue(il, type);
                il.Ldloc(loc);
            }
            else
            {
                il.Ldnull();
            }
        }

        /// <summary>
        /// Reads field 0 of argument 0, so it is meant for instance methods of the type declaring
        /// the field; nothing is printed when the field is null.
        /// </summary>
        public static void EmitCWL(this GroboIL il, FieldInfo field)
        {
            EmitIfThen(il, () =>
            {
                il.Ldarg(0);
                il.Ldfld(field);
                IsNotNull(il, field.FieldType);
            }, () =>
            {
                il.Ldstr(field.Name + " = ");
                il.Call(typeof(Console).GetMethod("Write", new[] { typeof(string) }));
                il.Ldarg(0);
                il.Ldfld(field);
                il.Call(typeof(Console).GetMethod("WriteLine", new[] { typeof(string) }));
            });
        }

        /// <summary>
        /// Эмитит проверку условия и выполняет then, если условие выполняется
        /// </summary>
        /// <param name="il"></param>
        /// <param name="if">Выполняет ILGenerator установка проверки условия</param>
        /// <param name="then">Выполяется ILGenerator, если проверка проходит</param>
        public static void EmitIfThen(this GroboIL il, Action @if, Action then)
        {
            // The condition must leave one value that Brfalse can test; zero or null skips the
            // then part.
            @if();
            var endLabel = il.DefineLabel("endLabel");
            il.Brfalse(endLabel);
            then();
            il.MarkLabel(endLabel);
        }

        /// <summary>
        /// Эмитит проверку условия и выполняет then, если условие выполняется
        /// </summary>
        /// <param name="il"></param>
        /// <param name="if">Выполняет ILGenerator установка проверки условия</param>
        /// <param name="then">Выполяется ILGenerator, если проверка проходит</param>
        public static void EmitIfThen(this GroboIL il, Action<GroboIL> @if, Action<GroboIL> then)
        {
            @if(il);
            var endLabel = il.DefineLabel("endLabel");
            il.Brfalse(endLabel);
            then(il);
            il.MarkLabel(endLabel);
        }

        /// <summary>
        /// Провести операцию && между все методами переданными в параметре
        /// </summary>
        /// <param name="il">Иструментарий для работы с IL</param>
        /// <param name="methods">Методы, которые нужно объединить через AND</param>
        public static void EmitMethodAnds(this GroboIL il, List<MethodInfo> methods)
        {
            // Starts from true so an empty list gives true; And is bitwise, so every method must
            // return 0 or 1 and all of them are called, with no short-circuit.
            il.Ldc_I4(1);

            foreach (var method in methods)
            {
                il.Ldarg(0);
                il.Call(method);
                il.And();
            }
        }

        /// <summary>
        /// Эмитит проверку условия и загружает на стек либо результат then (если условие true), или else 
        /// </summary>
        /// <param name="il"></param>
        /// <param name="if">Выполняет ILGenerator установка проверки условия</param>
        /// <param name="then">Выполяется ILGenerator, если проверка проходит</param>
        /// <param name="else">Выполяется ILGenerator, если проверка не проходит</param>
        public static void EmitIfThenElse(this GroboIL il, Action @if, Action then, Action @else)
        {
            // Both branches must leave the same stack shape, because they meet at endLabel.
            var elseLabel = il.DefineLabel("elseLabel");
            var endLabel = il.DefineLabel("endLabel");

            @if();
            il.Brfalse(elseLabel);
            then();
            il.Br(endLabel);

            il.MarkLabel(elseLabel);
            @else();
            il.MarkLabel(endLabel);
        }

        /// <summary>
        /// Эмитит проверку условия и загружает на стек либо результат then (если условие true), или else 
        /// </summary>
        /// <param name="il"></param>
        /// <param name="if">Выполняет ILGenerator установка проверки условия</param>
        /// <param name="then">Выполяется ILGenerator, если проверка проходит</param>
        /// <param name="else">Выполяется ILGenerator, если проверка не проходит</param>
        public static void EmitIfThenElse(this GroboIL il, Action<GroboIL> @if, Action<GroboIL> then, Action<GroboIL> @else)
        {
            var elseLabel = il.DefineLabel("elseLabel");
            var endLabel = il.DefineLabel("endLabel");

            @if(il);
            il.Brfalse(elseLabel);
            then(il);
            il.Br(endLabel);

            il.MarkLabel(elseLabel);
            @else(il);
            il.MarkLabel(endLabel);
        }

        public static Type EmitMethodCall<T>(GroboIL il, 
                                             ModuleBuilder moduleBuilder, 
                                             string namespacePrefix, 
                                             string methodName, 
                                             IReadOnlyList<ParameterDescription> parameterDescriptions, 
                                             Func<Type> putThisObjectEmitter, 
                                             Action<MethodInfo> putMethodCallEmitter, 
                                             Action<ParameterDescription, T> putParameterEmitter, 
                                             IReadOnlyList<T> callParameters)
        {
            // The emitter must load the target object and return its static type; that type also
            // drives method lookup and the null test.
            var thisObjectType = putThisObjectEmitter(); // емитит загрузку объекта, у которого будет вызван метод
            var signatureTypes = parameterDescriptions.Select(p => p.SignatureType).ToArray();
            // Lookup is by exact parameter types, so out parameters must be described with their
            // by-ref signature type.
            var methodToCall = thisObjectType.GetMethod(methodName, signatureTypes);
            var methodWithSignature = $"{methodName}({string.Join(", ", parameterDescriptions.Select(pd => pd.ToString()))})";

            if (methodToCall == null)
                throw CouldNotFindMethodException(methodWithSignature, thisObjectType);

            var resultType = GetResultType(parameterDescriptions, moduleBuilder, namespacePrefix, methodWithSignature, methodToCall);
            if (methodToCall.IsStatic == false)
            {
                // The duplicate is consumed by the null test, so the original instance is still on
                // the stack for the call.
                il.Dup(); // дупаем объект, чтобы было B B
                EmitIfThenElse(il, () =>
                {
                    IsNotNull(il, thisObjectType); // если на стеке null, вызов метода пропускается
                }, () =>
                {
                    InternalEmitMethodCall(il, parameterDescriptions, putMethodCallEmitter, methodToCall, resultType, putParameterEmitter, callParameters);
                }, () =>
                {
                    // On null the instance is dropped and a null of the result type is pushed, so
                    // a call on a missing object yields null instead of throwing.
                    il.Pop();
                    LoadNull(il, resultType);
                });
            }
            else
            {
                // A static call needs no instance, but the emitter already pushed one, so it is
                // removed first.
                il.Pop();
                InternalEmitMethodCall(il, parameterDescriptions, putMethodCallEmitter, methodToCall, resultType, putParameterEmitter, callParameters); // B
            }

            return resultType;
        }

        public static Type GetResultType(ModuleBuilder moduleBuilder, string namespacePrefix, string methodName, IReadOnlyList<ParameterDescription> parameterDescriptions, Type thisObjectType)
        {
            var signatureTypes = parameterDescriptions.Select(p => p.SignatureType).ToArray();
            var methodToCall = thisObjectType.GetMethod(methodName, signatureTypes);
            var methodWithSignature = $"{methodName}({string.Join(", ", parameterDescriptions.Select(pd => pd.ToString()))})";

            if (methodToCall == null)
                throw CouldNotFindMethodException(methodWithSignature, thisObjectType);

            return GetResultType(parameterDescriptions, moduleBuilder, namespacePrefix, methodWithSignature, methodToCall);
        }

        public static void AddElementToArray(this GroboIL il, Type elementType, Action loadIndex)
        {
            // The element is stored in a local because it sits above the array on the stack while
            // the index must go between them.
            var currentElementLocal = il.DeclareLocal(elementType);
            il.Stloc(currentElementLocal);

            loadIndex();

            // Value-type elements are written through an element address with Stobj; references
            // use Stelem directly. Expects the array on the stack, and consumes it.
            if (currentElementLocal.Type.IsValueType)
            {
                il.Ldelema(elementType); // адрес arr[index]
                il.Ldloc(currentElementLocal); // добавляемый элемент
                il.Stobj(elementType);
            }
            else
            {
                il.Ldloc(currentElementLocal); // добавляемый элемент
                il.Stelem(elementType);
            }
        }

        public static void AddElementToArray(this GroboIL il, Type elementType, int index)
        {
            AddElementToArray(il, elementType, () => il.Ldc_I4(index));
        }

        /// <summary>
        /// Получает тип результата вызова метода. 
        /// Если у метода все входящие параметры Not Out, то результатом будет тип возвращаемого методом значения, иначе будет создан новый тип с полями для Out параметров и полем self
        /// </summary>
        /// <param name="parameterDescriptions">Описание параметров</param>
        /// <param name="moduleBuilder">Сборка в которой будет создан тип</param>
        /// <param name="namespacePrefix">Префикс namespace для созданных типов</param>
        /// <param name="methodWithSignature">Сигнатура метода</param>
        /// <param name="method">Описание метода</param>
        private static Type GetResultType(IReadOnlyList<ParameterDescription> parameterDescriptions, ModuleBuilder moduleBuilder, string namespacePrefix, string methodWithSignature, MethodInfo method)
        {
            var returnedType = method.ReturnType;
            // Without out parameters the method result is used as is, with no wrapper type.
            if (parameterDescriptions.All(pd => pd.IsOut == false))
                return returnedType;
            // ToDictionary throws on a repeated out name, so out names must be unique within one
            // call.
            var outFields = parameterDescriptions //ключ - имя, значение - тип
                            .Where(pd => pd.IsOut)
                            .ToDictionary(pd => pd.OutName, pd => pd.Type);

            // The return value is stored under "@self"; Add throws if an out parameter already
            // uses that name.
            outFields.Add("@self", returnedType);

            return CustomObjectTypeBuilder.BuildIfNeed(outFields, methodWithSignature, returnedType, moduleBuilder, namespacePrefix);
        }

        /// <summary>
        /// Эмитит вызов метода и добавляет результат его выполнения на стек. Если метод содержит у параметров атрибуты Out, то создает инстанс типа с полями для всех Out параметров и self и кладет его на стек
        /// </summary>
        private static void InternalEmitMethodCall<T>(GroboIL il, 
                                                      IReadOnlyList<ParameterDescription> parameterDescriptions,
                                                      Action<MethodInfo> putMethodCallEmitter,
                                                      MethodInfo methodToCall,
                                                      Type resultType,
                                                      Action<ParameterDescription, T> putParameterEmitter,
                                                      IReadOnlyList<T> callParameters)
        {
            var outLocals = PushParametersInStack(il, parameterDescriptions, putParameterEmitter, callParameters); // выкладывает параметры на стек
            putMethodCallEmitter(methodToCall); // вызов метода

            // With out parameters the return value is saved first so the wrapper instance can be
            // built from it together with every out local.
            if (parameterDescriptions.Any(pd => pd.IsOut))
            {
                var returnedValue = il.DeclareLocal(methodToCall.ReturnType);
                il.Stloc(returnedValue);
                CustomObjectTypeBuilder.CreateInstance(il, resultType, BuildCustomFieldInfos(methodToCall.ReturnType, outLocals), returnedValue, outLocals);
            }
        }

        /// <summary>
        /// Заставляет все параметры кроме Out-параметров стать элементом стека. Для Out параметров - кладет на стек указатели на локальный элемент с соответствующим типом, одновременно производя заполнение словаря Out элементов outLocals
        /// </summary>
        /// <param name="il">Иструментарий для работы с IL</param>
        /// <param name="parameterDescriptions">Описание параметров</param>
        /// <param name="putParameterEmitter">Заталкивает параметр в стек</param>
        /// <param name="callParameters">Параметры вызова, которые заталкиваются в стек</param>
        /// <returns></returns>
        private static Dictionary<string, GroboIL.Local> PushParametersInStack<T>(GroboIL il, IReadOnlyList<ParameterDescription> parameterDescriptions, Action<ParameterDescription, T> putParameterEmitter, IReadOnlyList<T> callParameters)
        {
            var outLocals = new Dictionary<string, GroboIL.Local>();

            var outParametersCount = 0;
            // callParameters hold only the non-out arguments, so the index is shifted back by the
            // out parameters seen so far; with (a, out b, c), c reads callParameters[1].
            for (var index = 0; index < parameterDescriptions.Count; index++)
            {
                var pd = parameterDescriptions[index];
                if (pd.IsOut == false)
                {
                    putParameterEmitter(pd, callParameters[index - outParametersCount]);
                    continue;
                }

                outParametersCount += 1;
                var local = il.DeclareLocal(pd.Type, pd.OutName); // декларируем локал
                outLocals[pd.OutName] = local;
                // The address of a fresh local is passed for the out argument, and the method
                // fills it during the call.
                il.Ldloca(local); // Ldloca к локалу
            }
            return outLocals;
        }

        private static IEnumerable<CustomFieldInfo> BuildCustomFieldInfos(Type resultType, Dictionary<string, GroboIL.Local> outLocals) =>
            GetOutParameters(outLocals)
                .Concat(new[] {GetSelf(resultType)});

        private static CustomFieldInfo GetSelf(Type resultType) => new CustomFieldInfo("@self", resultType, SourceType.Self);

        private static IEnumerable<CustomFieldInfo> GetOutParameters(Dictionary<string, GroboIL.Local> outLocals) =>
            outLocals
                .Select(x => new CustomFieldInfo(x.Key, x.Value.Type, SourceType.Out));

        /// <summary>
        /// Fields are looked up before properties, and only public members are found, since the
        /// default binding flags are used.
        /// </summary>
        public static Type GetFieldOrPropertyType(Type sourceType, string memberName) =>
            sourceType.GetField(memberName)?.FieldType
            ?? sourceType.GetProperty(memberName)?.PropertyType
            ?? throw new InvalidOperationException($"Не удалось найти поле или свойство '{memberName}' у типа {sourceType}");

        public static Type EmitGetFieldOrProperty(this GroboIL il, Type sourceType, string memberName)
        {
            var fieldInfo = sourceType.GetField(memberName);
            if (fieldInfo != null)
            {
                return LoadMember(il, sourceType, fieldInfo.FieldType, fieldInfo.IsStatic, () => il.Ldfld(fieldInfo));
            }
            var propertyInfo = sourceType.GetProperty(memberName);
            if (propertyInfo != null)
            {
                // Static-ness of a property is taken from its getter, which must exist for the
                // lookup to load a value.
                return LoadMember(il, sourceType, propertyInfo.PropertyType, propertyInfo.GetMethod.IsStatic, () => il.Call(propertyInfo.GetMethod));
            }
            throw new InvalidOperationException($"Не удалось найти поле или свойство '{memberName}' у типа {sourceType}");
        }

        private static Type LoadMember(GroboIL il, Type sourceType, Type memberType, bool isStatic, Action loadMember)
        {
            if (isStatic)
            {
                // Static members need no instance, so the loaded source value is dropped first.
                il.Pop();
                loadMember();
            }
            else
            {
                // The duplicate feeds the null test, and the original is then used as the instance
                // or dropped.
                il.Dup();
                EmitIfThenElse(il,
                               () =>
                               {
                                   IsNotNull(il, sourceType);
                               },
                               () =>
                               {
                                   // A value-type source must be passed by address for Ldfld and
                                   // Call to accept it as the instance.
                                   LoadRefIfValueType(il, sourceType);
                                   loadMember();
                               },
                               () =>
                               {
                                   il.Pop();
                                   // A null source yields null of the member type, so a chain of
                                   // reads stops at the first missing value without throwing.
                                   LoadNull(il, memberType);
                               });
            }
            return memberType;
        }

        public static void LoadRefIfValueType(this GroboIL il, Type type)
        {
            if (!type.IsValueType)
                return;
            // Spilling to a temporary means any change the called code makes goes to the copy, not
            // the original.
            var tempLocal = il.DeclareLocal(type);
            il.Stloc(tempLocal);
            il.Ldloca(tempLocal);
        }

        /// <summary>
        /// Сгрузить на стек количество элементов в массиве
        /// </summary>
        /// <param name="il">Иструментарий для работы с IL</param>
        /// <param name="arrayLocal">Локал указывающий на сам массив</param>
        public static void LoadCount(this GroboIL il, GroboIL.Local arrayLocal)
        {
            var arrayType = arrayLocal.Type;
            il.Ldloc(arrayLocal);
            if (arrayType.IsArray)
            {
                // Length of a null array throws NullReferenceException at run time; the null case
                // is not checked here.
                il.Call(arrayType.GetProperty("Length").GetMethod);
            }
            else
            {
                throw new NotSupportedException("Поддерживаются только массивы");
            }
        }

        public static void LoadElement(this GroboIL il, GroboIL.Local arrayLocal, GroboIL.Local indexLocal)
        {
            var arrayType = arrayLocal.Type;
            il.Ldloc(arrayLocal); // массив
            il.Ldloc(indexLocal); // индекс
            if (arrayType.IsArray)
            {
                il.Ldelem(arrayLocal.Type.GetElementType()); // k = w[i], k выкладывается на стек
            }
            else
            {
                throw new NotSupportedException("Поддерживаются только массивы");
            }
        }
     

        /// <summary>
        /// Цикл с проходом по всем элементам массива
        /// </summary>
        /// <param name="il">Иструментарий для работы с IL</param>
        /// <param name="arrayLocal">Локал к самому массиву</param>
        /// <param name="action">То, что нужно сделать с элементом массива и его индексом</param>
        public static void EmitLoop(this GroboIL il, GroboIL.Local arrayLocal, Action<GroboIL.Local, GroboIL.Local> action)
        {
            // The length is read once before the loop, so the action must not replace the array in
            // arrayLocal.
            var arrayType = arrayLocal.Type;
            if (!arrayType.IsArray)
            {
                throw new NotSupportedException("Поддерживаются только массивы");
            }
            var elementType = arrayType.GetElementType(); // тип элемента массива
            var indexLocal = il.DeclareLocal(typeof(int), "index"); // локал, указывающий на сам индекс
            il.Ldc_I4(0); // выложить 0 на стек
            il.Stloc(indexLocal);

            var lengthLocal = il.DeclareLocal(typeof(int), "length"); // локал, указывающий на длину массива
            LoadCount(il, arrayLocal);  // выкладывает длину массива
            il.Stloc(lengthLocal); //  пустой стек

            // The label marks the condition, so an empty array runs the action zero times.
            var loop = il.DefineLabel("loop");
            il.MarkLabel(loop);

            EmitIfThen(il, 
                       () =>
                       {
                           il.Ldloc(indexLocal);
                           il.Ldloc(lengthLocal);
                           il.Ceq();
                           // The loop ends only when the index equals the length, so the action
                           // must not move the index past the length.
                           EmitNot(il); // index != length
                       }, 
                       () =>
                       {
                           LoadElement(il, arrayLocal, indexLocal); // k = w[i]
                           // A fresh local is declared for every call of EmitLoop, and action
                           // receives it with the current index.
                           var currentElementLocal = il.DeclareLocal(elementType);
                           il.Stloc(currentElementLocal); 

                           action(currentElementLocal, indexLocal); // action(k, index[i])

                           EmitIncrement(il, indexLocal); //i++
                           il.Br(loop); // goto loop
                       });
        }

        /// <summary>
        /// Создание нового массива и сохрание ссылки на него
        /// </summary>
        /// <param name="il"></param>
        /// <param name="elementType">Тип элементов нового массива</param>
        /// <param name="loadCount">Действие, которое выполняется для загрузки количества элементов массива</param>
        /// <returns>Локал, куда сохранена ссылка на новый массив</returns>
        public static GroboIL.Local CreateNewArray(this GroboIL il, Type elementType, Action loadCount)
        {
            var local = il.DeclareLocal(elementType.MakeArrayType()); // объявление локала под сам массив
            LoadNewArray(il, elementType, loadCount); // stack Load Array
            il.Stloc(local); // сохранить массив в local

            return local;
        }

        /// <summary>
        /// Создание нового массива и сохрание ссылки на него
        /// </summary>
        /// <param name="il"></param>
        /// <param name="elementType">Тип элементов нового массива</param>
        /// <param name="count">Количество элементов нового массива</param>
        /// <returns>Локал, куда сохранена ссылка на новый массив</returns>
        public static GroboIL.Local CreateNewArray(this GroboIL il, Type elementType, int count)
        {
            return CreateNewArray(il, elementType, () => il.Ldc_I4(count));
        }

        /// <summary>
        /// Сгруз нового массива на stack
        /// </summary>
        /// <param name="il"></param>
        /// <param name="elementType">Тип элемента массива</param>
        /// <param name="count">Количество элементов массива</param>
        public static void LoadNewArray(this GroboIL il, Type elementType, int count)
        {
            LoadNewArray(il, elementType, () => il.Ldc_I4(count));
        }

        public static void LoadNewArray(this GroboIL il, Type elementType, Action loadCount)
        {
            // The count must be an int32 on the stack; a negative one makes Newarr throw
            // OverflowException at run time.
            loadCount(); // ldc.i4 count
            il.Newarr(elementType);
        }

        /// <summary>
        /// True for reference types and Nullable&lt;T&gt;, that is, for types whose values can be
        /// null.
        /// </summary>
        public static bool IsClassOrNullable(this Type type) => type.IsClass || Nullable.GetUnderlyingType(type) != null;

        /// <summary>
        /// Исключение о том, что не удалось найти метод для вызова
        /// </summary>
        /// <param name="methodWithSignature"></param>
        /// <param name="thisObjectType"></param>
        private static Exception CouldNotFindMethodException(string methodWithSignature, Type thisObjectType) => 
            throw new InvalidOperationException($"Не удалось найти подходящий для вызова метод '{methodWithSignature}' у типа {thisObjectType}");
    }
}
