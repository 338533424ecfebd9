/*
 * Queries WMI for USB-attached disk drives and caches each drive's DeviceID together with the
 * serial number of its physical media, for lookup by COM clients. There are two caches, each
 * filled by its own Refresh method from the same query and fields; they differ only in the model
 * type they store. The list and lookup methods read only their cache, so a matching Refresh has to
 * run first, and results stay as they were until the next refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Management;


namespace si.renvilio.net.utils.usb {
	// ---------------------------------
	// --- USB Devices Info
	// ---------------------------------

	// COM
	[Guid("6D9A3EBF-C69A-4E14-B0A4-D52A9691F85C")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class UsbDeviceInfoModel : _UsbDeviceInfoModel {
		/// <summary>
		/// These fields start empty, so a parameterless model never reports null. The two-argument
		/// constructor can store null, as Refresh does for media with no serial.
		/// </summary>
		private string _id = string.Empty;
		private string _serial = string.Empty;

		public UsbDeviceInfoModel() {}
		public UsbDeviceInfoModel(string id, string serial) {
			this._id = id; this._serial = serial;
		}

		public string id { get => this._id; set => this._id = value; }
		public string serial { get => this._serial; set => this._serial = value; }
	}

	// ---------------------------------
	// --- USB Disks Info
	// ---------------------------------

	// COM
	[Guid("49BA6FEC-9AA5-4FE0-9768-BA0DDC1576B8")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class UsbDiskInfoModel : _UsbDiskInfoModel {
		private string _id = string.Empty;
		private string _serial = string.Empty;

		public UsbDiskInfoModel() { }
		public UsbDiskInfoModel(string id, string serial) {
			this._id = id; this._serial = serial;
		}

		public string id { get => this._id; set => this._id = value; }
		public string serial { get => this._serial; set => this._serial = value; }
	}


	// ---------------------------------
	// --- UsbInfo
	// ---------------------------------

	// COM
	[Guid("EE29DBF5-ED4B-4E6E-A79C-3C34637EE9AF")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class UsbInfo : _UsbInfo {

		public UsbInfo() {}

		/// <summary>
		/// Keyed by Win32_DiskDrive DeviceID and filled only by UsbDiskRefresh.
		/// </summary>
		private Dictionary<string, UsbDiskInfoModel> deviceInfosUsbDisk = new Dictionary<string, UsbDiskInfoModel>();

		public bool UsbDiskRefresh() {
			// Cleared first so drives removed since the last call drop out. If a later step
			// throws, the cache is left partly filled.
			deviceInfosUsbDisk.Clear();
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
			using (var diskDrives = searcher.Get())
			foreach (var item in diskDrives) {
				// The media object is bound to the Win32_PhysicalMedia instance whose Tag equals
				// the drive's DeviceID; reading SerialNumber fetches it from WMI.
				using (item)
				using (ManagementObject media = new ManagementObject("Win32_PhysicalMedia.Tag='" + item["DeviceID"]?.ToString() + "'")) {
					// Add throws if two drives report the same DeviceID, and ToString if a drive has
					// no DeviceID. Media that reports no SerialNumber gives a null serial.
					deviceInfosUsbDisk.Add(item["DeviceID"].ToString(), new UsbDiskInfoModel(item["DeviceID"].ToString(), media["SerialNumber"]?.ToString()));
				}
			}
			// Returns true whenever it finishes; failures throw instead.
			return true;
		}

		/// <summary>
		/// Empty before the first refresh. Otherwise it holds the drives found by the last one.
		/// </summary>
		public string[] UsbDiskIdList() {
			return deviceInfosUsbDisk.Keys.ToArray();
		}

		public UsbDiskInfoModel UsbDiskInfoById(string deviceId) {
			// An id not found by the last refresh throws KeyNotFoundException, and a null id
			// throws ArgumentNullException.
			return deviceInfosUsbDisk[deviceId];
		}

		/// <summary>
		/// Separate cache filled only by UsbDeviceRefresh; UsbDiskRefresh never touches it, and the
		/// reverse holds too.
		/// </summary>
		private Dictionary<string, UsbDeviceInfoModel> deviceInfos = new Dictionary<string, UsbDeviceInfoModel>();

		public bool UsbDeviceRefresh() {
			deviceInfos.Clear();
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
			using (var diskDrives = searcher.Get())
			foreach (var item in diskDrives) {
				// Same query, binding and duplicate and null rules as UsbDiskRefresh.
				using (item)
				using (ManagementObject media = new ManagementObject("Win32_PhysicalMedia.Tag='" + item["DeviceID"]?.ToString() + "'"))
					deviceInfos.Add(item["DeviceID"].ToString(), new UsbDeviceInfoModel(item["DeviceID"].ToString(), media["SerialNumber"]?.ToString()));
			}
			return true;
		}

		public string[] UsbDeviceIdList() {
			return deviceInfos.Keys.ToArray();
		}

		public UsbDeviceInfoModel UsbDeviceInfoById(string deviceId) {
			return deviceInfos[deviceId];
		}



	}



}
