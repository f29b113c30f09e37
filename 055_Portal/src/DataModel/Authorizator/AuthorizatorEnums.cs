namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Kind of an authorizator object; Global stands for the whole system.
    /// </summary>
    public enum AuthorizatorObjectType
    {
        Global
    }

    /// <summary>
    /// Level of an authorizator permission; Show is the lowest.
    /// </summary>
    public enum AuthorizatorAccessLevel
    {
        Show
    }
}
