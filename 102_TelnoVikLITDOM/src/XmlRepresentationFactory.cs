/*
 * Abstract factory for the three XML writers: one for the log, one for an error and one for an
 * error source.
 */
namespace TelnoVik.LIT.DOM
{
    public abstract class XmlRepresentationFactory
    {
        public abstract ErrorLogXmlRepresentor GetErrorLogXmlRepresentor();
        public abstract ErrorXmlRepresentor GetErrorXmlRepresentor();
        public abstract ErrorSourceXmlRepresentor GetErrorSourceXmlRepresentor();
    }
}
