using System;
using System.IO;
using System.Linq;

namespace VALNEVIK.Central.Common.AppServices
{
    public static class FileSysUtility
    {
        /// <summary>
        /// True for an absolute http, https or ftp address.
        /// </summary>
        public static bool IsUrl(string path)
        {
            Uri uri;
            return Uri.TryCreate(path, UriKind.Absolute, out uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
        }

        /// <summary>
        /// Joins the parts with '/' when the first is a URL, else as a file system path whose '\'
        /// separators become the platform's.
        /// </summary>
        public static string Combine(params string[] parts)
        {
            if (parts.Length > 0 && IsUrl(parts[0]))
            {
                return string.Join("/", parts.Select((part, i) => i == 0 ? part.TrimEnd('/', '\\') : part.Trim('/', '\\').Replace('\\', '/')));
            }

            return Path.Combine(parts).Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
