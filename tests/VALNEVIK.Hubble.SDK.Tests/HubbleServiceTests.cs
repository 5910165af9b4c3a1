/*
 * Checks that the service forwards each call to the native engine with the handle returned by
 * initialisation, and only once that handle is non-zero. The first test goes through the factory,
 * reading back a call log from the file named by HUBBLE_LOG_FILE, one tab-separated line per call.
 * The remaining tests inject a recording engine to check gating, metric JSON and the wrapping of
 * initialisation errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALNEVIK.Hubble.SDK.ErrorHandlers;
using VALNEVIK.Hubble.SDK.Factories;
using VALNEVIK.Hubble.SDK.Models;
using VALNEVIK.Hubble.SDK.Services;
using VALNEVIK.Hubble.SDK.Wrappers;
using Xunit;

namespace VALNEVIK.Hubble.SDK.Tests
{
    public class HubbleServiceTests
    {
        [Fact]
        public void Sdk_hands_each_call_to_the_native_engine()
        {
            var log = Path.GetTempFileName();
            // This must be set before the factory builds the service so the engine writes its call
            // log into this temporary file.
            Environment.SetEnvironmentVariable("HUBBLE_LOG_FILE", log);
            var service = new HubbleFactory(new HubbleConfiguration("app", "key", "env", "1.2.3", "1.2", "client")).GetHubbleService();

            service.Initialize();
            service.SetSessionId("session-1");
            service.SetIdentityToken("token-1");
            service.SetAttributes(new Attributes(new Metric("plan", "pro")));
            // Track returns a task; waiting on it ensures the call reached the engine before the
            // log is read.
            service.Track(new TrackableFeature("F1", "ref1")).Wait();
            service.Track(new Trackable("F2", "ref2", new Metric("count", 3))).Wait();

            var lines = File.ReadAllLines(log);
            // Initialisation receives the configuration values in order, with (null) logged for
            // arguments the configuration leaves unset. Every later line carries 1 as the handle.
            Assert.Equal("HubbleInitializeW\tapp\tkey\tenv\t(null)\t1.2.3\t1.2\tclient\t(null)\t(null)\t1", lines[0]);
            Assert.Equal(new[]
            {
                "HubbleSetSessionIdW\t1\tsession-1",
                "HubbleSetIdentityTokenW\t1\ttoken-1",
                "HubbleSetCustomAttributesW\t1\t{\"plan\":\"pro\"}",
                "HubbleTrackW\t1\tF1\tref1",
                "HubbleTrackMetricW\t1\tF2\tref2\t{\"eventData\":[{\"metricId\":\"count\",\"metricValue\":3}]}",
            }, lines.Skip(1));
        }

        [Fact]
        public void Nothing_is_sent_before_Initialize_succeeds()
        {
            // A zero handle from initialisation leaves the service unusable, so calls made before
            // and after it are never forwarded.
            var engine = new RecordingEngine { Handle = 0 };
            var service = new HubbleService(engine, Config);

            service.SetSessionId("s");
            // Before a usable initialisation, Track returns null rather than a task.
            Assert.Null(service.Track(new TrackableFeature("F", "r")));
            service.Initialize();
            service.SetAttributes(new Attributes(new Metric("a", "b")));

            Assert.Equal(new[] { "Initialize" }, engine.Calls);
        }

        [Fact]
        public void Metrics_json_leaves_out_null_values()
        {
            var engine = new RecordingEngine();
            var service = new HubbleService(engine, Config);
            service.Initialize();

            // A metric with a null value keeps its metricId but drops metricValue from the JSON,
            // while a bool is written as JSON true.
            service.Track(new Trackable("F", "r", new Metric("on", true), new Metric("none", null))).Wait();

            // Calls[0] holds the initialisation, so the metric call sits at index 1.
            Assert.Equal("Metric F r {\"eventData\":[{\"metricId\":\"on\",\"metricValue\":true},{\"metricId\":\"none\"}]}", engine.Calls[1]);
        }

        [Fact]
        public void Failed_initialise_raises_HubbleWrapperException()
        {
            var service = new HubbleService(new RecordingEngine { Fail = true }, Config);

            var ex = Assert.Throws<HubbleWrapperException>(() => service.Initialize());
            // The message joins a FailedToInitialize reason with the inner exception's message.
            Assert.Equal("FailedToInitialize: engine missing", ex.Message);
        }

        private static readonly IHubbleConfiguration Config = new HubbleConfiguration("a", "k", "e", "b", "d", "c");

        /// <summary>
        /// Records the calls the tests inspect as short strings and returns Handle from
        /// initialisation, throwing DllNotFoundException there when Fail is set. Finalize and the
        /// typed metric variants do nothing and return 0.
        /// </summary>
        private class RecordingEngine : IHubbleCoreWrapper
        {
            public uint Handle = 7;
            public bool Fail;
            public readonly List<string> Calls = new List<string>();

            public uint HubbleInitializeW(string a, string b, string c, string d, string e, string f, string g, string h, string i)
            {
                if (Fail) throw new DllNotFoundException("engine missing");
                Calls.Add("Initialize");
                return Handle;
            }

            public uint HubbleFinalizeW(uint h) => 0;
            public uint HubbleTrackW(uint h, string id, string r) { Calls.Add($"Track {id} {r}"); return 0; }
            public uint HubbleTrackMetricW(uint h, string id, string r, string data) { Calls.Add($"Metric {id} {r} {data}"); return 0; }
            public uint HubbleTrackStrMetricW(uint h, string id, string r, string n, string v, string data) => 0;
            public uint HubbleTrackBoolMetricW(uint h, string id, string r, string n, int v, string data) => 0;
            public uint HubbleTrackNumMetricW(uint h, string id, string r, string n, double v, string data) => 0;
            public uint HubbleSetCustomAttributesW(uint h, string a) { Calls.Add("Attributes " + a); return 0; }
            public uint HubbleSetSessionIdW(uint h, string s) { Calls.Add("Session " + s); return 0; }
            public uint HubbleSetIdentityTokenW(uint h, string t) { Calls.Add("Identity " + t); return 0; }
        }
    }
}
