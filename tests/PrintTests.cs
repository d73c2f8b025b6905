/*
 * Checks the physical print path end to end: each test prints through a handler and reads back the
 * PDFs that cups-pdf writes into ~/PDF. Printed snapshots the folder, runs the print, then polls
 * every half second until enough new files appear and all of them open. It returns the first page
 * of each file. The tests compare filer names, the template's own text and word positions on those
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using FireFormInterfaces;
using FireFormPDF.Forms2025;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;

namespace FireFormPDF.Tests
{
    /// <summary>
    /// Prints to the default printer, cups-pdf on the test machines (set up by .ci/run), which
    /// writes each job into ~/PDF. One class, so that no two tests wait on ~/PDF at once.
    /// </summary>
    public class PrintTests
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

        /// <summary>Runs print and returns the first page of each PDF it adds to ~/PDF, waiting 60 s at most.</summary>
        private static List<Page> Printed(Action print, int count)
        {
            // Files already present are ignored, so leftovers from earlier jobs or tests don't
            // count toward the total.
            var before = Directory.Exists(Folder) ? Directory.GetFiles(Folder).ToHashSet() : new HashSet<string>();
            print();
            DateTime end = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < end)
            {
                Thread.Sleep(500);
                // Oldest first, so pages come back roughly in job order; if more files than count
                // appear, all of them are returned.
                var added = Directory.Exists(Folder) ? Directory.GetFiles(Folder).Where(f => !before.Contains(f)).OrderBy(File.GetLastWriteTime).ToList() : new List<string>();
                if (added.Count < count)
                {
                    continue;
                }
                try
                {
                    // A file that fails to open sends the loop back to sleep and try every new
                    // file again on the next poll.
                    return added.Select(f => PdfDocument.Open(File.ReadAllBytes(f)).GetPage(1)).ToList();
                }
                catch (Exception)
                {
                    // cups-pdf may still be writing a file
                }
            }
            throw new TimeoutException("the printer wrote no PDF into " + Folder);
        }

        [Fact]
        public void InputLayoutPrintsOneJobEachForm()
        {
            var forms = new List<object> { PrintToPdfTests.Form("Printed Alpha"), PrintToPdfTests.Form("Printed Beta") };

            // Waiting for two files means each form must arrive as its own job; a single two-page
            // job would never reach the count and would time out.
            var pages = Printed(() => new Print_5100_1096_2025_IN().Print(forms, new PrintParameters()), 2).Select(p => p.Text).ToList();

            Assert.Equal(2, pages.Count);
            Assert.Single(pages, p => p.Contains("Printed Alpha"));
            Assert.Single(pages, p => p.Contains("Printed Beta"));
        }

        [Fact]
        public void OutputLayoutPrintsItsTemplate()
        {
            var forms = new List<object> { PrintToPdfTests.Form("Printed Gamma") };

            var pages = Printed(() => new Print_5100_1096_2025_OUTPUT().Print(forms, new PrintParameters()), 1).Select(p => p.Text).ToList();

            Assert.Contains("Printed Gamma", pages.Single());
            Assert.Contains("Output", pages.Single());
        }

        [Fact]
        public void PrePrintedOffsetsMoveAndScaleTheValues()
        {
            var forms = new List<object> { PrintToPdfTests.Form("Offset Filer") };
            var shifted = new PrintParameters { PrePrintedOffset = new PointF(30, 20) };
            // 61.2 and 79.2 are a tenth of 612 and 792, the letter-size page the checks below
            // assume, so both directions should grow by 10%.
            var grown = new PrintParameters { PrePrintedSizeOffset = new SizeF(61.2f, 79.2f) };

            // The three prints run one after another, each with its own snapshot, so each call
            // sees only the file its own job added.
            var plain = Printed(() => new Print_5100_1096_2025_IN().Print(forms, new PrintParameters()), 1).Single().GetWords().First(w => w.Text == "Offset");
            var moved = Printed(() => new Print_5100_1096_2025_IN().Print(forms, shifted), 1).Single().GetWords().First(w => w.Text == "Offset");
            var scaled = Printed(() => new Print_5100_1096_2025_IN().Print(forms, grown), 1).Single().GetWords().First(w => w.Text == "Offset");

            Assert.InRange(moved.BoundingBox.Left - plain.BoundingBox.Left, 29.5, 30.5);
            // PDF y grows upward, so moving the values 20 points down lowers Bottom by 20.
            Assert.InRange(plain.BoundingBox.Bottom - moved.BoundingBox.Bottom, 19.5, 20.5);
            // 10% larger, from the page's top-left corner
            Assert.InRange(scaled.BoundingBox.Left - plain.BoundingBox.Left * 1.1, -0.5, 0.5);
            // The distance is measured from the top edge: a word 100 points below it should land
            // 110 points below it.
            Assert.InRange((792 - scaled.BoundingBox.Bottom) - (792 - plain.BoundingBox.Bottom) * 1.1, -0.5, 0.5);
        }
    }
}
