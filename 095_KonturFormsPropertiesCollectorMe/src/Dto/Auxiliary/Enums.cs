namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    /// <summary>
    /// Value types of operations: the literal types named by the "type" attribute (String is the
    /// text type, also named Text), plus Var (a path read in a filter), Variable (an external
    /// "%name") and PrivateSet (a path over a repeated element, read as a list).
    /// </summary>
    internal enum ValueType
    {
        Decimal,
        Text,
        String = Text,
        Fraction,
        Date,
        Bool,
        JsonObject,
        JsonList,
        JsonHashSet,
        Var,
        Variable,
        PrivateSet
    }

    /// <summary>
    /// When a property is raised: Single once per document (the default), All once per item of
    /// its value, Cooldown once per repeated element it matches. Gg names the mode of the
    /// properties raised by the document's Execute, which is Single.
    /// </summary>
    internal enum PropertyCollectingMode
    {
        Single,
        All,
        Cooldown,
        Gg = Single
    }

    /// <summary>
    /// The kinds of compiled operation results; Custom carries its own CLR type.
    /// </summary>
    internal enum OperationResultType
    {
        Unknown,
        Bool,
        NullableDecimal,
        String,
        NullableInt,
        Int,
        NullableDate,
        PrivateSet,
        JsonObject,
        JsonList,
        JsonHashSet,
        Custom
    }
}
