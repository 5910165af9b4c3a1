namespace VALNEVIK.Common.ExtensionMethods
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using VALNEVIK.Common.Serialization;

    /// <summary>
    /// Extensions for strings, sequences, enums and objects, and JSON on the JsonNet serializers.
    /// </summary>
    public static class ObjectExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// True when any item of the sequence is a TType.
        /// </summary>
        public static bool AnyOfType<TSource, TType>(this IEnumerable<TSource> source)
        {
            return source.Any(item => item is TType);
        }

        /// <summary>
        /// Item1 tells whether the text reads as a T, Item2 holds what it read; text with members
        /// that T does not have is not a T.
        /// </summary>
        public static System.Monads.Tuple<bool, T> IsJsonDeserializable<T>(this string json)
        {
            try
            {
                var value = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
                return new System.Monads.Tuple<bool, T>(value != null, value);
            }
            catch (Exception)
            {
                return new System.Monads.Tuple<bool, T>(false, default(T));
            }
        }

        public static T DeserializeFromJson<T>(this string json)
        {
            return new JsonNetDeserializer().Deserialize<T>(json);
        }

        public static string SerializeToJson(this object value)
        {
            return new JsonNetSerializer().Serialize(value);
        }

        /// <summary>
        /// The enum value's Description attribute, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }

        /// <summary>
        /// The object's properties found with the binding flags, less those marked IgnoreDataMember.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> ToKeyValuePairs(this object source, BindingFlags bindingFlags)
        {
            return source.GetType().GetProperties(bindingFlags)
                .Where(p => !Attribute.IsDefined(p, typeof(IgnoreDataMemberAttribute)))
                .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(source, null)))
                .ToList();
        }
    }
}
