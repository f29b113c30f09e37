/*
 * Maps a user and experiment version to a fixed bucket from 0 to 99. The hash gives the same value
 * in every process, unlike string.GetHashCode, which .NET randomizes per process.
 */
namespace TelnoVik.Talk.Experiments;

internal static class ExperimentHelpers
{
    public static int CalculatePercent(string userId, int version)
    {
        // The remainder lies between -99 and 99, so Math.Abs cannot overflow here.
        return Math.Abs(GetStableHashCode($"{userId}_{version}") % 100);
    }

    private static int GetStableHashCode(string str)
    {
        // https://github.com/microsoft/referencesource/blob/master/mscorlib/system/string.cs#L852-L903
        var hash1 = 5381;
        var hash2 = hash1;

        for (var i = 0; i < str.Length && str[i] != '\0'; i += 2)
        {
            hash1 = ((hash1 << 5) + hash1) ^ str[i];
            if (i == str.Length - 1 || str[i + 1] == '\0')
                break;
            hash2 = ((hash2 << 5) + hash2) ^ str[i + 1];
        }

        return hash1 + (hash2 * 1566083941);
    }
}
