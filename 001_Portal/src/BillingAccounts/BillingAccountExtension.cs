/*
 * Wraps the client's BatchGetAsync so that a list of more than 100 ids is split into batches of at
 * most 100. The batches are fetched concurrently and merged into a single OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Portal.Common;

namespace Portal.BillingAccounts
{
    public static class BillingAccountExtension
    {
        public static async Task<OperationResult<IList<Account>>> SplitBatchGetAsync(this IBillingAccountClient billingAccountClient, [NotNull] Guid[] accountIds, TimeSpan? timeout = null, string sessionId = null)
        {
            const int limit = 100;
            OperationResult<IList<Account>> result = null;
            // Exactly 100 ids still go in one call; 101 or more take the split path.
            if (accountIds.Length > limit)
            {
                result = await InternalSplitBatchGetAsync(billingAccountClient, accountIds, timeout, sessionId).ConfigureAwait(false);
            }
            else
            {
                result = await billingAccountClient.BatchGetAsync(accountIds, timeout, sessionId).ConfigureAwait(false);
            }

            return result;
        }

        private static async Task<OperationResult<IList<Account>>> InternalSplitBatchGetAsync(IBillingAccountClient billingAccountClient, [NotNull] Guid[] accountIds, TimeSpan? timeout, string sessionId = null)
        {
            const int limit = 100;
            // The batch count rounds up: 250 ids give ceil(2.5) = 3 batches of 100, 100 and 50.
            var batchCount = (int)Math.Ceiling((double)accountIds.Length / limit);
            var tasks = new Task<OperationResult<IList<Account>>>[batchCount];
            for (int i = 0; i < batchCount; ++i)
            {
                var ids = accountIds.Skip(i * limit).Take(limit).ToArray();
                tasks[i] = billingAccountClient.BatchGetAsync(ids, timeout, sessionId);
            }

            // Every batch is awaited before any result is inspected, so a failing batch does not
            // stop the others from running.
            await Task.WhenAll(tasks).ConfigureAwait(false);

            // The first failed batch in batch order decides the returned status, and the merged
            // response is then null.
            var errorResult = tasks.Select(x => x.Result).FirstOrDefault(x => !x.IsSuccessful());
            if (errorResult != null) return new OperationResult<IList<Account>>(errorResult, null);

            var accounts = tasks.SelectMany(x => x.Result.Response).ToList();

            // On success the accounts are concatenated in batch order, and the result is built
            // from the last batch's result plus the merged list.
            return new OperationResult<IList<Account>>(tasks.Last().Result, accounts);
        }
    }
}
