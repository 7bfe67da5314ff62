using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Advantech.Win32.Driver
{
    /// <summary>
    /// Windows CE ECBrightness I/O Control code table
    /// It is a DLL interface for backlight.
    /// </summary> 
    internal class ECBRICTL
    {
        // 
        // The following constants originate from winioctl.h
        // 
        #region Windows CommonControlCode

        // 
        // Define the method codes for how buffers are passed for I/O and FS controls
        // 
        private const uint METHOD_BUFFERED = 0;

        // 
        // Define the access check value for any access
        //
        // The FILE_READ_ACCESS and FILE_WRITE_ACCESS constants are also defined in
        // ntioapi.h as FILE_READ_DATA and FILE_WRITE_DATA. The values for these
        // constants *MUST* always be in sync.
        //
        private const uint FILE_ANY_ACCESS = 0;
        private const uint FILE_WRITE_ACCESS = 2;



        /*
        HIWORD
        Bits	Meaning
        0-14	Device type
        15	Device common or custom
        LOWORD
        0-1	Transfer method
        2-13	Function code
        14-15	Access type
          00    FILE_ANY_ACCESS
          10    FILE_WRITE_ACCESS
        */

        private static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            // Bits pack as type<<16 | access<<14 | function<<2 | method. For the get code that is
            // 0x220000 | 0x8000 | 0x26C0 | 0 = 0x22A6C0. The function number must stay within 12
            // bits (0 to 4095), or it spills into the access bits.
            return (DeviceType << 16) | (Access << 14) | (Function << 2) | Method;
        }

        #region Device_BackLight
        /// <summary>
        /// This is the device type placed in the high word of every backlight control code below.
        /// </summary>
        private const uint FILE_DEVICE_BACKLIGHT = 0x00000022;
        //
        // Backlight control code   
        //
        public static uint IOCTL_EC_BRIGHTNESS_GET = CTL_CODE(FILE_DEVICE_BACKLIGHT,
                                                    2480, METHOD_BUFFERED, FILE_WRITE_ACCESS);
        public static uint IOCTL_EC_BRIGHTNESS_SET = CTL_CODE(FILE_DEVICE_BACKLIGHT,
                                                    2481, METHOD_BUFFERED, FILE_WRITE_ACCESS);
        public static uint IOCTL_EC_BRIGHTNESS_QUERYCAP = CTL_CODE(FILE_DEVICE_BACKLIGHT,
                                                    2496, METHOD_BUFFERED, FILE_WRITE_ACCESS);        
        public static uint IOCTL_EC_BRIGHTNESS_CONFIG_GET = CTL_CODE(FILE_DEVICE_BACKLIGHT,
                                                    2497, METHOD_BUFFERED, FILE_WRITE_ACCESS);
        public static uint IOCTL_EC_BRIGHTNESS_CONFIG_SET = CTL_CODE(FILE_DEVICE_BACKLIGHT,
                                                    2498, METHOD_BUFFERED, FILE_WRITE_ACCESS);



        #endregion
        #endregion

    }

    /// <summary>
    /// Provide I/O interface of ECBrightness.dll
    /// </summary> 
    public class ECBrightness : CommFunction
    {

        internal const int INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// The field order and the three 32-bit fields, 12 bytes in all, form the buffer the driver
        /// reads or writes. Reordering or retyping a field changes what the driver sees.
        /// </summary>
        public struct BRIGHTNESS_VALUES
        {
            public uint CurrentValue;            // brightness value
            public uint MinValue;                // the minimum brightness value
            public uint MaxValue;                // the maximum brightness value
        };


        /// <summary>
        /// Query BackLight information of the platform.
        /// </summary> 
        /// <param name="Values">
        /// A BRIGHTNESS_VALUES structure that contains the hardware driver's brightness settings in|out.
        /// </param>
        /// <returns>
        /// True: Brightness is successfully updated.<br></br>
        /// False: Brightness has not been updated because of an error.
        /// </returns>  
        public Boolean GetBrightnessValue(ref BRIGHTNESS_VALUES Values)
        {
            Boolean Result = false;

            // All calls require the handle held by CommFunction to differ from -1. Otherwise
            // Result stays false.
            if (handle != (IntPtr)INVALID_HANDLE_VALUE)
            {
                uint bytesReturned = 0;
                // The buffer size comes from the struct, 12 bytes, and the same size is given to
                // the driver as the output length.
                IntPtr pBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                        System.Runtime.InteropServices.Marshal.SizeOf(Values));
                if (pBuffer == null)
                { return false; }
                // The caller's values are copied in first, so the buffer starts from known
                // contents even though the call passes it only as output.
                System.Runtime.InteropServices.Marshal.StructureToPtr(Values, pBuffer, false);

                try
                {
                    Result = CommFunction.DeviceIoControl(handle,
                    ECBRICTL.IOCTL_EC_BRIGHTNESS_GET, IntPtr.Zero, 0, pBuffer,
                     (uint)System.Runtime.InteropServices.Marshal.SizeOf(Values), ref bytesReturned, IntPtr.Zero);

                    // The buffer is read back whether or not the call succeeded, so Values is
                    // overwritten even on failure.
                    Values = (BRIGHTNESS_VALUES)System.Runtime.InteropServices.Marshal.PtrToStructure
                        (pBuffer, typeof(BRIGHTNESS_VALUES));
                }
                finally
                {
                    // The buffer is freed in finally, so it is released even if the call or the
                    // marshalling throws.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pBuffer);
                }

            }
            if (!Result)
            {
                // This runs whenever Result is false, including when the handle is invalid and no
                // call was made. It shows a blocking message box, so it needs a UI thread.
                System.Windows.Forms.MessageBox.Show(System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString());
            }
            return Result;
        }


        /// <summary>
        /// Update BackLight state of the platform.
        /// </summary> 
        /// <param name="Value">Shows the brightness value that will change.</param>  
        /// <returns>
        /// True: Brightness is successfully updated.<br></br>
        /// False: Brightness has not been updated because of an error.
        /// </returns>  
        public Boolean SetBrightnessValue(uint Value)
        {
            Boolean Result = false;

            if (handle != (IntPtr)INVALID_HANDLE_VALUE)
            {
                uint bytesReturned = 0;
                IntPtr pBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                    System.Runtime.InteropServices.Marshal.SizeOf(Value));
                // The value is written as 4 bytes. The cast to int keeps the bit pattern of values
                // above int.MaxValue.
                System.Runtime.InteropServices.Marshal.WriteInt32(pBuffer, (int)Value);
                if (pBuffer == null)
                { return false; }


                try
                {
                    Result = CommFunction.DeviceIoControl(handle,
                    ECBRICTL.IOCTL_EC_BRIGHTNESS_SET, pBuffer,
                     (uint)System.Runtime.InteropServices.Marshal.SizeOf(Value), IntPtr.Zero, 0, ref bytesReturned, IntPtr.Zero);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pBuffer);
                }

            }
            if (!Result)
            {
                System.Windows.Forms.MessageBox.Show(System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString());
            }
            return Result;
        }


        public enum EC_BRIGHTNESS_CONFIG_ID
        {
            EC_BRIGHTNESS_ID_AUTO_BRIGHTNESS = 1,
        }
        /// <summary>
        /// Id comes first and Value second, two 32-bit fields, 8 bytes. This layout is shared by
        /// the get and set config calls.
        /// </summary>
        private struct EC_BRIGHTNESS_CONFIG
        {
            public uint Id;
            public uint Value;
        }

        public Boolean GetBrightnessConfig(uint Id, ref uint Value)
        {
            Boolean Result = false;
            EC_BRIGHTNESS_CONFIG config = new EC_BRIGHTNESS_CONFIG();
            config.Id = Id;
            config.Value = 0;
            // Value is cleared up front so the caller gets 0 when the handle is invalid or the
            // call fails.
            Value = 0;

            if (handle != (IntPtr)INVALID_HANDLE_VALUE)
            {
                uint bytesReturned = 0;
                IntPtr pBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                    System.Runtime.InteropServices.Marshal.SizeOf(config));
                if (pBuffer == null)
                { return false; }
                System.Runtime.InteropServices.Marshal.StructureToPtr(config, pBuffer, false);

                try
                {
                    // One buffer serves as both input and output. The driver receives the Id and
                    // the reply lands in the same 8 bytes.
                    Result = CommFunction.DeviceIoControl(handle,
                    ECBRICTL.IOCTL_EC_BRIGHTNESS_CONFIG_GET, pBuffer,
                     (uint)System.Runtime.InteropServices.Marshal.SizeOf(config), pBuffer,
                     (uint)System.Runtime.InteropServices.Marshal.SizeOf(config), ref bytesReturned, IntPtr.Zero);

                    config = (EC_BRIGHTNESS_CONFIG)System.Runtime.InteropServices.Marshal.PtrToStructure
                                                    (pBuffer, typeof(EC_BRIGHTNESS_CONFIG));
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pBuffer);
                }
            }
            // The result is copied only on success. Unlike the brightness value calls, config
            // failures show no message box.
            if (Result)
            {
                Value = config.Value;
            }
            return Result;
        }

        public Boolean SetBrightnessConfig(uint Id, uint Value)
        {
            Boolean Result = false;
            EC_BRIGHTNESS_CONFIG config = new EC_BRIGHTNESS_CONFIG();
            config.Id = Id;
            config.Value = Value;

            if (handle != (IntPtr)INVALID_HANDLE_VALUE)
            {
                uint bytesReturned = 0;
                IntPtr pBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                    System.Runtime.InteropServices.Marshal.SizeOf(config));
                if (pBuffer == null)
                { return false; }
                System.Runtime.InteropServices.Marshal.StructureToPtr(config, pBuffer, false);

                try
                {
                    Result = CommFunction.DeviceIoControl(handle,
                    ECBRICTL.IOCTL_EC_BRIGHTNESS_CONFIG_SET, pBuffer,
                     (uint)System.Runtime.InteropServices.Marshal.SizeOf(config), IntPtr.Zero, 0, ref bytesReturned, IntPtr.Zero);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pBuffer);
                }
            }
            // A failure here is reported only through the return value, with no message box.
            return Result;
        }

    }
}
