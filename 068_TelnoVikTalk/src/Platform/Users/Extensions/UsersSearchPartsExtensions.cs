/*
 * Builds LINQ predicates over User from a parsed search term, plus helpers that choose ascending
 * or descending order from an OrderByDirection value. The name filter joins one clause per word
 * with AND, and each clause joins prefix matches over the selected hex name fields with OR. The
 * email filter joins the words' hex forms with the space's hex and prefix-matches EmailHex. The
 * department and post filters look for the lower-cased raw term as a substring, and the phone
 * filter looks for PhoneSearchTerm in any of the three numbers.
 */
using System.Linq.Expressions;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Models;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Platform.Users.Extensions;

/// <summary>
/// User filters of a search term: every word must start one of the chosen name fields (compared as
/// lower-case hex, so case does not matter); the other fields match the whole term.
/// </summary>
public static class UsersSearchPartsExtensions
{
    public static Expression<Func<User, bool>> GetNameFilter(this UsersSearchParts searchParts, NameFilterFields fields)
    {
        // The filter starts from true, so an empty Parts gives a filter that matches every user.
        Expression<Func<User, bool>> filter = user => true;
        foreach (var hex in searchParts.Parts.Select(p => p.HexPart))
        {
            // This clause starts from false, so if no name field is selected each word matches
            // nothing and the combined filter rejects every user.
            Expression<Func<User, bool>> part = user => false;
            if (fields.Firstname)
                part = part.Or(u => u.FirstnameHex.StartsWith(hex));
            if (fields.Surname)
                part = part.Or(u => u.SurnameHex.StartsWith(hex));
            if (fields.Patronymic)
                part = part.Or(u => u.PatronymicHex.StartsWith(hex));
            // With the words "ivan pet" and the Firstname and Surname fields, the result is (first
            // or surname starts with hex of ivan) AND (first or surname starts with hex of pet).
            filter = filter.And(part);
        }
        return filter;
    }

    public static Expression<Func<User, bool>> GetDepartmentFilter(this UsersSearchParts searchParts)
    {
        var term = searchParts.Term();
        // Users with a null Department are excluded before the field is lowered.
        return u => u.Department != null && u.Department.ToLower().Contains(term);
    }

    public static Expression<Func<User, bool>> GetEmailFilter(this UsersSearchParts searchParts)
    {
        var hex = string.Join(UsersSearchParts.SpaceHex, searchParts.Parts.Select(p => p.HexPart));
        return u => u.EmailHex.StartsWith(hex);
    }

    public static Expression<Func<User, bool>> GetPhoneFilter(this UsersSearchParts searchParts)
    {
        var digits = searchParts.PhoneSearchTerm;
        // A user matches if any non-null phone contains the digits.
        return u => (u.InnerPhone != null && u.InnerPhone.Contains(digits))
                    || (u.MobilePhone != null && u.MobilePhone.Contains(digits))
                    || (u.TownPhone != null && u.TownPhone.Contains(digits));
    }

    public static Expression<Func<User, bool>> GetPostFilter(this UsersSearchParts searchParts)
    {
        var term = searchParts.Term();
        return u => u.Post != null && u.Post.ToLower().Contains(term);
    }

    /// <summary>
    /// The enum is written as Search.OrderByDirection because inside this class the plain name
    /// refers to this method.
    /// </summary>
    public static IOrderedQueryable<T> OrderByDirection<T, TKey>(this IQueryable<T> query, Expression<Func<T, TKey>> key, OrderByDirection direction)
        => direction == Search.OrderByDirection.Desc ? query.OrderByDescending(key) : query.OrderBy(key);

    public static IOrderedQueryable<T> ThenByDirection<T, TKey>(this IOrderedQueryable<T> query, Expression<Func<T, TKey>> key, OrderByDirection direction)
        => direction == Search.OrderByDirection.Desc ? query.ThenByDescending(key) : query.ThenBy(key);

    /// <summary>
    /// Joins the raw words with single spaces and lower-cases them with the invariant culture; the
    /// parts "Head" and "Office" give "head office".
    /// </summary>
    private static string Term(this UsersSearchParts searchParts)
        => string.Join(" ", searchParts.Parts.Select(p => p.RawPart)).ToLowerInvariant();
}
