using Intel.GALDETRO.Data.Intec;
using System;

namespace Intel.GALDETRO.Hardware.Intec
{
    /// <summary>
    /// This class is an abstraction to the access to an Intec device
    /// </summary>
    public static class IntecInterfaceControl
    {
              
        /// <summary>
        /// method to create and open a new Intec device object
        /// </summary>
        /// <param name="deviceType">usb device type</param>
        /// <param name="deviceIndex">device index</param>
        /// <returns>intec device object</returns>
        public static IIntecDevice OpenUsbDevice(IntecUsbDeviceType deviceType, int deviceIndex)
        {
            // Declared outside the try so the object exists across the validation steps below.
            IIntecDevice tmpIntecObj = null;
            int numOfDevices = 0;

            try
            {
                tmpIntecObj = new IntecUsb();
                // The device must be opened before the count query, since that query goes through
                // the opened wrapper.
                tmpIntecObj.Open(deviceType);
                numOfDevices = tmpIntecObj.GetNumberOfConnectedDevices();
                // On either failure the catch below closes the opened object before the
                // exception goes on, as it is not returned to the caller.
                if (numOfDevices == 0)
                {
                    throw new Exception("No Intec connected devices were found");
                }
                else if (deviceIndex >= numOfDevices)
                {
                    throw new Exception(string.Format("requested deviceIndex should be < {0}", numOfDevices));
                }

                tmpIntecObj.SetDeviceIndex(deviceIndex);
                return tmpIntecObj;

            }
            catch (Exception ex)
            {
                CloseDevice(tmpIntecObj);
                throw (ex);
            }
        }

        /// <summary> 
        /// returns a new, unopened usb interface object
        /// </summary>
        /// <returns></returns>
        public static IIntecDevice GetUsbInerfaceObj()
        {
            try
            {
                return new IntecUsb();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// method to close an intec device object
        /// </summary>
        /// <param name="obj">intec device object</param>
        public static void CloseDevice(IIntecDevice obj)
        {
            // A null argument is ignored, so closing twice through null references is harmless; a
            // non-null object is closed each time.
            if (obj != null)
            {
                obj.Close();
            }
        }
        
        public static bool IsNull(IIntecDevice obj)
        {
            return obj == null;
        }
    }
}
