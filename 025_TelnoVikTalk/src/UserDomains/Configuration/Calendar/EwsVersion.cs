namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    /// <summary>
    ///     Interesting note: Exchange2013, Exchange2015, Exchange2013_SP1, Exchange2016 are the same version number. The only
    ///     difference between them is cumulative update pack and each service pack installed.
    ///     Official list of Exchange versions and corresponding version numbers (SchemaVersion):
    ///     http://techcommunity.microsoft.com/t5/Exchange-Team-Blog/Released-Announcing-the-Release-of-15-0-516-15-Schema-Changes/ba-p/444071
    /// </summary>
    public enum EwsVersion
    {
        Exchange2013_SP1 = 0,
        Exchange2010 = 1,
        Exchange2010_SP1 = 2,
        Exchange2010_SP2 = 3,
        Exchange2013 = 4,
        Exchange2015 = 5,
        Exchange2007_SP1 = 6,
        V2015_10_05 = 7,
        Exchange2016 = 8
    }
}
