/*
 * A const, so assemblies that reference it embed the value at build time.
 */
namespace TelnoVik.Talk;

public static class ProductBackendVersion
{
    public const string Value = "0.9.0";
}
