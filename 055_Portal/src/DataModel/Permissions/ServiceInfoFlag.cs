using System;

namespace Portal.DataModel.Permissions
{
    /// <summary>
    /// Flags of a permission record; stored and sent as their integer value.
    /// </summary>
    [Flags]
    public enum ServiceInfoFlag
    {
        Enabled = 1,
        Deleted = 2
    }
}
