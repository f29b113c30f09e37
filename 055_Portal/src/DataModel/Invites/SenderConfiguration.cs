/*
 * Sender configuration that adds a deletion flag to the base settings; every constructor argument
 * goes straight to the base constructor.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Invites
{
    public class SenderConfiguration : SenderConfigurationBase
    {
        public SenderConfiguration(
            string name,
            HashSet<string> customUniqueFields = null,
            List<string> allowedServices = null,
            string setPasswordRelationLink = null)
            : base(name, customUniqueFields, allowedServices, setPasswordRelationLink)
        {
        }

        public bool IsDeleted { get; set; }
    }
}
