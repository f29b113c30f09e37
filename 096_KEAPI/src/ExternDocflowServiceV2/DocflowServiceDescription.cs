using System;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2
{
    /// <summary>
    /// The links of one regulator in the docflows-v2 description: "{rel}" is the docflows address,
    /// "{rel}-transactions" and "{rel}-transaction" are URI templates with {docflow_key} and {transaction_id},
    /// "{rel}-check-tasks" is the address of check tasks and "{rel}-check-task" a template with {task_id}.
    /// </summary>
    public class DocflowServiceDescription
    {
        public DocflowServiceDescription(string docflowRel, JsonServiceDescription apiV2ServiceDescription)
        {
            this.docflowRel = docflowRel ?? throw new ArgumentNullException(nameof(docflowRel));
            this.apiV2ServiceDescription = apiV2ServiceDescription ?? throw new ArgumentNullException(nameof(apiV2ServiceDescription));
        }

        public string DocflowRel => docflowRel;

        public Uri DocflowUri => apiV2ServiceDescription.GetUri(docflowRel);

        public string TransactionsUriTemplate => apiV2ServiceDescription.GetLinkHref(docflowRel + "-transactions");

        public string TransactionUriTemplate => apiV2ServiceDescription.GetLinkHref(docflowRel + "-transaction");

        public Uri CheckTasksUri => apiV2ServiceDescription.GetUri(docflowRel + "-check-tasks");

        public string CheckTaskUriTemplate => apiV2ServiceDescription.GetLinkHref(docflowRel + "-check-task");

        private readonly string docflowRel;
        private readonly JsonServiceDescription apiV2ServiceDescription;
    }

    /// <summary>Rels of the regulators in the docflows-v2 description.</summary>
    public static class DocflowRels
    {
        public const string Fns = "fns";
        public const string Ion = "ion";
        public const string Pfr = "pfr";
        public const string Sfr = "sfr";
        public const string Fss = "fss";
        public const string Stat = "stat";
        public const string Fns534Submission = "fns534-submission";
    }
}
