namespace Portal.DataModel.Invites
{
    /// <summary>
    /// State of an invite, written by name; no caller names a value.
    /// </summary>
    public enum InviteStatus
    {
    }

    /// <summary>
    /// Kind of an invite, written by name; no caller names a value.
    /// </summary>
    public enum InviteType
    {
    }

    /// <summary>
    /// Whether the invited user already exists, written by name; no caller names a value.
    /// </summary>
    public enum UserExistenceStatus
    {
    }
}
