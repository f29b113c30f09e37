// TelnoVik.LIT.KELite.Core.Service.Container: the record of an organization's warrant that the program keeps.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.KELite.Core.Service.Container
{
    public interface IWarrantDBCacheItemFactory
    {
        /// <summary>The organization's record: whether its reports go with a warrant, and the warrant's file when they do.</summary>
        WarrantDBCacheItem Create(IOrganization organization, bool needWarrant, byte[] warrantContent);
    }

    /// <summary>A warrant that is needed must be given; one that is not needed is not kept.</summary>
    public class WarrantDBCacheItemFactory : IWarrantDBCacheItemFactory
    {
        public WarrantDBCacheItem Create(IOrganization organization, bool needWarrant, byte[] warrantContent)
        {
            if (organization == null) throw new ArgumentNullException(nameof(organization));
            if (needWarrant && (warrantContent == null || warrantContent.Length == 0))
                throw new ArgumentException("Не задано содержимое доверенности", nameof(warrantContent));
            return new WarrantDBCacheItem
                {
                    OrganizationId = organization.Id,
                    NeedWarrantFlag = needWarrant,
                    WarrantContent = needWarrant ? warrantContent : null
                };
        }
    }
}
