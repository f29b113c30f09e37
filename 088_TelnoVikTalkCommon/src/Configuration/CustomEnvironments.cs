/*
 * Environment names that combine deployment flavour with stage; callers compare them
 * case-insensitively.
 */
namespace TelnoVik.Talk.Common.Configuration;

public static class CustomEnvironments
{
    public static string OnPremDevelopment => "OnPrem.Development";
    public static string OnPremProduction => "OnPrem.Production";
    public static string CloudDevelopment => "Cloud.Development";
    public static string CloudProduction => "Cloud.Production";
}
