/*
 * Converts a Cerberus create response into a CreatePandoraResourceResult. 201 Created is read as
 * the new PandoraResourceId and returned as a success. 409 Conflict is read as an error body, and
 * its ConflictingPandoraResourceId is passed on with the status and messages. CanMap admits only
 * these two codes, and Map throws for anything else.
 */
using System;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core.Model;

namespace Portal.CerberusV2
{
    internal class CreatePandoraResourceResultMapper : IResponseMapper<CreatePandoraResourceResult>
    {
        public static readonly CreatePandoraResourceResultMapper Instance = new CreatePandoraResourceResultMapper();

        public bool CanMap(Response response) => response.Code == ResponseCode.Created || response.Code == ResponseCode.Conflict;

        public CreatePandoraResourceResult Map(Response response)
        {
            if (response.Code == ResponseCode.Created)
            {
                var createPandoraResourceId = JsonSerializer.Instance.Deserialize<PandoraResourceId>(response.Content.ToMemoryStream());
                // Success keeps the numeric status, here 201, alongside the deserialized id.
                return CreatePandoraResourceResult.CreateSuccessful((int)response.Code, createPandoraResourceId);
            }

            if (response.Code == ResponseCode.Conflict)
            {
                var createPandoraResourceErrorResponse =
                    JsonSerializer.Instance.Deserialize<CreatePandoraResourceErrorResponse>(response.Content.ToMemoryStream());

                return CreatePandoraResourceResult.CreateServiceError((int)response.Code, createPandoraResourceErrorResponse.ErrorStatus,
                    createPandoraResourceErrorResponse.ErrorMessages, createPandoraResourceErrorResponse.ConflictingPandoraResourceId);
            }

            // Reached only for a code that CanMap would have rejected.
            throw new ArgumentOutOfRangeException();
        }
    }
}
