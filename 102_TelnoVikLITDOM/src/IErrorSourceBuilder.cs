/*
 * Contract for anything that produces an ErrorSource on request.
 */
namespace TelnoVik.LIT.DOM
{
    public interface IErrorSourceBuilder
    {
        ErrorSource BuildErrorSource();
    }
}
