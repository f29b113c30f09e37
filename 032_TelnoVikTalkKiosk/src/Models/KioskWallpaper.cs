/*
 * Stored wallpaper record scoped to a user domain and keyed by a string Id. Every property except
 * IsEnabledByDefault has a private setter, so code outside the class fills them through Create.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Models;

public class KioskWallpaper : IHasPrimaryKey<string>
{
    public string Id { get; private set; }

    public string DomainId { get; private set; }

    public string Key { get; private set; }

    public string FileName { get; private set; }

    public string Path { get; private set; }

    public KioskWallpaperSource Source { get; private set; }

    public DateTime UploadDate { get; private set; }

    /// <summary>
    /// The only public setter, so the default flag can still be changed after creation.
    /// </summary>
    public bool IsEnabledByDefault { get; set; }

    public static KioskWallpaper Create(UserDomain domain,
                                        string fileName,
                                        string key,
                                        string path,
                                        KioskWallpaperSource source,
                                        bool isEnabledByDefault = false,
                                        DateTime? uploadDate = null)
        => new()
           {
               DomainId = domain.Id,
               FileName = fileName,
               Key = key,
               Path = path,
               Source = source,
               IsEnabledByDefault = isEnabledByDefault,
               UploadDate = uploadDate ?? DateTime.UtcNow
           };
}
