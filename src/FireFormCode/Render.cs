using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using iTextSharp.text.pdf;
using Document = iTextSharp.text.Document;
using Rectangle = iTextSharp.text.Rectangle;

namespace FireFormCode
{
    /// <summary>
    /// Sends PDF files to the default printer through CUPS's lp, each page moved by an offset and
    /// grown by a size offset, in points, to line up with preprinted paper.
    /// </summary>
    public class Render
    {
        private readonly List<string> _files;
        private readonly PointF _offset;
        private readonly SizeF _sizeOffset;

        public Render(List<string> files, PointF offset, SizeF sizeOffset)
        {
            _files = files;
            _offset = offset;
            _sizeOffset = sizeOffset;
        }

        /// <summary>
        /// Prints each file and deletes it once sent; throws when lp fails.
        /// </summary>
        public void PrintPdf()
        {
            foreach (string file in _files)
            {
                string shifted = Path.GetTempFileName();
                try
                {
                    Shift(file, shifted);
                    Send(shifted);
                }
                finally
                {
                    File.Delete(shifted);
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Writes the file's pages to target, the offset X to the right and Y down the page, and
        /// the content scaled from the page's top-left corner by the size offset.
        /// </summary>
        private void Shift(string file, string target)
        {
            PdfReader reader = new PdfReader(file);
            using (FileStream stream = new FileStream(target, FileMode.Create))
            {
                Document document = new Document(reader.GetPageSize(1));
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    Rectangle size = reader.GetPageSize(i);
                    document.SetPageSize(size);
                    document.NewPage();
                    float scaleX = (size.Width + _sizeOffset.Width) / size.Width;
                    float scaleY = (size.Height + _sizeOffset.Height) / size.Height;
                    PdfImportedPage page = writer.GetImportedPage(reader, i);
                    writer.DirectContent.AddTemplate(page, scaleX, 0, 0, scaleY,
                        _offset.X, size.Height * (1 - scaleY) - _offset.Y);
                }
                document.Close();
            }
            reader.Close();
        }

        private static void Send(string file)
        {
            ProcessStartInfo start = new ProcessStartInfo("lp", new[] { file })
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process lp = Process.Start(start))
            {
                string output = lp.StandardOutput.ReadToEnd() + lp.StandardError.ReadToEnd();
                lp.WaitForExit();
                if (lp.ExitCode != 0)
                {
                    throw new Exception("lp failed: " + output.Trim());
                }
            }
        }
    }
}
