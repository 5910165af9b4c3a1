/*
 * Identifies Word documents by their leading bytes rather than by their names. A path is read
 * whole into memory and passed to the stream overload, which reads up to 256 bytes and compares
 * the start of that buffer with two signatures. A zip signature leads to opening the same stream
 * as a zip archive and searching its content-types part for a Word part, which gives Docx. The
 * compound-file signature gives Doc, and anything else gives null. The stream overload moves the
 * stream position, so a caller must rewind the stream before reading it again.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace VALNEVIK.Client.Common.FileConverter
{
    public class FileTypeDetector
    {
        private static readonly byte[] DOC = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        private static readonly byte[] OFFICE_OPEN_XML_FORMAT = { 0x50, 0x4B, 0x03, 0x04 };

        public SourceFileExtension? GetFileTypeByHeader(string fileName)
        {
            var fileStream = ConvertFileIntoMemoryStream(fileName);
            return GetFileTypeByHeader(fileStream);    
        }

        public SourceFileExtension? GetFileTypeByHeader(Stream inputStream)
        {
            // Reading starts at the stream's current position, not at zero. Only the first 8 bytes
            // at most are ever compared.
            var bytes = ScanFirst256Bytes(inputStream).ToArray();

            if (bytes.Take(4).SequenceEqual(OFFICE_OPEN_XML_FORMAT)) //DOCX contains the same signature
            {
                using (var zip = new ZipFile(inputStream))
                {
                    // The ZipFile would otherwise close the caller's stream when it is disposed.
                    zip.IsStreamOwner = false;
                    ZipEntry contentTypes = zip.GetEntry("[Content_Types].xml");
                    if (contentTypes != null)
                    {
                        using (Stream contentFile = zip.GetInputStream(contentTypes))
                        {
                            var doc = new XmlDocument();
                            doc.Load(contentFile);
                            var nsmgr = new XmlNamespaceManager(doc.NameTable);
                            nsmgr.AddNamespace("ns", "http://schemas.openxmlformats.org/package/2006/content-types");
                            // Any Override PartName containing "word" marks it as Docx.
                            var node = doc.SelectSingleNode("//ns:Override/@PartName[contains(., 'word')]", nsmgr);
                            if (node != null)
                            {
                                return SourceFileExtension.Docx;
                            }
                        }

                        // A zip that has a content-types part but no Word part is rejected here
                        // without reaching the Doc check.
                        return null;
                    }
                }
            }

            // A zip without a content-types part also reaches this check, fails it because its
            // first bytes differ, and returns null.
            if (bytes.Take(8).SequenceEqual(DOC))
            {
                return SourceFileExtension.Doc;
            }
            
            return null;
        }

        private MemoryStream ConvertFileIntoMemoryStream(string fileName)
        {
            return new MemoryStream(File.ReadAllBytes(fileName));
         }

        private IEnumerable<byte> ScanFirst256Bytes(Stream stream)
        {
            // Math.Min caps the buffer at the stream length. A stream shorter than 8 bytes gives a
            // short array that matches neither signature, and an empty stream gives an empty array
            // and null.
            var scan = new byte[Math.Min(stream.Length, 256)];
            stream.Read(scan, 0, scan.Length);
            return scan;
        }
    }
}
