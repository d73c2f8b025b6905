/*
 * Checks PrintToPDF by reading the text of the returned stream's pages with PdfPig. The cases
 * cover one page per Form 1096, skipped objects of other types, the template's own text being kept
 * or left out, the draft mark, default data, and the error when nothing is printable. Form builds
 * the sample that PrintTests also uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireFormData.Forms2025;
using FireFormInterfaces;
using FireFormPDF.Forms2025;
using UglyToad.PdfPig;
using Xunit;

namespace FireFormPDF.Tests
{
    public class PrintToPdfTests
    {
        public static _1096 Form(string filerName)
        {
            // ToFieldData writes 1234.5 with two decimals, so pages should show "1234.50";
            // FinalReturn marks box 7 with "X".
            return new _1096 { FilerName = filerName, TotalAmountReported = 1234.5m, TypeOfForm = "1099-NEC", FinalReturn = true };
        }

        public static List<string> PageTexts(Stream pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                // ToList reads every page before the document is disposed; the lazy Select alone
                // would run after disposal.
                return document.GetPages().Select(p => p.Text).ToList();
            }
        }

        [Fact]
        public void InputLayoutPrintsEach1096OnItsOwnPageAndSkipsOtherObjects()
        {
            // The string between the two forms must be skipped, leaving two pages in input order.
            var forms = new List<object> { Form("Alpha Filer"), "not a form", Form("Beta Filer") };

            var pages = PageTexts(new Print_5100_1096_2025_IN().PrintToPDF(forms, new PrintParameters()));

            Assert.Equal(2, pages.Count);
            Assert.Contains("Alpha Filer", pages[0]);
            // Checks that the second form's values don't spill onto the first page.
            Assert.DoesNotContain("Beta", pages[0]);
            Assert.Contains("Beta Filer", pages[1]);
            Assert.All(pages, p => Assert.Contains("Input", p));
            Assert.Contains("1234.50", pages[0]);
        }

        [Fact]
        public void OutputLayoutPrintsOnePage()
        {
            var pages = PageTexts(new Print_5100_1096_2025_OUTPUT().PrintToPDF(new List<object> { Form("Gamma Filer") }, new PrintParameters()));

            Assert.Single(pages);
            Assert.Contains("Gamma Filer", pages[0]);
            Assert.Contains("Output", pages[0]);
        }

        [Fact]
        public void NoPrintableFormThrows()
        {
            // With no 1096 among the objects, the call must throw with exactly this message.
            var e = Assert.Throws<Exception>(() => new Print_5100_1096_2025_IN().PrintToPDF(new List<object> { 42 }, new PrintParameters()));
            Assert.Equal("No printable forms found", e.Message);
        }

        [Fact]
        public void ParametersMarkDraftLeaveTheTemplateOutAndAddDefaultData()
        {
            var parameters = new PrintParameters { IsDraft = true, PrintType = PrintParameters.PrintTypeEnum.DataOnly };
            // The name ends in "#" plus slot 1, matching ToFieldData's names; the checks expect
            // this value on both pages.
            parameters.DefaultData.Add(new FieldData { Name = "ContactName#1", Value = "Default Contact" });

            var pages = PageTexts(new Print_5100_1096_2025_IN().PrintToPDF(new List<object> { Form("Delta Filer"), Form("Echo Filer") }, parameters));

            Assert.Equal(2, pages.Count);
            Assert.All(pages, p => Assert.Contains("DRAFT", p));
            Assert.All(pages, p => Assert.Contains("Default Contact", p));
            // DataOnly should drop the template's printed text, such as "Input", while the filled
            // values stay.
            Assert.All(pages, p => Assert.DoesNotContain("Input", p));
            Assert.Contains("Delta Filer", pages[0]);
            Assert.Contains("Echo Filer", pages[1]);
        }
    }
}
