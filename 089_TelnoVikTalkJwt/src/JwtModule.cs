/*
 * Registers the generator, the factory and the ES256 implementation as singletons. Because
 * IJwtAlgorithm can have several registrations, the factory receives all of them as an
 * IEnumerable, so a new algorithm needs its own AddSingleton line.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Jwt.Algorithms;

namespace TelnoVik.Talk.Jwt
{
    public class JwtModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<IJwtTokenGenerator, JwtTokenGenerator>();
            dependencies.AddSingleton<IJwtAlgorithmFactory, JwtAlgorithmFactory>();
            dependencies.AddSingleton<IJwtAlgorithm, JwtES256Algorithm>();
        }
    }
}
