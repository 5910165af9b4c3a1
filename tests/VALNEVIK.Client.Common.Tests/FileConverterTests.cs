/*
 * Checks that FileTypeDetector classifies a stream as a Word Doc or Docx from its header and
 * package contents, and that PdfFileConverter cannot be constructed. Package builds a minimal Open
 * XML zip in memory. It writes a content types part with a Word main-document override for each
 * given part name, followed by any name and content pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using VALNEVIK.Client.Common.FileConverter;
using Xunit;

namespace VALNEVIK.Client.Common.Tests
{
    public class FileConverterTests
    {
        private static byte[] Package(string[] partNames, params string[] parts)
        {
            var stream = new MemoryStream();
            // IsStreamOwner false keeps the memory stream open after the zip is disposed, so
            // ToArray can still read it. Zip64 is off so the entries use plain zip headers.
            using (var zip = new ZipOutputStream(stream) { IsStreamOwner = false, UseZip64 = UseZip64.Off })
            {
                // Entries alternate name then content, starting with [Content_Types].xml, and the
                // loop steps by two. Parts must therefore come in pairs, or entries[i + 1] runs
                // past the end.
                var entries = new[] { "[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'><Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/>" + string.Concat(partNames.Select(partName => "<Override PartName='" + partName + "' ContentType='application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml'/>")) + "</Types>" }.Concat(parts).ToArray();
                for (var i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entries[i]));
                    var bytes = Encoding.UTF8.GetBytes(entries[i + 1]);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }

            return stream.ToArray();
        }

        /// <summary>
        /// A small Word document as Word writes it, its main part named first.
        /// </summary>
        private static byte[] Docx() => Package(new[] { "/word/document.xml" },
            "_rels/.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='rId1' Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument' Target='word/document.xml'/></Relationships>",
            "word/document.xml", "<w:document xmlns:w='http://schemas.openxmlformats.org/wordprocessingml/2006/main'><w:body><w:p><w:r><w:t>Dear customer, your return is ready.</w:t></w:r></w:p></w:body></w:document>");

        [Fact]
        public void File_type_detector_tells_doc_and_docx_by_their_header()
        {
            var detector = new FileTypeDetector();
            var doc = new byte[512];
            // The detector is expected to read a 512-byte buffer that starts with these eight
            // bytes as Doc.
            new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }.CopyTo(doc, 0);

            Assert.Equal(SourceFileExtension.Docx, detector.GetFileTypeByHeader(new MemoryStream(Docx())));
            Assert.Equal(SourceFileExtension.Doc, detector.GetFileTypeByHeader(new MemoryStream(doc)));
            // No parts are written here, so detection rests on the content types alone: a Word
            // main-document override, even if listed second, is enough for Docx.
            Assert.Equal(SourceFileExtension.Docx, detector.GetFileTypeByHeader(new MemoryStream(Package(new[] { "/docProps/core.xml", "/word/document.xml" }))));
            // A package whose only override is not a Word document gives null, and so does plain
            // text.
            Assert.Null(detector.GetFileTypeByHeader(new MemoryStream(Package(new[] { "/xl/workbook.xml" }))));
            Assert.Null(detector.GetFileTypeByHeader(new MemoryStream(Encoding.ASCII.GetBytes("plain text"))));
        }

        [Fact]
        public void Pdf_converter_stops_at_the_licence_check()
        {
            // The constructor throws InvalidOperationException, so no converter can be created
            // here.
            Assert.Throws<InvalidOperationException>(() => new PdfFileConverter());
        }
    }
}
