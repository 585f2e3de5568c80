/*
 * Registers the service with Windows at install time. RunInstaller lets install tools find this
 * class, and its two child installers create the service process account and the service entry.
 * The service runs as LocalSystem, so no username or password is stored.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace JalroNor
{
    /// <summary>
    /// Project Installer module
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        /// <summary>
        /// Builds both installers and adds them to Installers. The constructor calls this so they
        /// exist before installation runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;

            this.serviceInstaller1.Description = "Sollenix Service Description";
            this.serviceInstaller1.DisplayName = "Sollenix Service";
            this.serviceInstaller1.ServiceName = "Sollenix Service";
            this.serviceInstaller1.AfterInstall += this.serviceInstaller1_AfterInstall;
            
            this.Installers.AddRange(new Installer[]
                         {
                             this.serviceProcessInstaller1,
                             this.serviceInstaller1
                         });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInstaller"/> class.
        /// </summary>
        public ProjectInstaller()
        {
            this.InitializeComponent();
        }

        private void serviceInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
