/*
 * Picked up by installation tools through RunInstaller(true). It registers the service under the
 * name and display text set below, running as LocalSystem.
 */
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace IXVEVO.TALSALIA.TS.S
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller HP_TALSALIA_TS_S_ProcessInstaller;
        private System.ServiceProcess.ServiceInstaller HP_TALSALIA_TS_S_ServiceInstaller;

        public ProjectInstaller()
        {
			InitializeComponent();			
        }	

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.HP_TALSALIA_TS_S_ProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.HP_TALSALIA_TS_S_ServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // HP_TALSALIA_TS_S_ProcessInstaller
            // 
            this.HP_TALSALIA_TS_S_ProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.HP_TALSALIA_TS_S_ProcessInstaller.Password = null;
            this.HP_TALSALIA_TS_S_ProcessInstaller.Username = null;
            // 
            // HP_TALSALIA_TS_S_ServiceInstaller
            // 
            this.HP_TALSALIA_TS_S_ServiceInstaller.Description = "IXVEVO SmartTouch";
            this.HP_TALSALIA_TS_S_ServiceInstaller.DisplayName = "IXVEVO SmartTouch";
            this.HP_TALSALIA_TS_S_ServiceInstaller.ServiceName = "IXVEVO.TALSALIA.TS.S2";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange( new System.Configuration.Install.Installer[] {
                this.HP_TALSALIA_TS_S_ProcessInstaller,
                this.HP_TALSALIA_TS_S_ServiceInstaller } );
        }
    }
}
