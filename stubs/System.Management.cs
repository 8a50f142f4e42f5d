// Stands in for the Windows service host's WMI (System.Management), which does not run on Linux:
// deleting a Win32_Service deletes its key from Mono's registry.
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class ManagementObject : IDisposable
    {
        private readonly ManagementPath _path;

        public ManagementObject(ManagementPath path)
        {
            _path = path;
        }

        public object InvokeMethod(string methodName, object inParameters, object options)
        {
            // Win32_Service.Name='NAME', with \ and ' escaped by a backslash.
            Match name = Regex.Match(_path.Path, @"^Win32_Service\.Name='(.+)'$");
            if (!name.Success || !methodName.Equals("delete", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(methodName + " on " + _path.Path);
            Registry.LocalMachine.DeleteSubKeyTree(ServiceController.ServicesKey + Regex.Replace(name.Groups[1].Value, @"\\(.)", "$1"));
            return null;
        }

        public void Dispose()
        {
        }
    }
}
