// Stand-in for Backyard.Data.Attributes (not served by any registry): a part imports the namespace but
// uses none of its attributes, so it only has to exist.
namespace Backyard.Data.Attributes;

internal static class AttributesNamespace
{
}
