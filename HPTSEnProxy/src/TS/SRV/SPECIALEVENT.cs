/*
 * Names uint codes for power-state and user-session events, numbered one to seven.
 */
namespace IXVEVO.TALSALIA.TS.SRV
{
    public enum SPECIALEVENT : uint
    {
        /// <summary>
        /// Numbering starts at one, so a zero value matches no named member.
        /// </summary>
        POWER_RESUME = 0x01,
        POWER_SUSPEND = 0x02,
        SESSION_LOGOFF = 0x03,
        SESSION_SWITCH = 0x04,
        SESSION_LOGON = 0x05,
        SESSION_UAC_ON = 0x06,
        SESSION_UAC_OFF = 0x07,
    }
}
