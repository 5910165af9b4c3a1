/*
 * RestSharp serializer that turns objects into JSON with Json.NET, mapping a DateTimeKind to
 * Json.NET's time-zone handling for dates; it reports its content type as JSON.
 */
using System;
using Newtonsoft.Json;
using RestSharp.Serializers;

namespace VALNEVIK.Common.Serialization
{
    public class JsonNetSerializer : ISerializer
    {
        public JsonNetSerializer()
        {
            ContentType = "application/json";
        }

        public string Serialize(object obj)
        {
            // With no kind given, dates are written without time-zone conversion.
            return Serialize(obj, DateTimeKind.Unspecified);
        }

        public string Serialize(object obj, DateTimeKind kind)
        {
            var timeZoneHandling = DateTimeZoneHandling.Local;

            // Each DateTimeKind maps to the handling of the same name; for example, Utc converts
            // dates to UTC before writing.
            switch (kind)
            {
                case DateTimeKind.Unspecified:
                    timeZoneHandling = DateTimeZoneHandling.Unspecified;
                    break;
                case DateTimeKind.Local:
                    timeZoneHandling = DateTimeZoneHandling.Local;
                    break;
                case DateTimeKind.Utc:
                    timeZoneHandling = DateTimeZoneHandling.Utc;
                    break;
            }

            // New settings are made on each call, so only time-zone handling differs from Json.NET
            // defaults; DateFormat is not applied.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { DateTimeZoneHandling = timeZoneHandling });
        }
        
        public string RootElement { get; set; }
        
        public string Namespace { get; set; }
        
        public string DateFormat { get; set; }
        
        public string ContentType { get; set; }
    }
}
