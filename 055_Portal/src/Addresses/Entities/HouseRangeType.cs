namespace Portal.Addresses.Entities
{
    /// <summary>
    /// Which house numbers a range holds; no caller names a value.
    /// </summary>
    public enum HouseRangeType
    {
    }
}
