/*
 * Turns a resource search request into a MongoDB filter for any Resource subtype. The result is an
 * AND of a removal filter and a membership filter, and the membership filter always restricts to
 * the request's domain.
 */
using System;
using System.Linq;

using MongoDB.Driver;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Users;

namespace TelnoVik.Talk.Resources
{
    public static class ResourceSearchRequestBuilders
    {
        public static FilterDefinition<T> ToResourceFilterDefinition<T>(this ResourceSearchRequest searchRequest)
            where T : Resource
        {
            // Removed resources are excluded unless the request asks for them; Filter.Empty
            // matches every document.
            var filterDefinition = searchRequest.IncludeRemoved
                                       ? Builders<T>.Filter.Empty
                                       : Builders<T>.Filter.Where(w => !w.IsRemoved);
            // For All, a user-scoped search needs MemberId in UserIds, and any other scope returns
            // the whole domain. OwnedByUser matches the creator. AvailableToUser matches resources
            // the member is listed on but did not create, so it never overlaps OwnedByUser. Any
            // other enum value raises BadRequestException.
            var membershipFilterDefinition = searchRequest.Membership switch
                {
                    ResourceMembership.All => searchRequest.SearchScope == SearchScope.User
                                                  ? Builders<T>.Filter.Where(r => r.UserIds.Contains(searchRequest.MemberId) && r.DomainId == searchRequest.DomainId)
                                                  : Builders<T>.Filter.Where(r => r.DomainId == searchRequest.DomainId),
                    ResourceMembership.OwnedByUser => Builders<T>.Filter.Where(w => w.CreatedBy.Id == searchRequest.MemberId && w.DomainId == searchRequest.DomainId),
                    ResourceMembership.AvailableToUser => Builders<T>.Filter.Where(w => w.CreatedBy.Id != searchRequest.MemberId
                                                                                        && w.UserIds.Contains(searchRequest.MemberId)
                                                                                        && w.DomainId == searchRequest.DomainId),
                    _ => throw new BadRequestException(
                        $"Неизвестное значение параметра Membership = '{searchRequest.Membership}'",
                        userFriendlyMessage: "Неизвестное значение параметра Membership = '{membership}'",
                        args: searchRequest.Membership),
                };

            // The & operator yields an AND: with IncludeRemoved false and OwnedByUser, a match
            // must be not removed, created by the member and in the domain.
            return filterDefinition & membershipFilterDefinition;
        }
    }
}
