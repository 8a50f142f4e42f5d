/*
 * Command-line entry point. The first argument together with the argument count selects install,
 * uninstall, list or barcodes, and anything else prints the usage text. Any exception prints its
 * message to stderr and exits with 1.
 */
using DraviLin;
using Newtonsoft.Json;
using System;
using System.IO;

namespace zenledex
{
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                // Install needs exactly six arguments. TIMER goes through int.Parse, so a value
                // that is not a number ends in the catch with exit code 1.
                if (args.Length == 6 && args[0] == "install")
                    ZenleDexInstaller.InstallMe(new ServiceDTO { serviceName = args[1], timer = int.Parse(args[2]), path = args[3], repositoryPath = args[4], userHash = args[5] });
                else if (args.Length == 2 && args[0] == "uninstall")
                    ZenleDexInstaller.Uninstall(new ServiceDTO { serviceName = args[1] }).GetAwaiter().GetResult();
                else if (args.Length == 1 && args[0] == "list")
                    Console.WriteLine(JsonConvert.SerializeObject(ServiceLib.getAllSetting(), Formatting.Indented));
                else if (args.Length == 2 && args[0] == "barcodes")
                    using (PdfBarcode pdf = new PdfBarcode(File.ReadAllBytes(args[1])))
                        pdf.RetrieveBarcodes().ForEach(Console.WriteLine);
                else
                    Console.WriteLine("usage: zenledex.exe install NAME TIMER PATH REPOSITORYPATH USERHASH | uninstall NAME | list | barcodes FILE.pdf");
                // The usage text also returns 0.
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
