/*
 * Parameters of a paged user search within one domain: the term and the fields it filters,
 * excluded user types, ordering choices and an active-only switch.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Enums;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Platform.Users.Models;

public class SearchUsersModel
{
    /// <summary>
    /// Take and Skip default to 0 when not set.
    /// </summary>
    public int Take { get; init; }
    public int Skip { get; init; }

    /// <summary>
    /// Required members must be set in the object initializer.
    /// </summary>
    public required string DomainId { get; init; }
    public string? SearchTerm { get; init; }
    public required HashSet<SearchUserFields> FilterFields { get; init; }
    public required HashSet<UserType> IgnoredUserTypes { get; init; }

    public OrderByDirection OrderDirection { get; init; }
    public bool OrderByFullName { get; init; }
    public bool OrderBySurname { get; init; }

    public bool ActiveOnly { get; init; }
}
