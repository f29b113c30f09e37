/*
 * Keeps an obsolete service-menu settings type with no fields of its own beyond the base flags.
 * Its factories still build instances, so stored data of this type can be read.
 */
using System;

namespace TelnoVik.Talk.UserDomains.Domain
{
    [Obsolete("Не используется. Не удаляю, чтобы не ломать обратную совместимость с данными в БД")]
    public class ServiceMenuFeatureSettings : FeatureSettings
    {
        internal ServiceMenuFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Goes through Create, so the result is both available and enabled.
        /// </summary>
        public static ServiceMenuFeatureSettings CreateDefault()
        {
            return Create(available: true, enabled: true);
        }

        public static ServiceMenuFeatureSettings Create(bool available, bool enabled)
        {
            return new ServiceMenuFeatureSettings(available, enabled);
        }
    }
}
