// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.BillingAccounts.Requests
{
    public class PatchRequestParameters
    {
    }

}

namespace Portal.BillingAccounts
{
    public class BillingAccountsEventRequest
    {
    }

    public class PatchAccountRequest
    {
    }

    public class PatchAccountContent
    {
    }

    public class PatchRequest
    {
    }

    public class PatchContent
    {
    }

    public class SerializableWriteParameters
    {
    }

    public enum PropsPolicyType
    {
    }

}


namespace Portal.Common
{
    public class NewsRequest
    {
    }

    public class NewsRequestBase
    {
    }

}
