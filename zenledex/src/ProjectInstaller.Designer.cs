using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace zenledex
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceInstaller _serviceInstaller;
        private ServiceProcessInstaller _processInstaller;
        
        public ProjectInstaller()
        {
            initialize();
        }

        private void initialize()
        {
            try
            {
                // Create a new instance of the ServiceProcessInstaller  
                _processInstaller = new ServiceProcessInstaller();
                _processInstaller.Account = ServiceAccount.LocalSystem;
                _processInstaller.Password = null;
                // Create a new instance of the ServiceInstaller  
                _serviceInstaller = new ServiceInstaller();
                _serviceInstaller.StartType = ServiceStartMode.Manual;
                _serviceInstaller.Description = "Connector service by connector.example";
                // Add the installer into the Collection  
                this.Installers.AddRange(new Installer[] {
                 _processInstaller,
                _serviceInstaller});

                // Event raised before install
                BeforeInstall += Installer_BeforeInstall;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error Install service: " + ex.Message);
            }
        }

        private void Installer_BeforeInstall(object sender, InstallEventArgs e)
        {
            try
            {
                if (Context.Parameters["name"] != null)
                {
                    _serviceInstaller.ServiceName = Context.Parameters["name"].Trim();
                    _serviceInstaller.DisplayName = Context.Parameters["name"].Trim();
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error in get parameters of context service. Detail error: " + ex.Message);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        private void InitializeComponent()
        {
        }
        #endregion
    }
}
