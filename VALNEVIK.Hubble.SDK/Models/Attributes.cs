/*
 * Holds custom attributes as a string-to-string map built from metrics; the service serializes
 * that map to JSON.
 */
using System.Collections.Generic;

namespace VALNEVIK.Hubble.SDK.Models
{
    public class Attributes : IAttributes
    {
        public Attributes(params Metric[] metrics)
        {
            AttributeDictionary = new Dictionary<string, string>();
            foreach (var metric in metrics)
            {
                // Throws on a duplicate or null Id, and on any Value that is not a string; a null
                // Value stays null in the map.
                AttributeDictionary.Add(metric.Id, (string) metric.Value);
            }
        }

        public Dictionary<string, string> AttributeDictionary { get; private set; }
    }

    public interface IAttributes
    {
        Dictionary<string, string> AttributeDictionary { get; }
    }
}
