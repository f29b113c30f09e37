using System;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    /// <summary>
    /// When a notice named Name may be shown again. Two configurations are equal when their names
    /// are, so the settings keep one entry a notice.
    /// </summary>
    public class NotificationConfiguration : IEquatable<NotificationConfiguration>
    {
        public string Name { get; set; }
        public DateTime NextShowDateTime { get; set; }

        public bool Equals(NotificationConfiguration other)
        {
            return other != null && string.Equals(Name, other.Name, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NotificationConfiguration);
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : StringComparer.Ordinal.GetHashCode(Name);
        }
    }
}
