namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SetOperations
{
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.Updates;

    /// <summary>
    /// Sets the operations and operations groups allowed or denied on a Pandora resource; made by
    /// SetPandoraResourceOperationsRequestBuilder.
    /// </summary>
    public class SetPandoraResourceOperationsRequest : CerberusV2.IServiceNameRequest
    {
        internal SetPandoraResourceOperationsRequest(string service, PandoraResourceId id, PandoraPermissionsOperationsUpdate update)
        {
            Service = service;
            Id = id;
            Update = update;
        }

        public string Service { get; }

        public PandoraResourceId Id { get; }

        public PandoraPermissionsOperationsUpdate Update { get; }
    }
}
