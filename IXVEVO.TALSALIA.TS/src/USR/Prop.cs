using System;
using System.Linq;
using IXVEVO.TALSALIA.TS.CMN;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Principal;

namespace IXVEVO.TALSALIA.TS.USR
{
    /// <summary>
    /// General Class to provider property information to both Parties
    /// </summary>
    public static class Prop
    {
        /// <summary>
        /// GUID string to identify for the LB class
        /// </summary>
        public const string usrcmdinfoguidstring    = "c0c734bc-bde5-44a1-64a3-9bf95dac2256";
        /// <summary>
        /// GUID string to identify for the response class
        /// </summary>
        public const string responseinfoguidstring  = "26daabc9-5903-4972-abd9-4d481fdebcaf";
        /// <summary>
        /// GUID string to identify for the status class
        /// </summary>
        public const string statusinfoguidstring    = "0110eae3-fa63-41d4-8d46-beec05d87cac";
        /// <summary>
        /// GUID string to identify for the longbow class
        /// </summary>
        public const string lbinfoguidstring        = "8d7f160b-49f8-402a-9015-bf0cbe4184d0";

        /// <summary>
        /// GUID string to identify for the client side by the admin side
        /// </summary>
        public const string adminclientsideuriname = "868add43-0d7e-49c9-99e4-5d0d23eb1839.soap";

        /// <summary>
        /// API for registering admin active notification for the entire OS
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        public static readonly uint RM_ADMINACTIVE = RegisterWindowMessage("b1ffd92f-08cb-4974-91f0-7a0a70783c0e");
        public static readonly uint RM_LBUTTONDOWN = RegisterWindowMessage("98c417a0-2fef-11dc-a000-001a6b408264");
        public static readonly uint RM_LBUTTONUP   = RegisterWindowMessage("98c417a1-2fef-11dc-a000-001a6b408264");
        public static readonly uint RM_MOUSEMOVE   = RegisterWindowMessage("98c4179f-2fef-11dc-a000-001a6b408264");

        /// <summary>
        /// GUID string to identify for the admin side by the client side
        /// </summary>
        public static string adminclientsideportname   
        {
            get
            {
                return GetAdminClientSidePortName();
            }
        }

        /// <summary>
        /// Generated GUID name for admin side by the client side
        /// </summary>
        /// <returns>GUID string</returns>
        private static string GetAdminClientSidePortName()
        {
            try
            {
                string sessionid_userstring;
                using (WindowsIdentity id = WindowsIdentity.GetCurrent())
                {
                    sessionid_userstring = Process.GetCurrentProcess().SessionId.ToString() + id.User.ToString();
                }
                sessionid_userstring = sessionid_userstring.Replace("-", "").Replace("S", "").Replace("{", "").Replace("}", "");                
                while (sessionid_userstring.Length < 32) sessionid_userstring += "0"; //always 32 is required by GUID.
                char[] chars = sessionid_userstring.Substring(0, 32).ToCharArray();

                Array.Reverse(chars);
                sessionid_userstring = new String(chars);
                Guid guid = new Guid(sessionid_userstring);

                return guid.ToString();
            }
            catch (Exception) 
            {
            }

            return null;
        }

        /// <summary>
        /// GUID string to identify for the client side by the client side
        /// </summary>
        public static string clientappportname
        {
            get
            {
                return GetClientAppPortName();
            }
        }

        /// <summary>
        /// Generated GUID name for client side by the client side
        /// </summary>
        /// <returns>GUID string</returns>
        private static string GetClientAppPortName()
        {
            return Guid.NewGuid().ToString();
        }        
    }   
}
