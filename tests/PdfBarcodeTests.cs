/*
 * Builds a small PDF in memory with Code 128 barcodes drawn as filled rectangles and reads it back
 * through PdfBarcode. The single test checks that codes are deduplicated, kept in first-found
 * order, and that short ones are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using ZXing.OneD;
using zenledex;

namespace tests
{
    public class PdfBarcodeTests
    {
        // A PDF with a page for each array, each code drawn as Code 128 bars of 2 points a module.
        private static byte[] Pdf(params string[][] pages)
        {
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "" };
            foreach (string[] codes in pages)
            {
                // Each dark module of the encoded pattern becomes a 2 by 80 point rectangle at x =
                // 50 + 2·module. Code number r sits at y = 650 − 150·r, so a page's second code is
                // drawn at y 500.
                string content = string.Concat(codes.SelectMany((code, row) => new Code128Writer().encode(code)
                    .Select((bar, module) => bar ? $"{50 + 2 * module} {650 - 150 * row} 2 80 re f\n" : "")));
                // Objects 1 and 2 are the catalog and the page tree. Page i is therefore object 3
                // + 2i, and its content stream is the next number, which is objects.Count + 2
                // before this page is added.
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}endstream");
            }
            IEnumerable<string> kids = Enumerable.Range(0, pages.Length).Select(i => $"{3 + 2 * i} 0 R");
            // The page tree is filled in last, once every page's object number is known.
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {pages.Length} >>";
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Count; i++)
            {
                // Each xref entry holds its object's byte offset. That offset equals pdf.Length
                // because the text is all ASCII, and D10 pads it to ten digits.
                xref.Append($"{pdf.Length:D10} 00000 n \n");
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            // The xref starts right after the last object, and startxref must point at this
            // offset.
            int start = pdf.Length;
            pdf.Append(xref).Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{start}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        [Fact]
        public void CodesComeBackOnceInFirstFoundOrderWithoutShortOnes()
        {
            using (PdfBarcode pdf = new PdfBarcode(Pdf(new[] { "ALPHA-1", "ABC" }, new[] { "BRAVO-2", "ALPHA-1" })))
            {
                Assert.Equal(new[] { "ALPHA-1", "BRAVO-2" }, pdf.RetrieveBarcodes());
            }
        }
    }
}
