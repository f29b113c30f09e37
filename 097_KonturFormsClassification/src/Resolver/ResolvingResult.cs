/*
 * Immutable result of a resolve: the chosen form plus the two encodings taken from the reader info
 * of the finder that matched.
 */
using System.Text;

namespace Kontur.FormsClassification.Resolver
{
    public class ResolvingResult
    {
        public ResolvingResult(Form form, Encoding estimatedEncoding, Encoding xmlDeclarationEncoding)  
        {
            this.Form = form;
            EstimatedEncoding = estimatedEncoding;
            XmlDeclarationEncoding = xmlDeclarationEncoding;
        }

        public Form Form { get; }
        public Encoding EstimatedEncoding { get; }
        public Encoding XmlDeclarationEncoding { get; }
    }
}
