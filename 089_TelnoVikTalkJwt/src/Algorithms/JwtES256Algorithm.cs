/*
 * Builds an ES256 signer from a base64-encoded EC private key, decoding and importing the key on
 * every Initialize call.
 */
using System.Security.Cryptography;

namespace TelnoVik.Talk.Jwt.Algorithms;

public class JwtES256Algorithm : IJwtAlgorithm
{
    public JwtAlgorithms Algorithm => JwtAlgorithms.ES256;
    
    public JWT.Algorithms.IJwtAlgorithm Initialize(string encryptKey)
    {
        var converted = Convert.FromBase64String(encryptKey);
        var key = ECDsa.Create();
        // Invalid base64 fails earlier with FormatException; bytes that are not an EC private key
        // make this import throw.
        key.ImportECPrivateKey(converted, out _);

        return new JWT.Algorithms.ES256Algorithm(ECDsa.Create(), key);
    }
}
