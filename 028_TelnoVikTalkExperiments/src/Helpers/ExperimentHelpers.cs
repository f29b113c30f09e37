/*
 * Turns an identifier and an experiment version into a bucket from 0 to 99 with a hash that
 * depends only on the characters, unlike string.GetHashCode, which .NET randomizes per process, so
 * a value keeps its bucket across restarts and servers.
 */
namespace TelnoVik.Talk.Experiments.Helpers;

internal static class ExperimentHelpers
{
    /// <param name="str">Уникальная идентифицирующая строка</param>
    /// <param name="version">Версия эксперимента</param>
    /// <returns>от 0 до 99</returns>
    public static int CalculatePercent(string str, int version)
    {
        var hash = GetStableHashCode(str + "_" + version);
        // The remainder lies in -99..99, so Abs yields 0..99; for example -1234 % 100 = -34 gives
        // 34.
        return Math.Abs(hash % 100);
    }

    private static int GetStableHashCode(string str)
    {
        var hash1 = 5381;
        var hash2 = hash1;

        for (var index = 0; index < str.Length && str[index] != 0; index += 2)
        {
            hash1 = ((hash1 << 5) + hash1) ^ str[index];
            if (index == str.Length - 1 || str[index + 1] == '\0')
                break;

            hash2 = ((hash2 << 5) + hash2) ^ str[index + 1];
        }

        return hash1 + (hash2 * 1566083941);
    }
}
