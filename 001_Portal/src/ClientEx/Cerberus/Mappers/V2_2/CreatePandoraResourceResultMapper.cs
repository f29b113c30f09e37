/*
 * Maps a create-Pandora-resource response to a CreatePandoraResourceResult. CanMap accepts only
 * Created and Conflict. Map deserializes the body from a memory stream: for Created into the new
 * resource id, and for Conflict into an error body whose conflicting resource id is placed in the
 * service-error result.
 */
using System;
using JetBrains.Annotations;
using Portal.ClientEx.Cerberus.V2_2;
using Portal.Common;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
using Portal.DataModel.CerberusV2_2.Responses.Integrations;
using Vostok.Clusterclient.Core.Model;
#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace Portal.ClientEx.Cerberus.Mappers.V2_2
{
    [NotNull]
    internal class CreatePandoraResourceResultMapper : IResponseMapper<CreatePandoraResourceResult>
    {
        public static readonly CreatePandoraResourceResultMapper Instance = new CreatePandoraResourceResultMapper();

        public bool CanMap(Response response)
            => response.Code == ResponseCode.Created || response.Code == ResponseCode.Conflict;

        public CreatePandoraResourceResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Created:
                    var okResponse = JsonSerializer.Instance.Deserialize<PandoraResourceId>(response.Content.ToMemoryStream());
                    return CreatePandoraResourceResult.CreateSuccessful((int)response.Code, okResponse);

                case ResponseCode.Conflict:
                    var errorResponse = JsonSerializer.Instance.Deserialize<CreatePandoraResourceErrorResponse>(response.Content.ToMemoryStream());

                    // The HTTP code is kept next to the service's error status and messages, and
                    // the result also receives the id of the resource that caused the conflict.
                    return CreatePandoraResourceResult.CreateServiceError(
                        (int)response.Code,
                        errorResponse.ErrorStatus,
                        errorResponse.ErrorMessages,
                        errorResponse.ConflictingPandoraResourceId);

                // Reached only when Map is called for a code that CanMap rejects; it throws
                // instead of returning a result.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
