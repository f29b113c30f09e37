/*
 * Shared settings of a named sender configuration: custom unique fields, allowed services,
 * upregistration and wizard settings, and feature switches. The constructor replaces null
 * collection arguments with empty ones, so CustomUniqueFields and AllowedServices start non-null.
 * MetricsFields gets no such default and stays null until set, and the other properties keep their
 * type defaults until assigned.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Invites
{
    public abstract class SenderConfigurationBase
    {
        public SenderConfigurationBase(
            string name,
            HashSet<string> customUniqueFields = null,
            List<string> allowedServices = null,
            string setPasswordRelationLink = null)
        {
            Name = name;
            CustomUniqueFields = customUniqueFields ?? new HashSet<string>();
            AllowedServices = allowedServices ?? new List<string>();
            SetPasswordRelationLink = setPasswordRelationLink;
        }

        public string Name { get; set; }

        public HashSet<string> CustomUniqueFields { get; set; }

        public List<string> AllowedServices { get; set; }

        [System.Obsolete("Use UpregistrationCustomizeId to use your upregistration.")]
        public string SetPasswordRelationLink { get; set; }

        public string UpregistrationCustomizeId { get; set; }

        public string UpregistrationAlias { get; set; }

        public string PandoraResourceId { get; set; }

        public string WizardConfiguration { get; set; }

        public bool BanhammerIsEnabled { get; set; }

        public bool DialogsIsEnabled { get; set; }

        public string BanhammerCustomScope { get; set; }

        public HashSet<string> MetricsFields { get; set; }
    }
}
