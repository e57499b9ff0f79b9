/*
 * Walks a client once through the agent's IPC and prints each result. It subscribes to pocket,
 * property and status changes, then initializes and registers. It reads the hardware id and the
 * buzzer-time pocket, then writes a new buzzer time. It sets the cursor offset and reads it back,
 * sends one left-button loopback input, then asks for a reset and a restore. Reads that return
 * null print as "(none)".
 */
using System;
using System.Drawing;
using IXVEVO.TALSALIA.TS.ClientIPC;
using IXVEVO.TALSALIA.TS.USR;

namespace ClientExample
{
    /// <summary>
    /// A client app of the agent: connects, registers, reads and writes settings and the cursor offset.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            ClientIPCImpl ipc = new ClientIPCImpl();
            // Handlers are attached before Init, so events raised from the connection onward are
            // printed.
            ipc.OnPocketChange += pocket => Console.WriteLine("pocket {0}:{1}", pocket.PropertyId, pocket);
            ipc.OnPropertyChange += property => Console.WriteLine("property: {0}", property);
            ipc.OnStatusChange += status => Console.WriteLine("status: {0}", status);

            Console.WriteLine("Init: {0}", ipc.Init());
            Console.WriteLine("Register: {0}", ipc.Register());
            Console.WriteLine("HardWareID: {0}", ipc.HardWareID ?? "(none)");
            Pocket buzzer = ipc.GetPocket((byte)PKTID.BUZZERTIME);
            Console.WriteLine("GetPocket(BUZZERTIME): {0}", buzzer == null ? "(none)" : buzzer.ToString());
            Console.WriteLine("SetPocket(BUZZERTIME, 10): {0}", ipc.SetPocket(PKTID.BUZZERTIME, 10));

            COffset offset = new COffset();
            // A fresh COffset with both slopes set to 1; the intercepts keep the defaults of a new
            // COffset.
            offset.XProp.slope = offset.YProp.slope = 1f;
            Console.WriteLine("SetCursorPosOffset: {0}", ipc.SetCursorPosOffset(offset));
            Console.WriteLine("GetCursorPosOffset: {0}", ipc.GetCursorPosOffset() == null ? "(none)" : "received");

            LBInfo click = new LBInfo(LB_TOUCHID.MOUSEID, LB_MOUSE_PROP.BUTTON_LEFT, new Point(100, 100));
            Console.WriteLine("SendLbInput: {0}", ipc.SendLbInput(click));
            Console.WriteLine("Reset: {0}", ipc.Reset());
            Console.WriteLine("Restore: {0}", ipc.Restore());
        }
    }
}
