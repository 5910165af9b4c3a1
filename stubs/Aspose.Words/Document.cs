// Stand-in for the commercial Aspose.Words library (paid licence, not usable here): only the
// members this project calls. No licence is ever accepted; a document is converted by LibreOffice
// (soffice --headless --convert-to pdf).
using System;
using System.Diagnostics;
using System.IO;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Pdf
    }

    public class License
    {
        /// <summary>
        /// Always refuses: no licence key exists for this stand-in.
        /// </summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The licence is not valid.");
        }
    }

    public class Document
    {
        private readonly byte[] _content;

        public Document(string fileName)
        {
            _content = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// Reads the document from the stream's current position.
        /// </summary>
        public Document(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                _content = copy.ToArray();
            }
        }

        public void Save(string fileName, SaveFormat format)
        {
            File.WriteAllBytes(fileName, ConvertToPdf());
        }

        public void Save(Stream stream, SaveFormat format)
        {
            var pdf = ConvertToPdf();
            stream.Write(pdf, 0, pdf.Length);
        }

        private byte[] ConvertToPdf()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var source = Path.Combine(folder, "document");
                File.WriteAllBytes(source, _content);
                var start = new ProcessStartInfo("soffice", $"-env:UserInstallation=file://{folder}/profile --headless --convert-to pdf --outdir \"{folder}\" \"{source}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (var process = Process.Start(start))
                {
                    var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    var pdf = Path.Combine(folder, "document.pdf");
                    if (!File.Exists(pdf))
                    {
                        throw new InvalidOperationException("The document could not be converted: " + output);
                    }

                    return File.ReadAllBytes(pdf);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
