using System;
using System.Collections.Generic;

using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.USR;

namespace IXVEVO.TALSALIA.TS
{
    /// <summary>
    /// The endpoint that client apps (004's ClientIPCImpl) connect to. It keeps the registered
    /// clients and the agent's profile, answers their commands and hands settings on to the service.
    /// </summary>
    internal class ClientService : BaseIpc2
    {
        private readonly IpcService _ipc;
        private readonly List<Guid> _clients = new List<Guid>();
        private SRV.ProfileInfo _profile = new SRV.ProfileInfo();

        public ClientService(IpcService ipc)
        {
            this._ipc = ipc;
        }

        internal bool Init()
        {
            if (this.CreateLocal(new Guid(Prop.adminclientsideportname), Prop.adminclientsideuriname))
            {
                this.OnRemoteMessage += new Transaction.SendDelegate(this.OnClientMessage);
                return true;
            }
            return false;
        }

        public SRV.ProfileInfo Profile
        {
            get
            {
                lock (this._clients)
                {
                    return this._profile;
                }
            }
        }

        /// <summary>
        /// the device's profile from the service reaches every kept client
        /// </summary>
        internal void OnProfile(SRV.ProfileInfo profile)
        {
            lock (this._clients)
            {
                this._profile = profile;
                foreach (Guid client in this._clients.ToArray())
                {
                    this.SendProfile(client);
                }
            }
        }

        /// <summary>
        /// a status (StatusInfo XML) from the service reaches every kept client
        /// </summary>
        internal void OnStatus(string statusInfo)
        {
            lock (this._clients)
            {
                foreach (Guid client in this._clients.ToArray())
                {
                    this.Reply(client, RESP.STATUS, statusInfo);
                }
            }
        }

        internal bool OnClientMessage(Guid sender, string message)
        {
            UsrCmdInfo cmd = Utility.ConvertToObject<UsrCmdInfo>(message);
            if (null == cmd)
            {
                return false;
            }

            lock (this._clients)
            {
                switch ((USRCMD)cmd.UsrCmd)
                {
                    case USRCMD.REGISTER:
                        if (!this._clients.Contains(sender))
                        {
                            this._clients.Add(sender);
                        }
                        this.SendProfile(sender);
                        this.Reply(sender, RESP.OFFSET, Utility.ConvertToXml<COffset>(this._ipc.Offset));
                        break;

                    case USRCMD.UNREGISTER:
                        this._clients.Remove(sender);
                        break;

                    case USRCMD.GETVALUE:
                        this.SendPockets(sender);
                        break;

                    case USRCMD.SETVALUE:
                        Pocket request = Utility.ConvertToObject<Pocket>(cmd.xmlData);
                        if (null != request)
                        {
                            foreach (Pocket pocket in Pockets(this._profile))
                            {
                                if (pocket.PropertyId == request.PropertyId)
                                {
                                    pocket.RequestValue = request.RequestValue;
                                    this._ipc.TransmitProfile(SRV.COMMAND.SETVALUE, this._profile);
                                    break;
                                }
                            }
                        }
                        break;

                    case USRCMD.RESTORE:
                        this._ipc.TransmitProfile(SRV.COMMAND.RESTORE, this._profile);
                        break;

                    case USRCMD.HWRESET:
                        this._ipc.TransmitProfile(SRV.COMMAND.HWRESET, this._profile);
                        break;

                    case USRCMD.LBINPUT:
                        LBInfo lbInfo = Utility.ConvertToObject<LBInfo>(cmd.xmlData);
                        if (null != lbInfo)
                        {
                            this._ipc.Transmit(SRV.COMMAND.LBINPUT, lbInfo);
                        }
                        break;

                    case USRCMD.OFFSETCURSOR:
                        COffset offset = Utility.ConvertToObject<COffset>(cmd.xmlData);
                        if (null != offset)
                        {
                            this._ipc.Offset = offset;
                            this._profile.offset = offset;
                            foreach (Guid client in this._clients.ToArray())
                            {
                                this.Reply(client, RESP.OFFSET, cmd.xmlData);
                            }
                        }
                        break;
                }
            }
            return true;
        }

        private static Pocket[] Pockets(SRV.ProfileInfo profile)
        {
            return new Pocket[]
            {
                profile.calibration, profile.calibrationKey, profile.calibrationStrokes,
                profile.rightClickKey, profile.doubleClickTime, profile.reportMode,
                profile.dragThreshold, profile.buzzerTime, profile.buzzerTone
            };
        }

        private void SendProfile(Guid client)
        {
            this.Reply(client, RESP.HWID, this._profile.tsIdentity);
            this.SendPockets(client);
        }

        private void SendPockets(Guid client)
        {
            foreach (Pocket pocket in Pockets(this._profile))
            {
                this.Reply(client, RESP.DATA, Utility.ConvertToXml<Pocket>(pocket));
            }
        }

        /// <summary>
        /// sends a ResponseInfo to one client; a client that can't be reached is dropped
        /// </summary>
        private void Reply(Guid client, RESP type, string data)
        {
            try
            {
                this.Deliver(client, Utility.ConvertToXml<ResponseInfo>(new ResponseInfo((byte)type, data)));
            }
            catch (Exception)
            {
                this._clients.Remove(client);
            }
        }

        /// <summary>
        /// the client's own endpoint is ipc://{client}/{client}.soap, as ClientIPCImpl.Init creates it
        /// </summary>
        protected virtual bool Deliver(Guid client, string message)
        {
            string name = client.ToString();
            ITransaction remote = (ITransaction)Activator.GetObject(typeof(ITransaction), "ipc://" + name + "/" + name + ".soap");
            return this.SendToClient(remote, message);
        }
    }
}
