using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Data.DataProviderFilters
{
    public interface IDCDataProviderFilter
    {
        /// <summary>
        ///     Метод фильтрации данных в DcDataProvider
        /// </summary>
        /// <param name="dc">Описание провайдеру однго ДО</param>
        /// <returns>True, когда ДО необходимо отображать в DataProvider, что эквиваленно брать DC в разработку </returns>
        bool DCAccepted(IDCViewDescriptor dc);
    }
}
