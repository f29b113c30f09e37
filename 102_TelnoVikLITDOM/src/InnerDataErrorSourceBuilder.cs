/*
 * Builds a new InnerDataErrorSource, which takes no arguments.
 */
namespace TelnoVik.LIT.DOM
{
    public class InnerDataErrorSourceBuilder : IErrorSourceBuilder
    {
        public ErrorSource BuildErrorSource()
        {
            return new InnerDataErrorSource();
        }
    }
}
