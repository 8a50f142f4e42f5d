// Stands in for the Windows service host's installer run (System.Configuration.Install),
// which does not run on Linux: only the members that zenledex uses.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace System.Configuration.Install
{
    public class InstallContext
    {
        public StringDictionary Parameters { get; } = new StringDictionary();
    }

    public class InstallEventArgs : EventArgs
    {
    }

    public class Installer : Component
    {
        public List<Installer> Installers { get; } = new List<Installer>();

        public InstallContext Context { get; set; } = new InstallContext();

        public event EventHandler<InstallEventArgs> BeforeInstall;

        // Raises BeforeInstall, then installs each child with the same context.
        public virtual void Install(IDictionary stateSaver)
        {
            BeforeInstall?.Invoke(this, new InstallEventArgs());
            foreach (Installer installer in Installers)
            {
                installer.Context = Context;
                installer.Install(stateSaver);
            }
        }
    }

    public static class ManagedInstallerClass
    {
        // Each "/key=value" becomes a context parameter; every other argument names an assembly
        // whose public installers marked [RunInstaller(true)] are installed. An assembly's path
        // may start with "/" here, so an existing file is never taken for a parameter.
        public static void InstallHelper(string[] args)
        {
            InstallContext context = new InstallContext();
            foreach (string arg in args.Where(a => a.StartsWith("/") && !IO.File.Exists(a)))
            {
                string[] pair = arg.Substring(1).Split(new[] { '=' }, 2);
                context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "";
            }
            foreach (string path in args.Where(a => IO.File.Exists(a)))
            {
                context.Parameters["assemblypath"] = path;
                foreach (Type type in Assembly.LoadFrom(path).GetExportedTypes())
                {
                    if (typeof(Installer).IsAssignableFrom(type) && !type.IsAbstract
                        && type.GetCustomAttribute<RunInstallerAttribute>()?.RunInstaller == true)
                    {
                        Installer installer = (Installer)Activator.CreateInstance(type);
                        installer.Context = context;
                        installer.Install(new Hashtable());
                    }
                }
            }
        }
    }
}
