/*
 * Loads certificate bytes by name, using a file on disk when one exists and otherwise a manifest
 * resource in an assembly. The result is kept per name for the life of the process. Because the
 * cache key is the filename alone, a later call with a different assembly type gets the first
 * result for that name. A lookup that throws adds nothing to the cache, so it is tried again next
 * time.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

namespace TelnoVik.Talk.Broadcasting.Executors.Certificates
{
    internal static class CertificateHelpers
    {
        public static byte[] CachedGetCertificate(string filename, Type assemblyType = null)
        {
            return Cache.GetOrAdd(filename, _ => GetCertificate(filename, assemblyType));
        }

        private static byte[] GetCertificate(string filename, Type assemblyType = null)
        {
            if (File.Exists(filename))
            {
                return File.ReadAllBytes(filename);
            }

            // With no type given, resources are looked up in the assembly that contains this
            // helper class.
            var currentTypeInfo = assemblyType == null ?
                                      typeof(CertificateHelpers).GetTypeInfo() :
                                      assemblyType.GetTypeInfo();
            // The resource name is the fixed namespace prefix followed by the filename exactly as
            // passed.
            using var stream = currentTypeInfo.Assembly.GetManifestResourceStream(PathPrefix + filename);
            if (stream == null)
                throw new ArgumentException(
                    $"Не удалось найти сертификат по пути '{filename}'. Возможно он не был добавлен как Embedded resource");
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        private const string PathPrefix = "TelnoVik.Talk.Broadcasting.Executors.Certificates.";
        private static readonly ConcurrentDictionary<string, byte[]> Cache = new();
    }
}
