// TelnoVik.LIT.KELite.Core.Service: what the program runs on: the system, the runtime, the core's version and the GOST
// crypto provider's. The provider is the one registered in the system's list of crypto providers (the registry on
// Windows; Mono keeps no such list, so there it is reported as missing, version 0.0).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace TelnoVik.LIT.KELite.Core.Service
{
    public interface IUserEnvironment
    {
        Version KELiteCoreVersion { get; }

        /// <summary>0.0 when no GOST crypto provider is installed.</summary>
        Version CryptoProviderVersion { get; }
    }

    public class UserEnvironment : IUserEnvironment
    {
        private const string providersKey = @"SOFTWARE\Microsoft\Cryptography\Defaults\Provider";
        /// <summary>The provider types of the GOST algorithms (2001, 2012 with 256 and 512 bit keys).</summary>
        private static readonly int[] gostProviderTypes = {75, 80, 81};

        public Version KELiteCoreVersion => typeof(UserEnvironment).Assembly.GetName().Version;

        public Version CryptoProviderVersion
        {
            get
            {
                using (var providers = Registry.LocalMachine.OpenSubKey(providersKey))
                {
                    if (providers == null) return new Version(0, 0);
                    foreach (var name in providers.GetSubKeyNames())
                    {
                        using (var provider = providers.OpenSubKey(name))
                        {
                            if (!(provider?.GetValue("Type") is int type) || Array.IndexOf(gostProviderTypes, type) < 0) continue;
                            var imagePath = Environment.ExpandEnvironmentVariables(provider.GetValue("Image Path") as string ?? "");
                            if (!Path.IsPathRooted(imagePath))
                                imagePath = Path.Combine(Environment.SystemDirectory, imagePath);
                            if (!File.Exists(imagePath)) continue;
                            var info = FileVersionInfo.GetVersionInfo(imagePath);
                            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                        }
                    }
                }
                return new Version(0, 0);
            }
        }

        /// <summary>One "name: value" line each, for the user to copy to support.</summary>
        public string GetEnvironmentInfo()
        {
            var builder = new StringBuilder();
            builder.AppendLine("Операционная система: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)"));
            builder.AppendLine("Среда выполнения: " + RuntimeDescription());
            builder.AppendLine("Версия ядра: " + KELiteCoreVersion);
            builder.AppendLine("Версия криптопровайдера: " + CryptoProviderVersion);
            builder.AppendLine("Региональные настройки: " + CultureInfo.CurrentCulture.Name);
            return builder.ToString();
        }

        private static string RuntimeDescription()
        {
            var mono = Type.GetType("Mono.Runtime")?.GetMethod("GetDisplayName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            return mono != null ? "Mono " + mono.Invoke(null, null) : ".NET Framework " + Environment.Version;
        }
    }

    /// <summary>The parameters an error while adding a document carries about the organization it concerns.</summary>
    public enum AdditionExceptionParams
    {
        OrganizationId,
        OrganizationKey,
        OrganizationInnKpp,
        OrganizationRegNumber
    }
}
