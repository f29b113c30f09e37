/*
 * Stores a description and builds a new StringErrorSource from it on each call; the protected
 * field and virtual method let subclasses build other kinds of source.
 */
namespace TelnoVik.LIT.DOM
{
    public class StringErrorSourceBuilder : IErrorSourceBuilder
    {
        protected readonly string description;

        public StringErrorSourceBuilder(string description)
        {
            this.description = description;
        }

        public virtual ErrorSource BuildErrorSource()
        {
            return new StringErrorSource(description);
        }
    }
}
