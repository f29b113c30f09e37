/*
 * Picks, from every IJwtAlgorithm injected by the container, the one whose tag matches the
 * requested value. It scans in enumeration order and returns the first match.
 */
namespace TelnoVik.Talk.Jwt.Algorithms;

public class JwtAlgorithmFactory : IJwtAlgorithmFactory
{
    private readonly IEnumerable<IJwtAlgorithm> _algorithms;
    
    public JwtAlgorithmFactory(IEnumerable<IJwtAlgorithm> algorithms)
    {
        _algorithms = algorithms;
    }
    
    public IJwtAlgorithm Get(JwtAlgorithms algorithm)
    {
        foreach (var jwtAlgorithm in _algorithms)
        {
            if (jwtAlgorithm.Algorithm == algorithm) return jwtAlgorithm;
        }

        // Reached when no implementation carries the tag, for example an enum member added without
        // registering its class.
        throw new ArgumentException($"Неизвестный алгоритм {algorithm}");
    }
}
