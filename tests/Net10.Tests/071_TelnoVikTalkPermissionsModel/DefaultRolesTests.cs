/*
 * Checks that mapping each of DefaultRoles.AllDefaultTypes through GetRoleByType yields AllRoleIds
 * in order, and that an undefined value throws.
 */
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.Permissions.Model;
using Xunit;

namespace Tests.PermissionsModel;

public class DefaultRolesTests
{
    [Fact]
    public void EachDefaultTypeMapsToItsRoleAndAnUnknownOneThrows()
    {
        Assert.Equal(DefaultRoles.AllRoleIds, DefaultRoles.AllDefaultTypes.Select(t => DefaultRoles.GetRoleByType(t).RoleId));
        Assert.Throws<ArgumentOutOfRangeException>(() => DefaultRoles.GetRoleByType((DefaultUserRoleType)99));
    }
}
