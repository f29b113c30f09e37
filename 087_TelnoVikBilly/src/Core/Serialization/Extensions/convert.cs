/*
 * Extension helpers that move bytes between streams, arrays and strings, plus reflection helpers
 * that describe methods and find types. The stream methods read whole contents, single lines or
 * exact-length blocks, write text in a chosen encoding, and copy a bounded number of bytes. Both
 * copy entry points pick a buffer size and run through the shared Split loop, which hands each
 * filled chunk to a callback. The reflection methods unwrap Task return types, build text
 * signatures from parameter types, locate the matching ContinueWith overload for a task type, and
 * scan loaded assemblies for derived types. The only state shared is a set of read-only encoding,
 * buffer-size and line-ending values.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization.Extensions
{
    internal static class StreamExtensions
    {
        /// <summary>
        /// Wraps the array itself rather than a copy, as a read-only stream whose GetBuffer is
        /// allowed; later changes to the array show through the stream.
        /// </summary>
        public static Stream ToStream(this byte[] bytes)
        {
            return new MemoryStream(bytes, 0, bytes.Length, false, true);
        }

        /// <summary>
        /// Reads 1024-byte chunks until Read returns 0 and collects them all; the final pass writes
        /// zero bytes, which does nothing.
        /// </summary>
        public static byte[] ReadToEnd(this Stream stream)
        {
            var bufffer = new byte[1024];
            var result = new MemoryStream();
            int size;
            do
            {
                size = stream.Read(bufffer, 0, 1024);
                result.Write(bufffer, 0, size);
            } while (size > 0);

            return result.ToArray();
        }

        /// <summary>
        /// Same loop as ReadToEnd, awaiting each read and write without resuming on the captured
        /// context.
        /// </summary>
        public static async Task<byte[]> ReadToEndAsync([NotNull] this Stream stream)
        {
            var buffer = new byte[1024];
            var result = new MemoryStream();
            int size;
            do
            {
                size = await stream.ReadAsync(buffer, 0, 1024).ConfigureAwait(false);
                await result.WriteAsync(buffer, 0, size).ConfigureAwait(false);
            } while (size > 0);

            return result.ToArray();
        }

        /// <summary>
        /// Always appends CR LF whatever Environment.NewLine is, so this line ending can differ
        /// from the one WriteEndOfLine writes.
        /// </summary>
        public static void WriteLine(this Stream stream, string str, Encoding encoding)
        {
            WriteBytes(stream, encoding.GetBytes(str + "\r\n"));
        }

        public static void WriteASCIILine(this Stream stream, string str)
        {
            stream.WriteLine(str, Encoding.ASCII);
        }

        /// <summary>
        /// A null or empty array writes nothing, so the stream is not touched at all.
        /// </summary>
        public static void WriteBytes([NotNull] this Stream stream, byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return;
            stream.Write(bytes, 0, bytes.Length);
        }

        public static async Task WriteBytesAsync([NotNull] this Stream stream, byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return;
            await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
        }

        public static void WriteString(this Stream stream, string str, Encoding encoding)
        {
            stream.WriteBytes(encoding.GetBytes(str));
        }

        /// <summary>
        /// Uses the shared UTF-8 encoding built without a byte order mark, so no preamble bytes
        /// come before the text.
        /// </summary>
        public static void WriteUTF8String(this Stream stream, string str)
        {
            stream.WriteString(str, utf8);
        }

        /// <summary>
        /// Returns the bytes up to but not including the next CR LF pair, or null only when the
        /// stream is already at its end; a lone CR or LF stays in the result. For "ab\r\ncd" the
        /// first call gives "ab", the second "cd" because the stream end also ends a line, and the
        /// third null.
        /// </summary>
        public static byte[] ReadLine(this Stream stream)
        {
            var result = new MemoryStream();

            var byteReaded = stream.ReadByte();
            if (byteReaded == -1)
                return null;

            do
            {
                // Each byte is written only after the next one has been read, so the CR of a CR LF
                // pair is never written and the LF is consumed by the break.
                var currentByte = byteReaded;
                byteReaded = stream.ReadByte();
                if (currentByte == '\r' && byteReaded == '\n')
                    break;

                result.WriteByte((byte)currentByte);
            } while (byteReaded >= 0);

            return result.ToArray();
        }

        public static string ReadUTF8String(this Stream stream)
        {
            return stream.ReadString(utf8);
        }

        public static string ReadString([NotNull] this Stream stream, Encoding encoding)
        {
            return encoding.GetString(stream.ReadToEnd());
        }

        /// <summary>
        /// A single Read may return fewer bytes than asked even before the end, so reads repeat
        /// until the block is full; only the stream ending first throws.
        /// </summary>
        public static byte[] ReadBytes(this Stream stream, int dataSize)
        {
            // A dataSize of 0 returns an empty array without reading.
            var buffer = new byte[dataSize];
            var actualSize = 0;
            int read;
            while (actualSize < dataSize && (read = stream.Read(buffer, actualSize, dataSize - actualSize)) > 0)
                actualSize += read;
            if (actualSize != dataSize)
                throw new UnexpectedStreamEndException(string.Format("Unexpected stream end. expected read {0} bytes, but was {1} bytes", dataSize, actualSize));
            return buffer;
        }

        /// <summary>
        /// Writes Environment.NewLine encoded as ASCII, two bytes on Windows and one elsewhere;
        /// GetNewLineBytesLength reports this same length.
        /// </summary>
        public static void WriteEndOfLine(this Stream stream)
        {
            stream.WriteBytes(newLineBytes);
        }

        public static int GetNewLineBytesLength()
        {
            return newLineBytes.Length;
        }

        public static long CopyTo(this Stream source, Stream target, int bufferSize, long bytesToCopy)
        {
            return source.Split(bufferSize, bytesToCopy, (bytes, count) => target.Write(bytes, 0, count));
        }

        /// <summary>
        /// Sizes the buffer to the request: below 8192 bytes it is exactly bytesToCopy (5000 gives
        /// 5000), below 1 MiB it is 8192 (100000 gives 8192), otherwise 1 MiB (2000000 gives
        /// 1048576).
        /// </summary>
        public static long CopyTo(this Stream source, Stream target, long bytesToCopy)
        {
            int bufferSize;
            if (bytesToCopy < smallBufferSize)
                bufferSize = (int)bytesToCopy;
            else
                bufferSize = bytesToCopy < bigBufferSize ? smallBufferSize : bigBufferSize;
            return CopyTo(source, target, bufferSize, bytesToCopy);
        }

        public static long Split(this Stream source, int bufferSize, long bytesToCopy, [NotNull] Action<byte[], int> action)
        {
            var buffer = new byte[bufferSize];
            return Split(source, bytesToCopy, buffer, action);
        }

        /// <summary>
        /// Each Read asks for at most the bytes still owed, so once bytesLeftToCopy reaches 0 the
        /// next Read is for zero bytes, returns 0 and ends the loop; a source that ends early stops
        /// it too. The result is the count actually handed on, e.g. 300 when 1000 were requested
        /// but the source held only 300. The callback gets the same buffer each time and must use
        /// its contents before returning.
        /// </summary>
        private static long Split([NotNull] Stream source, long bytesToCopy, byte[] buffer, [NotNull] Action<byte[], int> action)
        {
            long bytesLeftToCopy = bytesToCopy;
            while (true)
            {
                var read = source.Read(buffer, 0, (int)Math.Min(bytesLeftToCopy, buffer.Length));

                if (read <= 0)
                    break;

                bytesLeftToCopy -= read;

                action(buffer, read);
            }

            return bytesToCopy - bytesLeftToCopy;
        }

        private static long CopyPrefixTo(this Stream source, Stream target, int bufferSize, long bytesToCopy)
        {
            return source.Split(bufferSize, bytesToCopy, (bytes, count) => target.Write(bytes, 0, count));
        }

        /// <summary>
        /// Same buffer choice and chunked copy as CopyTo; the count returned is smaller than
        /// bytesToCopy when the source runs out first.
        /// </summary>
        public static long CopyPrefixTo(this Stream source, Stream target, long bytesToCopy)
        {
            int bufferSize;
            if (bytesToCopy < smallBufferSize)
                bufferSize = (int)bytesToCopy;
            else
                bufferSize = bytesToCopy < bigBufferSize ? smallBufferSize : bigBufferSize;
            return CopyPrefixTo(source, target, bufferSize, bytesToCopy);
        }

        public static void WriteASCIIString(this Stream stream, string str)
        {
            stream.WriteString(str, Encoding.ASCII);
        }

        private static readonly Encoding utf8 = new UTF8Encoding(false);

        private const int bigBufferSize = 1024 * 1024;
        private const int smallBufferSize = 8192;
        private static readonly byte[] newLineBytes = Encoding.ASCII.GetBytes(Environment.NewLine);
    }

    /// <summary>
    /// Thrown by ReadBytes when the stream ends before the requested block is full.
    /// </summary>
    internal class UnexpectedStreamEndException : Exception
    {
        public UnexpectedStreamEndException(string message)
            : base(message)
        {
        }
    }
}

namespace TelnoVik.Billy.Core.Serialization.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    internal static class ReflectionExtensions
    {
        /// <summary>
        /// True for Task and any type derived from it, which includes every Task&lt;T&gt;.
        /// </summary>
        public static bool IsMethodAsync([JetBrains.Annotations.NotNull] this MethodInfo methodInfo)
        {
            return methodInfo.ReturnType == typeof(Task) || methodInfo.ReturnType.IsSubclassOf(typeof(Task));
        }

        /// <summary>
        /// Gives the value a caller actually receives: the return type itself for non-task methods,
        /// void for a plain Task, and T for a Task&lt;T&gt;, so Task&lt;int&gt; yields int.
        /// </summary>
        public static Type GetNetworkReturnType([JetBrains.Annotations.NotNull] MethodInfo methodInfo)
        {
            if (!methodInfo.IsMethodAsync())
                return methodInfo.ReturnType;
            // A task type with no generic argument carries no result, so it counts as void.
            if (!methodInfo.ReturnType.IsGenericType)
                return typeof(void);
            return methodInfo.ReturnType.GetGenericArguments()[0];
        }

        [JetBrains.Annotations.NotNull]
        public static string GetMethodSignature([JetBrains.Annotations.NotNull] this MethodInfo methodInfo)
        {
            return methodInfo.Name + methodInfo.GetParametersDescription();
        }

        [JetBrains.Annotations.NotNull]
        public static string GetParametersDescription([JetBrains.Annotations.NotNull] this MethodInfo methodInfo)
        {
            var sb = new StringBuilder();

            // Walks down element types: arrays emit a prefix and continue, by-ref and other
            // element-bearing types are unwrapped silently, a generic type recurses into its
            // arguments and stops, and anything else contributes its Name.
            void ParseType(Type type)
            {
                var elementType = type;
                while (true)
                {
                    if (ReferenceEquals(elementType, null))
                        throw new ArgumentNullException(nameof(type), "Element type of provided type is null");
                    if (elementType.IsArray)
                    {
                        sb.Append("ArrayOf");
                        elementType = elementType.GetElementType();
                    }
                    else if (elementType.IsGenericType)
                    {
                        sb.Append("GenericOf");
                        for (var i = 0; i < elementType.GenericTypeArguments.Length; i++)
                        {
                            ParseType(elementType.GenericTypeArguments[i]);
                            
                            if (i + 1 < elementType.GenericTypeArguments.Length)
                                sb.Append("And");
                        }

                        // Returning here keeps the generic type's own name from being appended
                        // after its arguments.
                        return;
                    }
                    else if (elementType.HasElementType)
                    {
                        elementType = elementType.GetElementType();
                    }
                    else
                        break;
                }

                sb.Append(elementType.Name);
            }

            var parameterInfos = methodInfo.GetParameters();
            if (parameterInfos.Length > 0)
            {
                sb.Append("-");
                foreach (var parameter in parameterInfos)
                {
                    if (parameter.IsOut)
                        sb.Append("Out");
                    else if (parameter.ParameterType.IsByRef)
                        sb.Append("Ref");
                    ParseType(parameter.ParameterType);
                }
            }
            else
            {
                sb.Append("-NoParameters");
            }
            return sb.ToString();
        }

        public static MethodInfo GetContinueWithFunc([JetBrains.Annotations.NotNull] Type taskType)
        {
            return GetContinueWith(taskType, true);
        }

        public static MethodInfo GetContinueWithAction([JetBrains.Annotations.NotNull] Type taskType)
        {
            return GetContinueWith(taskType, false);
        }

        [JetBrains.Annotations.NotNull]
        internal static MethodInfo GetContinueWith([JetBrains.Annotations.NotNull] Type taskType, bool withFunc)
        {
            var methodInfos = taskType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            MethodInfo foundMethodInfo = null;
            for (var i = 0; i < methodInfos.Length; i++)
            {
                if (SearchContinueWith(methodInfos[i], taskType, withFunc))
                {
                    // A second match would make the choice ambiguous, so it throws rather than
                    // picking one.
                    if (foundMethodInfo != null)
                        throw new InvalidOperationException();
                    foundMethodInfo = methodInfos[i];
                }
            }
            if (foundMethodInfo == null)
                throw new InvalidOperationException();
            return foundMethodInfo;
        }

        private static bool SearchContinueWith([JetBrains.Annotations.NotNull] MethodInfo method, Type taskType, bool withFunc)
        {
            if (method.Name != "ContinueWith")
                return false;
            var parameters = method.GetParameters();
            if (parameters.Length != 1)
                return false;
            var parameterType = parameters[0].ParameterType;
            if (!parameterType.IsGenericType)
                return false;
            var expectedGenericTypeDefinition = withFunc ? typeof(Func<,>) : typeof(Action<>);
            return parameterType.GetGenericTypeDefinition() == expectedGenericTypeDefinition &&
                   parameterType.GetGenericArguments()[0] == taskType;
        }

        /// <summary>
        /// Reference types and Nullable&lt;T&gt; accept null; all other value types do not.
        /// </summary>
        public static bool TypeAllowsNullValue([JetBrains.Annotations.NotNull] this Type type)
        {
            return (!type.IsValueType) || IsNullableValueType(type);
        }

        public static bool IsNullableValueType([JetBrains.Annotations.NotNull] this Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// Searches only assemblies already loaded into the current AppDomain whose full name
        /// contains "billy" in any case, skipping dynamic ones because GetExportedTypes is not
        /// supported on them; the type itself is left out of the result.
        /// </summary>
        public static Type[] GetDerivedType(this Type type)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.FullName.IndexOf("billy", StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => assembly.GetExportedTypes())
                .Where(t => type.IsAssignableFrom(t) && t != type)
                .ToArray();
        }

        /// <summary>
        /// Same scan as GetDerivedType, but also matches types implementing a closed form of an
        /// open generic interface, so passing typeof(IComparable&lt;&gt;) finds a public type
        /// implementing IComparable&lt;int&gt;.
        /// </summary>
        public static Type[] GetDerivedTypesOfInterface(this Type type)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.FullName.IndexOf("billy", StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => assembly.GetExportedTypes())
                .Where(t => t != type && (type.IsAssignableFrom(t) || (t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == type))))
                .ToArray();
        }

        public static bool IsTask(this Type type)
        {
            return type == typeof(Task);
        }

        /// <summary>
        /// True when the base type is exactly Task and the type has one generic argument, which
        /// holds for Task&lt;int&gt;.
        /// </summary>
        public static bool IsGenericTask([JetBrains.Annotations.NotNull] this Type type)
        {
            return type.BaseType.IsTask() && type.GetGenericArguments().Length == 1;
        }

        /// <summary>
        /// Collects the methods of every implemented interface, recursively, ahead of the type's
        /// own public methods.
        /// </summary>
        public static MethodInfo[] GetAllMethods(this Type type)
        {
            IEnumerable<MethodInfo> GetMethodsRecursive(Type t)
            {
                return t.GetInterfaces().SelectMany(GetMethodsRecursive).Concat(t.GetMethods());
            }

            return GetMethodsRecursive(type).ToArray();
        }
    }
}
