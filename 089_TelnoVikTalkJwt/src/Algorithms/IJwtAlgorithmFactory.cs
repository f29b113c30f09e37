/*
 * Looks up the algorithm implementation registered for a given enum value.
 */
namespace TelnoVik.Talk.Jwt.Algorithms;

public interface IJwtAlgorithmFactory
{
    public IJwtAlgorithm Get(JwtAlgorithms algorithm);
}
