// Stand-in for the NuGet package DogStatsD-CSharp-Client (namespace StatsdClient), which the registry here
// does not serve: only what the adapter calls, sending DogStatsD datagrams over UDP.
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Text;

namespace StatsdClient
{
    public class MetricsConfig
    {
        public string StatsdServerName { get; set; }

        public int StatsdPort { get; set; }

        public string Prefix { get; set; }
    }

    public class StatsdUDP
    {
        private readonly UdpClient client = new UdpClient();

        private readonly string name;

        private readonly int port;

        /// <summary>
        /// This stub ignores maxUDPPacketSize and sends each command as one datagram of any length,
        /// whereas the library's StatsdUDP uses that size to limit the packets it sends.
        /// </summary>
        public StatsdUDP(string name, int port, int maxUDPPacketSize)
        {
            this.name = name;
            this.port = port;
        }

        public void Send(string command)
        {
            var bytes = Encoding.UTF8.GetBytes(command);
            client.Send(bytes, bytes.Length, name, port);
        }
    }

    public static class Metrics
    {
        private static readonly Random Random = new Random();

        private static StatsdUDP udp;

        private static string prefix;

        public static void Configure(MetricsConfig config)
        {
            udp = new StatsdUDP(config.StatsdServerName, config.StatsdPort, 512);
            prefix = string.IsNullOrEmpty(config.Prefix) ? string.Empty : config.Prefix + ".";
        }

        public static void Counter<T>(string statName, T value, double sampleRate, string[] tags) => Send(statName, value, "c", sampleRate, tags);

        public static void Increment(string statName, double sampleRate, string[] tags) => Send(statName, 1, "c", sampleRate, tags);

        public static void Decrement(string statName, double sampleRate, string[] tags) => Send(statName, -1, "c", sampleRate, tags);

        public static void Gauge<T>(string statName, T value, double sampleRate, string[] tags) => Send(statName, value, "g", sampleRate, tags);

        public static void Histogram<T>(string statName, T value, double sampleRate, string[] tags) => Send(statName, value, "h", sampleRate, tags);

        public static void Set<T>(string statName, T value, double sampleRate, string[] tags) => Send(statName, value, "s", sampleRate, tags);

        public static void Timer<T>(string statName, T value, double sampleRate, string[] tags) => Send(statName, value, "ms", sampleRate, tags);

        private static void Send<T>(string statName, T value, string type, double sampleRate, string[] tags)
        {
            if (udp == null)
            {
                return;
            }

            if (sampleRate < 1)
            {
                lock (Random)
                {
                    if (Random.NextDouble() >= sampleRate)
                    {
                        return;
                    }
                }
            }

            var format = sampleRate < 1 ? "{0}{1}:{2}|{3}|@{4}" : "{0}{1}:{2}|{3}";
            var message = string.Format(CultureInfo.InvariantCulture, format, prefix, statName, value, type, sampleRate);

            if (tags != null && tags.Length > 0)
            {
                message += "|#" + string.Join(",", tags);
            }

            udp.Send(message);
        }
    }
}
