/*
 * Models what gets tracked. A plain feature carries only an id and a reference, while a trackable
 * one also carries metrics that are serialized to JSON as event data. The service tells the two
 * apart by checking for ITrackable.
 */
using Newtonsoft.Json;

namespace VALNEVIK.Hubble.SDK.Models
{
    /// <summary>
    /// With opt-in serialization only Metrics is written, so a Trackable with the metric ("clicks",
    /// 3) becomes {"eventData":[{"metricId":"clicks","metricValue":3}]}; FeatureId and Reference
    /// are passed to the native call as separate arguments.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Trackable : ITrackable, IMetrics
    {
        private readonly Metric[] _metrics;

        public Trackable(string featureId, string reference, params Metric[] metrics)
        {
            FeatureId = featureId;
            Reference = reference;
            _metrics = metrics;
        }

        public string FeatureId { get; private set; }
        public string Reference { get; private set; }

        [JsonProperty("eventData")]
        public Metric[] Metrics
        {
            get { return _metrics; }
        }
    }

    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Metric
    {
        public Metric(string id, object value)
        {
            Id = id;
            Value = value;
        }

        [JsonProperty("metricId")] public readonly string Id;
        /// <summary>
        /// A null value is left out of the JSON, giving {"metricId":"x"}.
        /// </summary>
        [JsonProperty("metricValue", NullValueHandling = NullValueHandling.Ignore)] public readonly object Value;
    }

    public class TrackableFeature : IFeature
    {
        public TrackableFeature(string featureId, string reference)
        {
            FeatureId = featureId;
            Reference = reference;
        }

        public string FeatureId { get; private set; }
        public string Reference { get; private set; }
    }

    public interface IMetrics
    {
        Metric[] Metrics { get; }
    }

    public interface ITrackable : IFeature, IMetrics
    {
    }

    public interface IFeature
    {
        string FeatureId { get; }
        string Reference { get; }
    }
}
