namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// Values shared by all compiled rules of one collecting run; Gfv is the form version the
    /// document is collected for.
    /// </summary>
    public class GlobalContainer
    {
        public GlobalContainer(int gfv)
        {
            Gfv = gfv;
        }

        public int Gfv { get; }

        /// <summary>
        /// The null of type string, for rules that compare a value with "no value".
        /// </summary>
        public string StringNull => null;
    }
}
