/*
 * Signs a configured payload with the chosen algorithm and returns the token string.
 */
using TelnoVik.Talk.Jwt.Algorithms;
using TelnoVik.Talk.Jwt.Configuration;

namespace TelnoVik.Talk.Jwt;

public interface IJwtTokenGenerator
{
    string Generate(JwtAlgorithms algorithm, JwtTokenConfiguration configuration);
}
