/*
 * Marker attribute for constructors, with no data or logic.
 */
namespace TelnoVik.Talk.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public class UsedAsBsonConstructorAttribute : Attribute
    {
    }
}
