using System;
using System.IO;
using TelnoVik.LIT.DOM;
using TelnoVik.LIT.DOM.Storage.Schema;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A statistics form reads its values with the type resolver of the region its schema is for.
    /// </summary>
    public class ScanerStatisticsFactoryTests
    {
        [Fact]
        public void P1FormOnTheMonthlyRegion18Schema_GetsTheRegion18TypeResolver()
        {
            var noSchemas = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "stat-schemas-" + Guid.NewGuid()));
            try
            {
                var factory = new ScanerStatisticsFactory("stat_P1_0610013_2_00", new SchemaStore(noSchemas.FullName, false));

                Assert.IsType<StatisticsActivityTypeResolver18>(factory.CreateTypeResolver(new SchemaTreeNode[0], null));
            }
            finally
            {
                noSchemas.Delete(true);
            }
        }
    }
}
