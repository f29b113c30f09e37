/*
 * Role a user played on a resource: created, modified or removed it.
 */
namespace TelnoVik.Talk.Resources;

public enum ResourceUserType
{
    Creator,
    Modifier,
    Remover
}
