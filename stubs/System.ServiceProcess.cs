// Stands in for the Windows service host (System.ServiceProcess), which does not run on Linux:
// each installed service is its key HKLM\System\CurrentControlSet\Services\NAME in Mono's
// registry, and no service process runs, so an installed service is always Stopped.
using System.Collections;
using System.Configuration.Install;
using System.Linq;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public enum ServiceAccount
    {
        LocalSystem = 2
    }

    public enum ServiceStartMode
    {
        Manual = 3
    }

    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4
    }

    public class ServiceProcessInstaller : Installer
    {
        public ServiceAccount Account { get; set; }

        public string Password { get; set; }
    }

    public class ServiceInstaller : Installer
    {
        public string ServiceName { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public ServiceStartMode StartType { get; set; }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // CreateSubKey also opens an existing key, so a second install of a name overwrites
            // its values here. The real ServiceInstaller fails because the service already exists.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ServiceController.ServicesKey + ServiceName))
            {
                key.SetValue("DisplayName", DisplayName);
                key.SetValue("Description", Description);
                key.SetValue("Start", (int)StartType);
                key.SetValue("ImagePath", Context.Parameters["assemblypath"]);
            }
        }
    }

    public class ServiceController
    {
        internal const string ServicesKey = @"System\CurrentControlSet\Services\";

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + ServiceName))
                {
                    if (key == null)
                        throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
                    return ServiceControllerStatus.Stopped;
                }
            }
        }

        public static ServiceController[] GetServices()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey))
            {
                return (key?.GetSubKeyNames() ?? new string[0]).Select(n => new ServiceController(n)).ToArray();
            }
        }

        /// <summary>
        /// Stop does nothing in this stub. The real ServiceController asks the service control
        /// manager to stop the service.
        /// </summary>
        public void Stop()
        {
        }

        public void Close()
        {
        }

        public void Refresh()
        {
        }
    }
}
