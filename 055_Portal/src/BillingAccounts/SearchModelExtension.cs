/*
 * Converts a page-based SearchRequest into a skip/take SearchAccountRequest. It also turns account
 * results back into a paged SearchResponse, flattening each account into a string dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.BillingAccounts
{
    public static class AccountExtension
    {
        public static Dictionary<string, string> MapToDictionary(this Account account)
        {
            var dictionary = account.Requisites
                .ToDictionary(x => x.Key, x => x.Value);
            // Add throws if the requisites already contain an "id" key. The Guid is written in
            // lowercase.
            dictionary.Add("id", account.Id.ToString().ToLower());
            return dictionary;
        }
    }

    public static class SearchModelExtension
    {
        public static SearchAccountRequest MapToSearchAccountRequest(this SearchRequest searchRequest)
        {
            int? skip = null;
            // Skip is page times size, using 20 when only Page is set. Page 3 with Size 10 gives
            // 30; Page 3 with no Size gives 60 and leaves Take null. No Page leaves Skip null.
            if (searchRequest.Page != null && searchRequest.Size != null)
                skip = (int) searchRequest.Page * (int) searchRequest.Size;
            else if (searchRequest.Page != null && searchRequest.Size == null)
                skip = (int) searchRequest.Page * 20;
            return new SearchAccountRequest
            {
                Filter = searchRequest.Filter,
                Skip = skip,
                Take = searchRequest.Size,
            };
        }
        /// <summary>
        /// The caller passes in the page, since SearchAccountResponse does not carry one.
        /// </summary>
        public static SearchResponse MapToSearchResponse(this SearchAccountResponse searchAccountResponse, int page)
        {
            return new SearchResponse()
            {
                FoundItems = searchAccountResponse.Items
                    .Select(x => x.MapToDictionary())
                    .ToList(),
                Page = page,
                TotalCount = searchAccountResponse.TotalCount
            };
        }
    }
}
