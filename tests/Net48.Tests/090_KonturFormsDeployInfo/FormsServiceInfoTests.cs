using System;
using Kontur.Forms.Deploy.Info;
using Xunit;

namespace Tests.FormsDeployInfo
{
    public class FormsServiceInfoTests
    {
        [Fact]
        public void PackageNameComesFromIdentityAndAMissingHoustonPathThrowsOnRead()
        {
            // The null leaves the Houston path unset; reading the property must throw, not return
            // null.
            IFormsServiceInfo info = new FormsServiceInfo(new FormsServiceIdentity("Core", "Api"), 80, "beacon", "http://localhost", "a.csproj", null, "topology");

            Assert.Equal("Forms.Core.Api", info.PackageName);
            Assert.Throws<Exception>(() => info.HoustonApplicationPath);
        }
    }
}
