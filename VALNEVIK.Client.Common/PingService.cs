/*
 * Checks a set of absolute URIs in parallel by pinging each one through RestHelper and returns a
 * map from URI to success. All URIs are validated up front, so a single malformed entry throws
 * UriFormatException before any ping is sent. Any exception from a ping is swallowed and recorded
 * as false.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALNEVIK.Common.Helpers;

namespace VALNEVIK.Client.Common
{
    public interface IPingService
    {
        IEnumerable<KeyValuePair<string,bool>> CheckUriAvailability(IEnumerable<string> endpoints);
    }

    public enum PingResult
    {
        Red, Amber, Green
    }

    public class PingService : IPingService
    {
        public IEnumerable<KeyValuePair<string,bool>> CheckUriAvailability(IEnumerable<string> uris)
        {
            // A concurrent dictionary is used because Parallel.ForEach adds entries from several
            // threads.
            IDictionary<string, bool> endpointStatuses = new ConcurrentDictionary<string, bool>();

            if (uris == null)
            {
                throw new ArgumentNullException("uris", "Uri cannot be null");
            }

            var urisArray = uris as string[] ?? uris.ToArray();
            foreach (var uri in urisArray.Where(uri => !Uri.IsWellFormedUriString(uri, UriKind.Absolute)))
            {
                throw new UriFormatException(string.Format("Uri: {0}  is not well formatted", uri));
            }

            Parallel.ForEach(urisArray, uri =>
             {
                 bool status = false;
                 try
                 {
                     var headerKeyValues = Enumerable.Empty<KeyValuePair<string, string>>();
                     new RestHelper(headerKeyValues, null).Ping(uri);
                     status = true;

                 }
                 catch
                 {

                 }
                 // Through IDictionary, Add throws when the key already exists, so a URI that
                 // appears twice in the input makes the parallel loop throw.
                 endpointStatuses.Add(uri, status);

             });
            return endpointStatuses;
        }
    }
}
