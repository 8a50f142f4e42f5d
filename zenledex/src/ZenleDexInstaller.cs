/*
 * Installs and removes a Windows service that runs this executable, and uses ServiceLib to keep
 * its settings in step with it. InstallMe passes the running assembly's path on to the install
 * step. Uninstall stops the service, waits until it has stopped, then deletes it through WMI and
 * removes its settings.
 */
using Microsoft.Win32;
using System;
using System.Configuration.Install;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using DraviLin;

namespace zenledex
{
    public class ZenleDexInstaller
    {
        // Code to install service.
        public static void InstallMe(ServiceDTO service)
        {
            string exePath = Assembly.GetExecutingAssembly().Location;
            InstallSendService(service, exePath);
        }

        private static void InstallSendService(ServiceDTO service, string exePath)
        {

            // Installation is refused with an exception if a service with this name already
            // exists.
            ServiceController svc = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == service.serviceName);
            if (svc != null)
                throw new Exception("Ya existe un servicio con ese nombre");

            // The name is passed as /name=, which ProjectInstaller reads before install to set the
            // service name and display name.
            ManagedInstallerClass.InstallHelper(new string[] { "/name=" + service.serviceName, exePath });
            ServiceLib.CreateSetting(service);
            
        }

        // Code to uninstall service
        public static async Task Uninstall(ServiceDTO service)
        {
            var serv = new ServiceController(service.serviceName);
            if (serv.Status != ServiceControllerStatus.Stopped && serv.Status != ServiceControllerStatus.StopPending)
                serv.Stop();
            serv.Close();
            // Polls every 500 ms until the service reports Stopped; the Refresh call is needed for
            // the status to update.
            while (serv.Status != ServiceControllerStatus.Stopped)
            {
                await Task.Delay(500);
                serv.Refresh();
            }

            string serviceKey = $@"System\CurrentControlSet\Services\{service.serviceName}\";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(serviceKey))
            {
                // Deletion runs only when the service's registry key exists; otherwise an
                // exception is thrown and the settings are kept.
                if (key != null)
                {
                    // Backslashes and single quotes in the trimmed name are escaped so that it
                    // fits inside the quoted WMI object path.
                    var objPath = string.Format("Win32_Service.Name='{0}'", service.serviceName.Trim().Replace("\\", "\\\\").Replace("'", "\\'"));
                    using (var managementObj = new ManagementObject(new ManagementPath(objPath)))
                    {
                        managementObj.InvokeMethod("delete", null, null);
                    }
                    ServiceLib.RemoveSettings(service.serviceName);
                }
                else throw new Exception("The service does not exist");
            }
        }
    }
}
