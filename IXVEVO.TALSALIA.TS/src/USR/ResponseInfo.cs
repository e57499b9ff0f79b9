using System;
using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS.USR
{
    /// <summary>
    /// this is the enumeration of the types of responses being sent to the client side
    /// </summary>
    [Serializable]
    public enum RESP : byte
    {
        HWID = 0,
        OFFSET,
        DATA,
        STATUS
    }

    [Serializable]
    public class ResponseInfo
    {
        public readonly Guid typeguid = new Guid(Prop.responseinfoguidstring);

        /// <summary>
        /// refers to @ResponseInfo DATA TYPE
        /// </summary>
        public byte dataType;
        public string strData;

        public ResponseInfo()
        {
            dataType = (byte)RESP.DATA;
            strData = string.Empty;
        }

        public ResponseInfo(byte bType, string str)
        : this()
        {
            this.dataType = bType;
            this.strData = str;
        }
    }
}
