/*
 * One path token: its name plus filter info, which is null when the token has no filter.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class TokenInfo
    {
        public TokenInfo(string tokenName, FilterInfo filterInfo = null)
        {
            TokenName = tokenName;
            FilterInfo = filterInfo;
        }

        public string TokenName { get; }
        public FilterInfo FilterInfo { get; }
    }
}
