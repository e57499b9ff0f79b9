/*
 * Wraps one status byte, with the full type name of the value it came from, for RESP.STATUS
 * responses. Also lists the PKTID property ids that key ClientIPCImpl's Pocket cache.
 */
using System;
using System.Linq;
using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS.USR
{
    /// <summary>
    /// StatusInfo provides the notification mechanism of status changes from the endpoints.
    /// </summary>
    [Serializable]
    public class StatusInfo
    {
        public readonly Guid typeguid = new Guid(Prop.statusinfoguidstring);
        
        public byte status;
        public String TypeFullName;

        private StatusInfo()
        {
            status = 0;
            TypeFullName = String.Empty;
        }

        public StatusInfo(Object obj)
            : this()
        {
            // obj must box a byte: a null obj throws NullReferenceException, and a boxed int
            // throws InvalidCastException.
            status = (byte)obj;
            TypeFullName = obj.GetType().FullName;
        }
    }

    public enum PKTID : byte
    {
        /// <summary>
        /// SetPocket casts these ids to byte to find the cached Pocket whose PropertyId matches.
        /// </summary>
        CALIBRATION         = 16,
        CALIBRATIONKEY      = 17,
        CALIBRATIONSTROKES  = 18,
        RIGHTCLICK          = 19,
        DOUBLECLICK         = 20,
        REPORTMODE          = 21,
        DRAGTHRESHOLD       = 22,
        BUZZERTIME          = 23,
        BUZZERTONE          = 24,
        USR_PKT_LBUTTON_THRESHOLD = 25,
        USR_PKT_BEZEL_MAP   = 26,
        USR_PKT_LOW_POWER   = 27
    }
}
