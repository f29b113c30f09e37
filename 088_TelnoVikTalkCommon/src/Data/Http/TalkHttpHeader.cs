/*
 * Immutable name/value pair for an HTTP header, with record value equality.
 */
namespace TelnoVik.Talk.Common.Data.Http
{
    public record TalkHttpHeader(string Name, string Value);
}
