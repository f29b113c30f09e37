/*
 * Resolves which server an abonent/user pair should use. It fills a URI template with both ids,
 * sends an HTTP request through the injected connector and deserializes the JSON body, returning
 * its Host. If the request or the deserialization throws any exception, the error is logged with
 * both ids and the caller's defaultServerName is returned instead.
 */
using System;
using KE.API.Tools.Http;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Json;
using log4net;

namespace KE.API.AbonentsService.ActualAbonentHost
{
    public class ActualAbonentHostGetter : IActualAbonentHostGetter
    {
        public ActualAbonentHostGetter(IHttpConnectorBase connectorBase, IJsonSerializerWrapper jsonSerializerWrapper, string serviceUriTemplate)
        {
            if (connectorBase == null)
                throw new ArgumentNullException("connectorBase");
            if (jsonSerializerWrapper == null)
                throw new ArgumentNullException("jsonSerializerWrapper");
            if (serviceUriTemplate == null)
                throw new ArgumentNullException("serviceUriTemplate");

            this.connectorBase = connectorBase;
            this.jsonSerializerWrapper = jsonSerializerWrapper;
            this.serviceUriTemplate = serviceUriTemplate;
        }

        public string Get(Guid abonentId, Guid userId, string defaultServerName)
        {
            // The abonId and userId placeholders get the numeric-string forms of the Guids. This
            // runs before the try, so an exception from the template is not caught and reaches the
            // caller.
            var uri = Template.Fill(serviceUriTemplate)
                              .With("abonId", abonentId.ToNumericString())
                              .With("userId", userId.ToNumericString())
                              .Result;
            try
            {
                return RequestActualHost(uri);
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Ошибка при запросе актуального сервера пользователя с u@a='{0}@{1}'. Возвращаем введенное значение: '{2}'", userId, abonentId, defaultServerName), exception);
                return defaultServerName;
            }
        }

        private string RequestActualHost(string uri)
        {
            var httpResult = connectorBase.Invoke(new Uri(uri), null, null);
            // A null deserialized object throws here and so falls back to the default, while a
            // null Host is returned as it is.
            return jsonSerializerWrapper.Deserialize<ActualAbonentHost>(httpResult.Data).Host;
        }

        private readonly IHttpConnectorBase connectorBase;
        private readonly IJsonSerializerWrapper jsonSerializerWrapper;
        private readonly string serviceUriTemplate;
        private static readonly ILog log = LogManager.GetLogger("");
    }
}
