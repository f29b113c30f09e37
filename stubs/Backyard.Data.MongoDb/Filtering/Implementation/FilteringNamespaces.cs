// Stand-in for Backyard.Data.MongoDb.Filtering.Implementation(.Core) (not served by any registry): a part
// imports these namespaces but uses none of their types, so they only have to exist.
namespace Backyard.Data.MongoDb.Filtering.Implementation
{
    internal static class FilteringNamespace
    {
    }
}

namespace Backyard.Data.MongoDb.Filtering.Implementation.Core
{
    internal static class FilteringCoreNamespace
    {
    }
}
