/*
 * A single metric sample with its kind, name, typed value and tags, plus a sample rate that
 * defaults to 1.
 */
namespace Gems.Metrics
{
    public class MetricItem<T>
    {
        public MetricType MetricType { get; set; }

        public string StatName { get; set; }

        public T Value { get; set; }

        public double SampleRate { get; set; } = 1;

        public string[] Tags { get; set; }
    }
}
