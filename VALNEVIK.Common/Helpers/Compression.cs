namespace VALNEVIK.Common.Helpers
{
    using System;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// Provides compression and uncompression helper methods
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// Compresses the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>A compressed byte array.</returns>
        public static byte[] GetCompressedData(byte[] data)
        {
            using (var compressedStream = new MemoryStream())
            {
                // The GZip stream must be closed before ToArray so that its final block and
                // trailer are written; reading earlier would give truncated output.
                using (var compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, false))
                {
                    compressionStream.Write(data, 0, data.Length);
                    compressionStream.Flush();
                    compressedStream.Flush();

                    compressionStream.Close();
                    compressedStream.Close();

                    // ToArray still works after the MemoryStream is closed, which is why this line
                    // can come after the Close calls.
                    return compressedStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Gets the compressed data in base-64 format.
        /// </summary>
        /// <param name="data">The data to be compressed.</param>
        /// <returns> A compressed, base-64 encoded string of the data.</returns>
        /// <exception cref="System.ArgumentNullException">When data is null.</exception>
        /// <exception cref="System.ArgumentException">When the data length is less than zero.</exception>
        public static string GetBase64CompressedData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Empty input is rejected here, although GetCompressedData would accept it.
            if (data.Length <= 0)
            {
                throw new ArgumentException("data length must be greater than zero", nameof(data));
            }

            var compressedData = GetCompressedData(data);
            return Convert.ToBase64String(compressedData);
        }

        /// <summary>
        /// Gets the uncompressed data from a compressed byte array.
        /// </summary>
        /// <param name="data">The compressed data.</param>
        /// <returns>An uncompressed data array.</returns>
        public static byte[] GetUncompressedData(byte[] data)
        {
            using (MemoryStream memoryStream = new MemoryStream(data))
            {
                using (MemoryStream uncompressedStream = new MemoryStream())
                {
                    // Input that is not valid GZip data throws InvalidDataException while reading.
                    using (GZipStream decompressionStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                    {
                        // The stream is read in chunks until Read returns 0, so output of any
                        // length is copied in full.
                        byte[] buffer = new byte[1024];
                        int bytesRead;
                        while ((bytesRead = decompressionStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            // ReSharper disable once AssignNullToNotNullAttribute
                            // ReSharper disable once PossibleNullReferenceException
                            uncompressedStream.Write(buffer, 0, bytesRead);
                        }

                        decompressionStream.Flush();
                        memoryStream.Flush();
                        uncompressedStream.Flush();

                        decompressionStream.Close();
                        memoryStream.Close();
                        uncompressedStream.Close();

                        return uncompressedStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the uncompressed data from a Base-64 string.
        /// </summary>
        /// <param name="base64">The base-64 string.</param>
        /// <returns>An uncompressed data array.</returns>
        /// <exception cref="System.ArgumentNullException">When the base-64 string is null or empty.</exception>
        public static byte[] GetUncompressedDataFromBase64(string base64)
        {
            // Null, empty or whitespace-only input all throw ArgumentNullException; text that is
            // not valid base-64 throws FormatException at the decode step.
            if (string.IsNullOrEmpty(base64) || base64.Trim() == string.Empty)
            {
                throw new ArgumentNullException(nameof(base64));
            }

            var data = Convert.FromBase64String(base64);
            return GetUncompressedData(data);
        }
    }
}
