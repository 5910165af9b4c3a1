/*
 * Adapts Json.NET to RestSharp's ISerializer, producing compact JSON with the content type
 * application/json; the DateTimeKind the caller chooses decides how DateTime values are written
 * with respect to time zones.
 */
using System;
using Newtonsoft.Json;
using RestSharp.Serializers;
using System.Diagnostics.CodeAnalysis;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    [ExcludeFromCodeCoverage]
    public class JsonNetSerializer : ISerializer
    {
        public JsonNetSerializer()
        {
            ContentType = "application/json";
        }

        public string RootElement { get; set; }

        public string Namespace { get; set; }

        public string DateFormat { get; set; }

        public string ContentType { get; set; }

        public string Serialize(object obj)
        {
            // The one-argument form uses Unspecified, so dates are written without time-zone
            // conversion.
            return Serialize(obj, DateTimeKind.Unspecified);
        }

        public string Serialize(object obj, DateTimeKind kind)
        {
            // Local is only the starting value; each DateTimeKind member has its own case, so it
            // stands only if kind is a value outside the enum.
            DateTimeZoneHandling dateTimeZoneHandling = DateTimeZoneHandling.Local;
            switch (kind)
            {
                case DateTimeKind.Unspecified:
                    dateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
                    break;
                case DateTimeKind.Local:
                    dateTimeZoneHandling = DateTimeZoneHandling.Local; // default
                    break;
                case DateTimeKind.Utc:
                    dateTimeZoneHandling = DateTimeZoneHandling.Utc;
                    break;
            }
            return JsonConvert.SerializeObject(obj, Formatting.None, new JsonSerializerSettings { DateTimeZoneHandling = dateTimeZoneHandling });
        }
    }
}
