/*
 * One secret key bound from configuration; it is null until bound.
 */
namespace TelnoVik.Talk.Common.Configuration;

public class SecretConfiguration
{
    public string SecretKey { get; set; }
}
