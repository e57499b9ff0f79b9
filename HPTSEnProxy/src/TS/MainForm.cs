using System;
using System.Windows.Forms;

using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS
{
    /// <summary>
    /// The agent's window. It joins the service, through IpcService, to the client apps, through
    /// the ClientService endpoint: touches become mouse input, profiles and statuses reach the clients.
    /// </summary>
    public class MainForm : Form
    {
        private readonly IpcService _ipc;
        internal readonly ClientService _clients;

        public MainForm()
        {
            this._ipc = new IpcService();
            this._clients = new ClientService(this._ipc);

            this.Text = "HPTSEnProxy";
            this.Load += new EventHandler(this.MainForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // no correction until a client app sends one
            this._ipc.Offset = new USR.COffset();
            this._ipc.onStatusChange += new IpcService.Status(this.OnServiceStatus);
            try
            {
                this._ipc.Init(new Transaction.SendDelegate(this.OnServiceMessage));
            }
            catch (Exception)
            {
            }
            try
            {
                this._clients.Init();
            }
            catch (Exception)
            {
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                this._ipc.Uninit();
                this._ipc.NotifyQuit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// once the service answers, the agent asks for the device's profile
        /// </summary>
        private void OnServiceStatus(bool bStat)
        {
            if (bStat)
            {
                this._ipc.TransmitProfile(SRV.COMMAND.NONE, this._clients.Profile);
            }
        }

        /// <summary>
        /// what the service sends: touches, the device's profile, or a status
        /// </summary>
        internal bool OnServiceMessage(Guid sender, string message)
        {
            if (this._ipc.ProcessMultiInfo(message, this._clients.Profile.reportMode.CurrentValue))
            {
                return true;
            }

            SRV.CommandsInfo command = Utility.ConvertToObject<SRV.CommandsInfo>(message);
            if (null != command)
            {
                SRV.ProfileInfo profile = Utility.ConvertToObject<SRV.ProfileInfo>(command.xmlData);
                if (null != profile)
                {
                    this._clients.OnProfile(profile);
                    return true;
                }
                return false;
            }

            if (null != Utility.ConvertToObject<USR.StatusInfo>(message))
            {
                this._clients.OnStatus(message);
                return true;
            }
            return false;
        }
    }
}
