/*
 * Maps invite creation responses to CreateInviteResult. CanMap accepts only 201 Created and 409
 * Conflict, and Map deserializes the JSON body into the success or error model for that code. Map
 * must only be called after CanMap returns true, since any other code throws
 * ArgumentOutOfRangeException.
 */
using System;
using Portal.Common;
using Portal.DataModel.Invites;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Invites
{
    public class CreateInviteResultMapper : IResponseMapper<CreateInviteResult>
    {
        public static readonly CreateInviteResultMapper Instance = new CreateInviteResultMapper();

        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Created || response.Code == ResponseCode.Conflict;
        }

        public CreateInviteResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Created:
                    var successResponse = JsonSerializer.Instance.Deserialize<CreateInviteResponse>(response.Content.ToMemoryStream());
                    return CreateInviteResult.CreateSuccessful((int)response.Code, successResponse);
                case ResponseCode.Conflict:
                    var errorResponse = JsonSerializer.Instance.Deserialize<CreateInviteErrorResponse>(response.Content.ToMemoryStream());
                    // A 409 body carries the ids of invites that block creation, and they are
                    // passed on so the result's ConflictedInvitesIds lists them.
                    return CreateInviteResult.CreateServiceError((int)response.Code, errorResponse.ErrorStatus, errorResponse.ErrorMessages, errorResponse.ConflictedInvitesIds);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
