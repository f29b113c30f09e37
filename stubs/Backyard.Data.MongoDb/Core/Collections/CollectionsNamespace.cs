// Stand-in for Backyard.Data.MongoDb.Core.Collections (not served by any registry): a part imports the
// namespace but uses none of its types, so it only has to exist.
namespace Backyard.Data.MongoDb.Core.Collections;

internal static class CollectionsNamespace
{
}
