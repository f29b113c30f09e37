/*
 * Checks enum descriptions: the attribute's text, the fallback to the member name, the reverse
 * lookup from a description to its value, and the list of descriptions for ServerTypes.
 */
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using Xunit;

namespace Tests.KELiteTools
{
    public class EnumDescriptionTests
    {
        private enum DocumentKind
        {
            [EnumDescription("первичный")] Initial,
            Corrective
        }

        [Fact]
        public void Description_comes_from_the_attribute_and_falls_back_to_the_name()
        {
            Assert.Equal("первичный", DocumentKind.Initial.GetEnumDescription());
            Assert.Equal("Corrective", EnumDescriptor.GetEnumDescription(DocumentKind.Corrective));
            Assert.Equal(DocumentKind.Initial, EnumDescriptor.GetEnumValue<DocumentKind>("первичный"));
        }

        [Fact]
        public void Server_types_are_described_by_their_own_names_each_once()
        {
            Assert.Equal("MsSql", ServerTypes.MsSql.GetEnumDescription());
            Assert.Equal("MsSql", ServerTypes.Ms.GetEnumDescription());
            Assert.Equal(new[] {"MsSql", "MsSqlce"}, EnumDescriptor.GetEnumDescriptions(typeof(ServerTypes)));
        }
    }
}
