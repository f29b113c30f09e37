/*
 * Error body that adds the conflicting resource id to the common error fields. It is marked
 * obsolete in favour of the CerberusV2_2 module.
 */
using JetBrains.Annotations;

namespace Portal.DataModel.CerberusV2
{
    [PublicAPI, System.Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    internal class CreatePandoraResourceErrorResponse : Portal.Common.ErrorResponse
    {
        public PandoraResourceId ConflictingPandoraResourceId { get; set; }
    }
}
