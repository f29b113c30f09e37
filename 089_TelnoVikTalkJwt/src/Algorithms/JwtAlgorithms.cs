/*
 * Lists the algorithm tags the factory can resolve; ES256 is the only member.
 */
namespace TelnoVik.Talk.Jwt.Algorithms;

public enum JwtAlgorithms
{
    ES256
}
