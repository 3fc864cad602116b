/*
 * Sends metrics and events to a StatsD server. The constructor only stores the host, port and
 * prefix. Initialize applies them to the static StatsdClient.Metrics facade, which Log<T> then
 * uses for every metric. Log(EventItem) does not use that facade: it opens its own UDP client per
 * call.
 */
using Gems.Metrics;

using StatsdClient;

namespace Gems.Metrics.DataDog
{
    public class DataDogMetricLoggerAdapter : IMetricLoggerAdapter
    {
        private readonly string statsdServerName;

        private readonly int statsdPort;

        private readonly string prefix;

        public DataDogMetricLoggerAdapter(string statsdServerName, int statsdPort, string prefix)
        {
            this.statsdServerName = statsdServerName;
            this.statsdPort = statsdPort;
            this.prefix = prefix;
        }

        public void Initialize()
        {
            var cfg = new MetricsConfig
                          {
                              StatsdServerName = statsdServerName,
                              StatsdPort = statsdPort,
                              Prefix = prefix,
                          };
            // The lock object is static, so Configure calls from all adapter instances are
            // serialized. The settings they apply are process-wide.
            lock (InitSync)
            {
                StatsdClient.Metrics.Configure(cfg);
            }
        }

        public void Log<T>(MetricItem<T> item)
        {
            // A MetricType not listed below matches no case, and nothing is sent.
            switch (item.MetricType)
            {
                case MetricType.Counter:
                    // A null Tags array is replaced by an empty one in every branch, so the client
                    // never receives null tags.
                    StatsdClient.Metrics.Counter(item.StatName, item.Value, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Increment:
                    // Increment and Decrement ignore item.Value and pass only the name, sample
                    // rate and tags.
                    StatsdClient.Metrics.Increment(item.StatName, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Decrement:
                    StatsdClient.Metrics.Decrement(item.StatName, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Gauge:
                    StatsdClient.Metrics.Gauge(item.StatName, item.Value, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Histogram:
                    StatsdClient.Metrics.Histogram(item.StatName, item.Value, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Set:
                    StatsdClient.Metrics.Set(item.StatName, item.Value, item.SampleRate, item.Tags ?? new string[0]);
                    break;
                case MetricType.Timer:
                    StatsdClient.Metrics.Timer(item.StatName, item.Value, item.SampleRate, item.Tags ?? new string[0]);
                    break;
            }
        }

        public void Log(EventItem item)
        {
            // This client is built from the stored host and port, so the configured prefix is not
            // added to event titles.
            var client = new StatsdUDP(statsdServerName, statsdPort, 512);
            // Doubled braces produce literal braces. For example, title "Up" and text "ok" give
            // "_e{2,2}:Up|ok|t:...", where the lengths are counted in UTF-16 characters.
            var format = @"_e{{{0},{1}}}:{2}|{3}|t:{4}|p:{5}|h:{6}|s:{7}|k:{8}|#{9}";
            var message = string.Format(
                format,
                item.Title.Length,
                item.Text.Length,
                item.Title,
                item.Text,
                item.AlertLevel,
                item.Priority,
                item.Hostname,
                item.SourceTypeName,
                item.AggregationKey,
                string.Join(";", item.Tags ?? new string[0]));
            client.Send(message);
        }

        /// <summary>
        /// This shared lock is used only by Initialize.
        /// </summary>
        private static readonly object InitSync = new object();
    }
}
