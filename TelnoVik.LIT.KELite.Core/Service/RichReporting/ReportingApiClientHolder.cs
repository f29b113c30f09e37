// TelnoVik.LIT.KELite.Core.Service.RichReporting: the client of the reporting service that takes the program's metrics.
// Events wait in a queue and go out together (every half minute and when the program ends) as a JSON array posted to
// <ReportingUrl>/events; the address is the core settings' Services.ReportingUrl, and the settings' proxy is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Collections;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.KELite.Core.Service.RichReporting
{
    public interface IReportingApiClientHolder
    {
        /// <summary>Queues the event; it carries this run's session and the client named by AssignClientInfo.</summary>
        void Put(ReportingEvent reportingEvent);

        /// <summary>The program that sends the events and its version.</summary>
        void AssignClientInfo(string name, string version);

        /// <summary>Sends every queued event now; what could not be sent stays queued.</summary>
        void Flush();
    }

    /// <summary>One event as the reporting service takes it.</summary>
    public class ReportingEvent
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Topic { get; set; }
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public string View { get; set; }
        public DateTime Time { get; set; } = DateTime.UtcNow;
        public Guid SessionId { get; set; }
        public string ClientName { get; set; }
        public string ClientVersion { get; set; }
        /// <summary>The account the event is about, as the reporting service knows it; none for events of the program itself.</summary>
        public Guid? AbonentId { get; set; }
        public Guid? UserId { get; set; }
        /// <summary>The account's head organization ("INN" or "INN-KPP").</summary>
        public string HeadOrganization { get; set; }
        public IDictionary<string, VariableValue> Variables { get; set; }
    }

    public class ReportingApiClientHolder : IReportingApiClientHolder, IDisposable
    {
        private const int capacity = 1000;
        private static readonly TimeSpan sendPeriod = TimeSpan.FromSeconds(30);
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                Converters = {new StringEnumConverter()},
                NullValueHandling = NullValueHandling.Ignore
            };

        private readonly IKELiteCoreSettingsProvider settingsProvider;
        private readonly BoundedQueue<ReportingEvent> queue = new BoundedQueue<ReportingEvent>(capacity);
        private readonly Guid sessionId = Guid.NewGuid();
        private readonly object sendSync = new object();
        private readonly Timer timer;
        private string clientName = "KELite";
        private string clientVersion = typeof(ReportingApiClientHolder).Assembly.GetName().Version.ToString();

        public ReportingApiClientHolder(IKELiteCoreSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            timer = new Timer(_ => TrySend(), null, sendPeriod, sendPeriod);
        }

        public void Put(ReportingEvent reportingEvent)
        {
            if (reportingEvent == null) throw new ArgumentNullException(nameof(reportingEvent));
            reportingEvent.SessionId = sessionId;
            reportingEvent.ClientName = clientName;
            reportingEvent.ClientVersion = clientVersion;
            queue.Enqueue(reportingEvent);
        }

        public void AssignClientInfo(string name, string version)
        {
            clientName = name ?? throw new ArgumentNullException(nameof(name));
            clientVersion = version ?? throw new ArgumentNullException(nameof(version));
        }

        public void Flush()
        {
            lock (sendSync)
            {
                var url = settingsProvider.Settings.Services.ReportingUrl;
                var events = queue.DequeueAll();
                if (events.Count == 0) return;
                if (string.IsNullOrWhiteSpace(url))
                {
                    log.Debug($"{events.Count} metric events dropped: no reporting service address is set");
                    return;
                }
                try
                {
                    Post(new Uri(new Uri(url.TrimEnd('/') + "/"), "events"), JsonConvert.SerializeObject(events, jsonSettings));
                }
                catch (Exception)
                {
                    queue.ReturnToFront(events);
                    throw;
                }
            }
        }

        public void Dispose() => timer.Dispose();

        private void TrySend()
        {
            try
            {
                Flush();
            }
            catch (Exception exception)
            {
                log.Warn("Metric events were not sent; they wait for the next try", exception);
            }
        }

        private void Post(Uri uri, string json)
        {
            var settings = settingsProvider.Settings;
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Timeout = settings.Advanced.Timeout;
            var proxySettingAccessor = new ProxySettingAccessor(settings);
            request.Proxy = proxySettingAccessor.GetWebProxy(uri);
            request.Proxy.Credentials = proxySettingAccessor.GetProxyCredential();
            var body = Encoding.UTF8.GetBytes(json);
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream() ?? Stream.Null))
                reader.ReadToEnd();
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
