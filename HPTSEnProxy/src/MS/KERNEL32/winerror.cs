/*
 * Holds the Win32 error code reported when a supplied buffer is too small.
 */
namespace IXVEVO.TALSALIA.MS.KERNEL32
{
    public static class WINERROR
    {
        public const int ERROR_INSUFFICIENT_BUFFER  =122;
    }
}
