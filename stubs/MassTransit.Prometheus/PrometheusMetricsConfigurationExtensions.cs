// Stand-in for MassTransit.Prometheus (MassTransit 8's Prometheus add-on, not served by the registry here):
// UsePrometheusMetrics counts the messages the bus consumes and publishes, and their faults, in prometheus-net
// counters of the default registry, labelled by service and message type.
using Prometheus;

namespace MassTransit;

public static class PrometheusMetricsConfigurationExtensions
{
    public static void UsePrometheusMetrics(this IBusFactoryConfigurator configurator, string serviceName = "")
    {
        var observer = new PrometheusMessageObserver(serviceName);
        configurator.ConnectConsumeObserver(observer);
        configurator.ConnectPublishObserver(observer);
    }

    private sealed class PrometheusMessageObserver(string serviceName) : IConsumeObserver, IPublishObserver
    {
        private static readonly string[] Labels = ["service_name", "message_type"];
        private static readonly Counter Consumed = Metrics.CreateCounter("mt_consume_total", "Messages consumed", Labels);
        private static readonly Counter ConsumeFaults = Metrics.CreateCounter("mt_consume_fault_total", "Messages whose consumer failed", Labels);
        private static readonly Counter Published = Metrics.CreateCounter("mt_publish_total", "Messages published", Labels);
        private static readonly Counter PublishFaults = Metrics.CreateCounter("mt_publish_fault_total", "Messages that failed to publish", Labels);

        /// <summary>
        /// Nothing is recorded as handling starts, so this stub keeps no consume duration or
        /// in-progress figures, both of which MassTransit's Prometheus add-on records.
        /// </summary>
        public Task PreConsume<T>(ConsumeContext<T> context) where T : class => Task.CompletedTask;

        public Task PostConsume<T>(ConsumeContext<T> context) where T : class => Count<T>(Consumed);

        public Task ConsumeFault<T>(ConsumeContext<T> context, Exception exception) where T : class => Count<T>(ConsumeFaults);

        public Task PrePublish<T>(PublishContext<T> context) where T : class => Task.CompletedTask;

        public Task PostPublish<T>(PublishContext<T> context) where T : class => Count<T>(Published);

        public Task PublishFault<T>(PublishContext<T> context, Exception exception) where T : class => Count<T>(PublishFaults);

        private Task Count<T>(Counter counter)
        {
            counter.WithLabels(serviceName, typeof(T).Name).Inc();
            return Task.CompletedTask;
        }
    }
}
