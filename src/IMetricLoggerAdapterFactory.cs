/*
 * Builds an adapter from string settings whose required keys depend on the implementation.
 */
using System.Collections.Generic;

namespace Gems.Metrics
{
    public interface IMetricLoggerAdapterFactory
    {
        IMetricLoggerAdapter Create(IDictionary<string, string> parameters);
    }
}
