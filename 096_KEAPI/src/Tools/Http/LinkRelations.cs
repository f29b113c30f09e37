/*
 * Holds string constants naming link relations.
 */
namespace KE.API.Tools.Http
{
    public class LinkRelations
    {
        public const string Self = "self";
    }
}
