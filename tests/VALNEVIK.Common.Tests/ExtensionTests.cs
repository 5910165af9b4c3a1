/*
 * Exercises the shared extension methods and the JSON serializer pair through their results alone.
 * It covers how dates are written for a given kind, strict parsing, type evaluation from type-name
 * strings, shortening and truncation, ABN and email checks, and searching an exception chain or a
 * request's headers. Each assertion pins one edge case, such as unparsable text, null input, or a
 * header name in another case.
 */
using System;
using System.Linq;
using RestSharp;
using VALNEVIK.Common.ExtensionMethods;
using VALNEVIK.Common.Serialization;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void Serializers_apply_the_date_kind_and_refuse_trailing_content()
        {
            // The kind argument governs how dates are written: a UTC value comes out in ISO 8601
            // form ending in Z, with no fractional seconds.
            var utc = new JsonNetSerializer().Serialize(new { At = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) }, DateTimeKind.Utc);

            Assert.Equal("{\"At\":\"2026-01-02T03:04:05Z\"}", utc);
            Assert.Equal("application/json", new JsonNetSerializer().ContentType);
            // Two JSON objects back to back must raise a reader error rather than return the first
            // one, so nothing may follow the first value.
            Assert.Throws<Newtonsoft.Json.JsonReaderException>(() => new JsonNetDeserializer().Deserialize("{}{}"));
        }

        [Fact]
        public void String_extensions_evaluate_types_and_shorten()
        {
            Assert.True("int".TryEvaluateType("12", out var type, out var value));
            Assert.Equal(typeof(int), type);
            Assert.Equal(12, value);
            Assert.False("int".TryEvaluateType("twelve", out _, out _));
            // A nullable type name still succeeds when the text can't be parsed, unlike plain int.
            // Only the resolved type is checked, and the value is discarded.
            Assert.True("Guid?".TryEvaluateType("bad", out var nullableType, out _));
            Assert.Equal(typeof(Guid?), nullableType);
            Assert.True("42".IsA<long>());
            Assert.False("4x".IsA<long>());
            // Sanitize keeps the first 10 characters of this 16-character string and appends an
            // ellipsis. A 5-character string comes back unchanged.
            Assert.Equal("abcdefghij...", "abcdefghijklmnop".Sanitize());
            Assert.Equal("short", "short".Sanitize());
            // Truncate returns null for a null string instead of throwing.
            Assert.Null(((string)null).Truncate(3));
        }

        [Fact]
        public void Validation_extensions_check_abn_and_email()
        {
            Assert.True("51 824 753 556".IsValidAbn());
            Assert.False("51 824 753 557".IsValidAbn());
            // One changed final digit fails, and so do hyphens even though the digits match the
            // valid number, so only the spaced form is accepted here.
            Assert.False("51-824-753-556".IsValidAbn());
            Assert.False("".IsValidAbn());
            Assert.True("someone@example.com".IsValidEmail());
            Assert.False("not an address".IsValidEmail());
        }

        [Fact]
        public void Exception_and_request_extensions_search_what_they_hold()
        {
            var ex = new InvalidOperationException("outer", new ArgumentException("inner"));
            var request = new RestRequest();
            request.AddHeader("X-Key", "v");

            // FlattenHierarchy yields the outer exception first and then its inner one.
            Assert.Equal(new[] { "outer", "inner" }, ex.FlattenHierarchy().Select(e => e.Message));
            Assert.True(ex.FlattenHierarchy().ContainsType<ArgumentException>());
            Assert.False(ex.FlattenHierarchy().ContainsType<TimeoutException>());
            // Header lookup ignores case: a header added as X-Key is found as x-key.
            Assert.True(request.Contains("x-key"));
            Assert.True(request.DoesNotContain("Authorization"));
        }
    }
}
