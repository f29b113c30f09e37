namespace Portal.Addresses
{
    /// <summary>
    /// Level of an address object (region, district, city, street...); no caller names a value.
    /// </summary>
    public enum AddressObjectLevel
    {
    }

    /// <summary>
    /// Whether an address object is current; no caller names a value.
    /// </summary>
    public enum RelevanceState
    {
    }
}
