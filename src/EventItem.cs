/*
 * Holds the data for one event, with title, text, optional metadata and tags, all freely settable
 * and none validated here.
 */
namespace Gems.Metrics
{
    public class EventItem
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string AlertLevel { get; set; }

        public string Priority { get; set; }

        public string Hostname { get; set; }

        public string SourceTypeName { get; set; }

        public string AggregationKey { get; set; }

        public string[] Tags { get; set; }
    }
}
