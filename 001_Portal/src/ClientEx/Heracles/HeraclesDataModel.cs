// Request and response types of the Heracles client that no part holds; written from the client's calls.
using System;
using System.Collections.Generic;
using Portal.DataModel.Heracles.Entities;

namespace Portal.DataModel.Heracles.Requests
{
    /// <summary>
    /// A bill to update; only the bill itself is sent.
    /// </summary>
    public class BillRequest
    {
        public Bill bill { get; set; }
    }

    /// <summary>
    /// Certificates of a user whose status is to be checked.
    /// </summary>
    public class CertificatesRequest
    {
        public Guid userId { get; set; }

        public List<string> Thumbprints { get; set; }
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
    public class Bill
    {
        public Guid BillId { get; set; }
    }
}
