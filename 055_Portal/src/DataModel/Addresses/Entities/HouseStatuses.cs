namespace Portal.DataModel.Addresses.Entities
{
    /// <summary>
    /// Ownership status of a house; no caller names a value.
    /// </summary>
    public enum EstateStatus
    {
    }

    /// <summary>
    /// Construction status of a house; no caller names a value.
    /// </summary>
    public enum StructureStatus
    {
    }
}
