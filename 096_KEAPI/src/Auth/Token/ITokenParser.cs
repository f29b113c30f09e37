/*
 * Contract extracting a token string from data of known size.
 */
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.Auth.Token
{
    public interface ITokenParser
    {
        string Parse(IDataWithSize data);
    }
}
