/*
 * Drives the device library through IIntecDevice and IntecInterfaceControl and checks both its
 * results and its refusals. xUnit builds a fresh instance for each test, so the constructor sets
 * INTEC_DEVICES to 2 before every test and Dispose puts back the earlier value afterwards. A
 * refusal surfaces as a plain Exception whose message some tests compare, while an argument of the
 * wrong type surfaces as InvalidCastException.
 */
using System;
using Intel.GALDETRO.Data.Intec;
using Intel.GALDETRO.Hardware.Intec;
using Xunit;

namespace IntecTests
{
    /// <summary>
    /// The library's jobs, called as a caller does, on the stand-in wrapper with two devices.
    /// One class, so that no two tests change INTEC_DEVICES at once.
    /// </summary>
    public class IntecDeviceTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the test; if it was unset, it is null, and setting null in Dispose removes the variable
        /// again.
        /// </summary>
        readonly string savedDevices = Environment.GetEnvironmentVariable("INTEC_DEVICES");

        public IntecDeviceTests()
        {
            Environment.SetEnvironmentVariable("INTEC_DEVICES", "2");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("INTEC_DEVICES", savedDevices);
        }

        static IIntecDevice Open(int deviceIndex)
        {
            return IntecInterfaceControl.OpenUsbDevice(IntecUsbDeviceType.USB, deviceIndex);
        }

        [Fact]
        public void OpenUsbDeviceOpensTheRequestedDeviceOrRefuses()
        {
            IIntecDevice device = Open(1);
            Assert.Equal(1, device.GetDeviceIndex());
            Assert.Equal(2, device.GetNumberOfConnectedDevices());

            // With two devices, index 2 is the first one out of range.
            Assert.Equal("requested deviceIndex should be < 2", Assert.Throws<Exception>(() => Open(2)).Message);
            // The next open reads the count again, so zero devices makes it refuse; Dispose
            // restores the variable afterwards.
            Environment.SetEnvironmentVariable("INTEC_DEVICES", "0");
            Assert.Equal("No Intec connected devices were found", Assert.Throws<Exception>(() => Open(0)).Message);
        }

        [Fact]
        public void ObjectFromGetUsbInerfaceObjAnswersOnlyOnceOpened()
        {
            IIntecDevice device = IntecInterfaceControl.GetUsbInerfaceObj();
            // An object that was never opened refuses GetDeviceName until Open is called.
            Assert.Throws<Exception>(() => device.GetDeviceName());

            device.Open(IntecUsbDeviceType.USB);
            device.SetDeviceIndex(1);
            // Open followed by SetDeviceIndex reaches the same device as OpenUsbDevice with that
            // index.
            Assert.Equal(Open(1).GetDeviceName(), device.GetDeviceName());

            // A string in place of the device type fails with InvalidCastException rather than a
            // refusal message.
            Assert.Throws<InvalidCastException>(() => IntecInterfaceControl.GetUsbInerfaceObj().Open("USB"));
        }

        [Fact]
        public void CloseDeviceClosesAndIgnoresNull()
        {
            IIntecDevice device = Open(0);
            IntecInterfaceControl.CloseDevice(device);
            Assert.Throws<Exception>(() => device.GetDeviceName());

            // A null device is accepted without throwing, and IsNull is false for the closed
            // object, so it tests the reference, not whether the device is open.
            IntecInterfaceControl.CloseDevice(null);
            Assert.True(IntecInterfaceControl.IsNull(null));
            Assert.False(IntecInterfaceControl.IsNull(device));
        }

        [Fact]
        public void IdentityIsThatOfTheOpenedDevice()
        {
            IIntecDevice first = Open(0);
            IIntecDevice second = Open(1);
            Assert.NotEqual(first.GetDeviceName(), second.GetDeviceName());
            Assert.NotEqual(first.GetDeviceVersion(), second.GetDeviceVersion());
            Assert.NotEqual(first.GetIntecBundleVersion(), second.GetIntecBundleVersion());
            Assert.NotEqual(first.GetDeviceSerialNumber(0), second.GetDeviceSerialNumber(0));
            // The same device gives different serials for card 0 and card 1, so the card number
            // reaches the serial.
            Assert.NotEqual(second.GetDeviceSerialNumber(0), second.GetDeviceSerialNumber(1));
        }

        [Fact]
        public void DeviceModeKeepsWhatWasSet()
        {
            IIntecDevice device = Open(1);
            device.SetDeviceMode(IntecDeviceOperationMode.BOOT);
            Assert.Equal(IntecDeviceOperationMode.BOOT, device.GetDeviceMode());
            // Switching the index redirects later calls to device 0, whose mode this test never
            // set.
            device.SetDeviceIndex(0);
            Assert.Equal(IntecDeviceOperationMode.NORMAL, device.GetDeviceMode());

            Assert.Throws<InvalidCastException>(() => device.SetDeviceMode("BOOT"));
        }

        [Fact]
        public void SubDeviceCallsActOnTheChosenSubDevice()
        {
            IIntecDevice first = Open(0);
            IIntecDevice device = Open(1);
            // Without SetSubDeviceIndex these read the default sub-device, and they must still
            // differ from the ones device 0 reports.
            string firstName = device.GetSubDeviceName();
            string firstVersion = device.GetSubDeviceVersion();
            Assert.NotEqual(first.GetSubDeviceName(), firstName);
            Assert.NotEqual(first.GetSubDeviceVersion(), firstVersion);
            device.SetSubDeviceIndex(1);
            Assert.NotEqual(firstName, device.GetSubDeviceName());
            Assert.NotEqual(firstVersion, device.GetSubDeviceVersion());
            Assert.Equal(IntecDeviceOperationMode.NORMAL, device.GetSubDeviceMode());
            // Nothing has been refused so far, so the last error is still empty.
            Assert.Equal("", device.GetLastError());

            // Selecting index 2 is not itself refused and leaves the count at 2; the refusal comes
            // with the next sub-device call, and its message becomes the last error.
            device.SetSubDeviceIndex(2);
            Assert.Equal(2, device.GetNumOfSubDevices());
            Exception refused = Assert.Throws<Exception>(() => device.GetSubDeviceName());
            Assert.Equal(refused.Message, device.GetLastError());
        }

        [Fact]
        public void BootModeChangesOnlyTheChosenSubDevice()
        {
            IIntecDevice device = Open(0);
            device.SetSubDeviceIndex(1);
            device.StartSubDeviceBootMode();
            Assert.Equal(IntecDeviceOperationMode.BOOT, device.GetSubDeviceMode());
            device.SetSubDeviceIndex(0);
            Assert.Equal(IntecDeviceOperationMode.NORMAL, device.GetSubDeviceMode());

            device.SetSubDeviceIndex(1);
            device.StopSubDeviceBootMode();
            Assert.Equal(IntecDeviceOperationMode.NORMAL, device.GetSubDeviceMode());
        }

        [Fact]
        public void StreamReadsBackWhatWasWrittenInOrder()
        {
            IIntecDevice device = Open(1);
            device.WriteDevice(new byte[] { 1, 2, 3 });
            device.WriteDevice(new byte[] { 4 });
            // Four bytes are queued; asking for 2 returns the oldest two, and asking for 10
            // returns only the 2 left.
            Assert.Equal(new byte[] { 1, 2 }, device.ReadDevice(2));
            Assert.Equal(new byte[] { 3, 4 }, device.ReadDevice(10));
        }

        [Fact]
        public void MemoryReadsBackWhatWasWrittenAtEachAddress()
        {
            IIntecDevice device = Open(1);
            device.WriteDeviceByAddress(0x10, new byte[] { 1, 2 });
            device.WriteDeviceByAddress(0x200, new byte[] { 3, 4, 5 });
            Assert.Equal(new byte[] { 1, 2 }, device.ReadDeviceByAddress(0x10, 2));
            Assert.Equal(new byte[] { 3, 4, 5 }, device.ReadDeviceByAddress(0x200, 3));

            // uint.MaxValue plus one byte ends far past the 4096-byte memory; the range check adds
            // in long, so the sum 4294967296 cannot wrap to a small value.
            Assert.Throws<Exception>(() => device.WriteDeviceByAddress(uint.MaxValue, new byte[1]));
        }
    }
}
