using System;
using System.Collections;
using System.Linq;
using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.USR;

namespace IXVEVO.TALSALIA.TS.ClientIPC
{
    public delegate void PocketChange(Pocket pocket);
    public delegate void StatusChange(Object status);
    public delegate void PropertyChange(Object status);

    /// <summary>
    /// Implementation of a IPC Class for Client side. this runs the on green bridge.
    /// </summary>
    public sealed class ClientIPCImpl : BaseIpc2
    {
        Hashtable _pocketHash;

        #region IPC_EVENTS
        /// <summary>
        /// event for retrieving the global 'data packet' represented by  the pocket class
        /// </summary>
        public event PocketChange OnPocketChange;

        /// <summary>
        /// event for retrieving status information (values) held in the @HPTSAdmin 
        /// the values held by @HPTSAdmin is retrieve through the @StatusInfo class
        /// </summary>
        public event StatusChange OnStatusChange;

        /// <summary>
        /// event for retrieving the unique (harware) signature of the touchscreen controller,
        /// w/ Longbow, cursor offsets informations are held by admin-side.
        /// </summary>
        public event PropertyChange OnPropertyChange;
        #endregion

        /// <summary>
        /// initializer
        /// </summary>
        public ClientIPCImpl()
        {
            if (_pocketHash == null)
            {
                _pocketHash = new Hashtable();
            }
        }
        
        /// <summary>
        /// Access point for the client side to use. internally, creates a portname(GUID name) for client app. 
        /// Then connect to admin app using admin port name
        /// </summary>
        /// <returns> true on success, otherwise false</returns>
        public bool Init()
        {     
            ///This will lessen the possibility of port name conflict w/ the rest of 
            ///clients currently seen as independent subspaces of the green bridge.
            Guid clientappgid       = Guid.NewGuid();  
            string clientapguidname = clientappgid.ToString() + ".soap";

            if (this.CreateLocal(clientappgid, clientapguidname))
            {
                this.OnRemoteMessage += new CMN.Transaction.SendDelegate(ClientIPCImpl_OnRemoteMessage);

                this.ConnectRemote(new Guid(Prop.adminclientsideportname), Prop.adminclientsideuriname);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Register to @HPTSAdmin. once registered, provides an access to all data in admin side.
        /// data flowing through the endpoints are observable by the client-side app.
        /// </summary>
        /// <returns>true for successful registration, otherwise false</returns>
        public bool Register()
        {
            return this.Transmit<Object>(USRCMD.REGISTER, null);            
        }

        string m_DeviceSignature;
        /// <summary>
        /// hardware signature returned by the controller. updated at the time of OnHardwareChange
        /// </summary>
        public string HardWareID
        {
            get { return m_DeviceSignature; }
        }

        internal bool HasPocket(byte key)
        {
            return _pocketHash.ContainsKey(key);
        }

        ///MinimumValue, MaximumValue, RequestValue, CurrentValue, DefaultValue, OemValue, ExtraValue
        /// <summary>
        /// Gets the Pocket class pointed by the key/index. 
        /// the pocket class holds all the values read from the 'data packet' pointed by the pkt id
        /// </summary>
        /// <param name="key">property pkt id</param>
        /// <returns>Pocket class pointed by the key on success, Null on failure including when not found.</returns>
        public Pocket GetPocket(byte key)
        {
            if (HasPocket(key))
            {
                return (Pocket)_pocketHash[key];
            }

            return null;
        }

        public COffset GetCursorPosOffset()
        {
            return _offset;
        }


        internal enum PKTFIELD: byte {ID, MINIMUM, MAXIMUM, REQUESTED, CURRENT, DEFAULT, OEMVALUE, EXTRA};        
        internal UInt16 GetPocket(byte key, byte bType)
        {
            UInt16 retValue = 0;

            if (HasPocket(key))
            {
                Pocket pkt = (Pocket)_pocketHash[key];
                                
                switch (bType)
                {
                    case (byte)PKTFIELD.MINIMUM:
                        retValue = pkt.MinimumValue;
                        break;

                    case (byte)PKTFIELD.MAXIMUM:
                        retValue = pkt.MaximumValue;
                        break;

                    case (byte)PKTFIELD.REQUESTED:
                        retValue = pkt.RequestValue;
                        break;

                    case (byte)PKTFIELD.CURRENT:
                        retValue = pkt.CurrentValue;
                        break;

                    case (byte)PKTFIELD.DEFAULT:
                        retValue = pkt.DefaultValue;
                        break;

                    case (byte)PKTFIELD.OEMVALUE:
                        retValue = pkt.OemValue;
                        break;

                    case (byte)PKTFIELD.EXTRA:
                        retValue = pkt.ExtraValue;
                        break;

                    default:
                        throw new Exception("The method is called with invalid parameters");
                }
            }

            return retValue;
        }
        
        /// <summary>
        /// Sets a value with in a selected packet represented by key
        /// </summary>
        /// <param name="key">pkt id</param>
        /// <param name="newValue">new value to set within the 'data packet'</param>
        /// <returns></returns>
        public bool SetPocket(PKTID key, UInt16 newValue)
        {
            bool bChanged = false;

            lock (_pocketHash)
            {
                if (HasPocket((byte)key) == true)
                {
                    Pocket pkt = (Pocket)_pocketHash[(byte)key];

                    ///set its on key/value pair to new value
                    pkt.RequestValue = newValue;

                    ///send same packet to @HPTSAdmin
                    bChanged = this.Transmit<Pocket>(USRCMD.SETVALUE, pkt);
                }
            }

            return bChanged;
        }
        
        /// <summary>
        /// callback handler
        /// </summary>
        /// <param name="message">chunk of data</param>
        /// <returns>true to USED, false to PASS</returns>
        internal Boolean ClientIPCImpl_OnRemoteMessage(Guid sender, String message)
        {
            ResponseInfo rspInfo = Utility.ConvertToObject<ResponseInfo>(message);
            if (rspInfo != null)
            {
                byte pktkey = 0;

                lock (_pocketHash)
                {
                    switch (rspInfo.dataType)
                    {
                        case (byte)RESP.DATA:
                            {
                                Pocket pkt = Utility.ConvertToObject<Pocket>(rspInfo.strData);

                                if (pkt != null)
                                {
                                    pktkey = pkt.PropertyId;
                                    _pocketHash[pktkey] = pkt;

                                    if (this.OnPocketChange != null)
                                    {
                                        this.OnPocketChange(pkt);
                                    }
                                }
                            }
                            break;

                        case (byte)RESP.OFFSET:
                            {
                                COffset cOffset = Utility.ConvertToObject<COffset>(rspInfo.strData);

                                if (cOffset != null)
                                {
                                    ///always cache offset values that are sent by
                                    ///the HPTSAdmin. (Conditional, only when onPropertyChange event is tied.)
                                    if (this.OnPropertyChange != null)
                                    {
                                        this.OnPropertyChange(cOffset);
                                        _offset = cOffset;
                                    }
                                }
                            }
                            break;

                        case (byte)RESP.HWID:
                            {
                                m_DeviceSignature = rspInfo.strData;

                                if (this.OnPropertyChange != null)
                                {
                                    this.OnPropertyChange(m_DeviceSignature);
                                }
                            }
                            break;

                        case (byte)RESP.STATUS:
                            {
                                StatusInfo info = Utility.ConvertToObject<StatusInfo>(rspInfo.strData);

                                if (info != null)
                                {
                                    if (this.OnStatusChange != null)
                                    {
                                        this.OnStatusChange(info.status);
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// message delivery service core routine. internally calls @BaseIpc2 SendToServer
        /// all the different overloaded versions of the top-level transmit routine(Transmit(T obj), etc.)
        /// serializes an object and sends it to port, 'admin-side' for express service
        /// </summary>
        /// <param name="message">chunk of data </param>
        /// 
        /// <returns>true on success, false on failure</returns>
        private Boolean _iTransmit(String message)
        {
            if (message != null && message.Length > 0)
            {
                try
                {
                    if (!message.Equals(String.Empty))
                    {
                        if (base.SendToServer(message))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// serialize an object and transmit.
        /// </summary>
        /// <typeparam name="T">template for type</typeparam>
        /// <param name="usrCmd">usr cmd</param>
        /// <param name="obj">object to Serialize</param>
        /// <returns>true on success, false on failure.</returns>
        internal Boolean Transmit<T>(USRCMD uCmd, T obj)
        {
            UsrCmdInfo usrCmdInfo = new UsrCmdInfo();

            usrCmdInfo.UsrCmd   = (byte)uCmd;
            usrCmdInfo.xmlData  = Utility.ConvertToXml<T>(obj);

            return this._iTransmit(Utility.ConvertToXml<UsrCmdInfo>(usrCmdInfo));
        }

        COffset _offset;
        /// <summary>
        /// Transmit to HPTSAdmin, an offset info.
        ///  the offset info serialized and sent in xml format to HPTSDrv via HPTSAdmin
        /// refer to Transmit for details
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool SetCursorPosOffset(COffset offset)
        {
            return this.Transmit<COffset>(USRCMD.OFFSETCURSOR, offset);
        }

        /// <summary>
        /// send longbow structure
        /// </summary>
        /// <param name="lbInfo"></param>
        /// <returns></returns>
        public bool SendLbInput(LBInfo lbInfo)
        {
            return this.Transmit<LBInfo>(USRCMD.LBINPUT, lbInfo);
        }
        
        /// <summary>
        /// requests for harware reset to the HPTSAdmin
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            return this.Transmit(USRCMD.HWRESET, (object)null);
        }

        /// <summary>
        /// requests for hardware restore to the HPTSAdmin
        /// </summary>
        /// <returns></returns>
        public bool Restore()
        {
            return this.Transmit(USRCMD.RESTORE, (object)null);
        }

        /// <summary>
        /// simple accessor
        /// </summary>
        /// <returns></returns>
        public String GetRemotePortId()
        {
            return base.GetRemotePortName();
        }

        /// <summary>
        /// simple accessor
        /// </summary>
        /// <returns></returns>
        public String GetLocalPortId()
        {
            return base.GetLocalPortName();
        }
    }
}
