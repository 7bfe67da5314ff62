using System;
using System.Runtime.InteropServices;

namespace Advantech.Win32.Driver
{
    /// <summary>
    /// Opens the backlight driver and passes I/O controls to it through the Windows CE kernel.
    /// </summary> 
    public class CommFunction
    {
        /// <summary>
        /// The stream name of the backlight driver.
        /// </summary>
        private const string DEVICE_NAME = "BKL1:";
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint OPEN_EXISTING = 3;

        /// <summary>
        /// The driver's handle, or INVALID_HANDLE_VALUE (-1) when it could not be opened.
        /// </summary>
        protected IntPtr handle;

        /// <summary>
        /// Open the backlight driver for reading and writing.
        /// </summary> 
        public CommFunction()
        {
            handle = CreateFileW(DEVICE_NAME, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero,
                                 OPEN_EXISTING, 0, IntPtr.Zero);
        }

        [DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFileW(String lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("coredll.dll", SetLastError = true)]
        protected static extern Boolean DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer,
            uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, ref uint lpBytesReturned, IntPtr lpOverlapped);
    }
}
