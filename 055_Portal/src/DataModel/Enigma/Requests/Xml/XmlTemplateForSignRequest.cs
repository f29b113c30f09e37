/*
 * Reuses every SignXmlRequestBase option without adding any.
 */
namespace Portal.DataModel.Enigma.Requests.Xml
{
    public class XmlTemplateForSignRequest : SignXmlRequestBase
    {
    }
}
