using System;
using System.Collections.Generic;

namespace Portal.Requisites
{
    public class MergeOrganizationsRequest
    {
        /// <summary>
        /// Both rule lists default to null; the property docs say a request with no rules gets a
        /// 400 response. The two ids are not checked against each other here.
        /// </summary>
        public MergeOrganizationsRequest(Guid primaryOrganizationId,
                                         Guid secondaryOrganizationId,
                                         IList<ConflictRuleDescription> organizationRules = null,
                                         IList<ConflictRuleDescription> representativeRules = null)
        {
            // The constructor stores both rule lists as given, including null, and the properties
            // are read-only, so the lists cannot be filled in later.
            PrimaryOrganizationId = primaryOrganizationId;
            SecondaryOrganizationId = secondaryOrganizationId;
            RepresentativeRules = representativeRules;
            OrganizationRules = organizationRules;
        }

        /// <summary>
        /// Идентификатор организации, в которую будут перенесены реквизиты.
        /// </summary>
        public Guid PrimaryOrganizationId { get; }

        /// <summary>
        /// Идентификатор организации-слияния, данные которой будут перенесены в <see cref="PrimaryOrganizationId"/>.
        /// </summary>
        public Guid SecondaryOrganizationId { get; }

        /// <summary>
        /// Правила обработки конфликтов значений реквизитов организаций. 
        /// В случае, если не указано ни одно правила, придет 400.
        /// </summary>
        public IList<ConflictRuleDescription> OrganizationRules { get; }

        /// <summary>
        /// Правила обработки конфликтов значений реквизитов представителей. 
        /// В случае, если не указано ни одно правила, придет 400.
        /// </summary>
        public IList<ConflictRuleDescription> RepresentativeRules { get; }
    }
}
