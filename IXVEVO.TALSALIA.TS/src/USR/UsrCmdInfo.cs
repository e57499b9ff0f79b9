/*
 * Defines the command codes and the envelope that ClientIPCImpl.Transmit fills, serializes and
 * sends: the command as a byte plus its payload already serialized to XML.
 */
using System;

namespace IXVEVO.TALSALIA.TS.USR
{
    /// <summary>
    ///  available commands for users. this can be invoked by admin
    /// </summary>
    [Serializable]
    public enum USRCMD : byte
    {
        NONE        = 0,
        REGISTER    = 1,
        UNREGISTER  = 2,
        SETVALUE    = 3,
        GETVALUE    = 4,
        HWRESET     = 5,
        RESTORE     = 6,
        LBINPUT     = 7,  
        OFFSETCURSOR= 8
    };
    
    [Serializable]
    public class UsrCmdInfo
    {
        public readonly Guid typeguid = new Guid(Prop.usrcmdinfoguidstring);

        public byte UsrCmd;
        public string xmlData;

        public UsrCmdInfo()
        {
            // This constructor leaves xmlData null; Transmit always sets it, serializing a null
            // payload for REGISTER, HWRESET and RESTORE.
            UsrCmd = (byte)USRCMD.NONE;
        }

        public UsrCmdInfo(byte usrcmd, string xmlstr)
            :this()
        {
            UsrCmd      = usrcmd;
            this.xmlData   = xmlstr;
        }
    }
}
