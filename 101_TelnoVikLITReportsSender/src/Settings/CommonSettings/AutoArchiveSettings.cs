/*
 * Holds the auto-archive settings. Four flags default to true in the constructor, while
 * DoArchiveOnlyRead starts as false. Thresholds are kept per DCType in a list of
 * AutoArchiveSettingsItem. GetItem is the way to reach a type's thresholds: it looks the type up
 * in the list and, on a miss, appends a new item holding the defaults of 70 and 45. So the list
 * grows lazily, and repeated calls for one type return the same instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    public class AutoArchiveSettings
    {
        public AutoArchiveSettings()
        {
            Enabled = DefaultEnabled;
            ShowDialog = DefaultShowDialog;
            ShowDialogIFUnread = DefaultShowDialogIFUnread;
            IsFirstLaunching = DefaultIsFirstLaunching;
        }

        public bool Enabled { get; set; }

        public bool ShowDialog { get; set; }

        public bool ShowDialogIFUnread { get; set; }

        public bool DoArchiveOnlyRead { get; set; }

        public bool IsFirstLaunching { get; set; }

        [NotNull]
        public AutoArchiveSettingsItem GetItem(DCType dcType)
        {
            // List.Find returns the first match, so if the list ever holds two items for one
            // DCType, the later one is never returned.
            AutoArchiveSettingsItem item = list.Find(itemCur => itemCur.DCType == dcType);
            if (item == null)
            {
                item = new AutoArchiveSettingsItem(dcType);
                list.Add(item);
            }
            return item;
        }


        /// <summary>
        /// Backing store that GetItem searches and extends. Filled only through GetItem, it holds
        /// at most one item per DCType.
        /// </summary>
        [UsedImplicitly]
        [XmlElement("Items")]
        public readonly List<AutoArchiveSettingsItem> list = new List<AutoArchiveSettingsItem>();

        private const bool DefaultEnabled = true;
        private const bool DefaultShowDialog = true;
        private const bool DefaultShowDialogIFUnread = true;
        private const bool DefaultIsFirstLaunching = true;
    }

    [XmlRoot("Item")]
    public class AutoArchiveSettingsItem
    {
        /// <summary>
        /// Parameterless constructor leaves DCType unset and fills both thresholds with their
        /// defaults, so an item built this way starts at 70 and 45.
        /// </summary>
        [UsedImplicitly]
        public AutoArchiveSettingsItem()
        {
            ThresholdCount = DefaultThresholdCount;
            ThresholdDays = DefaultThresholdDays;
        }

        public AutoArchiveSettingsItem(DCType dcType)
            : this(dcType, DefaultThresholdCount, DefaultThresholdDays)
        {
        }

        public AutoArchiveSettingsItem(DCType dcType, int thresholdCount, int thresholdDays)
        {
            DCType = dcType;
            ThresholdCount = thresholdCount;
            ThresholdDays = thresholdDays;
        }

        public DCType DCType { get; set; }

        public int ThresholdCount { get; set; }

        public int ThresholdDays { get; set; }

        private const int DefaultThresholdCount = 70;
        private const int DefaultThresholdDays = 45;
    }
}
