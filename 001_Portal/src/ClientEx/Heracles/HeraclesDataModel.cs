// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.Heracles.Requests
{
    public class BillRequest
    {
    }

    public class CertificatesRequest
    {
    }

}

namespace Portal.DataModel.Heracles.Responses
{
    public class CertificatesInfoResponse
    {
    }

}

namespace Portal.DataModel.Heracles.Entities
{
}
