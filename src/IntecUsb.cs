/*
 * Adapts the wrapper's Intec object to IIntecDevice for USB adapters. The constructor creates the
 * wrapper, Open initializes it for a USB device type, and Close terminates it.
 * IntecInterfaceControl.OpenUsbDevice calls Open, checks GetNumberOfConnectedDevices and then
 * calls SetDeviceIndex. Each later device call forwards the stored device index, and sub-device
 * calls also pass the stored sub-device index, so the selection is state shared by the members.
 * Exceptions from the wrapper reach the caller as the same exception object.
 */
using System;
using Intel.GALDETRO.Wrappers.Intec;
using Intel.GALDETRO.Data.Intec;

namespace Intel.GALDETRO.Hardware.Intec
{
    public class IntecUsb : IIntecDevice
    {
        /// <summary>
        /// The single wrapper instance, created in the constructor and used by every method.
        /// </summary>
        Intel.GALDETRO.Wrappers.Intec.Intec intecDevice;
        /// <summary>
        /// These hold the selected adapter and sub-device. Both start at 0, so calls made before
        /// SetDeviceIndex or SetSubDeviceIndex target index 0.
        /// </summary>
        uint deviceIndex;
        uint subDeviceIndex;

        /// <summary>
        /// Creates the wrapper but does not initialize it, because Open does that.
        /// </summary>
        public IntecUsb()
        {
            intecDevice = new Intel.GALDETRO.Wrappers.Intec.Intec();
        }

        /// <summary>
        /// param must be an IntecUsbDeviceType, or the cast throws before Initialize is reached.
        /// </summary>
        public void Open(Object param)
        {
            try
            {
                intecDevice.Initialize((IntecUsbDeviceType)param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// IntecInterfaceControl.CloseDevice calls this, including when OpenUsbDevice fails after
        /// opening.
        /// </summary>
        public void Close()
        {
            try
            {

                intecDevice.Terminate();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// The value is stored unsigned and used only by the sub-device calls, which pass it
        /// together with the device index.
        /// </summary>
        public void SetSubDeviceIndex(int index)
        {
            subDeviceIndex = (uint)index;
        }

        public int GetSubDeviceIndex()
        {
            return (int)subDeviceIndex;
        }

        /// <summary>
        /// OpenUsbDevice calls this only after checking that the index is below the
        /// connected-device count.
        /// </summary>
        public void SetDeviceIndex(int index)
        {
            deviceIndex = (uint)index;
        }

        public int GetDeviceIndex()
        {
            return (int)deviceIndex;
        }

        /// <summary>
        /// Returns the selected device's mode as object, and SetDeviceMode needs an
        /// IntecDeviceOperationMode passed back.
        /// </summary>
        public Object GetDeviceMode()
        {
            try
            {

                return intecDevice.GetDeviceMode(deviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void SetDeviceMode(Object mode)
        {
            try
            {
                intecDevice.SetDeviceMode(deviceIndex, (IntecDeviceOperationMode)mode);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string GetDeviceName()
        {
            try
            {
                return intecDevice.GetDeviceName(deviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Always requests the PRIMARY card type: card_id picks the card, and the stored device
        /// index picks the adapter.
        /// </summary>
        public string GetDeviceSerialNumber(int card_id)
        {
            try
            {
                return intecDevice.IntecGetDeviceSerialNumber(deviceIndex, IntecCardType.PRIMARY, card_id);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string GetIntecBundleVersion()
        {
            try
            {
                return intecDevice.IntecGetFirmWareBundleVersion(deviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string GetDeviceVersion()
        {
            try
            {
                return intecDevice.GetDeviceVersion(deviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Reports the selected device's sub-device count, with the wrapper's value cast to int.
        /// </summary>
        public int GetNumOfSubDevices()
        {
            try
            {
                return (int)intecDevice.GetNumOfSubDevices(deviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string GetSubDeviceName()
        {
            try
            {
                return intecDevice.GetSubDeviceName(deviceIndex, subDeviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string GetSubDeviceVersion()
        {
            try
            {
                return intecDevice.GetSubDeviceVersion(deviceIndex, subDeviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public Object GetSubDeviceMode()
        {
            try
            {
                return intecDevice.GetSubDeviceMode(deviceIndex, subDeviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Takes no index, so the error text is not tied to the selected device.
        /// </summary>
        public string GetLastError()
        {
            try
            {
                return intecDevice.GetIntecLastError();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Passes lenToRead and the selected device index to the wrapper and returns its buffer.
        /// </summary>
        public byte[] ReadDevice(int lenToRead)
        {
            try
            {
                return intecDevice.ReadDevice(deviceIndex, lenToRead);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        public void WriteDevice(byte[] buffer)
        {
            try
            {
                intecDevice.WriteDevice(deviceIndex, buffer);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Adds a device address to the same device index, and ReadDeviceByAddress does the same
        /// for reads.
        /// </summary>
        public void WriteDeviceByAddress(uint address, byte[] buffer)
        {
            try
            {
                intecDevice.WriteDeviceByAddress(deviceIndex, address, buffer);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public byte[] ReadDeviceByAddress(uint address, int lenToRead)
        {
            try
            {
                return intecDevice.ReadDeviceByAddress(deviceIndex, address, lenToRead);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Unlike the other queries, this ignores deviceIndex and counts all USB adapters, so
        /// OpenUsbDevice can call it before any device is selected.
        /// </summary>
        public int GetNumberOfConnectedDevices()
        {
            try
            {
                return (int)intecDevice.GetNumOfUSBDevices();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Boot mode acts on the current device and sub-device pair, so both indices should be set
        /// first.
        /// </summary>
        public void StartSubDeviceBootMode()
        {
            try
            {
                intecDevice.StartSubDeviceBootMode(deviceIndex, subDeviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Ends boot mode for the same device and sub-device pair that StartSubDeviceBootMode used.
        /// </summary>
        public void StopSubDeviceBootMode()
        {
            try
            {
                intecDevice.StopSubDeviceBootMode(deviceIndex, subDeviceIndex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

    }
}
