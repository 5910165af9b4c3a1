/*
 * Converts Doc and Docx documents to PDF with Aspose.Words. The constructor applies the library
 * license from an embedded resource before any conversion can run. Each Convert overload validates
 * its source first and throws a plain Exception carrying one of the public message constants if
 * validation fails. The stream overload checks only the header signature. The path overload
 * requires that the file exists, that its extension names a SourceFileExtension member and that
 * its header matches.
 */
using System;
using System.IO;
using System.Linq;
using Aspose.Words;
using VALNEVIK.Client.Common.Properties;

namespace VALNEVIK.Client.Common.FileConverter
{
    /// <summary>
    /// Extensions are compared with these member names ignoring case, so adding a member also
    /// widens which file extensions pass validation.
    /// </summary>
    public enum SourceFileExtension { Doc, Docx }

    public interface IPdfFileConverter
    {
        void Convert(Stream sourceStream, Stream destinationStream);
        void Convert(string sourceFile, string destinationFile);
    }

    public class PdfFileConverter : IPdfFileConverter
    {
        public const string SourceFileIsNotSupportedErrorMessage = "Source file/stream is not recognised/supported for PDF converter";
        public const string SourceFileDoesNotExistErrorMessage = "Source file doesn't exist";

        private readonly FileTypeDetector _fileTypeDetector = new FileTypeDetector();

        public PdfFileConverter()
        {
            SetLicense();
        }

        private void SetLicense()
        {
            var license = new License();
            // The license is read from the bytes of the Aspose_Total resource.
            license.SetLicense(new MemoryStream(Resources.Aspose_Total));
        }

        public void Convert(Stream sourceStream, Stream destinationStream)
        {
            string errorMessage;

            if (!ValidateStream(sourceStream, out errorMessage))
            {
                throw new Exception(errorMessage);
            }

            // The header check has read from the stream, so the document is read from the start.
            sourceStream.Position = 0;
            var document = new Document(sourceStream);
            document.Save(destinationStream, SaveFormat.Pdf);
            // The destination is rewound so the caller can read the PDF straight away, which
            // requires a seekable destination stream.
            destinationStream.Position = 0;
        }

        public void Convert(string sourceFile, string destinationFile)
        {
            string errorMessage;

            if (!ValidateFile(sourceFile, out errorMessage))
            {
                throw new Exception(errorMessage);
            }

            // An existing destination file is removed before the save.
            if (IsFileExist(destinationFile))
            {
                File.Delete(destinationFile);
            }
            // The document is loaded by path a second time; the in-memory copy used for the header
            // check is not reused.
            var document = new Document(sourceFile);
            document.Save(destinationFile, SaveFormat.Pdf);
        }

        private bool ValidateStream(Stream sourceFileStream, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!IsFileStreamRecognisedByHeaderSignature(sourceFileStream))
            {
                errorMessage = SourceFileIsNotSupportedErrorMessage;
            }

            // Validation passes only when no message was set.
            return string.IsNullOrEmpty(errorMessage);
        }

        private bool ValidateFile(string sourceFile, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Existence is checked first so that a missing file gets its own message. The header
            // check reads the whole file and would throw for a missing path.
            if (!IsFileExist(sourceFile))
            {
                errorMessage = SourceFileDoesNotExistErrorMessage;
            }
            else if (!IsFileSupported(sourceFile))
            {
                errorMessage = SourceFileIsNotSupportedErrorMessage;
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        private bool IsFileExist(string sourceFile)
        {
            return File.Exists(sourceFile);
        }

        private bool IsFileSupported(string sourceFile)
        {
            var extension = Path.GetExtension(sourceFile);

            // Path.GetExtension keeps the dot, so "report.DOCX" gives ".DOCX" and then "DOCX",
            // which matches Docx ignoring case.
            if (!string.IsNullOrEmpty(extension) && extension.StartsWith("."))
            {
                extension = extension.Remove(0, 1);
            }

            // The && short-circuits, so the file is read for its header only when the extension
            // already matches.
            return IsFileRecognisedByExtension(extension) && IsFileRecognisedByHeaderSignature(sourceFile);
        }

        private bool IsFileStreamRecognisedByHeaderSignature(Stream sourceFileStream)
        {
            return _fileTypeDetector.GetFileTypeByHeader(sourceFileStream).HasValue;
        }

        private bool IsFileRecognisedByHeaderSignature(string sourceFile)
        {
            return _fileTypeDetector.GetFileTypeByHeader(sourceFile).HasValue;
        }

        private bool IsFileRecognisedByExtension(string sourceFileExtension)
        {
            return Enum.GetNames(typeof(SourceFileExtension)).Any(currentEnumMember => String.Compare(currentEnumMember, sourceFileExtension, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
