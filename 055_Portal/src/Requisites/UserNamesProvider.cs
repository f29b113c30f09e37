/*
 * Lists user requisite names, expanding service-based prefixes into one name per service from the
 * injected provider. Auxiliary names come from AuxiliaryRequisites unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.Requisites
{
    internal class UserNamesProvider : IRequisiteNamesProvider<User>
    {
        private readonly IServiceNamesProvider serviceNamesProvider;

        public UserNamesProvider(IServiceNamesProvider serviceNamesProvider)
        {
            this.serviceNamesProvider = serviceNamesProvider;
        }

        public IEnumerable<string> EnumerateBaseRequisites()
        {
            var prefixes = BaseRequisites.GetServiceBasesBaseRequisitePrefixes();
            var userRequisites = BaseRequisites.GetUserRequisites();
            var applicationNames = serviceNamesProvider.GetServiceNames();
            var result = new List<string>();
            // Only prefixes that are also user requisites get expanded. With prefix "base/auth"
            // and service "mail", this produces "base/auth/mail".
            var filter = prefixes.Intersect(userRequisites);
            foreach (var prefix in filter)
            {
                foreach (var appName in applicationNames)
                {
                    result.Add(string.Join("/", prefix, appName));
                }
            }

            // Except removes the bare prefixes, so "base/auth" itself is not listed and only its
            // per-service forms are. With no services, no auth names appear at all.
            result.AddRange(userRequisites.Except(prefixes));
            return result;
        }

        public IEnumerable<string> EnumerateAuxiliaryRequisites()
        {
            return AuxiliaryRequisites.GetUserRequisites();
        }
    }
}
