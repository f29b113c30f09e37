/*
 * Skip/take paging, a filter and sorting for an account search; every member is nullable, so each
 * can be omitted.
 */
namespace Portal.BillingAccounts
{
    public class SearchAccountRequest
    {
        public int? Skip { get; set; }
        public int? Take { get; set; }
        public Kontur.Rest.Filter.IFilter Filter { get; set; }
        public string SortBy { get; set; }
        public Portal.Common.SortDirection? SortDirection { get; set; }
    }
}
