/*
 * Device-neutral contract for an Intec adapter. A caller opens it, selects a device and a
 * sub-device by index, and then queries, reads, writes or switches boot mode on that selection.
 */
namespace Intel.GALDETRO.Hardware.Intec
{
    public interface IIntecDevice
    {
        /// <summary>
        /// The argument is untyped, and the USB implementation requires an IntecUsbDeviceType here.
        /// </summary>
        void Open(object param);
        void Close();
        void SetDeviceIndex(int index);
        int GetDeviceIndex();
        void SetSubDeviceIndex(int index);
        int GetSubDeviceIndex();
        /// <summary>
        /// IntecUsb returns the wrapper's mode as object here, and SetDeviceMode expects an
        /// IntecDeviceOperationMode.
        /// </summary>
        object GetDeviceMode();
        void SetDeviceMode(object mode);
        string GetDeviceName();
        string GetDeviceVersion();
        string GetIntecBundleVersion();
        int GetNumOfSubDevices();
        string GetSubDeviceName();
        string GetSubDeviceVersion();
        object GetSubDeviceMode();
        string GetLastError();
        byte[] ReadDevice(int lenToRead);
        void WriteDevice(byte[] buffer);
        void WriteDeviceByAddress(uint address, byte[] buffer);
        byte[] ReadDeviceByAddress(uint address, int lenToRead);
        int GetNumberOfConnectedDevices();
        void StartSubDeviceBootMode();
        void StopSubDeviceBootMode();
        string GetDeviceSerialNumber(int card_id);
    }
}
