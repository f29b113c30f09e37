/*
 * Standard factory in which error sources serialize themselves through ErrorSourceXmlSerializer.
 */
namespace TelnoVik.LIT.DOM
{
    public class XmlSerializationFactory : StandardXmlRepresentationFactory
    {
        public override ErrorSourceXmlRepresentor GetErrorSourceXmlRepresentor()
        {
            return new ErrorSourceXmlSerializer(this);
        }
    }
}
