/*
 * Reads the data an organization edit form starts from: the locally stored warrant record of one
 * organization and the list of PFR inspections. Each call opens its own session container from the
 * injected factory, takes the managers it needs from it and disposes it before returning, so no
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class EditOrganizationDataProvider : IEditOrganizationDataProvider
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public EditOrganizationDataProvider(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory;
        }

        public WarrantDBCacheItem FindWarrant(Guid orgId)
        {
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionContainer())
            {
                var organization = sessionContainer.Get<IOrganizationsManager>()
                                                   .GetOrganization(orgId);
                return sessionContainer.Get<IWarrantManager>().FindWarrantInfoLocal(organization);
            }
        }

        /// <summary>
        /// ToList copies the inspection values into a new list while the session container is still
        /// open, so the list outlives the container.
        /// </summary>
        public IList<PFRInspection> GetPfrInspections()
        {
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<IPFRSubjectManager>().GetPfrInspections().Values.ToList();
        }
    }
}
