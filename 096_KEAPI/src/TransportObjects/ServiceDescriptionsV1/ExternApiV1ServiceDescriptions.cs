namespace KE.API.TransportObjects.ServiceDescriptionsV1
{
    using System;
    using System.Xml.Serialization;
    using KE.API.Tools.Http.Xml;

    /// <summary>
    /// Description of API v1: links to the description of each docflow service ("fns-report534", "fns-ion534",
    /// "fss-4", "stat-report") and of the news service ("news").
    /// </summary>
    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1ServiceDescription : XmlServiceDescription
    {
    }

    /// <summary>
    /// News service: templated links per docflow group ("reports", "ion", "letters", "stat-reports") with the
    /// {abonent-id}, {user-id} and {?start-date,end-date,count} placeholders.
    /// </summary>
    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1NewsServiceDescription : XmlServiceDescription
    {
    }

    /// <summary>Docflows of FNS reports (534): "docflows", templated "transactions" and "transaction".</summary>
    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1Fns534ReportServiceDescription : XmlServiceDescription
    {
    }

    /// <summary>Docflows of FNS information services (ION 534): "docflows", templated "transactions" and "transaction".</summary>
    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1Fns534IonServiceDescription : XmlServiceDescription
    {
    }

    /// <summary>Docflows of FSS-4 reports: "docflows", templated "transactions" and "transaction".</summary>
    [Serializable]
    [XmlRoot("links")]
    public class ExternApiV1Fss4ServiceDescription : XmlServiceDescription
    {
    }
}
