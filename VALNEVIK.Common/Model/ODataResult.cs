using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace VALNEVIK.Common.Model
{
	/// <summary>
	/// A wrapper around data returned by an OData REST API
	/// </summary>
	/// <typeparam name="T">The data model that is contained in the items property</typeparam>
	/// <remarks>Hides the implemenation details of this OData package from the calling services. Modelled on System.Net.HttpResponseMessage</remarks>
	[JsonObject]
    [DataContract]
    [ExcludeFromCodeCoverage]
    public class ODataResult<T> : IEnumerable<T>
	{
		/// <summary>
		/// The items returned from the OData API call
		/// </summary>
		[DataMember]
		public IEnumerable<T> Items { get; set; }

		/// <summary>
		/// The URI To the next page in the result if any
		/// </summary>
		[DataMember]
		public Uri NextPageLink { get; set; }

		/// <summary>
		/// The total number of results available
		/// </summary>
		[DataMember]
		public long? Count { get; set; }

		/// <summary>
		/// Enumeration delegates to Items, so a result whose Items is null throws on foreach;
		/// serializers that recognise IEnumerable may treat the result as a list.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Items.GetEnumerator();
		}


	}
}
