/*
 * Keeps an API key and its expiry in one text file as "key expiry". It gives the key back only
 * while that expiry lies in the future.
 */
using System.Globalization;

namespace TelnoVik.Talk.ConferenceTools.Session.Store;

public class ApiKeyStore
{
    public ApiKeyStore(string path = "./", string? fileName = null)
    {
        // A null file name falls back to the default store file under the given directory.
        if (fileName == null)
        {
            fileName = _defaultFileName;
        }

        _fullPath = Path.Combine(path, fileName);
    }

    public bool TryGetApiKey(out string? apiKey)
    {
        apiKey = null;

        if (File.Exists(_fullPath))
        {
            // The split is limited to two parts, so only the first space separates the key from
            // the date.
            var keyExpireDatePairs = File.ReadAllText(_fullPath).Split(" ", 2);
            // The date is read as UTC. An unparsable or already passed date returns false and
            // leaves apiKey null.
            if (DateTime.TryParse(keyExpireDatePairs[1], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var expireDate) && expireDate > DateTime.UtcNow)
            {
                apiKey = keyExpireDatePairs[0];
                return true;
            }

            return false;
        }

        return false;
    }

    public void UpdateApiKey(string apiKey, DateTime expireDateTime)
    {
        // The "u" format writes a sortable universal date ending in Z, which TryGetApiKey parses
        // back as UTC.
        var fileContent = $"{apiKey} {expireDateTime:u}";
        File.WriteAllText(_fullPath, fileContent);
    }

    private readonly string _fullPath;
    private readonly string _defaultFileName = "apiKeyStore.txt";
}
