namespace VALNEVIK.Common.ExtensionMethods
{
    using System;
    using System.Linq;
    using RestSharp;

    /// <summary>
    /// Extension methods for RestRequest and header checking
    /// </summary>
    public static class RestRequestExtensions
    {
        /// <summary>
        /// Determines whether the specified header exists on the request (case insensitive).
        /// </summary>
        /// <param name="request">The REST request.</param>
        /// <param name="header">The header that the call must have.</param>
        /// <returns>
        ///   <c>true</c> if the specified header exists (case insensitive); otherwise, <c>false</c>.
        /// </returns>
        public static bool Contains(this IRestRequest request, string header)
        {
            // Every request parameter is checked by name whatever its kind, not only headers; a
            // parameter with a null Name would throw here.
            return request.Parameters.Any(p => p.Name.Equals(header, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the specified header exists on the request (case insensitive).
        /// </summary>
        /// <param name="request">The REST request.</param>
        /// <param name="header">The header that the call must have.</param>
        /// <returns>
        /// <c>true</c> if the specified header exists (case insensitive); otherwise, <c>false</c>.
        /// </returns>
        public static bool DoesNotContain(this IRestRequest request, string header)
        {
            return !request.Contains(header);
        }
    }
}
