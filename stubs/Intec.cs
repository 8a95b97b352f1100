// Stand-in for the vendor's Intec USB wrapper: it keeps simulated devices in memory, as no
// machine here has the hardware; see README.md.
using System;
using System.Collections.Generic;
using Intel.GALDETRO.Data.Intec;

namespace Intel.GALDETRO.Wrappers.Intec
{
    /// <summary>
    /// Simulated Intec devices, as many as the environment variable INTEC_DEVICES says (1 when
    /// unset), each with two sub-devices, a mode, a memory for the addressed calls and a byte stream.
    /// A refused call keeps its message for GetIntecLastError and throws an Exception with it.
    /// </summary>
    public class Intec
    {
        const int SubDevicesPerDevice = 2;
        const int MemorySize = 4096;

        class Device
        {
            public IntecDeviceOperationMode Mode = IntecDeviceOperationMode.NORMAL;
            public IntecDeviceOperationMode[] SubDeviceModes = new IntecDeviceOperationMode[SubDevicesPerDevice];
            public byte[] Memory = new byte[MemorySize];
            public Queue<byte> Stream = new Queue<byte>();
        }

        Device[] devices;
        string lastError = "";

        /// <summary>
        /// Opens the wrapper and reads the number of connected devices from INTEC_DEVICES.
        /// </summary>
        public void Initialize(IntecUsbDeviceType deviceType)
        {
            string count = Environment.GetEnvironmentVariable("INTEC_DEVICES");
            devices = new Device[string.IsNullOrEmpty(count) ? 1 : uint.Parse(count)];
            for (int i = 0; i < devices.Length; i++)
            {
                devices[i] = new Device();
            }
        }

        /// <summary>
        /// Closes the wrapper; every call but this and GetIntecLastError is refused until Initialize.
        /// </summary>
        public void Terminate()
        {
            devices = null;
        }

        public uint GetNumOfUSBDevices()
        {
            return (uint)Opened().Length;
        }

        public string GetDeviceName(uint deviceIndex)
        {
            CheckDevice(deviceIndex);
            return string.Format("Intec USB device {0}", deviceIndex);
        }

        public string GetDeviceVersion(uint deviceIndex)
        {
            CheckDevice(deviceIndex);
            return string.Format("1.{0}.0", deviceIndex);
        }

        public string IntecGetFirmWareBundleVersion(uint deviceIndex)
        {
            CheckDevice(deviceIndex);
            return string.Format("bundle 2.{0}", deviceIndex);
        }

        public string IntecGetDeviceSerialNumber(uint deviceIndex, IntecCardType cardType, int cardId)
        {
            CheckDevice(deviceIndex);
            return string.Format("SN-{0:D4}-{1}-{2}", deviceIndex, cardType, cardId);
        }

        public IntecDeviceOperationMode GetDeviceMode(uint deviceIndex)
        {
            return CheckDevice(deviceIndex).Mode;
        }

        public void SetDeviceMode(uint deviceIndex, IntecDeviceOperationMode mode)
        {
            CheckDevice(deviceIndex).Mode = mode;
        }

        public uint GetNumOfSubDevices(uint deviceIndex)
        {
            return (uint)CheckDevice(deviceIndex).SubDeviceModes.Length;
        }

        public string GetSubDeviceName(uint deviceIndex, uint subDeviceIndex)
        {
            CheckSubDevice(deviceIndex, subDeviceIndex);
            return string.Format("Intec USB device {0} sub-device {1}", deviceIndex, subDeviceIndex);
        }

        public string GetSubDeviceVersion(uint deviceIndex, uint subDeviceIndex)
        {
            CheckSubDevice(deviceIndex, subDeviceIndex);
            return string.Format("1.{0}.{1}", deviceIndex, subDeviceIndex);
        }

        public IntecDeviceOperationMode GetSubDeviceMode(uint deviceIndex, uint subDeviceIndex)
        {
            return CheckSubDevice(deviceIndex, subDeviceIndex)[subDeviceIndex];
        }

        public void StartSubDeviceBootMode(uint deviceIndex, uint subDeviceIndex)
        {
            CheckSubDevice(deviceIndex, subDeviceIndex)[subDeviceIndex] = IntecDeviceOperationMode.BOOT;
        }

        public void StopSubDeviceBootMode(uint deviceIndex, uint subDeviceIndex)
        {
            CheckSubDevice(deviceIndex, subDeviceIndex)[subDeviceIndex] = IntecDeviceOperationMode.NORMAL;
        }

        /// <summary>
        /// Returns up to lenToRead of the bytes written with WriteDevice and not yet read, oldest first.
        /// </summary>
        public byte[] ReadDevice(uint deviceIndex, int lenToRead)
        {
            Queue<byte> stream = CheckDevice(deviceIndex).Stream;
            CheckLength(lenToRead);
            byte[] buffer = new byte[Math.Min(lenToRead, stream.Count)];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = stream.Dequeue();
            }
            return buffer;
        }

        public void WriteDevice(uint deviceIndex, byte[] buffer)
        {
            Queue<byte> stream = CheckDevice(deviceIndex).Stream;
            foreach (byte b in buffer)
            {
                stream.Enqueue(b);
            }
        }

        public void WriteDeviceByAddress(uint deviceIndex, uint address, byte[] buffer)
        {
            Device device = CheckDevice(deviceIndex);
            CheckRange(address, buffer.Length);
            buffer.CopyTo(device.Memory, address);
        }

        /// <summary>
        /// Returns the bytes stored at the address; zeros where nothing was written.
        /// </summary>
        public byte[] ReadDeviceByAddress(uint deviceIndex, uint address, int lenToRead)
        {
            Device device = CheckDevice(deviceIndex);
            CheckLength(lenToRead);
            CheckRange(address, lenToRead);
            return device.Memory.AsSpan((int)address, lenToRead).ToArray();
        }

        /// <summary>
        /// The message of the last refused call; empty until a call is refused.
        /// </summary>
        public string GetIntecLastError()
        {
            return lastError;
        }

        Exception Refuse(string message)
        {
            lastError = message;
            return new Exception(message);
        }

        Device[] Opened()
        {
            if (devices == null)
            {
                throw Refuse("Intec wrapper is not initialized");
            }
            return devices;
        }

        Device CheckDevice(uint deviceIndex)
        {
            Device[] opened = Opened();
            if (deviceIndex >= opened.Length)
            {
                throw Refuse(string.Format("deviceIndex {0} is out of range: {1} devices", deviceIndex, opened.Length));
            }
            return opened[deviceIndex];
        }

        IntecDeviceOperationMode[] CheckSubDevice(uint deviceIndex, uint subDeviceIndex)
        {
            IntecDeviceOperationMode[] modes = CheckDevice(deviceIndex).SubDeviceModes;
            if (subDeviceIndex >= modes.Length)
            {
                throw Refuse(string.Format("subDeviceIndex {0} is out of range: {1} sub-devices", subDeviceIndex, modes.Length));
            }
            return modes;
        }

        void CheckLength(int length)
        {
            if (length < 0)
            {
                throw Refuse(string.Format("length {0} is negative", length));
            }
        }

        void CheckRange(uint address, int length)
        {
            if ((long)address + length > MemorySize)
            {
                throw Refuse(string.Format("address range 0x{0:X}+{1} is past the memory of {2} bytes", address, length, MemorySize));
            }
        }
    }
}
