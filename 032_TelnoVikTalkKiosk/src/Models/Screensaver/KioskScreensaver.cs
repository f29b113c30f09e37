/*
 * Screensaver record of a domain: a key, the original file name and storage path, an upload time
 * and whether it is on by default. Create fills each of these from its arguments, taking DomainId
 * from the domain and the current UTC time unless an upload date is given.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Models.Screensaver;

/// <summary>
/// Screensaver stored per organisation, kept like KioskWallpaper.
/// </summary>
public class KioskScreensaver : IHasPrimaryKey<string>
{
    public string Id { get; private set; }

    public string DomainId { get; private set; }

    public string Key { get; private set; }

    public string FileName { get; private set; }

    public string Path { get; private set; }

    public DateTime UploadDate { get; private set; }

    /// <summary>
    /// This is the only public setter, so the default flag can change after creation while the
    /// other fields have private setters.
    /// </summary>
    public bool IsEnabledByDefault { get; set; }

    public static KioskScreensaver Create(UserDomain domain,
                                          string fileName,
                                          string key,
                                          string path,
                                          bool isEnabledByDefault = false,
                                          DateTime? uploadDate = null)
        => new()
           {
               DomainId = domain.Id,
               FileName = fileName,
               Key = key,
               Path = path,
               IsEnabledByDefault = isEnabledByDefault,
               UploadDate = uploadDate ?? DateTime.UtcNow
           };
}
