// Replaces BarcodeImaging, which no registry serves: FullScanPage hands on to ZXing.Net's
// one-dimensional readers.
using System.Collections;
using System.Drawing;
using ZXing;
using ZXing.OneD;

public static class BarcodeImaging
{
    // Adds the text of each one-dimensional barcode on the page to found; ZXing picks the rows
    // it scans, so numscans is not used.
    public static void FullScanPage(ref ArrayList found, Bitmap page, int numscans)
    {
        BarcodeReader reader = new BarcodeReader(new MultiFormatOneDReader(null), null, null);
        reader.Options.TryHarder = true;
        foreach (Result result in reader.DecodeMultiple(page) ?? new Result[0])
        {
            found.Add(result.Text);
        }
    }
}
