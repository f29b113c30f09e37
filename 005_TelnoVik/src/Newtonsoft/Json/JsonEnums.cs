/*
 * Declares the option enums and two small contracts used by the JSON library. The settings enums
 * choose how dates, floats, nulls, defaults, references, type names and formatting are handled.
 * IArrayPool lets buffers be rented and returned, and ILineInfo reports a reader position. Three
 * of the enums are marked Flags, so their values combine bitwise.
 */
using System;

namespace Newtonsoft.Json
{
    internal enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1,
    }

    internal enum DateFormatHandling
    {
        IsoDateFormat = 0,
        MicrosoftDateFormat = 1,
    }

    internal enum DateParseHandling
    {
        None = 0,
        DateTime = 1,
        DateTimeOffset = 2,
    }

    internal enum DateTimeZoneHandling
    {
        Local = 0,
        Utc = 1,
        Unspecified = 2,
        RoundtripKind = 3,
    }

    /// <summary>
    /// IgnoreAndPopulate (3) is exactly Ignore (1) | Populate (2), so a bit test for either flag
    /// also matches the combined value.
    /// </summary>
    [Flags]
    internal enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3,
    }

    internal enum FloatFormatHandling
    {
        String = 0,
        Symbol = 1,
        DefaultValue = 2,
    }

    internal enum FloatParseHandling
    {
        Double = 0,
        Decimal = 1,
    }

    internal enum Formatting
    {
        None = 0,
        Indented = 1,
    }

    /// <summary>
    /// Rent takes only a minimum length, so callers should not rely on the returned array being
    /// exactly that size; arrays from Rent are handed back through Return.
    /// </summary>
    internal interface IArrayPool<T>
    {
        T[] Rent(int minimumLength);
        void Return(T[] array);
    }

    internal interface ILineInfo
    {
        /// <summary>
        /// HasLineInfo tells whether LineNumber and LinePosition carry meaningful values, so check
        /// it before reading them.
        /// </summary>
        bool HasLineInfo();
        int LineNumber { get; }
        int LinePosition { get; }
    }

    internal enum ContainerType
    {
        None = 0,
        Object = 1,
        Array = 2,
        Constructor = 3,
    }

    internal enum MemberSerialization
    {
        OptOut = 0,
        OptIn = 1,
        Fields = 2,
    }

    internal enum MetadataPropertyHandling
    {
        Default = 0,
        ReadAhead = 1,
        Ignore = 2,
    }

    internal enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1,
    }

    internal enum NullValueHandling
    {
        Include = 0,
        Ignore = 1,
    }

    internal enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2,
    }

    /// <summary>
    /// All (3) equals Objects (1) | Arrays (2).
    /// </summary>
    [Flags]
    internal enum SerializationTargets
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3,
    }

    internal enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2,
    }

    internal enum PropertyNullHandling
    {
        Default = 0,
        AllowNull = 1,
        Always = 2,
        DisallowNull = 3,
    }

    internal enum StringEscapeHandling
    {
        Default = 0,
        EscapeNonAscii = 1,
        EscapeHtml = 2,
    }

    internal enum FormattingDetail
    {
        Simple = 0,
        Full = 1,
    }

    /// <summary>
    /// All (3) is Objects | Arrays, while Auto (4) is a separate bit, so All does not include Auto;
    /// for example, All | Auto gives 7.
    /// </summary>
    [Flags]
    internal enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3,
        Auto = 4,
    }
}
