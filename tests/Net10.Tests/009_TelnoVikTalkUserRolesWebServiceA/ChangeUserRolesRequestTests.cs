/*
 * Validates ApiChangeUserRolesRequest with all properties checked: a whitespace entry and an empty
 * entry give one result per list, two in all, while a request with both lists unset passes
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Talk.UserRoles.WebService.Api;
using Xunit;

namespace Tests.TelnoVikTalkUserRolesWebServiceA;

public class ChangeUserRolesRequestTests
{
    [Fact]
    public void Blank_role_ids_are_refused_in_each_list_and_missing_lists_pass()
    {
        var request = new ApiChangeUserRolesRequest { AddedRoleIds = ["admin", " "], RemovedRoleIds = [""] };
        var results = new List<ValidationResult>();

        Assert.False(Validator.TryValidateObject(request, new ValidationContext(request), results, true));
        Assert.Equal(2, results.Count);
        var empty = new ApiChangeUserRolesRequest();
        Assert.True(Validator.TryValidateObject(empty, new ValidationContext(empty), new List<ValidationResult>(), true));
    }
}
