/*
 * Checks that ObjectComparer reports a shared property once: Room implements INamed and ITitled,
 * both declaring Name, and comparing two rooms must yield exactly one Name diff.
 */
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Common.Compare.Model;
using Xunit;

namespace Tests.TelnoVikTalkCommon;

public class ObjectComparerTests
{
    public interface INamed
    {
        string Name { get; }
    }

    public interface ITitled
    {
        string Name { get; }
    }

    public class Room : INamed, ITitled
    {
        public string Name { get; set; } = "";
    }

    [Fact]
    public void Two_interfaces_declaring_one_property_name_give_one_diff()
    {
        var diff = new ObjectComparer().Compare(new Room {Name = "blue"}, new Room {Name = "red"});

        var property = Assert.Single(Assert.IsType<ObjectDiff>(diff).Properties);
        Assert.Equal("Name", property.Name);
    }
}
