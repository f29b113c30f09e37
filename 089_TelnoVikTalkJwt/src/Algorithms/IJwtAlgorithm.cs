/*
 * Maps an algorithm tag to a JWT library signer built from a key string.
 */
namespace TelnoVik.Talk.Jwt.Algorithms;

public interface IJwtAlgorithm
{
    public JwtAlgorithms Algorithm { get; }
    public JWT.Algorithms.IJwtAlgorithm Initialize(string encryptKey);
}
