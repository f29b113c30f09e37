/*
 * Extends the base available/enabled feature settings with a whiteboard count limit that never
 * goes below zero. The constructor is internal, so other assemblies build instances through
 * CreateDefault (available, enabled, limit 0) or Create. SystemModify applies the base update and
 * then copies the limit.
 */
using System;
using System.Text.Json.Serialization;

using TelnoVik.Talk.AuditLog;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class WhiteboardFeatureSettings : FeatureSettings
    {
        [JsonConstructor]
        internal WhiteboardFeatureSettings(bool available, bool enabled) : base(available, enabled)
        {
        }

        private int _maxWhiteboardsCount;
        public int MaxWhiteboardsCount
        {
            get => _maxWhiteboardsCount;
            // Negative input is clamped, so -5 is stored as 0. This also covers values passed
            // through Create and SystemModify.
            set => _maxWhiteboardsCount = Math.Max(0, value);
        }

        public static WhiteboardFeatureSettings CreateDefault()
        {
            return new WhiteboardFeatureSettings(available: true, enabled: true);
        }

        public static WhiteboardFeatureSettings Create(bool available, bool enabled, int maxWhiteboardsCount)
        {
            return new WhiteboardFeatureSettings(available, enabled)
                {
                    MaxWhiteboardsCount = maxWhiteboardsCount
                };
        }

        public override void SystemModify(FeatureSettings settings)
        {
            base.SystemModify(settings);
            // The argument must be a WhiteboardFeatureSettings; any other FeatureSettings makes
            // this cast throw InvalidCastException after the base update has already run.
            var whiteboardSettings = (WhiteboardFeatureSettings)settings;
            MaxWhiteboardsCount = whiteboardSettings.MaxWhiteboardsCount;
        }
    }
}
