namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    /// <summary>
    /// The collection a json enumerable operation builds.
    /// </summary>
    internal enum JsonEnumerableType
    {
        JsonList,
        JsonHashSet
    }

    /// <summary>
    /// The side a pad operation fills.
    /// </summary>
    internal enum PadOperationKind
    {
        Left,
        Right
    }

    /// <summary>
    /// Which digits a digits operation counts: of the integer part, of the fraction, or all.
    /// </summary>
    internal enum DigitsMode
    {
        Integer,
        Fraction,
        Total
    }
}
