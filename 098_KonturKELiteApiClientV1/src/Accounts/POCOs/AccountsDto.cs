/*
 * Wraps the array of accounts returned by the collection request.
 */
namespace Kontur.KELite.Api.Client.V1.Accounts.POCOs
{
    public class AccountsDto
    {
        public AccountDto[] Accounts { get; set;  }
    }
}
