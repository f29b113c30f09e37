/*
 * Lists the outcomes of creating an abonent. Success is 1, so the default value 0 matches no
 * member, and the later members run from 2 to 8.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public enum AbonentCreationResult
{
    Success = 1,
    InnValidationError,
    KppValidationError,
    NameValidationError,
    OrganizationIsLiquidated,
    DuplicatingOrganizationsExists,
    DuplicatingHeadOrLargestOrganizationExists,
    InternalServerErrorResult
}
