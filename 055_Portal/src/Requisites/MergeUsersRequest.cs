using System;
using System.Collections.Generic;

namespace Portal.Requisites
{
    public class MergeUsersRequest
    {
        /// <summary>
        /// Both rule lists default to null, and the property docs say a request without rules gets
        /// a 400 response. Nothing here checks that the two ids differ.
        /// </summary>
        public MergeUsersRequest(Guid primaryUserId, 
                                 Guid secondaryUserId,
                                 IList<ConflictRuleDescription> userRules = null,
                                 IList<ConflictRuleDescription> representativeRules = null)
        {
            // The properties are get-only, so the values set here are final.
            PrimaryUserId = primaryUserId;
            SecondaryUserId = secondaryUserId;
            RepresentativeRules = representativeRules;
            UserRules = userRules;
        }

        /// <summary>
        /// Идентификатор пользователя, в которого будут перенесены реквизиты.
        /// </summary>
        public Guid PrimaryUserId { get; }

        /// <summary>
        /// Идентификатор пользователя-слияния, данные которого будут перенесены в <see cref="PrimaryUserId"/>.
        /// </summary>
        public Guid SecondaryUserId { get; }

        /// <summary>
        /// Правила обработки конфликтов значений реквизитов пользователей. 
        /// В случае, если не указано ни одно правила, придет 400.
        /// </summary>
        public IList<ConflictRuleDescription> UserRules { get; }

        /// <summary>
        /// Правила обработки конфликтов значений реквизитов представителей. 
        /// В случае, если не указано ни одно правила, придет 400.
        /// </summary>
        public IList<ConflictRuleDescription> RepresentativeRules { get; }
    }
}
