/*
 * The kinds of metric a MetricItem can carry for an adapter.
 */
namespace Gems.Metrics
{
    public enum MetricType
    {
        Counter,
        Increment,
        Decrement,
        Gauge,
        Histogram,
        Set,
        Timer,
    }
}
