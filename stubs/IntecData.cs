// Stand-in for the data types of the vendor's Intec wrapper (no USB hardware here); see README.md.
namespace Intel.GALDETRO.Data.Intec
{
    /// <summary>
    /// The kind of USB device that Intec.Initialize opens.
    /// </summary>
    public enum IntecUsbDeviceType
    {
        USB
    }

    /// <summary>
    /// The mode of a device or sub-device: the one it starts in, or the boot mode.
    /// </summary>
    public enum IntecDeviceOperationMode
    {
        NORMAL,
        BOOT
    }

    /// <summary>
    /// The card type whose serial number is asked for.
    /// </summary>
    public enum IntecCardType
    {
        PRIMARY
    }
}
