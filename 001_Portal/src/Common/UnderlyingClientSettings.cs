namespace Portal.Common
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class UnderlyingClientSettings
    {
        /// <summary>
        /// Включить или выключить логирования каждого http запроса
        /// </summary>
        public LoggingMode LoggingMode { get; set; }
    }
}
