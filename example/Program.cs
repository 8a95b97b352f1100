/*
 * Exit code 1 means the device could not be opened, and the library's message goes to standard
 * error. Once the device is open, every query and the address round trip run inside try/finally,
 * so CloseDevice runs even when one of them throws and that exception then ends the run.
 */
using System;
using Intel.GALDETRO.Data.Intec;
using Intel.GALDETRO.Hardware.Intec;

namespace IntecExample
{
    /// <summary>
    /// Opens the Intec device whose index is given on the command line (0 if none), prints what
    /// it tells of itself and its sub-devices, and writes and reads back a few bytes by address.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Only the first argument is read; with none, device 0 is opened.
            int deviceIndex = args.Length > 0 ? int.Parse(args[0]) : 0;
            IIntecDevice device;
            try
            {
                device = IntecInterfaceControl.OpenUsbDevice(IntecUsbDeviceType.USB, deviceIndex);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            try
            {
                Console.WriteLine("Device {0}: {1}, version {2}", deviceIndex, device.GetDeviceName(), device.GetDeviceVersion());
                Console.WriteLine("Bundle version: {0}", device.GetIntecBundleVersion());
                Console.WriteLine("Serial number of card 0: {0}", device.GetDeviceSerialNumber(0));
                for (int i = 0; i < device.GetNumOfSubDevices(); i++)
                {
                    // Selects the sub-device that the three following Get calls report on.
                    device.SetSubDeviceIndex(i);
                    Console.WriteLine("Sub-device {0}: {1}, version {2}, mode {3}",
                        i, device.GetSubDeviceName(), device.GetSubDeviceVersion(), device.GetSubDeviceMode());
                }

                byte[] written = { 0xCA, 0xFE, 0x01, 0x02 };
                device.WriteDeviceByAddress(0x100, written);
                // Reads back as many bytes as were written, from the same address, so the two hex
                // strings line up byte for byte.
                byte[] read = device.ReadDeviceByAddress(0x100, written.Length);
                Console.WriteLine("Wrote {0} at 0x100, read back {1}", Convert.ToHexString(written), Convert.ToHexString(read));
            }
            finally
            {
                IntecInterfaceControl.CloseDevice(device);
            }
            return 0;
        }
    }
}
