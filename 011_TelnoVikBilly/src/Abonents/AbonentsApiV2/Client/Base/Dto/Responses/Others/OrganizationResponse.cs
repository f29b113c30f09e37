/*
 * Result record for an abonent creation outcome, built through static factories, one per
 * AbonentCreationResult value shown. Outcomes without text use string.Empty for Message. Every
 * factory except DuplicatingOrganizationsExists passes an empty Conflicts array. Only
 * DuplicatingHeadOrLargestOrganizationExists can set MostActualHeadOrLargestOrganizationId; the
 * other factories leave it at its default null.
 */
using System;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record OrganizationResponse(
    AbonentCreationResult AbonentCreationResult,
    string Message,
    (Guid, bool)[] Conflicts,
    Guid? MostActualHeadOrLargestOrganizationId = default)
{
    /// <summary>
    /// Success has an empty message and no conflicts, so Message and Conflicts are non-null here.
    /// </summary>
    public static OrganizationResponse Success()
    {
        return new OrganizationResponse(
            AbonentCreationResult.Success,
            string.Empty,
            Array.Empty<(Guid, bool)>());
    }

    public static OrganizationResponse InnValidationError(string message)
    {
        return new OrganizationResponse(
            AbonentCreationResult.InnValidationError,
            message,
            Array.Empty<(Guid, bool)>());
    }
    
    public static OrganizationResponse KppValidationError(string message)
    {
        return new OrganizationResponse(
            AbonentCreationResult.KppValidationError,
            message,
            Array.Empty<(Guid, bool)>());
    }

    public static OrganizationResponse NameValidationError(string message)
    {
        return new OrganizationResponse(
            AbonentCreationResult.NameValidationError,
            message,
            Array.Empty<(Guid, bool)>());
    }

    public static OrganizationResponse OrganizationIsLiquidated(string message)
    {
        return new OrganizationResponse(
            AbonentCreationResult.OrganizationIsLiquidated,
            message,
            Array.Empty<(Guid, bool)>());
    }

    /// <summary>
    /// The only factory that forwards a given conflicts array, passed through unchanged, so its
    /// contents and nullness come from the caller.
    /// </summary>
    public static OrganizationResponse DuplicatingOrganizationsExists(
        (Guid, bool)[] conflicts)
    {
        return new OrganizationResponse(
            AbonentCreationResult.DuplicatingOrganizationsExists,
            string.Empty,
            conflicts);
    }

    /// <summary>
    /// With no argument, MostActualHeadOrLargestOrganizationId stays null, as with every other
    /// factory.
    /// </summary>
    public static OrganizationResponse DuplicatingHeadOrLargestOrganizationExists(Guid? mostActualHeadOrLargestOrganizationId = null)
    {
        return new OrganizationResponse(
            AbonentCreationResult.DuplicatingHeadOrLargestOrganizationExists,
            string.Empty,
            Array.Empty<(Guid, bool)>(),
            mostActualHeadOrLargestOrganizationId);
    }
    
    public static OrganizationResponse InternalServerErrorResult(string message)
    {
        return new OrganizationResponse(
            AbonentCreationResult.InternalServerErrorResult,
            message,
            Array.Empty<(Guid, bool)>());
    }
}
