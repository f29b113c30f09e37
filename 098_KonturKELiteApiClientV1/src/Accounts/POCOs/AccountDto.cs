/*
 * One account as the service returns it: three Guid identifiers, a group name and the
 * organizations linked to the account.
 */
using System;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;

namespace Kontur.KELite.Api.Client.V1.Accounts.POCOs
{
    public class AccountDto
    {
        public Guid PortalUserId { get; set; }
        public Guid AbonentId { get; set; }
        public Guid UserId { get; set; }
        public string GroupName { get; set; }
        public OrganizationDto[] Organizations { get; set; }
    }
}
