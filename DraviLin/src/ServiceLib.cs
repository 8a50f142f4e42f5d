/*
 * Keeps service settings as a JSON array in a file beside the running assembly. Each change
 * rereads the file, edits the list in memory and rewrites the whole list, so nothing is cached
 * between calls. A missing or unreadable file counts as an empty list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace DraviLin
{
    public class ServiceDTO
    {
        public string serviceName;
        public int timer;
        public string path;
        public string repositoryPath;
        public string userHash;
        // if service has ever been started or not
        public bool started;
    }

    public class ServiceLib
    {
        private static string settingsPath()
        {
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(codeBase);
            // CodeBase is a URI, so its path is unescaped before taking the folder, which turns
            // %20 back into spaces.
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            return path + "/connectorServices.json";
        }

        public static List<ServiceDTO> getAllSetting()
        {
            string path = settingsPath();
            if (File.Exists(path)) {
                try {
                    string srvString = File.ReadAllText(path);
                    var services = JsonConvert.DeserializeObject<ServiceDTO[]>(srvString);
                    // If the file holds JSON null, services is null; the resulting throw is caught
                    // and an empty list is returned.
                    return services.ToList();
                } catch {
                }
            }
            return new List<ServiceDTO>();

        }

        // Adds the service's setting, keeping the settings already saved.
        public static void CreateSetting(ServiceDTO service)
        {
            List<ServiceDTO> services = getAllSetting();
            // No existing name is checked, so entries with the same name can pile up.
            services.Add(service);
            saveSettings(services);
        }

        // Takes out the settings of that service name, keeping the rest.
        public static void RemoveSettings(string serviceName)
        {
            List<ServiceDTO> services = getAllSetting();
            // Removes every entry with that name, duplicates included.
            services.RemoveAll(x => x.serviceName == serviceName);
            saveSettings(services);
        }

        private static void saveSettings(List<ServiceDTO> services)
        {
            File.WriteAllText(settingsPath(), JsonConvert.SerializeObject(services, Formatting.Indented));
        }
    }
}
