/*
 * Settings for PFR migration. They hold a set of migrated account ids, mapped to an Id list under
 * MigratedAccountsIds, plus ShowOnStart and Enabled flags that both start as true. Being a set,
 * the ids collapse duplicates.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    public class PfrMigrationSettings
    {
        public PfrMigrationSettings()
        {
            MigratedAccountsIds = new HashSet<Guid>();
            ShowOnStart = true;
            Enabled = true;
        }

        [XmlArray("MigratedAccountsIds")]
        [XmlArrayItem("Id")]
        public HashSet<Guid> MigratedAccountsIds { get; set; }

        [XmlElement("ShowOnStart")]
        public bool ShowOnStart { get; set; }

        [XmlElement("Enabled")]
        public bool Enabled { get; set; }
    }
}
