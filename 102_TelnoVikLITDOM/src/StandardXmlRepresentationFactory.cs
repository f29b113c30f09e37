/*
 * Provides the standard log and error writers, each bound to this factory, and leaves the error
 * source writer to subclasses.
 */
namespace TelnoVik.LIT.DOM
{
    public abstract class StandardXmlRepresentationFactory : XmlRepresentationFactory
    {
        public override abstract ErrorSourceXmlRepresentor GetErrorSourceXmlRepresentor();

        public override ErrorLogXmlRepresentor GetErrorLogXmlRepresentor()
        {
            return new StandardErrorLogXmlRepresentor(this);
        }

        public override ErrorXmlRepresentor GetErrorXmlRepresentor()
        {
            return new StandardErrorXmlRepresentor(this);
        }
    }
}
