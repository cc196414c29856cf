/*
 * Wraps the mpusbapi.dll exports for endpoint 1 of one device, opening a write pipe and a read
 * pipe on first use and keeping them open between exchanges. SendReceive is the single path the
 * bootloader commands use. ClosePipes releases both handles so the next exchange reopens them.
 */
using System;
using System.Runtime.InteropServices;

namespace usb_api
{
    // The program's wrapper of Microchip's mpusbapi driver library.
    public class usb_interface
    {
        public string vid_pid_boot = "vid_04d8&pid_000b";
        public string vid_pid_norm = "vid_04d8&pid_000c";

        private const string endpoint = "\\MCHP_EP1";
        private const uint MP_WRITE = 0;
        private const uint MP_READ = 1;
        private const uint TIMEOUT = 1000;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// INVALID_HANDLE_VALUE marks a pipe not yet open; SendReceive opens any pipe still holding
        /// it.
        /// </summary>
        private IntPtr EP1_out = INVALID_HANDLE_VALUE;
        private IntPtr EP1_in = INVALID_HANDLE_VALUE;

        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBGetDeviceCount(string pVID_PID);
        [DllImport("mpusbapi.dll")]
        private static extern IntPtr _MPUSBOpen(uint instance, string pVID_PID, string pEP, uint dwDir, uint dwReserved);
        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBRead(IntPtr handle, [Out] byte[] pData, uint dwLen, ref uint pLength, uint dwMilliseconds);
        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBWrite(IntPtr handle, byte[] pData, uint dwLen, ref uint pLength, uint dwMilliseconds);
        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBClose(IntPtr handle);

        public uint GetDeviceCount(string vid_pid)
        {
            return _MPUSBGetDeviceCount(vid_pid);
        }

        // Sends one packet to the boot-mode device and, unless answer is null, reads its answer
        // into answer. Returns 1 on success, 0 when there is no answer, 2 when the answer has the
        // wrong length.
        protected uint SendReceive(byte[] packet, byte[] answer)
        {
            // Both pipes target the first device, instance 0, that matches vid_pid_boot.
            if (EP1_out == INVALID_HANDLE_VALUE) EP1_out = _MPUSBOpen(0, vid_pid_boot, endpoint, MP_WRITE, 0);
            if (EP1_in == INVALID_HANDLE_VALUE) EP1_in = _MPUSBOpen(0, vid_pid_boot, endpoint, MP_READ, 0);
            uint length = 0;
            // TIMEOUT is in milliseconds, so each write or read waits up to one second.
            if (_MPUSBWrite(EP1_out, packet, (uint)packet.Length, ref length, TIMEOUT) != 1) return 0;
            if (answer == null) return 1;
            // Answers are read into a 64-byte buffer, so an answer longer than 64 bytes cannot be
            // taken in; afterwards length holds the bytes actually read.
            byte[] buffer = new byte[64];
            if (_MPUSBRead(EP1_in, buffer, (uint)buffer.Length, ref length, TIMEOUT) != 1) return 0;
            if (length != answer.Length) return 2;
            Array.Copy(buffer, answer, answer.Length);
            return 1;
        }

        public void ClosePipes()
        {
            if (EP1_out != INVALID_HANDLE_VALUE) _MPUSBClose(EP1_out);
            if (EP1_in != INVALID_HANDLE_VALUE) _MPUSBClose(EP1_in);
            // Resetting both handles makes the next SendReceive open fresh pipes.
            EP1_out = INVALID_HANDLE_VALUE;
            EP1_in = INVALID_HANDLE_VALUE;
        }
    }
}
