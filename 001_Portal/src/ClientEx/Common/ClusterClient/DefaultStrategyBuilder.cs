/*
 * An empty public class that declares no members.
 */
namespace Portal.ClientEx.Common.ClusterClient
{
    public class DefaultStrategyBuilder
    {
    }
}
