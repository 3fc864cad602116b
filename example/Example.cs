/*
 * Reads key=value arguments into adapter settings, builds and initializes a DataDog adapter, then
 * logs one metric per MetricType and one event.
 */
#:project ../src/Gems.Metrics.DataDog.csproj
using Gems.Metrics;
using Gems.Metrics.DataDog;

// The split limit of 2 keeps any further '=' inside the value; an argument with no '=' or a
// repeated key throws.
var parameters = args.Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
var adapter = new DataDogMetricLoggerAdapterFactory().Create(parameters);
adapter.Initialize();
foreach (var type in Enum.GetValues<MetricType>())
{
    adapter.Log(new MetricItem<double> { MetricType = type, StatName = "example", Value = 1.5, Tags = ["env:example"] });
}

adapter.Log(new EventItem { Title = "Example", Text = "done", Tags = ["env:example"] });
