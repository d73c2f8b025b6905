using System.Collections.Generic;
using System.IO;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormCode
{
    /// <summary>
    /// Fills a copy of a one-page PDF template per page, flattened, and saves the pages as one PDF
    /// or as one file a page.
    /// </summary>
    public class Generate
    {
        private readonly byte[] _template;
        private readonly bool _isDraft;
        private readonly bool _printAll;
        private readonly List<byte[]> _pages = new List<byte[]>();

        /// <param name="printAll">false leaves the template's printed content off, so only the values print.</param>
        public Generate(Stream template, bool isDraft, bool printAll)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                template.CopyTo(memory);
                _template = memory.ToArray();
            }
            _isDraft = isDraft;
            _printAll = printAll;
        }

        /// <summary>
        /// Appends a filled copy of the template; a name the template lacks is passed over.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> data)
        {
            PdfReader reader = new PdfReader(_template);
            using (MemoryStream output = new MemoryStream())
            {
                PdfStamper stamper = new PdfStamper(reader, output);
                foreach (FieldData field in data)
                {
                    stamper.AcroFields.SetField(field.Name, field.Value);
                }
                if (!_printAll)
                {
                    reader.GetPageN(1).Remove(PdfName.Contents);
                }
                if (_isDraft)
                {
                    Rectangle size = reader.GetPageSize(1);
                    PdfContentByte content = stamper.GetOverContent(1);
                    content.BeginText();
                    content.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, false), 96);
                    content.SetGrayFill(0.75f);
                    content.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", size.Width / 2, size.Height / 2, 45);
                    content.EndText();
                }
                stamper.FormFlattening = true;
                stamper.Close();
                reader.Close();
                _pages.Add(output.ToArray());
            }
        }

        /// <summary>
        /// Every page applied so far, in order, as one PDF at path.
        /// </summary>
        public void Save(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                Document document = new Document();
                PdfCopy copy = new PdfCopy(document, stream);
                document.Open();
                foreach (byte[] page in _pages)
                {
                    PdfReader reader = new PdfReader(page);
                    // The page is flattened; its leftover AcroForm would make PdfCopy point at an
                    // object that it never writes.
                    reader.Catalog.Remove(PdfName.Acroform);
                    copy.AddPage(copy.GetImportedPage(reader, 1));
                    reader.Close();
                }
                document.Close();
            }
        }

        /// <summary>
        /// Each page applied so far as its own PDF in a temporary file; the paths, in order.
        /// </summary>
        public List<string> SaveToFiles()
        {
            List<string> files = new List<string>();
            foreach (byte[] page in _pages)
            {
                string path = Path.GetTempFileName();
                File.WriteAllBytes(path, page);
                files.Add(path);
            }
            return files;
        }
    }
}
