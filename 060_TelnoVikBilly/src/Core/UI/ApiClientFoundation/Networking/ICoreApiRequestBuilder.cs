using System.Threading.Tasks;

using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    /// <summary>
    /// Строитель запросов для API.
    /// </summary>
    public interface ICoreApiRequestBuilder
    {
        /// <summary>
        /// Добавляет query-параметр.
        /// </summary>
        ICoreApiRequestBuilder AddQueryParameter<T>(string key, T value);

        /// <summary>
        /// Добавляет query-параметры из массива.
        /// </summary>
        ICoreApiRequestBuilder AddQueryParameter<T>(string key, T[] values);

        /// <summary>
        /// Добавление http-заголовка в запрос.
        /// </summary>
        ICoreApiRequestBuilder AddHeader(string key, string value);

        /// <summary>
        /// Установка таймаута запроса.
        /// </summary>
        ICoreApiRequestBuilder SetTimeout(int timeoutInMills);

        /// <summary>
        /// Установка тела запроса.
        /// </summary>
        ICoreApiRequestBuilder SetBody(byte[] bytes, string contentTypeString);

        /// <summary>
        /// Установка специфичной стратегии для запросов.
        /// </summary>
        ICoreApiRequestBuilder SetRequestStrategy(IRequestStrategy strategy);

        /// <summary>
        /// Добавление файла в запрос.
        /// </summary>
        Task<ICoreApiRequestBuilder> SetFileAsync(string fileName, byte[] fileBody, string fileContentType);

        /// <summary>
        /// Построение сетевого Api запроса.
        /// </summary>
        ICoreApiRequest Build();
    }
}
