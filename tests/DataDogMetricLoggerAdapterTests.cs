/*
 * Tests the DataDog adapter end to end. A loopback UDP socket acts as the agent, and the test
 * checks the exact text of each datagram the adapter sends to it, as well as the factory's refusal
 * of incomplete or malformed settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Gems.Metrics.DataDog.Tests
{
    public class DataDogMetricLoggerAdapterTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port, which Create then passes to the adapter as
        /// statsdPort.
        /// </summary>
        private readonly UdpClient agent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public DataDogMetricLoggerAdapterTests()
        {
            // Makes Receive throw after 5 seconds when no datagram arrives, so a missing send
            // fails the test instead of hanging it.
            agent.Client.ReceiveTimeout = 5000;
        }

        public void Dispose() => agent.Dispose();

        /// <summary>
        /// These cases cover a missing server name, a missing port, and a port that is not a
        /// number.
        /// </summary>
        [Theory]
        [InlineData("statsdPort=8125")]
        [InlineData("statsdServerName=host")]
        [InlineData("statsdServerName=host;statsdPort=x")]
        public void CreateRefusesBadParameters(string parameters)
        {
            Assert.Throws<ArgumentException>(() => new DataDogMetricLoggerAdapterFactory().Create(Parse(parameters)));
        }

        [Fact]
        public void LogsEveryMetricType()
        {
            var adapter = Create();
            adapter.Initialize();
            foreach (MetricType type in Enum.GetValues(typeof(MetricType)))
            {
                adapter.Log(new MetricItem<double> { MetricType = type, StatName = type.ToString(), Value = 1.5, Tags = new[] { "env:test" } });
            }

            // Increment and Decrement ignore the value 1.5 and send 1 and -1. The rate of 1 adds
            // no "@" part, and prefix=app gives the "app." in front of each name.
            var expected = new[]
            {
                "app.Counter:1.5|c|#env:test", "app.Increment:1|c|#env:test", "app.Decrement:-1|c|#env:test", "app.Gauge:1.5|g|#env:test",
                "app.Histogram:1.5|h|#env:test", "app.Set:1.5|s|#env:test", "app.Timer:1.5|ms|#env:test",
            };
            // Datagrams are read one per expected entry, in send order, so any reordering or
            // missing message fails the test.
            Assert.Equal(expected, expected.Select(_ => Receive()).ToArray());
        }

        [Fact]
        public void LogsEvent()
        {
            Create().Log(new EventItem { Title = "Deploy", Text = "done", AlertLevel = "info", Tags = new[] { "a:1", "b" } });
            // The {6,4} gives the lengths of "Deploy" and "done". Unset fields still appear as
            // empty p:, h:, s: and k: parts, and the tags come out joined by ';'.
            Assert.Equal("_e{6,4}:Deploy|done|t:info|p:|h:|s:|k:|#a:1;b", Receive());
        }

        /// <summary>
        /// Splits on ';' and then on '='. A pair with no '=' throws IndexOutOfRangeException, and a
        /// repeated key throws ArgumentException.
        /// </summary>
        private static Dictionary<string, string> Parse(string parameters) =>
            parameters.Split(';').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);

        private IMetricLoggerAdapter Create() =>
            new DataDogMetricLoggerAdapterFactory().Create(Parse("statsdServerName=127.0.0.1;prefix=app;statsdPort=" + ((IPEndPoint)agent.Client.LocalEndPoint).Port));

        private string Receive()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            return Encoding.UTF8.GetString(agent.Receive(ref from));
        }
    }
}
