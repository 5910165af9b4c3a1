/*
 * Checks the logging pieces by pointing NLog's process-wide configuration at a single target per
 * test and inspecting what arrives. An in-memory target shows the properties the base logger adds.
 * A local HTTP listener records what the two HTTP targets post. Each test replaces
 * LogManager.Configuration before it logs. The validator factory is checked here too, resolving a
 * FluentValidation validator from a StructureMap container.
 */
using System;
using System.Linq;
using System.Threading;
using FluentValidation;
using NLog;
using NLog.Config;
using NLog.Targets;
using StructureMap;
using VALNEVIK.Common.Logging;
using VALNEVIK.Common.Model;
using VALNEVIK.Common.Validation;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Supplies the username and dataset that show up as the Username and Dataset event
        /// properties in the memory layout below.
        /// </summary>
        private class TestContext : BaseAppContext
        {
            public TestContext()
            {
                UsernameFunc = () => "alice";
                Dataset = "ds-1";
            }
        }

        /// <summary>
        /// Overrides the per-event hook to add an Extra property, so the test sees subclass
        /// properties next to the context ones.
        /// </summary>
        private class TestLogger : BaseLogger<TestContext>
        {
            public TestLogger() : base(new TestContext(), "test") { }

            protected override void ConfigureAdditionalPropertiesFor(LogEventInfo logEvent)
            {
                logEvent.Properties["Extra"] = "more";
            }
        }

        /// <summary>
        /// Replaces the whole NLog configuration with one rule that sends every level to the given
        /// target.
        /// </summary>
        private static void Use(Target target)
        {
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms (about five seconds) because the post may land after the
        /// log call returns. Single then throws unless exactly one request was recorded.
        /// </summary>
        private static TestListener.Request WaitForRequest(TestListener listener)
        {
            for (var i = 0; i < 100 && listener.Requests.IsEmpty; i++)
            {
                Thread.Sleep(50);
            }

            return listener.Requests.Single();
        }

        [Fact]
        public void BaseLogger_adds_the_context_and_subclass_properties()
        {
            var memory = new MemoryTarget { Layout = "${level}|${message}|${event-properties:Username}|${event-properties:Dataset}|${event-properties:Extra}" };
            Use(memory);
            var logger = new TestLogger();

            logger.Info("hello");
            // Logging only an exception makes its message the event message, as the second
            // expected line shows.
            logger.Error(new InvalidOperationException("boom"));

            Assert.Equal(new[] { "Info|hello|alice|ds-1|more", "Error|boom|alice|ds-1|more" }, memory.Logs);
        }

        [Fact]
        public void Splunk_target_posts_the_rendered_event_with_basic_auth()
        {
            using (var listener = new TestListener())
            {
                // The expected URL shows ProjectId sent as the index query value and SourceType as
                // sourcetype, both after the host's path. The rendered layout is the request body.
                Use(new SplunkHttpTarget { Host = listener.Url + "events", Username = "u", Password = "p", ProjectId = "proj", SourceType = "json", Layout = "{\"m\":\"${message}\"}" });

                LogManager.GetLogger("splunk").Info("sent");

                var request = WaitForRequest(listener);
                Assert.Equal("/events?index=proj&sourcetype=json", request.Url);
                // The Authorization header carries Basic credentials built from Username and
                // Password.
                Assert.Equal("Basic dTpw", request.Headers["Authorization"]);
                Assert.Equal("{\"m\":\"sent\"}", request.Body);
            }
        }

        [Fact]
        public void Log_queue_target_posts_the_event_under_its_queue()
        {
            using (var listener = new TestListener())
            {
                Use(new ValnevikLogHttpTarget { Host = listener.Url, Username = "u", Password = "p", DevKey = "dev", QueueName = "sync", Layout = "${message}" });

                LogManager.GetLogger("queue").Warn("queued");

                var request = WaitForRequest(listener);
                Assert.Equal("dev", request.Headers["x-myobapi-key"]);
                // The body wraps the rendered message in a one-element Value array under the queue
                // name as Key.
                Assert.Equal("{\"Key\":\"sync\",\"Value\":[\"queued\"]}", request.Body);
            }
        }

        public class Thing
        {
            public string Name { get; set; }
        }

        public class ThingValidator : AbstractValidator<Thing>
        {
            public ThingValidator()
            {
                RuleFor(t => t.Name).NotEmpty();
            }
        }

        [Fact]
        public void ValidatorFactory_resolves_validators_from_the_container()
        {
            // Only the container knows ThingValidator. The empty name failing and the set name
            // passing prove the factory returned that registration.
            var container = new Container(c => c.For<IValidator<Thing>>().Use<ThingValidator>());

            var validator = new ValidatorFactory(container).GetValidator<Thing>();

            Assert.False(validator.Validate(new Thing()).IsValid);
            Assert.True(validator.Validate(new Thing { Name = "x" }).IsValid);
        }
    }
}
