/*
 * Declares IDispatch COM interfaces for querying USB disks and USB devices, plus the two models
 * they return, each holding an id and a serial string. Disks and devices each get a refresh call
 * returning a bool, a list of ids, and a lookup that takes one id and returns its model.
 */
using System.Management;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.usb
{
    [ComVisible(true)]
    [Guid("3BCB246D-7491-4F7B-A24B-1C8914C61630")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _UsbInfo
    {

        [DispId(90)]
        bool UsbDiskRefresh();

        /// <summary>
        /// Marshalled as a SAFEARRAY of BSTR so COM callers receive a standard string array.
        /// </summary>
        [DispId(92)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
        string[] UsbDiskIdList();

        [DispId(94)]
        UsbDiskInfoModel UsbDiskInfoById(string deviceId);

        [DispId(100)]
        bool UsbDeviceRefresh();

        /// <summary>
        /// Same SAFEARRAY of BSTR marshalling as the disk id list.
        /// </summary>
        [DispId(105)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
        string[] UsbDeviceIdList();

        [DispId(110)]
        UsbDeviceInfoModel UsbDeviceInfoById(string deviceId);
    }

    [ComVisible(true)]
    [Guid("EC4EF1FD-1C59-43EF-9D6E-17160E88F13E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _UsbDeviceInfoModel
    {
        [DispId(100)]
        string id { get; set; }

        [DispId(110)]
        string serial { get; set; }

    }

    [ComVisible(true)]
    [Guid("1A4A60E7-4CB6-4735-88E2-A637E4077364")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _UsbDiskInfoModel
    {
        [DispId(100)]
        string id { get; set; }

        [DispId(110)]
        string serial { get; set; }

    }

}
