/*
 * Renders each page of a PDF to a grayscale bitmap and collects the distinct barcode texts that
 * two decoders find on it, one decoder after the other. The constructor keeps the raw bytes so
 * RetrieveBarcodes can reopen the document from them partway through. Dispose releases whichever
 * document instance is current at the time.
 */
using MuPDFLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace zenledex
{
    public class PdfBarcode : IDisposable
    {
        MuPDF _pdf;
        byte[] _file;

        public PdfBarcode(byte[] file)
        {
            _pdf = new MuPDF(file, "");
            _file = file;
        }

        public List<string> RetrieveBarcodes()
        {
            List<string> barcodes = new List<string>();
            for (int i = 1; i <= _pdf.PageCount; i++)
            {
                // Every 500th page, the document is disposed and reopened from the stored bytes
                // before rendering; the page index keeps counting from where it was.
                if (i % 500 == 0)
                {
                    _pdf.Dispose();
                    _pdf = new MuPDF(_file, "");
                }
                _pdf.Page = i;
                // Choose a reasonably big size for the bitmap otherwise several small barcodes within the same image might touch and thus fail to get decoded.
                int x = 1920;
                // The height follows the page's aspect ratio: a 600x800 page at width 1920 gives y
                // = 1920*800/600 = 2560.
                int y = x * (int)_pdf.Height / (int)_pdf.Width;
                int maxHeight = 30000;
                // Very tall pages are capped at 30000 pixels high and their width is rescaled to
                // match, so a 100x200000 page gives x = 100*30000/200000 = 15.
                if (y > maxHeight)
                {
                    y = maxHeight;
                    x = ((int)_pdf.Width) * maxHeight / (int)_pdf.Height;
                }

                System.Drawing.Bitmap renderedMap = _pdf.GetBitmap(x, y, 500, 500, 0, RenderType.Gray);

                // Any exception from a decoder is swallowed, so the other decoder and the later
                // pages still run.
                try
                {
                    ArrayList results = new ArrayList();
                    BarcodeImaging.FullScanPage(ref results, renderedMap, 100);
                    foreach (var barcode in results)
                    {
                        // Texts of three characters or fewer are dropped, and text already
                        // collected by either decoder is skipped, so the list keeps the order in
                        // which texts were first seen.
                        if (barcode.ToString().Length > 3)
                        {
                            if (!barcodes.Any(j => j == barcode.ToString()))
                                barcodes.Add(barcode.ToString());
                        }
                    }
                }
                catch
                {

                }

                try
                {
                    var barcodeReader = new ZXing.BarcodeReader //https://stackoverflow.com/questions/10128392/using-zxing-to-decode-a-barcode-on-an-image-in-net-currently-only-completes-q
                    {
                        Options =
                    {
                        TryHarder = true
                    }
                    };

                    var results = barcodeReader.DecodeMultiple(renderedMap);
                    foreach (var res in results)
                    {
                        if (res.Text.Length > 3)
                        {
                            if (!barcodes.Any(j => j == res.Text))
                                barcodes.Add(res.Text);
                        }
                    }

                }
                catch
                {

                }
                renderedMap.Dispose();
            }

            return barcodes;
        }

        public void Dispose()
        {
            _pdf.Dispose();
        }
    }
}
