// Replaces MuPDFLib, which no registry serves: only the members that PdfBarcode calls, each
// handed on to Debian's mupdf-tools (mutool) over a copy of the document in a temporary folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MuPDFLib
{
    public enum RenderType
    {
        Gray
    }

    public class MuPDF : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _file;
        private readonly string _password;
        // Each page's MediaBox size in points, page 1 first.
        private readonly List<SizeF> _sizes = new List<SizeF>();

        public MuPDF(byte[] file, string password)
        {
            Directory.CreateDirectory(_dir);
            _file = Path.Combine(_dir, "document.pdf");
            File.WriteAllBytes(_file, file);
            _password = password;
            foreach (Match box in Regex.Matches(Mutool("pages", "-p", _password, _file), "<MediaBox l=\"(.*?)\" b=\"(.*?)\" r=\"(.*?)\" t=\"(.*?)\""))
            {
                float[] v = box.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
                _sizes.Add(new SizeF(v[2] - v[0], v[3] - v[1]));
            }
        }

        public int PageCount => _sizes.Count;

        // The current page, numbered from 1.
        public int Page { get; set; } = 1;

        public double Width => _sizes[Page - 1].Width;

        public double Height => _sizes[Page - 1].Height;

        // Renders the current page at exactly width x height pixels; the size, not the dpi, sets the scale.
        public Bitmap GetBitmap(int width, int height, int dpiX, int dpiY, int rotation, RenderType type)
        {
            string png = Path.Combine(_dir, "page.png");
            Mutool("draw", "-q", "-N", "-p", _password, "-o", png, "-w", width, "-h", height, "-f", "-R", rotation, "-c", type.ToString().ToLowerInvariant(), _file, Page);
            using (Image image = Image.FromFile(png))
            {
                return new Bitmap(image);
            }
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static string Mutool(params object[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mutool", string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("mutool " + args[0] + " failed with exit code " + process.ExitCode);
                return output;
            }
        }
    }
}
