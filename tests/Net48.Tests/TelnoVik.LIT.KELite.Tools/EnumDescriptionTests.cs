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
    }
}
