// Stand-in for a serial cable with a device on its far end (Linux, Mono): a pty pair. The program
// opens PortName with System.IO.Ports.SerialPort as it opens a COM port; Device is the far end,
// whose reads and writes are what the device receives and sends.
// A pty has no modem lines: Mono 6.8's SerialPort.Open sets DTR and RTS through ioctls that a pty
// refuses on current kernels, so Open throws. Through Mono's own dll map, SerialPort's modem-line
// call (set_signal in MonoPosixHelper) is answered by isatty, which gives 1 (success) for the pty
// and sets nothing.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SerialLine
{
    public sealed class PtySerialLine : IDisposable
    {
        [DllImport("__Internal")]
        private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string targetDll, string targetFunc);

        [DllImport("libc")]
        private static extern int grantpt(int fd);

        [DllImport("libc")]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        static PtySerialLine()
        {
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libMonoPosixHelper.so", "isatty");
        }

        /// <summary>
        /// The program's end, e.g. /dev/pts/3.
        /// </summary>
        public string PortName { get; }

        /// <summary>
        /// The device's end.
        /// </summary>
        public Stream Device { get; }

        public PtySerialLine()
        {
            var device = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            var fd = (int)device.SafeFileHandle.DangerousGetHandle();
            if (grantpt(fd) != 0 || unlockpt(fd) != 0)
                throw new IOException("No pty for the serial line.");
            Device = device;
            PortName = Marshal.PtrToStringAnsi(ptsname(fd));
        }

        public void Dispose() => Device.Dispose();
    }
}
