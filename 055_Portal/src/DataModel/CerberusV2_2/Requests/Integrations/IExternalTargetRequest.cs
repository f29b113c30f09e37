namespace Portal.DataModel.CerberusV2_2.Requests.Integrations
{
    /// <summary>
    /// A request about one kind of outside target ("external-target-type").
    /// </summary>
    public interface IExternalTargetRequest
    {
        ExternalTargetType ExternalTargetType { get; }
    }
}
