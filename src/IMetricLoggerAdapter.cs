/*
 * A sink that logs typed metric items and events after initialization.
 */
namespace Gems.Metrics
{
    public interface IMetricLoggerAdapter
    {
        void Initialize();

        void Log<T>(MetricItem<T> item);

        void Log(EventItem item);
    }
}
