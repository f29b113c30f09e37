namespace TelnoVik.Talk.Kiosk.Models
{
    /// <summary>
    /// Undefined is the zero value, so an unset or defaulted source reads as Undefined, which the
    /// code treats as invalid.
    /// </summary>
    public enum KioskWallpaperSource
    {
        /// <summary>
        /// Неопределен (Некорректное значение)
        /// </summary>
        Undefined,
        
        /// <summary>
        /// Стандартные обои talk.
        /// </summary>
        Talk,
        
        /// <summary>
        /// Загруженные пользователями обои.
        /// </summary>
        User,
        
        /// <summary>
        /// Локальные обои. Используются в случае, если в talk не указан их список
        /// </summary>
        Local
    }
}
